/*
 * Shows and hides the help window and records its visibility in HelpVisible.
 */
using UnityEngine;
using STAR;

namespace PhoneUIFunctions
{
    public sealed class Help
    {
        public static void Show()
        {
            Singleton<UIManager>.Instance.DisplayUI("HelpWindow", true);
            HelpVisible = true;
        }


        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI("HelpWindow");
            HelpVisible = false;
        }


        public static void HideHelp(object sender)
        {
            Hide();
        }

        /// <summary>
        /// Updated by Show and Hide; HideHelp goes through Hide, so it updates the flag too.
        /// </summary>
        public static bool HelpVisible = false;
    }
}
