/*
 * Collects a line of text through a reusable input window. A caller sets action and calls Show,
 * which rebuilds the window and clears its text. Confirm passes the entered text to action, and
 * Check filters the field's text.
 */
using System;
using UnityEngine;
using UI;
using STAR;
using STAR.Res;
using System.Text.RegularExpressions;

namespace PhoneUIFunctions
{
    public sealed class InputWindow
    {
        public static void Show()
        {
            // A battle deletes the window with the other menus; it is built again before it is looked up.
            Singleton<UIManager>.Instance.CreateUI("InputWindow");
            Frame info = Singleton<UIManager>.Instance.GetFrame("InputWindow");
            if (info == null)
                return;
            info = info.GetChild("Widgets");
            if (info == null)
                return;
            TextField txtInput = info.GetChild("Text") as TextField;
            if (txtInput != null)
            {
                txtInput.Text = string.Empty;
            }
            Singleton<UIManager>.Instance.DisplayUI("InputWindow", true);
        }

        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI("InputWindow");
        }

        /// <summary>
        /// Hiding keeps the frame, so the text is still readable after Hide. action must be set
        /// before the confirm button is used.
        /// </summary>
        public static void Confirm(object sender)
        {
            Hide();
            // Get the input information
            Frame info = Singleton<UIManager>.Instance.GetFrame("InputWindow");
            if (info == null)
                return;
            info = info.GetChild("Widgets");
            if (info == null)
                return;
            TextField txtInput = info.GetChild("Text") as TextField;
            if (txtInput != null)
                action(txtInput.Text);
        }

        public static void Cancel(object sender)
        {
            Hide();
        }

        /// <summary>
        /// Strips every non-word character, clears the text entirely when what remains consists
        /// only of characters in the second pattern's range, then cuts it to 10 characters. For
        /// example, "ab c!" becomes "abc".
        /// </summary>
        public static void Check(object sender)
        {
            TextField textfield = sender as TextField;
            if (textfield != null)
            {
                textfield.Text = Regex.Replace(textfield.Text, @"\W", string.Empty);
                textfield.Text = Regex.Replace(textfield.Text, @"^[\u4e00-\u9fa5]+$", string.Empty);
                if (textfield.Text.Length > 10)
                {
                    textfield.Text = textfield.Text.Substring(0, 10);
                }
            }
        }

        /// <summary>
        /// Callback that Confirm invokes with the window's text.
        /// </summary>
        public static System.Action<string> action;
    }
}
