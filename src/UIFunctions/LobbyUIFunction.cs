/*
 * Button handlers and a chat setter for the "Lobby" screen held by the UIManager singleton. Only
 * OpenBattleUI and OpenCharacterUI switch screens, each showing its target and hiding "Lobby", and
 * every other handler only logs.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class LobbyUIFunction
	{
		public LobbyUIFunction()
		{
		}

		#region Action Function

		public static void OpenPracticeUI (object sender)
		{
			Debug.Log ("Open PracticeUI ");
		}

		public static void OpenTaskUI (object sender)
		{
			Debug.Log ("Open TaskUI ");
		}

		public static void OpenEventUI (object sender)
		{
			Debug.Log ("Open EventUI ");
		}

		public static void OpenSmithyUI (object sender)
		{
			Debug.Log ("Open SmithyUI ");
		}

		public static void OpenBattleUI (object sender)
		{
			Debug.Log ("Open BattleUI ");
			// Shows "BattleLobby" before hiding "Lobby", while OpenCharacterUI below does the two
			// steps in the opposite order.
			STAR.Singleton<UIManager>.Instance.DisplayUI("BattleLobby", true);
			STAR.Singleton<UIManager>.Instance.HideUI("Lobby");
		}

		public static void OpenRankUI (object sender)
		{
			Debug.Log ("Open RankUI ");
		}

		public static void OpenMallUI (object sender)
		{
			Debug.Log ("Open MallUI ");
		}

		public static void OpenActivityUI (object sender)
		{
			Debug.Log ("Open ActivityUI ");
		}

		public static void OpenCharacterUI (object sender)
		{
			Debug.Log ("Open CharacterUI ");
			STAR.Singleton<UIManager>.Instance.HideUI("Lobby");
			STAR.Singleton<UIManager>.Instance.DisplayUI("Information", true);
		}

		public static void OpenFriendUI (object sender)
		{
			Debug.Log ("Open FriendUI ");
		}

		public static void OpenSquadUI (object sender)
		{
			Debug.Log ("Open SquadUI ");
		}

		public static void OpenMailUI (object sender)
		{
			Debug.Log ("Open MailUI ");
		}

		public static void OpenSystemUI (object sender)
		{
			Debug.Log ("Open SystemUI ");
		}

		#endregion


		#region Get Set Function
		
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Lobby");
			return parentFrame;
		}
		
		/// <summary>
		/// Lobby, Chat and ChatArea are looked up by name on every call, so lines added while the
		/// lobby frame is not found are lost.
		/// </summary>
		public static void AddChatString(string str)
		{
			UI.Frame foundFrame = GetParentFrame();
			if (foundFrame == null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("Chat");
			if (foundFrame == null)
			{
				return;
			}
			
			// The line is passed on only when "Chat" holds a "ChatArea" child of type UI.ChatArea;
			// otherwise the string is dropped without notice.
			UI.ChatArea listGroupArea = foundFrame.GetChild ("ChatArea") as UI.ChatArea;
			if (listGroupArea != null)
			{
				listGroupArea.AddChatString(str);
			}
		}

		#endregion
	}
}
