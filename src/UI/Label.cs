/*
 * Draws static text over an optional background texture. When the label is disabled, the text is
 * tinted red.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class Label : Frame
	{
		#region constructor
		public Label (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, TextAnchor taTextAnchor, Color clrTextColor, Texture2D texImage, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
		{
			Style.normal.textColor = clrTextColor;
			Style.normal.background = texImage;
			Style.alignment = taTextAnchor;
		}
		#endregion
		
		#region DrawUI
		protected override void DrawUI ()
		{
            if (Disabled == true)
            {
                GUI.contentColor = Color.red;
            }
            GUI.Label(
				new Rect(
					WorldPosition.x,
					WorldPosition.y, 
					Size.x,
					Size.y),
				m_strContent,
				Style);
            if (Disabled == true)
            {
                // The tint is reset to plain white rather than to the colour that was set before,
                // so any other GUI code that runs later starts from white.
                GUI.contentColor = Color.white;
            }
		}
		#endregion
	}
}
