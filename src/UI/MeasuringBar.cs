/*
 * Draws a progress bar in four layers: an outer background, an optional inner track, a fill sized
 * by Progress (0 to 1), and an optional front overlay. The fill grows along one of four directions
 * chosen by a string at construction time.
 */
using UnityEngine;
using System;
using STAR;

namespace UI
{
	public class MeasuringBar : Frame
	{
		private float m_fProgress = 0f;
		private Vector2 m_v2ProgressPositionOffset = Vector2.zero;
		private EDirectionType m_eDirection;
		/// <summary>
		/// This is the fill's full extent in pixels along the direction of growth, when progress is
		/// 1.
		/// </summary>
		private int m_iProgressLength;
		
		private Texture2D m_texFrontImage;
		private Texture2D m_texProgressImage;
		private Texture2D m_texInBackgroundImage;
		private Texture2D m_texOutBackgroundImage;
		
		private enum EDirectionType
		{
			lefttoright,
			righttoleft,
			uptodown,
			downtoup
		}
		
		public MeasuringBar (
			string strName,
			string strAnchor,
			Vector2 v2LocalPosition,
			Vector2 v2Size,
			Vector2 v2ProgressPositionOffset,
			int iProgressLength,
			Texture2D texFrontImage,
			Texture2D texProgressImage,
			Texture2D texInBackgroundImage,
			Texture2D texOutBackgroundImage,
			string strDirection,
			string strEffect)
		: base (strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
		{
			m_v2ProgressPositionOffset=v2ProgressPositionOffset;
			m_iProgressLength=iProgressLength;
			m_texFrontImage = texFrontImage;
			m_texProgressImage = texProgressImage;
			m_texInBackgroundImage = texInBackgroundImage;
			m_texOutBackgroundImage = texOutBackgroundImage;
			// Direction names are matched after lowercasing, for example "LeftToRight". A string
			// that matches none of the enum names makes Enum.Parse throw.
			m_eDirection=(EDirectionType)Enum.Parse(typeof(EDirectionType), strDirection.ToLower());
		}
		
		protected override void DrawUI ()
		{
			if (!Visible)
				return;
			
			if (m_texOutBackgroundImage != null)
			{
				GUI.DrawTexture (
					new Rect (
						WorldPosition.x,
						WorldPosition.y,
						Size.x,
						Size.y
						),
					m_texOutBackgroundImage);
			}
			// Without a progress texture, only the outer background is drawn; the track and front
			// overlay are skipped.
			if (m_texProgressImage == null)
				return;
			
			// The side that does not grow keeps the texture's own pixel size.
			float fProgressImageWidth = m_texProgressImage.width;
			float fProgressImageHeight = m_texProgressImage.height;
			Vector2 v2ProgressPositionOffset = m_v2ProgressPositionOffset;
			
			switch (m_eDirection)
			{
			case EDirectionType.lefttoright:
				fProgressImageWidth = m_fProgress * m_iProgressLength;
				break;
			// For right-to-left and down-to-up, the offset marks the bar's far edge and the fill
			// extends back from it. For example, with progress 0.25 and length 200, the width is
			// 50 and x shifts left by 50.
			case EDirectionType.righttoleft:
				fProgressImageWidth = m_fProgress * m_iProgressLength;
				v2ProgressPositionOffset.x -= fProgressImageWidth;
				break;
			case EDirectionType.uptodown:
				fProgressImageHeight = m_fProgress * m_iProgressLength;
				break;
			case EDirectionType.downtoup:
				fProgressImageHeight = m_fProgress * m_iProgressLength;
				v2ProgressPositionOffset.y -= fProgressImageHeight;
				break;
			}
			
			if (m_texInBackgroundImage != null)
			{
				bool bVertical = m_eDirection == EDirectionType.uptodown || m_eDirection == EDirectionType.downtoup;
				// The track always spans the full length, moved back by that length in the
				// reversed directions so that it lines up with the fill.
				GUI.DrawTexture (
					new Rect (
						WorldPosition.x + m_v2ProgressPositionOffset.x - (m_eDirection == EDirectionType.righttoleft ? m_iProgressLength : 0),
						WorldPosition.y + m_v2ProgressPositionOffset.y - (m_eDirection == EDirectionType.downtoup ? m_iProgressLength : 0),
						bVertical ? fProgressImageWidth : (float)m_iProgressLength,
						bVertical ? (float)m_iProgressLength : fProgressImageHeight
						),
					m_texInBackgroundImage);
			}
			GUI.DrawTexture (
				new Rect (
					WorldPosition.x + v2ProgressPositionOffset.x,
					WorldPosition.y + v2ProgressPositionOffset.y,
					fProgressImageWidth,
					fProgressImageHeight
					),
				m_texProgressImage);
			if (m_texFrontImage != null)
			{
				GUI.DrawTexture (
					new Rect (
						WorldPosition.x,
						WorldPosition.y,
						Size.x,
						Size.y
						),
					m_texFrontImage);
			}
		}
		
		public float Progress
		{
			get { return m_fProgress; }
			// Values outside the range are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
			set { 
				if (value < 0f)
				{
					m_fProgress=0;
				}
				else if (value > 1f)
				{
					m_fProgress=1f;
				}
				else
				{
					m_fProgress=value;
				}
			}
		}
	}
}
