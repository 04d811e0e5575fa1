/*
 * Shows a row of child frames as a bar whose filled length follows the selected index: children at
 * positions up to SelectedIndex are visible and the rest are hidden. AddChild and the
 * SelectedIndex setter apply the same rule, so the bar matches the index whether children arrive
 * before or after it is set.
 */
using System;
using UnityEngine;
using STAR;
using STAR.Input;
using STAR.Util;
namespace UI
{
    public class ValueBar : ButtonGroup
    {
        #region 构造与析构

        public ValueBar(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, int iSelect, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, iSelect, strEffect)
        {
        }

        #endregion

        #region 虚函数

        /// <summary>
        /// add a child frame
        /// </summary>
        /// <param name="frmChild">child frame</param>
        public override void AddChild(Frame frmChild)
        {
            base.AddChild(frmChild);
            // Compares the child count after base.AddChild has run: with m_iSelectedIndex 2, the
            // first three children added stay visible and the fourth onward are hidden.
            if (m_frmChildren.Count <= m_iSelectedIndex + 1)
            {
                frmChild.Visible = true;
            }
            else
            {
                frmChild.Visible = false;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// get or set selected index
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                return m_iSelectedIndex;
            }
            set
            {
                m_iSelectedIndex = value;
                // A negative index hides every child. An index past the last child shows them all,
                // because the value is not clamped.
                for (int i = 0; i < m_frmChildren.Count; ++i)
                {
                    if (i <= m_iSelectedIndex)
                    {
                        m_frmChildren[i].Visible = true;
                    }
                    else
                    {
                        m_frmChildren[i].Visible = false;
                    }
                }
            }
        }

        #endregion
    }
}
