/*
 * Drives the "LineupInformation" panel inside "Information". Handlers find which unit entry or
 * radio slot was used by walking up from the sender, and setters fill unit and hero slots found by
 * name. Each setter returns silently at the first missing frame on its path.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class LineupInformationUIFunction
	{
		public LineupInformationUIFunction()
		{
		}

		public static void EnableUnit (object sender)
		{
			UI.Button button = sender as UI.Button;
			UI.ScrollEntry buttonParent = button.Parent as UI.ScrollEntry;
			// The sender must sit in a ScrollEntry that sits in a ScrollView, and the entry's
			// position among the view's children is the unit index that gets logged.
			UI.ScrollView groupParent = buttonParent.Parent as UI.ScrollView;
			int iEntryIndex = groupParent.GetChildIndex(buttonParent);
			Debug.Log ("Enable Unit " + iEntryIndex);
		}

		public static void ChooseColor (object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Hero " + buttonGroup.SelectedIndex);
		}
		
		public static void ChooseHero (object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Choose Hero " + buttonGroup.SelectedIndex);
		}

		public static void Clear (object sender)
		{
			UI.Button button = sender as UI.Button;
			// Expects the button to be nested in a RadioButton inside a RadioButtonGroup; the
			// group's selected index, not the button's own position, is what gets logged.
			UI.RadioButton buttonParent = button.Parent as UI.RadioButton;
			UI.RadioButtonGroup groupParent = buttonParent.Parent as UI.RadioButtonGroup;
			Debug.Log ("Clear " + groupParent.SelectedIndex);
		}

		#region Get Set Function
		
		private static UI.Frame GetParentFrame ()
		{
			UI.Frame parentFrame = STAR.Singleton<UIManager>.Instance.GetFrame("Information");
			if (parentFrame == null)
			{
				return null;
			}
			UI.Frame returnFrame = parentFrame.GetChild ("LineupInformation");
			return returnFrame;
		}

		public static void SetUnitCount (int iCount)
		{
			UI.Frame foundFrame = GetParentFrame();
			if (foundFrame == null)
			{
				return;
			}
			UI.ScrollView listGroupFrame = foundFrame.GetChild ("UnitList") as UI.ScrollView;
			if (listGroupFrame != null)
			{
				listGroupFrame.EntryCount = iCount;
			}
		}

		public static void SetUnit (int iIndex, Texture2D texPic, bool bEnable)
		{
			UI.Frame foundFrame = GetParentFrame();
			if (foundFrame == null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("UnitList");
			if (foundFrame == null)
			{
				return;
			}
			
			// Slots are named from one while iIndex counts from zero, so iIndex 0 looks up "Unit1"
			// and iIndex 4 looks up "Unit5".
			string strIndex = (iIndex+1).ToString();
			foundFrame = foundFrame.GetChild ("Unit" + strIndex);
			if (foundFrame == null)
			{
				return;
			}

			UI.Frame listGroupFrame = foundFrame.GetChild ("Portrait");
			// A null texture keeps the current portrait, and all three style states get the same
			// image so it does not change under the pointer.
			if (listGroupFrame != null && texPic != null)
			{
				listGroupFrame.Style.normal.background = texPic;
				listGroupFrame.Style.hover.background = texPic;
				listGroupFrame.Style.active.background = texPic;
			}

			listGroupFrame = foundFrame.GetChild ("EnableUnit");
			if (listGroupFrame != null)
			{
				// The button label is picked from bEnable alone, with one fixed string for true
				// and another for false.
				if (bEnable)
				{
					listGroupFrame.Text = "下场";
				}
				else
				{
					listGroupFrame.Text = "上场";
				}
			}
		}

		public static void SetHero (int iIndex, Texture2D texPic, string strName, int iLevel, float fEXP)
		{
			UI.Frame foundFrame = GetParentFrame();
			if (foundFrame == null)
			{
				return;
			}
			foundFrame = foundFrame.GetChild ("Heroes");
			if (foundFrame == null)
			{
				return;
			}
			
			string strIndex = (iIndex+1).ToString();
			foundFrame = foundFrame.GetChild ("Hero" + strIndex);
			if (foundFrame == null)
			{
				return;
			}
			
			UI.Frame listGroupFrame = foundFrame.GetChild ("Portrait");
			if (listGroupFrame != null && texPic != null)
			{
				listGroupFrame.Style.normal.background = texPic;
				listGroupFrame.Style.hover.background = texPic;
				listGroupFrame.Style.active.background = texPic;
			}
			
			listGroupFrame = foundFrame.GetChild ("Name");
			if (listGroupFrame != null)
			{
				listGroupFrame.Text = strName;
			}
			
			listGroupFrame = foundFrame.GetChild ("Level");
			if (listGroupFrame != null)
			{
				// Level is appended without formatting, so iLevel 7 shows as "Lv.7".
				listGroupFrame.Text = "Lv." + iLevel;
			}

			UI.MeasuringBar listGroupBar = foundFrame.GetChild ("EXP") as UI.MeasuringBar;
			if (listGroupBar != null)
			{
				// fEXP goes to the bar's Progress unchanged, with no clamping or scaling here.
				listGroupBar.Progress = fEXP;
			}
		}

		#endregion
	}
}
