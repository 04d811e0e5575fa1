/*
 * Click handlers for unit upgrade button groups; each one logs its unit type with the group's
 * selected index and changes nothing else.
 */
using UnityEngine;

namespace UIFunctions
{
	public sealed class UnitsInformationUIFunction
	{
		public UnitsInformationUIFunction()
		{
		}
		public static void  UpgradeInfantry(object sender)
		{
			// Every handler here expects sender to be a UI.ButtonGroup, since SelectedIndex is
			// read from the cast result directly.
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Upgrade Infantry " + buttonGroup.SelectedIndex);
		}
		public static void UpgradeArcher(object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Upgrade Archer " + buttonGroup.SelectedIndex);
		}
		public static void UpgradeCavalry(object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Upgrade Cavalry " + buttonGroup.SelectedIndex);
		}
		public static void UpgradeMage(object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Upgrade Mage " + buttonGroup.SelectedIndex);
		}
		public static void UpgradeMachinery(object sender)
		{
			UI.ButtonGroup buttonGroup = sender as UI.ButtonGroup;
			Debug.Log ("Upgrade Machinery " + buttonGroup.SelectedIndex);
		}
	}
}
