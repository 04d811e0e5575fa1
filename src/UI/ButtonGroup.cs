/*
 * Keeps a zero-based selected index over its child frames and a count of how many children to
 * show. Child buttons report clicks through OnSelectChanged, which finds the clicked child's
 * position, stores it as SelectedIndex and then runs the group's m_eEvent.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 按钮组,其中具有单选功能,单选按钮放在其中
    /// </summary>
    public class ButtonGroup : Frame
    {
        /// <summary>
        /// -1 means no child is selected, which is what an iSelect of 0 yields.
        /// </summary>
        protected int m_iSelectedIndex = -1;
        private int m_iButtonCount = -1;
        public ButtonGroup(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            int iSelect, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
        {
            m_iSelectedIndex = iSelect - 1;//从文件里读进来的时候是1，2，3，4，但是数组下标要从0开始，所以此处-1。
        }

        /// <summary>
        /// 设置选择索引
        /// </summary>
        /// <param name="frmSelected"></param>
        public virtual void OnSelectChanged(Frame frmSelected)
        {
            // Matching is by reference; if frmSelected is not a child, the index stays as it was,
            // yet m_eEvent still runs below.
            for (int i = 0; i < m_frmChildren.Count; ++i)
            {
                if (m_frmChildren[i] == frmSelected)
                {
                    SelectedIndex = i;
                    break;
                }
            }
            // 当选定的时候调用m_eEvent
            if (m_eEvent != null)
            {
                m_eEvent.Invoke();
            }
        }
        public virtual int SelectedIndex
        {
            get
            {
                return m_iSelectedIndex;
            }
            set
            {
                m_iSelectedIndex = value;
            }
        }
        public int ButtonCount
        {
            get
            {
                return m_iButtonCount;
            }
            set
            {
                m_iButtonCount = value;
                int iCount = m_frmChildren.Count;
                // With no children the count is stored, but neither visibility nor Size is
                // touched.
                if (iCount == 0)
                {
                    return;
                }
                // A negative count leaves every child's visibility as it is; otherwise the first
                // m_iButtonCount children are shown and the rest hidden, e.g. five children with a
                // count of 3 show indices 0 to 2 and hide 3 and 4.
                if (m_iButtonCount >= 0)
                {
                    for (int i = 0; i < iCount; ++i)
                    {
                        if (i < m_iButtonCount)
                        {
                            m_frmChildren[i].Visible = true;
                        }
                        else
                        {
                            m_frmChildren[i].Visible = false;
                        }
                    }
                }
                // Size is zeroed first so CalculateSize starts from zero rather than from the
                // previous size.
                Size = new Vector2(0, 0);
                CalculateSize();
            }
        }
    }
}
