/*
 * Opens and closes the credits screen, then returns to the login screen.
 */
using UnityEngine;
using STAR;

namespace PhoneUIFunctions
{
    public sealed class Credits
    {
        public static void Show()
        {
            Singleton<UIManager>.Instance.DisplayUI("Credits", true);
        }


        /// <summary>
        /// Deletes the UI after hiding it, so the next Show displays a freshly built one.
        /// </summary>
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI("Credits");
            Singleton<UIManager>.Instance.DeleteUI("Credits");
        }


        public static void Close(object sender)
        {
            PhoneUIFunctions.Login.Show();
            Hide();
        }
    }
}
