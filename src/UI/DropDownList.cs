/*
 * Turns a ButtonGroup of Buttons into a drop-down list. DrawUI draws the selected child's text and
 * style as a header button that toggles whether all children are visible. Choosing a child through
 * OnSelectChanged hides them again before the group records the index and runs its event.
 */
using UnityEngine;
namespace UI
{
    /// <summary>
    /// 下拉列表
    /// </summary>
    public class DropDownList : ButtonGroup
    {
        private bool m_bDisplay = false;

        public DropDownList(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            int iSelect, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect)
        {
        }

        public override void AddChild(Frame frmChild)
        {
            // Frames other than Button are ignored; after each add, SelectedIndex is reassigned
            // its current value through the virtual setter.
            if (frmChild is Button)
            {
                base.AddChild(frmChild);
                this.SelectedIndex = m_iSelectedIndex;
            }
        }

        protected override void DrawUI()
        {
            // With the index out of range, e.g. -1 after an iSelect of 0, no header is drawn and
            // the children's visibility is left as it was.
            if ((SelectedIndex >= 0) && (SelectedIndex < m_frmChildren.Count) && m_frmChildren[SelectedIndex] != null)
            {
                Button btn = m_frmChildren[SelectedIndex] as Button;
                if (GUI.Button(new Rect(WorldPosition.x, WorldPosition.y, btn.Size.x, btn.Size.y), btn.Text, btn.Style))
                {
                    m_bDisplay = !m_bDisplay;
                }
                for (int i = 0; i < m_frmChildren.Count; ++i)
                {
                    m_frmChildren[i].Visible = m_bDisplay;
                }
            }
        }

        public override void OnSelectChanged(Frame frmSelected)
        {
            m_bDisplay = false;
            base.OnSelectChanged(frmSelected);
        }
    }
}
