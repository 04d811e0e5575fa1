using UnityEngine;

namespace UIFunctions
{
	/// <summary>
	/// Static setters for the "HeroInformation" child of the "Information" frame; each one quietly
	/// does nothing if its frame or child is missing.
	/// </summary>
	public sealed class HeroInformationUIFunction
	{
		#region Action Function
		
		public HeroInformationUIFunction()
		{
		}
		
		public static void PackUp (object sender)
		{
			Debug.Log ("Pack Up ");
		}
		
		public static void ClickIcon (object sender)
		{
			// The sender must be a UI.ButtonGroup, or the dereference on the next line throws.
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Click Icon " + buttonGroup.SelectedIndex);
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
			UI.Frame returnFrame = parentFrame.GetChild ("HeroInformation");
			return returnFrame;
		}
		
		/// <summary>
		/// Sets the strength.
		/// </summary>
		/// <param name="iStrength">I strength.</param>
		public static void SetStrength (int iStrength)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Strength");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iStrength.ToString();
			}
		}
		
		/// <summary>
		/// Sets the agility.
		/// </summary>
		/// <param name="iAgility">I agility.</param>
		public static void SetAgility (int iAgility)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Agility");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iAgility.ToString();
			}
		}
		
		/// <summary>
		/// Sets the knowledge.
		/// </summary>
		/// <param name="iKnowledge">I knowledge.</param>
		public static void SetKnowledge (int iKnowledge)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Knowledge");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iKnowledge.ToString();
			}
		}
		
		/// <summary>
		/// Sets the understanding.
		/// </summary>
		/// <param name="iUnderstanding">I understanding.</param>
		public static void SetUnderstanding (int iUnderstanding)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Understanding");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iUnderstanding.ToString();
			}
		}
		
		/// <summary>
		/// Sets the hP.
		/// </summary>
		/// <param name="iHP">I hP.</param>
		public static void SetHP (int iHP)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("HP");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iHP.ToString();
			}
		}
		
		/// <summary>
		/// Sets the mP.
		/// </summary>
		/// <param name="iMP">I mP.</param>
		/// <param name="iMaxMP">I max mP.</param>
		public static void SetMP (int iMP, int iMaxMP)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("MP");
			if (listGroupFrame != null)
			{
				// Shown as current over maximum, for example 30 and 50 become "30/50".
				listGroupFrame.Text = iMP.ToString() + "/" + iMaxMP.ToString();
			}
		}
		
		/// <summary>
		/// Sets the attack.
		/// </summary>
		/// <param name="iMinAttack">I min attack.</param>
		/// <param name="iMaxAttack">I max attack.</param>
		public static void SetAttack (int iMinAttack, int iMaxAttack)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Attack");
			if (listGroupFrame != null)
			{
				// Shown as a range, for example 12 and 18 become "12-18".
				listGroupFrame.Text = iMinAttack.ToString() + "-" + iMaxAttack.ToString();
			}
		}
		
		/// <summary>
		/// Sets the skill promote.
		/// </summary>
		/// <param name="iSkillPromote">I skill promote.</param>
		public static void SetSkillPromote (int iSkillPromote)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("SkillPromote");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iSkillPromote.ToString();
			}
		}
		
		/// <summary>
		/// Sets the defense.
		/// </summary>
		/// <param name="iDefense">I defense.</param>
		public static void SetDefense (int iDefense)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Defense");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iDefense.ToString();
			}
		}
		
		/// <summary>
		/// Sets the magic regain.
		/// </summary>
		/// <param name="iMagicRegain">I magic regain.</param>
		public static void SetMagicRegain (int iMagicRegain)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("MagicRegain");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iMagicRegain.ToString();
			}
		}
		#endregion
	}
}
