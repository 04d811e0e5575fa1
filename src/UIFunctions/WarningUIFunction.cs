/*
 * Handlers and a setter for the "Warning" dialog held by the UIManager singleton; Confirm logs and
 * hides it.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class WarningUIFunction
	{
		public WarningUIFunction()
		{
		}

		#region Action Function

		public static void Confirm(object sender)
		{
			Debug.Log ("Warning Confirm");
			STAR.Singleton<UIManager>.Instance.HideUI("Warning");
		}
		
		#endregion
		
		
		#region Get Set Function
		
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Warning");
			return parentFrame;
		}

		/// <summary>
		/// Writes only to a child named "Text" and does nothing if the dialog or that child cannot
		/// be found.
		/// </summary>
		public static void SetText(string strText)
		{
			UI.Frame foundFrame = GetParentFrame();
			if (foundFrame == null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Text");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = strText;
			}
		}
		
		#endregion
	}
}
