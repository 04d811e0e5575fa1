/*
 * Draws an editable masked text field whose typed text is stored as the frame's content.
 */
using UnityEngine;

namespace UI
{
	public class PasswordField : Frame
	{
		#region constructor
		public PasswordField (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, Color clrTextColor, Texture2D texImage, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
		{
			Style.normal.textColor = clrTextColor;
			Style.normal.background = texImage;
        }
		#endregion
		
		#region DrawUI
		protected override void DrawUI()
		{
            // GUI.PasswordField returns the edited string each frame, so it is written back to
            // keep the typing. Each character is shown as '*'.
            m_strContent = GUI.PasswordField(
                    new Rect(
				        WorldPosition.x,
				        WorldPosition.y, 
				        Size.x,
				        Size.y), m_strContent, "*"[0], Style );
		}

		#endregion
	}
}
