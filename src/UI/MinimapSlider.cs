/*
 * Draws a horizontal slider with optional cap textures stuck to the left and right of its thumb.
 * It raises its event whenever the user moves the value.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class MinimapSlider : Slider
	{
		protected Texture2D m_texThumbLeft;
		
		protected Texture2D m_texThumbRight;
		
		public MinimapSlider (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, Texture2D texNormalImage, Texture2D texHoverImage,
				Texture2D texThumbNormalImage, Texture2D texThumbHoverImage, Texture2D texThumbActiveImage, Texture2D texThumbLeft, Texture2D texThumbRight, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, texNormalImage, texHoverImage, texThumbNormalImage, texThumbHoverImage, texThumbActiveImage,
			string.Empty, strEffect)
		{
			m_texThumbLeft = texThumbLeft;
			m_texThumbRight = texThumbRight;
		}
		
		protected override void DrawUI()
		{
			float fPrevious = m_fProgress;
			float fNewProgress = GUI.HorizontalSlider (new Rect(
				WorldPosition.x,
				WorldPosition.y,
				Size.x,
				Size.y), fPrevious,0,1, Style, m_gsThumbStyle);
			
			// The thumb's left edge moves over the width left once the thumb is taken away. For
			// example, with width 200, thumb 20 and progress 0.5, the edge is at WorldPosition.x +
			// 90.
			float fThumbPositionX = (float)WorldPosition.x + (Size.x - m_gsThumbStyle.fixedWidth) * fNewProgress ;
			
			// The caps are scaled to the slider height while keeping their aspect ratio. A 10×40
			// cap at height 20 becomes 5 wide and ends at the thumb's edge.
			if (m_texThumbLeft != null)
				GUI.DrawTexture (new Rect(fThumbPositionX - ((m_texThumbLeft.width*Size.y)/m_texThumbLeft.height), WorldPosition.y,(m_texThumbLeft.width*Size.y)/m_texThumbLeft.height,Size.y), m_texThumbLeft);
			
			if (m_texThumbRight != null)
				GUI.DrawTexture (new Rect(fThumbPositionX + m_gsThumbStyle.fixedWidth, WorldPosition.y,(m_texThumbRight.width*Size.y)/m_texThumbRight.height,Size.y), m_texThumbRight);
				
			// The event fires only when the value actually changed this frame, not on every
			// redraw.
			if (fNewProgress != fPrevious)
			{
				m_fProgress = fNewProgress;
				
				if (m_eEvent != null)
				{
					m_eEvent.Invoke();
				}
			}
		}
	}
}
