/*
 * Reads the account and password fields next to the login button, hands them to Login, and starts
 * a cooldown on a sibling icon.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class LoginUIFunction
	{
		public LoginUIFunction()
		{
		}
		
		public static void OnLoginBtnClick (object sender)
		{
			UI.Button btn = sender as UI.Button;
			UI.TextField accountTF = btn.Parent.GetChild("Account") as UI.TextField;
			UI.PasswordField passwordTF = btn.Parent.GetChild("Password") as UI.PasswordField;
			
			if (accountTF!= null && passwordTF!=null)
			{
				Login(accountTF.Text, passwordTF.Text);
			}

			// The cooldown starts even when either field is missing and Login was skipped.
			UI.Icon iconImage = btn.Parent.GetChild("Icon") as UI.Icon;
			if (iconImage != null)
			{
				iconImage.StartCoolDown (10f, 0f);
			}
		}

		public static void Login (string strUserName, string strPassword)
		{
			Debug.Log (strUserName);
			STAR.Singleton<UIManager>.Instance.DisplayUI("CreateCharacter1", true);
			STAR.Singleton<UIManager>.Instance.HideUI("Login");
		}
	}
}
