/*
 * Draws a boxed frame: the constructor sets text color, background texture and top-centered text
 * on the inherited Style, and DrawUI paints a GUI.Box at WorldPosition with the frame's text, with
 * children drawn over it by Frame.Draw.
 */
using UnityEngine;

namespace UI
{
    public class Group : Frame
    {
        public Group(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, Color clrTextColor, Texture2D texImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
        {
            Style.normal.textColor = clrTextColor;
            Style.normal.background = texImage;
            Style.alignment = TextAnchor.UpperCenter;
        }

        protected override void DrawUI()
        {
            GUI.Box(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_strContent, Style);
        }
    }
}
