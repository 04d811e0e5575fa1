/*
 * Drives a two-step character creation flow through UIManager HideUI and DisplayUI calls. Choosing
 * a character hides CreateCharacter1 and shows CreateCharacter2, Create moves on to Lobby, and
 * Return goes back to step one; the other handlers only log. SetHero fills one numbered hero
 * button and its name label on step one, and SetHeroInfo fills the picture and texts on step two.
 * Both skip a null picture, an empty string or a missing child.
 */
using UnityEngine;
using STAR;
using UI;

namespace UIFunctions
{
    public sealed class CreateCharacterUIFunction
    {
        public static void CheckNickNameAvailable(object sender)
        {
            // The sender must be a TextField; only its current text is logged.
            UI.TextField txtNickName = sender as UI.TextField;
            Debug.Log(txtNickName.Text);
        }

        public static void ChooseCharacter(object sender)
        {
            UI.ButtonGroup btnGroup = sender as UI.ButtonGroup;
            Debug.Log("Choose Character " + btnGroup.SelectedIndex);

            // Each step change hides the current frame by name, then displays the next.
            UIManager.Instance.HideUI("CreateCharacter1");
            UIManager.Instance.DisplayUI("CreateCharacter2", true);
        }

        public static void Exit(object sender)
        {
            Debug.Log("Exit");
        }
        
        public static void ChooseGender(object sender)
        {
            UI.ButtonGroup btnGroup = sender as UI.ButtonGroup;
            Debug.Log("Choose Gender " + btnGroup.SelectedIndex);
        }
        
        public static void Create(object sender)
        {
            Debug.Log("Create");
            UIManager.Instance.HideUI("CreateCharacter2");
            UIManager.Instance.DisplayUI("Lobby", true);
        }

		public static void Return(object sender)
		{
			Debug.Log("Return");
			UIManager.Instance.HideUI("CreateCharacter2");
			UIManager.Instance.DisplayUI("CreateCharacter1", true);
		}

        public static void SetHero(int iIndex, Texture2D texPic, string strName)
        {
            Frame frmParentFrame = UIManager.Instance.GetFrame("CreateCharacter1");

            if (frmParentFrame == null)
            {
                return;
            }

            Frame frmHeroes = frmParentFrame.GetChild("Heroes");

            if (frmHeroes == null)
            {
                return;
            }

            // Heroes are named from 1: iIndex 0 sets Hero1 inside Heroes and the label Hero1Name.
            string strIndex = (iIndex + 1).ToString();

            Frame frmFrame = frmHeroes.GetChild("Hero" + strIndex);

            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }

            // The name label is looked up on CreateCharacter1 itself, not inside Heroes.
            frmFrame = frmParentFrame.GetChild("Hero" + strIndex + "Name");

            // Only an empty string is skipped; a null name passes this check and is assigned.
            if (frmFrame != null && strName != string.Empty)
            {
                frmFrame.Text = strName;
            }
        }

        public static void SetHeroInfo(Texture2D texPic, string strName, string strTalent, string strIntro)
        {
            Frame frmParentFrame = UIManager.Instance.GetFrame("CreateCharacter2");

            if (frmParentFrame == null)
            {
                return;
            }

            Frame frmFrame = frmParentFrame.GetChild("HeroPic");

            // Each child here is handled on its own, so a missing HeroPic or a null texture does
            // not stop the text updates below.
            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }

            frmFrame = frmParentFrame.GetChild("HeroName");

            if (frmFrame != null && strName != string.Empty)
            {
                frmFrame.Text = strName;
            }

            frmFrame = frmParentFrame.GetChild("HeroTalent");

            if (frmFrame != null && strTalent != string.Empty)
            {
                frmFrame.Text = strTalent;
            }

            frmFrame = frmParentFrame.GetChild("HeroIntro");

            if (frmFrame != null && strIntro != string.Empty)
            {
                frmFrame.Text = strIntro;
            }
        }
    }
}
