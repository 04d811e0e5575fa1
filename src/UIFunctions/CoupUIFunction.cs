/*
 * Handles clicks on the Coup screen and fills its rows. ChooseCoup logs which ScrollEntry of its
 * ScrollView holds the clicked button, while Confirm and Refresh only log. SetCoup fills the Name,
 * Description and ChooseCoup children of the CoupN row in CoupList. SetCountdown updates the
 * Countdown label. Both setters re-fetch the Coup frame and return quietly on any missing link.
 */
using UnityEngine;
using STAR;

namespace UIFunctions
{
    public sealed class CoupUIFunction
    {
        public static void ChooseCoup(object sender)
        {
            // Precondition: the sender is a Button directly inside a ScrollEntry, which is
            // directly inside a ScrollView; the casts are unchecked.
            UI.Button btn = sender as UI.Button;

            UI.ScrollEntry scroEntry = btn.Parent as UI.ScrollEntry;

            UI.ScrollView scroView = scroEntry.Parent as UI.ScrollView;

            int iIndex = scroView.GetChildIndex(scroEntry);

            Debug.Log("Choose Coup " + iIndex);
        }

        public static void Confirm(object sender)
        {
            Debug.Log("Coup Confirm ");
        }

        public static void Refresh(object sender)
        {
            Debug.Log("Coup Refresh ");
        }

        private static UI.Frame GetParentFrame()
        {
            UI.Frame frmFrame = UIManager.Instance.GetFrame("Coup");

            return frmFrame;
        }

        public static void SetCoup(int iIndex, string strName, string strDescription, bool bChoosed)
        {
            UI.Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // A CoupList that is not a ScrollView becomes null here and ends the update.
            frmParentFrame = frmParentFrame.GetChild("CoupList") as UI.ScrollView;

            if (frmParentFrame == null)
            {
                return;
            }

            // iIndex 0 targets the row named Coup1.
            string strIndex = (iIndex + 1).ToString();

            frmParentFrame = frmParentFrame.GetChild("Coup" + strIndex);

            if (frmParentFrame == null)
            {
                return;
            }

            UI.Frame frmFrame = frmParentFrame.GetChild("Name");

            if (frmFrame != null)
            {
                frmFrame.Text = strName;
            }

            frmFrame = frmParentFrame.GetChild("Description");

            if (frmFrame != null)
            {
                frmFrame.Text = strDescription;
            }

            frmFrame = frmParentFrame.GetChild("ChooseCoup");

            if (frmFrame != null)
            {
                // The ChooseCoup button shows one of two fixed labels, depending on whether this
                // coup is chosen.
                if (bChoosed)
                {
                    frmFrame.Text = "取消选择";
                }
                else
                {
                    frmFrame.Text = "选取奇谋";
                }
            }
        }

        public static void SetCountdown(int iLeftTime)
        {
            UI.Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // Unlike on the Battle screen, this Countdown label is a direct child of the screen
            // frame.
            UI.CountdownLabel cdLabel = frmParentFrame.GetChild("Countdown") as UI.CountdownLabel;

            if (cdLabel != null)
            {
                cdLabel.LeftTime = iLeftTime;
            }
        }
    }
}
