/*
 * A Frame that draws a RenderTexture stretched over its own world rectangle, and draws nothing
 * while no texture is set.
 */
using UI.Animator;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 該類別是實作在Frame上繪製RenderTexture的類別
    /// </summary>
    public class Avatar : Frame
    {
        private RenderTexture m_rtTexImage; //Texture類型

        /// <summary>
        /// Constructor.
        /// </summary>
        public Avatar(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, RenderTexture texImage, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
        {
            if (texImage != null)
            {
                m_rtTexImage = texImage;
            }
        }

        /// <summary>
        /// 把texture畫在frame上
        /// </summary>
        protected override void DrawUI()
        {
            if (m_rtTexImage == null)
            {
                return;
            }

            // The rectangle comes from the frame's WorldPosition and Size, so the texture is
            // stretched to fit the frame.
            GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_rtTexImage);
        }
    }
}
