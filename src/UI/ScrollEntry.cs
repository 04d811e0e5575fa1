/*
 * Container frame for scroll lists. It takes its constructor position as its world position and
 * overrides Align with an empty body, so its world position is never recomputed from anchor or
 * parent. Draw renders only the children, then checks mouse-over once if any child is shown only
 * on hover.
 */
using UnityEngine;

namespace UI
{
    public class ScrollEntry : Frame
    {
        /// <summary>
        /// ScrollEntry constructor
        /// </summary>
        public ScrollEntry(string strName, string strAnchor, Vector2 v2LocalPosition,
            Vector2 v2Size, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
        {
            // this is a little hack
            WorldPosition = v2LocalPosition;
        }

        /// <summary>
        /// Nothing of its own is drawn, and children are aligned only as bNeedAlign says.
        /// CheckMouseOver runs after all children, once per draw, when at least one child is
        /// flagged IsDisplayWhenMouseOver.
        /// </summary>
        public override void Draw(bool bNeedAlign)
        {
            if (!Visible)
            {
                return;
            }

            bool bChildClearMouseOver = false;

            // draw children
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].Draw(bNeedAlign);
                if (m_frmChildren[i].IsDisplayWhenMouseOver)
                {
                    bChildClearMouseOver = true;
                }
            }

            if (bChildClearMouseOver)
            {
                CheckMouseOver();
            }
        }

        /// <summary>
        /// Left empty, so the world position set in the constructor is kept as assigned.
        /// </summary>
        public override void Align()
        {

        }
    }
}
