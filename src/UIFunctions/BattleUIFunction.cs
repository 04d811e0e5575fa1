/*
 * Handles clicks on the Battle screen and pushes state into it. The ButtonGroup handlers only log
 * the group's SelectedIndex, and OpenSkillTree only logs. Every setter re-fetches the Battle frame
 * through UIManager and returns quietly when the frame or a named child is missing. It then writes
 * a countdown, a hero portrait, an HP ratio, a button count, or a picture for a numbered skill,
 * unit or coup slot. Pictures go into the normal, hover and active backgrounds together, so a slot
 * looks the same in every state.
 */
using UnityEngine;
using System;
using STAR;
using UI;

namespace UIFunctions
{
    public sealed class BattleUIFunction
    {
        public static void UseSkill(object sender)
        {
            // The sender must be a ButtonGroup; otherwise the cast yields null before
            // SelectedIndex is read.
            ButtonGroup btnGroup = sender as ButtonGroup;

            Debug.Log("Use Skill " + btnGroup.SelectedIndex);
        }

        public static void OpenSkillTree(object sender)
        {
            Debug.Log("Open SkillTree");
        }

        public static void ProduceUnit(object sender)
        {
            ButtonGroup btnGroup = sender as ButtonGroup;

            Debug.Log("Produce Unit " + btnGroup.SelectedIndex);
        }

        public static void UseCoup(object sender)
        {
            ButtonGroup btnGroup = sender as ButtonGroup;

            Debug.Log("Use Coup " + btnGroup.SelectedIndex);
        }

        /// <summary>
        /// Fetched on every call; each setter returns when this is null.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmFrame = UIManager.Instance.GetFrame("Battle");

            return frmFrame;
        }

        public static void SetCountdown(int iLeftTime)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // The countdown label sits one level down, inside CountdownWindow.
            frmParentFrame = frmParentFrame.GetChild("CountdownWindow");

            if (frmParentFrame == null)
            {
                return;
            }

            CountdownLabel cdLabel = frmParentFrame.GetChild("Countdown") as CountdownLabel;

            if (cdLabel != null)
            {
                cdLabel.LeftTime = iLeftTime;
            }
        }

        public static void SetLeftHero(Texture2D texPic)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            Frame frmFrame = frmParentFrame.GetChild("LeftHero");

            // A null picture leaves the current backgrounds untouched, so this method cannot clear
            // a portrait.
            if (frmFrame != null && texPic != null)
            {
                // The same texture goes into all three states, so the portrait does not change on
                // hover or press.
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }
        }

        public static void SetLeftHeroHP(int iHP, int iMaxHP)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            MeasuringBar msrBar = frmParentFrame.GetChild("LeftHeroHP") as MeasuringBar;

            if (msrBar != null)
            {
                // Progress is the HP fraction, so 30 of 120 gives 0.25. Both values are cast to
                // float so the division is not integer division; an iMaxHP of 0 yields Infinity or
                // NaN instead of throwing.
                msrBar.Progress = (float)iHP / (float)iMaxHP;
            }
        }

        public static void SetRightHero(Texture2D texPic)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            Frame frmFrame = frmParentFrame.GetChild("RightHero");

            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }
        }

        public static void SetRightHeroHP(int iHP, int iMaxHP)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            MeasuringBar msrBar = frmParentFrame.GetChild("RightHeroHP") as MeasuringBar;

            if (msrBar != null)
            {
                // Same HP ratio as the left bar, written to RightHeroHP.
                msrBar.Progress = (float)iHP / (float)iMaxHP;
            }
        }

        public static void SetSkillCount(int iCount)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            ButtonGroup btnGroup = frmParentFrame.GetChild("Skills") as ButtonGroup;

            if (btnGroup != null)
            {
                // SetSkill finds children of the Skills frame by name, independently of this
                // count.
                btnGroup.ButtonCount = iCount;
            }
        }

        public static void SetSkill(int iIndex, Texture2D texPic)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            frmParentFrame = frmParentFrame.GetChild("Skills");

            if (frmParentFrame == null)
            {
                return;
            }

            // Slots are named from 1: iIndex 0 targets Skill1.
            string strIndex = (iIndex + 1).ToString();

            Frame frmFrame = frmParentFrame.GetChild("Skill" + strIndex);

            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }
        }

        public static void SetUnit(int iIndex, Texture2D texPic)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            // Units only has to be a Frame here; its numbered children are found by name.
            frmParentFrame = frmParentFrame.GetChild("Units");

            if (frmParentFrame == null)
            {
                return;
            }

            string strIndex = (iIndex + 1).ToString();

            Frame frmFrame = frmParentFrame.GetChild("Unit" + strIndex);

            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }
        }

        public static void SetCoup(int iIndex, Texture2D texPic)
        {
            Frame frmParentFrame = GetParentFrame();

            if (frmParentFrame == null)
            {
                return;
            }

            frmParentFrame = frmParentFrame.GetChild("Coups");

            if (frmParentFrame == null)
            {
                return;
            }

            // Coup slots use the same naming from 1, so iIndex 2 sets Coup3.
            string strIndex = (iIndex + 1).ToString();

            Frame frmFrame = frmParentFrame.GetChild("Coup" + strIndex);

            if (frmFrame != null && texPic != null)
            {
                frmFrame.Style.normal.background = texPic;
                frmFrame.Style.hover.background = texPic;
                frmFrame.Style.active.background = texPic;
            }
        }
    }
}
