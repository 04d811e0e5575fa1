using UnityEngine;

namespace UIFunctions
{
	/// <summary>
	/// Static handlers and setters for the "CharacterInformation" child of the "Information" frame;
	/// the constructor holds no state.
	/// </summary>
	public sealed class CharacterInformationUIFunction
	{
		#region Action Function

		public CharacterInformationUIFunction()
		{
		}

		/// <summary>
		/// The sender must be a UI.ButtonGroup, since the cast uses "as" and the next line
		/// dereferences it, so any other sender throws a NullReferenceException.
		/// </summary>
		public static void ChooseHero (object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Hero " + buttonGroup.SelectedIndex);
		}

		public static void BuyEquip(object sender)
		{
			Debug.Log ("Buy Equip");
		}

		public static void ChooseTitle (object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Title " + buttonGroup.SelectedIndex);
		}

		#endregion


		#region Get Set Function

		/// <summary>
		/// Returns null when the "Information" frame is absent, and every setter below then returns
		/// without doing anything.
		/// </summary>
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Information");
			if (parentFrame == null)
			{
				return null;
			}
			UI.Frame returnFrame = parentFrame.GetChild ("CharacterInformation");
			return returnFrame;
		}
		
		/// <summary>
		/// Sets the hero.
		/// </summary>
		/// <param name="texPic">Tex pic.</param>
		/// <param name="strDesc">String desc.</param>
		public static void SetHero (Texture2D texPic, string strDesc)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("HeroPic");
			// A null texture leaves the current picture in place; all three style states get the
			// same texture so the picture does not change on hover or press.
			if (listGroupFrame != null && texPic != null)
			{
				listGroupFrame.Style.normal.background = texPic;
				listGroupFrame.Style.hover.background = texPic;
				listGroupFrame.Style.active.background = texPic;
			}
			listGroupFrame = foundFrame.GetChild ("HeroDesc");
			// An empty description leaves the old text, but a null description still gets past
			// this check and is assigned.
			if (listGroupFrame != null && strDesc != string.Empty)
			{
				listGroupFrame.Text = strDesc;
			}
		}

		/// <summary>
		/// Sets the hero portrait.
		/// </summary>
		/// <param name="iIndex">I index.</param>
		/// <param name="texPic">Tex pic.</param>
		public static void SetHeroPortrait (int iIndex,Texture2D texPic)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("Heroes");
			if (foundFrame == null)
			{
				return;
			}
			
			// Callers pass a zero-based index while the child frames are named from one, so index
			// 0 fills "Hero1".
			string strIndex = (iIndex+1).ToString();
			UI.Frame listGroupFrame = foundFrame.GetChild ("Hero"+strIndex);
			if (listGroupFrame != null && texPic != null)
			{
				listGroupFrame.Style.normal.background = texPic;
				listGroupFrame.Style.hover.background = texPic;
				listGroupFrame.Style.active.background = texPic;
			}
		}

		/// <summary>
		/// Sets the account.
		/// </summary>
		/// <param name="strAccount">String account.</param>
		public static void SetAccount (string strAccount)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Account");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = strAccount;
			}
		}

		/// <summary>
		/// Sets the name.
		/// </summary>
		/// <param name="strName">String name.</param>
		public static void SetName (string strName)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("Name");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = strName;
			}
		}

		/// <summary>
		/// Sets the name of the pvP level.
		/// </summary>
		/// <param name="strPvPLevel">String Rank.</param>
		public static void SetPvPLevel (string strPvPLevel)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("PvPLevel");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = strPvPLevel;
			}
		}

		/// <summary>
		/// Sets the pvP point.
		/// </summary>
		/// <param name="iPvPPoint">I pv pp oint.</param>
		public static void SetPvPPoint (int iPvPPoint)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("PvPPoint");
			if (listGroupFrame != null)
			{
				// The number is shown with a fixed English suffix, for example 12 becomes "12
				// Point".
				listGroupFrame.Text = iPvPPoint.ToString() + " Point";
			}
		}
		
		/// <summary>
		/// Sets the win count.
		/// </summary>
		/// <param name="iWinCount">I win count.</param>
		public static void SetWinCount (int iWinCount)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("WinCount");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iWinCount.ToString() + " Match";
			}
		}

		/// <summary>
		/// Sets the lose count.
		/// </summary>
		/// <param name="iLoseCount">I lose count.</param>
		public static void SetLoseCount (int iLoseCount)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("LoseCount");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iLoseCount.ToString() + " Match";
			}
		}
		
		/// <summary>
		/// Sets the draw count.
		/// </summary>
		/// <param name="iDrawCount">I draw count.</param>
		public static void SetDrawCount (int iDrawCount)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("DrawCount");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = iDrawCount.ToString() + " Match";
			}
		}

		/// <summary>
		/// Sets the win rate.
		/// </summary>
		/// <param name="iWinRate">I win rate.</param>
		public static void SetWinRate (int iWinRate)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			UI.Frame listGroupFrame = foundFrame.GetChild ("WinRate");
			if (listGroupFrame != null)
			{
				// The value is shown as a whole percent, for example 57 becomes "57%"; this method
				// does no scaling.
				listGroupFrame.Text = iWinRate.ToString() + "%";
			}
		}

		/// <summary>
		/// Sets the title.
		/// </summary>
		/// <param name="iIndex">I index.</param>
		/// <param name="strTitle">String title.</param>
		public static void SetTitle (int iIndex, string strTitle)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("Titles");
			if (foundFrame == null)
			{
				return;
			}
			
			// Zero-based index to one-based name, so index 2 fills "Title3"; an empty title leaves
			// the old text.
			string strIndex = (iIndex+1).ToString();
			UI.Frame listGroupFrame = foundFrame.GetChild ("Title"+strIndex);
			if (listGroupFrame != null && strTitle != string.Empty)
			{
				listGroupFrame.Text = strTitle;
			}
		}

		/// <summary>
		/// Sets the index of the selected title.
		/// </summary>
		/// <param name="iIndex">I index.</param>
		public static void SetSelectedTitleIndex (int iIndex)
		{
			UI.Frame foundFrame = GetParentFrame();
			if(foundFrame==null)
			{
				return;
			}
			// "Titles" must be a UI.ButtonGroup for the selection to be set; any other frame type
			// is silently ignored.
			UI.ButtonGroup buttonGroup = foundFrame.GetChild ("Titles") as UI.ButtonGroup;
			if(buttonGroup!=null)
			{
				buttonGroup.SelectedIndex = iIndex;
			}
		}
		#endregion
	}
}
