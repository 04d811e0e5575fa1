/*
 * Handles clicks on the "SkillTreeInformation" panel inside "Information" and sets skill icons on
 * its "SkillTree" frame by slot number.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class SkillTreeInformationUIFunction
	{
		#region Action Function
		
		public SkillTreeInformationUIFunction()
		{
		}

		public static void ChooseHero (object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Hero " + buttonGroup.SelectedIndex);

			// Indices 3, 4 and 5 map to "Skill4", "Skill5" and "Skill6", and with a null texture
			// their pictures stay as they are while their PremiseIndex becomes 1.
			SetSkill(3, null, string.Empty, 1);
			SetSkill(4, null, string.Empty, 1);
			SetSkill(5, null, string.Empty, 1);
		}

		public static void UpgradeSkill (object sender)
		{
			// Expects sender to be a UI.ButtonGroup and only logs its selected index.
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Hero " + buttonGroup.SelectedIndex);
		}

		#endregion
		
		
		#region Get Set Function
		
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Information");
			if (parentFrame == null)
			{
				return null;
			}
			UI.Frame returnFrame = parentFrame.GetChild ("SkillTreeInformation");
			return returnFrame;
		}
		
		/// <summary>
		/// Sets the Skill.
		/// </summary>
		/// <param name="iIndex">Index.</param>
		/// <param name="texPic">Tex pic.</param>
		/// <param name="strTip">String tip.</param>
		/// <param name="iPremiseIndex">I Premise index.</param>
		public static void SetSkill (int iIndex, Texture2D texPic, string strTip, int iPremiseIndex)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("SkillTree");
			if (foundFrame == null)
			{
				return;
			}
			
			string strIndex = (iIndex+1).ToString();
			// A missing slot or one that is not a UI.SkillTreeIcon makes the call do nothing.
			UI.SkillTreeIcon listGroupFrame = foundFrame.GetChild ("Skill"+strIndex) as UI.SkillTreeIcon;
			if (listGroupFrame != null)
			{
				if (texPic != null)
				{
					listGroupFrame.Style.normal.background = texPic;
					listGroupFrame.Style.hover.background = texPic;
					listGroupFrame.Style.active.background = texPic;
				}

				// PremiseIndex is set even when texPic is null, so a call can update the premise
				// alone.
				listGroupFrame.PremiseIndex = iPremiseIndex;
			}
		}
		#endregion
	}
}
