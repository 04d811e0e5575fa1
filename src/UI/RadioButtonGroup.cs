/*
 * Button group that accepts only RadioButton children and leaves selected only the child at the
 * stored index. The SelectedIndex setter selects the child at that index and deselects every other
 * selected child. Adding a child reapplies the current index so the newcomer matches it.
 */
using UnityEngine;

namespace UI
{
    public class RadioButtonGroup : ButtonGroup
    {
        #region Frame

        public RadioButtonGroup(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            int iSelect, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect)
        {
        }

        #endregion

        #region Children

        /// <summary>
        /// Frames that are not RadioButton are dropped silently. Reassigning SelectedIndex after
        /// each add means a child arriving at the stored index is selected at once.
        /// </summary>
        public override void AddChild(Frame frmChild)
        {
            if (frmChild is RadioButton)
            {
                base.AddChild(frmChild);
                SelectedIndex = m_iSelectedIndex;
            }
        }

        public override int SelectedIndex
        {
            get
            {
                return m_iSelectedIndex;
            }
            set
            {
                // The index is stored even when it falls outside the child range. In that case no
                // child matches and every selected child is deselected, so -1 clears the group.
                // The cast holds because AddChild admits only RadioButton.
                m_iSelectedIndex = value;

                for (int i = 0; i < m_frmChildren.Count; i++)
                {
                    RadioButton radButton = (RadioButton)m_frmChildren[i];

                    if (i != m_iSelectedIndex && radButton.IsSelected)
                    {
                        // The flag is cleared first because OnMouseOut does nothing while a button
                        // is selected. This order lets it restore the unhovered look.
                        radButton.IsSelected = false;
                        radButton.OnMouseOut();
                    }
                    else if (i == m_iSelectedIndex)
                    {
                        // Assigned even if already selected, so OnSelected runs again for the
                        // chosen child.
                        radButton.IsSelected = true;
                    }
                }
            }
        }

        #endregion

        #region Events

        public override void OnSelectChanged(Frame frmSelected)
        {
            base.OnSelectChanged(frmSelected);
        }

        #endregion
    }
}
