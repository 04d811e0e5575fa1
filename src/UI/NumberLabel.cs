/*
 * Frame subclass whose DrawUI draws nothing, so it keeps its content without showing it.
 */
using UnityEngine;
using STAR;
using STAR.Sound;

namespace UI
{
	public class NumberLabel : Frame
	{		
		#region constructor
		public NumberLabel (string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, string strContent, string strEffect)
		: base(strName, strAnchor, v2LocalPosition, v2Size, strContent, strEffect)
		{
		}
		#endregion
		
		#region DrawUI
		protected override void DrawUI ()
		{
		}
		#endregion
	}
}
