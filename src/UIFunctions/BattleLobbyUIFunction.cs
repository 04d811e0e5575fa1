/*
 * Handles clicks on the BattleLobby screen and writes data into it. Row button handlers climb from
 * the clicked button to its ScrollEntry and ScrollView, find the entry's position and only log it;
 * QuickJoin only logs. The setters fetch the BattleLobby frame through UIManager on every call and
 * return silently at the first missing or wrongly typed link. They then write the entry count,
 * player fields or chat text into named children.
 */
using UnityEngine;
using STAR;
using UI;

namespace UIFunctions
{
    public sealed class BattleLobbyUIFunction
    {
        public static void InviteBattle(object sender)
        {
            // Precondition: the sender is a Button directly inside a ScrollEntry, which is
            // directly inside a ScrollView; none of these casts is null-checked.
            UI.Button btn = sender as UI.Button;

            ScrollEntry scroEntry = btn.Parent as ScrollEntry;

            ScrollView scroView = scroEntry.Parent as ScrollView;

            // The entry's position among the ScrollView's children is the only value the handler
            // reports.
            int iIndex = scroView.GetChildIndex(scroEntry);

            Debug.Log("Invite battle " + iIndex);
        }

        public static void AddFriend(object sender)
        {
            UI.Button btn = sender as UI.Button;

            ScrollEntry scroEntry = btn.Parent as ScrollEntry;

            ScrollView scroView = scroEntry.Parent as ScrollView;

            int iIndex = scroView.GetChildIndex(scroEntry);

            Debug.Log("Add Friend " + iIndex);
        }

        public static void ViewProfile(object sender)
        {
            UI.Button btn = sender as UI.Button;

            ScrollEntry scroEntry = btn.Parent as ScrollEntry;

            ScrollView scroView = scroEntry.Parent as ScrollView;

            int iIndex = scroView.GetChildIndex(scroEntry);

            Debug.Log("View Profile " + iIndex);
        }

        public static void PrivateChat(object sender)
        {
            UI.Button btn = sender as UI.Button;

            ScrollEntry scroEntry = btn.Parent as ScrollEntry;

            ScrollView scroView = scroEntry.Parent as ScrollView;

            int iIndex = scroView.GetChildIndex(scroEntry);

            Debug.Log("Private Chat " + iIndex);
        }

        public static void QuickJoin(object sender)
        {
            Debug.Log("QuickJoin");
        }

        /// <summary>
        /// Fetched anew on every call instead of cached; callers treat a null result as no screen
        /// and return.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmFrame = UIManager.Instance.GetFrame("BattleLobby");

            return frmFrame;
        }

        public static void SetPlayerCount(int iCount)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            ScrollView scroView = frmParentFrame.GetChild("PlayerList") as ScrollView;

            if (scroView != null)
            {
                // Applied only when a PlayerList child exists and is a ScrollView.
                scroView.EntryCount = iCount;
            }
        }

        public static void SetPlayer(int iIndex, int iLevel, string strName, int iGender)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // frmParentFrame is reused as a cursor down the path PlayerList, then PlayerN. A
            // PlayerList that is not a ScrollView becomes null here and stops the update.
            frmParentFrame = frmParentFrame.GetChild("PlayerList") as ScrollView;

            if (frmParentFrame == null)
            {
                return;
            }

            // Rows are named from 1: index 0 addresses Player1 and index 4 addresses Player5.
            string strIndex = (iIndex + 1).ToString();

            frmParentFrame = frmParentFrame.GetChild("Player" + strIndex);

            if (frmParentFrame == null)
            {
                return;
            }

            // Level, Name and Gender are each optional and filled only if present.
            Frame frmFrame = frmParentFrame.GetChild("Level");

            if (frmFrame != null)
            {
                frmFrame.Text = iLevel.ToString();
            }

            frmFrame = frmParentFrame.GetChild("Name");

            if (frmFrame != null)
            {
                frmFrame.Text = strName;
            }

            frmFrame = frmParentFrame.GetChild("Gender");

            if (frmFrame != null)
            {
                // Gender codes other than 0 and 1 leave the existing Gender text as it was.
                if (iGender == 0)
                {
                    frmFrame.Text = "Female";
                }
                else if (iGender == 1)
                {
                    frmFrame.Text = "Male";
                }
            }
        }

        public static void AddChatString(string str)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // Only a child typed as ChatArea receives the string; a child of another type is
            // ignored.
            ChatArea chtArea = frmParentFrame.GetChild("ChatArea") as ChatArea;

            if (chtArea != null)
            {
                chtArea.AddChatString(str);
            }
        }
    }
}
