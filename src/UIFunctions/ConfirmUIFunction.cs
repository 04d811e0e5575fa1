/*
 * Handlers and a setter for the dialog registered as "Confirm" with the UIManager singleton. Both
 * buttons log and hide that dialog, and SetText writes into its "Text" child.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class ConfirmUIFunction
	{
		public ConfirmUIFunction()
		{
		}

		#region Action Function
		
		public static void Confirm(object sender)
		{
			Debug.Log ("ConfirmUI Confirm");
			STAR.Singleton<UIManager>.Instance.HideUI("Confirm");
		}
		
		/// <summary>
		/// Cancel does the same as Confirm apart from the log text, and neither passes the choice
		/// back to any caller.
		/// </summary>
		public static void Cancel(object sender)
		{
			Debug.Log ("ConfirmUI Cancel");
			STAR.Singleton<UIManager>.Instance.HideUI("Confirm");
		}
		
		#endregion
		
		
		#region Get Set Function
		
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Confirm");
			return parentFrame;
		}
		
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
