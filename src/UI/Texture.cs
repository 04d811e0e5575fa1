/*
 * Draws one Texture2D stretched over the frame's rectangle; no text is passed to Frame.
 */
using UnityEngine;

namespace UI
{
    public class Texture : Frame
    {
        private Texture2D m_texTexture;

        public Texture(string strName,
                       string strAnchor,
                       Vector2 v2LocalPosition,
                       Vector2 v2Size,
                       Texture2D texImage,
                       string strEffect)
            : base(strName,
                   strAnchor,
                   v2LocalPosition,
                   v2Size,
                   string.Empty,
                   strEffect)
        {
            m_texTexture = texImage;
        }

        protected override void DrawUI()
        {
            // The constructor accepts a null image, so each draw checks it and draws nothing
            // rather than calling GUI.DrawTexture.
            if (m_texTexture == null)
            {
                return;
            }

            GUI.DrawTexture(new Rect(WorldPosition.x,
                                     WorldPosition.y,
                                     Size.x,
                                     Size.y),
                            m_texTexture);
        }
    }
}
