/*
 * Wraps an editable IMGUI text field in a Frame. The constructor sets the normal text color, the
 * background and centred alignment on the frame's Style. Each DrawUI pass draws the field, stores
 * edited text in m_strContent and fires the frame's event once per change.
 */
using UnityEngine;

namespace UI
{
    public class TextField : Frame
    {
        public TextField(string strName,
                         string strAnchor,
                         Vector2 v2LocalPosition,
                         Vector2 v2Size,
                         string strContent,
                         Color clrTextColor,
                         Texture2D texImage,
                         string strEffect)
            : base(strName,
                   strAnchor,
                   v2LocalPosition,
                   v2Size,
                   strContent,
                   strEffect)
        {
            Style.normal.textColor = clrTextColor;
            Style.normal.background = texImage;
            Style.alignment = TextAnchor.MiddleCenter;
        }

        protected override void DrawUI()
        {
            // GUI.TextField returns this pass's possibly edited text. Comparing it with the stored
            // content makes m_eEvent fire only on passes where the text really changed, not every
            // frame.
            string strText = GUI.TextField(new Rect(WorldPosition.x,
                                                    WorldPosition.y,
                                                    Size.x,
                                                    Size.y),
                                           m_strContent,
                                           Style);
            if (m_strContent != strText)
            {
                m_strContent = strText;

                // A frame with no bound event still keeps the edited text.
                if (m_eEvent != null)
                {
                    m_eEvent.Invoke();
                }
            }
        }
    }
}
