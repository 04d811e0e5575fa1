/*
 * Base frame for mutually exclusive buttons. It keeps a selected flag. When the flag turns on, it
 * applies the "Selected" effect and reveals hover-only children. It ignores mouse over and out
 * while selected, so that look is not undone. Subclasses draw themselves and use m_gsSelectedStyle
 * for the selected state, and RadioButtonGroup sets IsSelected on its children.
 */
using STAR;
using UnityEngine;

namespace UI
{
    public class RadioButton : Frame
    {
        #region Variables

        protected bool m_bSelected;

        /// <summary>
        /// Style used by subclasses to draw the selected state. The constructor gives it the shared
        /// UI font and word wrapping, and subclasses fill in colours and images.
        /// </summary>
        protected GUIStyle m_gsSelectedStyle = new GUIStyle();

        #endregion

        #region Frame

        public RadioButton(string strName, string strAnchor, Vector2 v2LocalPosition,
            Vector2 v2Size, string strContent, string strEffect) 
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            m_gsSelectedStyle.font = STAR.Singleton<DataCenter>.Instance.UIFont;
            m_gsSelectedStyle.wordWrap = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Acts only when selected. It clears running animators, adds the "Selected" effect, and
        /// makes visible every child flagged to show on mouse-over, so those children stay visible
        /// without the mouse.
        /// </summary>
        public virtual void OnSelected()
        {
            if (!m_bSelected)
            {
                return;
            }

            ClearAnimators(false, null);
            AddEffect("Selected");

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].IsDisplayWhenMouseOver == true)
                {
                    m_frmChildren[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// While selected, no hover sound plays and the base hover handling is skipped.
        /// </summary>
        public override void OnMouseOver()
        {
            if (!m_bSelected)
            {
                STAR.Singleton<STAR.Sound.UISoundManager>.Instance.PlaySound(STAR.Sound.UISoundManager.UISoundType.Hover, false);
                base.OnMouseOver();
            }
        }

        public override void OnMouseOut()
        {
            if (!m_bSelected)
            {
                base.OnMouseOut();
            }
        }

        #endregion

        #region Properties

        public bool IsSelected
        {
            get
            {
                return m_bSelected;
            }
            // Setting true triggers OnSelected. Setting false only clears the flag and leaves the
            // visuals as they are until OnMouseOut is called, as RadioButtonGroup does.
            set
            {
                m_bSelected = value;
                if (m_bSelected)
                {
                    OnSelected();
                }
            }
        }

        #endregion
    }
}
