/*
 * Lets a ButtonGroup switch between five detail panels of the Information frame, and closes the
 * screen back to the lobby. ChooseInformation resolves all five panels by name before changing
 * anything, so a single missing panel aborts the switch and leaves visibility as it was. A
 * SelectedIndex from 0 to 4 then shows exactly one panel and hides the other four.
 */
using UnityEngine;
using STAR;

namespace UIFunctions
{
    public sealed class InformationUIFunction
    {
        public static void ChooseInformation(object sender)
        {
            // The sender must be a ButtonGroup; the index is logged before any lookup, so the log
            // appears even when the switch is abandoned.
            UI.ButtonGroup btnGroup = sender as UI.ButtonGroup;
            Debug.Log("Choose Information " + btnGroup.SelectedIndex);

            UI.Frame frmParentFrame = UIManager.Instance.GetFrame("Information");

            if (frmParentFrame == null)
            {
                return;
            }

            UI.Frame frmCharacterInformation = frmParentFrame.GetChild("CharacterInformation");

            if (frmCharacterInformation == null)
            {
                return;
            }

            UI.Frame frmHeroInformation = frmParentFrame.GetChild("HeroInformation");

            if (frmHeroInformation == null)
            {
                return;
            }

            UI.Frame frmSkillTreeInformation = frmParentFrame.GetChild("SkillTreeInformation");

            if (frmSkillTreeInformation == null)
            {
                return;
            }

            UI.Frame frmUnitsInformation = frmParentFrame.GetChild("UnitsInformation");

            if (frmUnitsInformation == null)
            {
                return;
            }

            UI.Frame frmLineupInformation = frmParentFrame.GetChild("LineupInformation");

            if (frmLineupInformation == null)
            {
                return;
            }

            // Index maps to panel as 0 Character, 1 Hero, 2 SkillTree, 3 Units, 4 Lineup; for
            // example, index 2 leaves only SkillTreeInformation visible.
            switch (btnGroup.SelectedIndex)
            {
                case 0:
                    frmCharacterInformation.Visible = true;
                    frmHeroInformation.Visible = false;
                    frmSkillTreeInformation.Visible = false;
                    frmUnitsInformation.Visible = false;
                    frmLineupInformation.Visible = false;
                    break;
                case 1:
                    frmCharacterInformation.Visible = false;
                    frmHeroInformation.Visible = true;
                    frmSkillTreeInformation.Visible = false;
                    frmUnitsInformation.Visible = false;
                    frmLineupInformation.Visible = false;
                    break;
                case 2:
                    frmCharacterInformation.Visible = false;
                    frmHeroInformation.Visible = false;
                    frmSkillTreeInformation.Visible = true;
                    frmUnitsInformation.Visible = false;
                    frmLineupInformation.Visible = false;
                    break;
                case 3:
                    frmCharacterInformation.Visible = false;
                    frmHeroInformation.Visible = false;
                    frmSkillTreeInformation.Visible = false;
                    frmUnitsInformation.Visible = true;
                    frmLineupInformation.Visible = false;
                    break;
                case 4:
                    frmCharacterInformation.Visible = false;
                    frmHeroInformation.Visible = false;
                    frmSkillTreeInformation.Visible = false;
                    frmUnitsInformation.Visible = false;
                    frmLineupInformation.Visible = true;
                    break;
                // Any other index, such as -1, changes no visibility, so the panel shown before
                // stays.
                default:
                    break;
            }
        }

        public static void Close(object sender)
        {
            Debug.Log("Close Information");
			// Hides Information before displaying Lobby, using the same DisplayUI argument as the
			// other screen changes.
			UIManager.Instance.HideUI("Information");
            UIManager.Instance.DisplayUI("Lobby", true);
        }
    }
}
