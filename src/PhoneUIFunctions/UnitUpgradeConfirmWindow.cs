/*
 * Drives the "UnitUpgradeConfirmWindow" dialog, which shows a unit's icon, description, current
 * stats and post-upgrade stats. Show displays it and sets whether its confirm button is usable.
 * SetUpgradeInfo fills the labels, and Confirm runs a caller-supplied callback with an integer
 * argument before hiding. The callback and argument are held in the static fields action and
 * agument. Show sets action to null, so a caller must assign it after Show, or confirming will
 * only close the dialog. Cancel hides without calling anything.
 */
using System;

using UI;

using UnityEngine;

namespace PhoneUIFunctions
{
    public sealed class UnitUpgradeConfirmWindow
    {
        /// <summary>
        /// The value passed to action on Confirm. Show leaves it unchanged, so a stale value
        /// remains until reassigned.
        /// </summary>
        public static int agument = 0;

        public static Action<int> action = null;

        public static void Show(bool bCanUpgrade)
        {
            STAR.Singleton<UIManager>.Instance.DisplayUI("UnitUpgradeConfirmWindow", true);

            // update Upgrade
            SetUpagradeButtonStatus(bCanUpgrade);
            action = null;
        }

        public static void Hide()
        {
            STAR.Singleton<UIManager>.Instance.HideUI("UnitUpgradeConfirmWindow");
        }

        #region Common

        /// <summary>
        /// Returns the "Widgets" container, or null when the window or that child is missing. Every
        /// other method bails out on null.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmParent = STAR.Singleton<UIManager>.Instance.GetFrame("UnitUpgradeConfirmWindow");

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
        /// Fills the dialog with the unit's current stats and the values after the upgrade. Each
        /// label is looked up by name and skipped if missing, so a layout lacking some labels still
        /// shows the rest. Single values are written with ToString, and attack is written as a
        /// low-high range.
        /// </summary>
        public static void SetUpgradeInfo(Texture2D texIcon, string strDescrition,
            int iHP, int iAttackLow, int iAttackHigh, int iDefense, int iMagicResistance,
            int iHPUpgrade, int iAttackLowUpgrade, int iAttackHighUpgrade, int iDefenseUpgrade, int iMagicResistanceUpgrade)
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

            lblTemp = frmParent.GetChild("HP") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iHP.ToString();
            }

            lblTemp = frmParent.GetChild("Attack") as Label;
            if (lblTemp != null)
            {
                // Attack is shown as a range. For example, low 12 and high 18 give "12-18".
                lblTemp.Text = iAttackLow + "-" + iAttackHigh;
            }

            lblTemp = frmParent.GetChild("Defense") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iDefense.ToString();
            }

            lblTemp = frmParent.GetChild("MagicResistance") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iMagicResistance.ToString();
            }

            lblTemp = frmParent.GetChild("HPUpgrade") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iHPUpgrade.ToString();
            }

            lblTemp = frmParent.GetChild("AttackUpgrade") as Label;
            if (lblTemp != null)
            {
                // Same range format for the upgraded attack. For example, 15 and 22 give "15-22".
                lblTemp.Text = iAttackLowUpgrade + "-" + iAttackHighUpgrade;
            }

            lblTemp = frmParent.GetChild("DefenseUpgrade") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iDefenseUpgrade.ToString();
            }

            lblTemp = frmParent.GetChild("MagicResistanceUpgrade") as Label;
            if (lblTemp != null)
            {
                lblTemp.Text = iMagicResistanceUpgrade.ToString();
            }
        }

        #endregion

        #region Upgrade status

        /// <summary>
        /// When bEnable is false, the hover picture stops appearing on mouse-over and the button is
        /// disabled. The picture is hidden either way, so a highlight from the earlier state does
        /// not linger.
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
        /// Calls the callback with agument only if one was assigned after Show, then hides the
        /// dialog.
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
