/*
 * Drives the "SkillUpgradeConfirmWindow" dialog. Show displays it and enables or disables its
 * confirm button, SetUpgradeInfo fills in the icon and description, and Confirm runs a
 * caller-supplied callback before hiding. The callback and its argument live in the static fields
 * action and agument. Because Show clears action, a caller has to assign it after calling Show, or
 * Confirm will only close the dialog. Cancel just hides it.
 */
using System;

using UI;

using UnityEngine;

namespace PhoneUIFunctions
{
    public sealed class SkillUpgradeConfirmWindow
    {
        /// <summary>
        /// The integer handed to action when Confirm runs. Show does not reset it, so it keeps
        /// whatever value was last assigned.
        /// </summary>
        public static int agument = 0;

        public static Action<int> action = null;

        public static void Show(bool bCanUpgrade)
        {
            STAR.Singleton<UIManager>.Instance.DisplayUI("SkillUpgradeConfirmWindow", true);

            // update Upgrade
            SetUpagradeButtonStatus(bCanUpgrade);
            action = null;
        }

        public static void Hide()
        {
            STAR.Singleton<UIManager>.Instance.HideUI("SkillUpgradeConfirmWindow");
        }

        #region Common

        /// <summary>
        /// Returns the "Widgets" container, or null if either the window or that child is missing.
        /// Every setter returns quietly on null.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmParent = STAR.Singleton<UIManager>.Instance.GetFrame("SkillUpgradeConfirmWindow");

            if (frmParent == null)
            {
                return null;
            }

            frmParent = frmParent.GetChild("Widgets");

            if (frmParent == null)
            {
                return null;
            }

            return frmParent;
        }

        #endregion

        #region Set Unit Info

        /// <summary>
        /// Sets the icon as the label's normal background and the description as its text. Each
        /// label is skipped if it is not found.
        /// </summary>
        public static void SetUpgradeInfo(Texture2D texIcon, string strDescrition)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            Label lblTemp = frmParent.GetChild("Icon") as Label;
            if (lblTemp != null)
            {
                lblTemp.Style.normal.background = texIcon;
            }

            lblTemp = frmParent.GetChild("Description") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = strDescrition;
            }
        }

        #endregion

        #region Upgrade status

        /// <summary>
        /// Looks up the Confirm group's hover picture and button. When bEnable is false, the hover
        /// picture no longer appears on mouse-over and the button is disabled. The picture is
        /// hidden in both cases, so no highlight from the previous state stays on screen.
        /// </summary>
        public static void SetUpagradeButtonStatus(bool bEnable)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Confirm");

            if (frmParent == null)
            {
                return;
            }

            Label lblHover = frmParent.GetChild("HoverPic") as Label;
            if (lblHover != null)
            {
                lblHover.IsDisplayWhenMouseOver = bEnable;
                lblHover.Visible = false;
            }

            Button btnUpgrade = frmParent.GetChild("Button") as Button;
            if (btnUpgrade != null)
            {
                btnUpgrade.Disabled = !bEnable;
            }
        }

        #endregion

        #region Confirm

        /// <summary>
        /// Invokes the stored callback with agument only when one is set, then hides the window.
        /// </summary>
        public static void Confirm(object sender)
        {
            if (action != null)
            {
                action(agument);
            }

            Hide();
        }

        #endregion

        #region Cancel

        public static void Cancel(object sender)
        {
            Hide();
        }

        #endregion
    }
}
