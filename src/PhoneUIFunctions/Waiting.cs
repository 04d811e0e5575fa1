/*
 * Shows or hides the "Waiting" UI through the UIManager singleton.
 */
using STAR;

namespace PhoneUIFunctions
{
	public sealed class Waiting
	{
		public static void Show()
		{
			Singleton<UIManager>.Instance.DisplayUI("Waiting", true);
		}

		public static void Hide()
		{
			Singleton<UIManager>.Instance.HideUI("Waiting");
		}
	}
}
