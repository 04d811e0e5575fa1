/*
 * Static handlers for the battle-result, pause, level-select, confirm-dialog and save-select
 * screens, each finding its widgets by frame name and child-name paths through UIManager and
 * reading or changing the active player slot. A won battle runs Show, then EndWin1 to swap to the
 * second panel, then Award to roll and bank money and advance map progress, then Close to leave
 * once the digits stop rolling. The screens share state through public statics:
 * ChooseLevel.SelectedLevelIndex and ChoosedMapIndex decide which battle BattlePause.Restart
 * starts and whether Award advances progress. Continue.Delete fills ConfirmWindow.action and
 * agument after Show, and the bar handlers LevelUp and UpdateExp are bound by their full name
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

using STAR;
using STAR.Battle;
using STAR.Sound;
using STAR.Entity;
using STAR.Player;
using STAR.Net.Packet;
using STAR.Res;
using UI;

namespace PhoneUIFunctions
{
    /// <summary>
    /// 战斗结束界面
    /// </summary>
    public sealed class BattleEnd
    {
        /// <summary>
        /// Bounds for the money roll in Award, set by SetAwardMoney; Unity's integer Random.Range
        /// excludes the upper bound, so min 100 and max 200 yield 100 to 199, and equal bounds
        /// yield the minimum.
        /// </summary>
        static int m_iRollMoneyMin = 0;
        static int m_iRollMoneyMax = 0;

        /// <summary>
        /// Level and experience labels of the first win panel, stored so LevelUp and UpdateExp,
        /// which only receive the bar as sender, can rewrite them; only the first label found is
        /// kept and later calls reuse it.
        /// </summary>
        static Label m_lblLevel = null;
        static Label m_lblExp = null;

        /// <summary>
        /// Zero-based hero level the labels currently show; SetAwardExp sets it to the level before
        /// the gain and LevelUp raises it by one for each level the bar passes.
        /// </summary>
        static int m_iLevel = 0;

        /// <summary>
        /// 胜利
        /// </summary>
        public static void Show(bool bWin)
        {
            Battle.HideBattleCountDown();

            //WIN:播放不同的特效
            if (bWin)
            {
                // The outcome is sent as a statistics key, then the first win panel opens; the
                // second panel only appears through EndWin1.
                MainEntry.instance.SendStatistics("pve_win");
                
                UIManager.Instance.DisplayUI("BattleEndWin1", true);
                UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Win);
            }
            //LOSE
            else
            {
                MainEntry.instance.SendStatistics("pve_lose");
                
                UIManager.Instance.DisplayUI("BattleEndLose", true);
                UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Lose);
            }

            // The pause menu and settings screen are hidden so neither stays on top of the result
            // panel.
            BattlePause.Hide();
            Setting.Hide();
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public static void Hide()
        {
            // SetAwardUnit(0) clears the reward portrait and name, so a later win that grants no
            // unit does not show the previous one; all three result panels are hidden whichever
            // one was open.
            UISoundManager.Instance.StopSound();
            SetAwardUnit(0);
            UIManager.Instance.HideUI("BattleEndWin1");
            UIManager.Instance.HideUI("BattleEndWin2");
            UIManager.Instance.HideUI("BattleEndLose");
        }

        /// <summary>
        /// 退出战斗
        /// </summary>
        public static void Close(object sender)
        {
            //如果还在滚动则跳过滚动画面
            if (EndRoll() == true)
            {
                // EndRoll returns false on a press while money digits still roll and only finishes
                // them, so the scene is torn down only on a press after the roll ends; the scene
                // object is destroyed before the non-battle UI is built, and Battle.IsPvP picks
                // the PvP screen or level select.
                Object.Destroy(scSceneProgram.CurrentScene);

                Hide();
                Battle.Hide();

                if (Battle.IsPvP)
                {
                    UIManager.Instance.CreateNonbattleUI(new System.Action(PvP.Show));
                }
                else
                {
                    UIManager.Instance.CreateNonbattleUI(new System.Action(ChooseLevel.Show));
                }
            }
        }

        /// <summary>
        /// 初始化第二个胜利UI
        /// </summary>
        public static void InitWin2()
        {
            // Prepares the second win panel before EndWin1 shows it: award title visible, confirm
            // button hidden, digits reset; a missing panel or Widgets child stops the setup at
            // that point.
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            //标题
            Frame frmAward = frmParent.GetChild("Award");
            if (frmAward != null)
            {
                frmAward.Visible = true;
            }

            //确认
            Frame frmConfirm = frmParent.GetChild("Confirm");
            if (frmConfirm != null)
            {
                frmConfirm.Visible = false;
            }

            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Reset();

            //金钱
            RollLabel lblMoney1 = frmParent.GetChild("Money1") as RollLabel;
            if (lblMoney1 != null)
            {
                // Each of the four money digit labels gets RollIndex 9 before Award rolls it to
                // its digit, and the experience label is blanked below.
                lblMoney1.RollIndex = 9;
            }

            RollLabel lblMoney2 = frmParent.GetChild("Money2") as RollLabel;
            if (lblMoney2 != null)
            {
                lblMoney2.RollIndex = 9;
            }

            RollLabel lblMoney3 = frmParent.GetChild("Money3") as RollLabel;
            if (lblMoney3 != null)
            {
                lblMoney3.RollIndex = 9;
            }

            RollLabel lblMoney4 = frmParent.GetChild("Money4") as RollLabel;
            if (lblMoney4 != null)
            {
                lblMoney4.RollIndex = 9;
            }

            //经验
            Label lblExp = frmParent.GetChild("Exp") as Label;
            if (lblExp != null)
            {
                lblExp.Text = string.Empty;
            }
        }

        /// <summary>
        /// 领取奖励
        /// </summary>
        public static void EndWin1(object sender)
        {
            // The first panel is hidden and the second reset before display, so the award title,
            // not the confirm button, is what the player sees first.
            UIManager.Instance.HideUI("BattleEndWin1");
            InitWin2();
            UIManager.Instance.DisplayUI("BattleEndWin2", true);
        }

        /// <summary>
        /// Adds battle experience to the active slot, carries levels up through the hero's
        /// levelData prices, unlocks skills whose hero-level requirement is now met, then fills the
        /// first win panel and starts the bar animation; the slot data changes even when the panel
        /// or Pic child is missing, since those checks come after.
        /// </summary>
        public static void SetAwardExp(int iExp)
        {
            //升几级了
            int iUpLevel = 0;

            int iLevel = STAR.Player.PlayerManager.Data.ActiveSlot.Level;
            uint uiID = STAR.Player.PlayerManager.Data.ActiveSlot.ID;
            EntityData entityData = EntityFactory.Instance.FindEntityData(uiID);
            if (entityData == null)
            {
                return;
            }

            //计算原来的进度
            float fPreviousProgress = 0;
            // Progress before the gain as a fraction of the next level's price, e.g. XP 30 against
            // price 100 gives 0.3; at the last level index there is no next price and it stays 0.
            if (iLevel < entityData.levelData.Length - 1)
            {
                fPreviousProgress = (float)STAR.Player.PlayerManager.Data.ActiveSlot.XP / (float)entityData.levelData[iLevel + 1].upgradePrice;
            }

            STAR.Player.PlayerManager.Data.ActiveSlot.XP += iExp;
            // The old level is saved before the loop so the labels start there and LevelUp can
            // count up from it while the bar animates.
            m_iLevel = iLevel;

            //修改等级
            if (iLevel < entityData.levelData.Length - 1)
            {
                // Example: level 2, XP 30, gain 150 gives XP 180; price of level 3 is 100, so XP
                // becomes 80 and level 3; price of level 4 is 200 and 80 is less, so the loop ends
                // with one level gained.
                while (STAR.Player.PlayerManager.Data.ActiveSlot.XP >= entityData.levelData[iLevel + 1].upgradePrice)
                {
                    STAR.Player.PlayerManager.Data.ActiveSlot.XP -= entityData.levelData[iLevel + 1].upgradePrice;
                    iUpLevel++;
                    iLevel++;
                    // Reaching the last index zeroes XP and stops the loop, because
                    // levelData[iLevel + 1] would lie past the end of the array.
                    if (iLevel >= entityData.levelData.Length - 1)
                    {
                        STAR.Player.PlayerManager.Data.ActiveSlot.XP = 0;
                        break;
                    }
                }

                STAR.Player.PlayerManager.Data.ActiveSlot.Level = iLevel;
            }

            //主角本身的技能
            List<STAR.Player.SkillConfig> listSkillConfig = STAR.Player.PlayerManager.Data.ActiveSlot.skillConfig;
            for (int i = 0; i < listSkillConfig.Count; i++)
            {
                // A negative skill level marks a locked skill; level 0 or above is already
                // unlocked and skipped.
                if (listSkillConfig[i].level >= 0)
                {
                    continue;
                }

                STAR.Player.SkillConfig config = listSkillConfig[i];
                CommonSkillData skillData = EntityFactory.Instance.FindSkillData(listSkillConfig[i].id);

                // A locked skill unlocks at level 0 once the new hero level reaches the first
                // entry's upgradeHeroLevel.
                if (iLevel >= skillData.levelData[0].upgradeHeroLevel)
                {
                    config.level = 0;
                    // The changed copy is stored back at index i so the slot's list holds the new
                    // level whether or not the element is copied by value.
                    STAR.Player.PlayerManager.Data.ActiveSlot.skillConfig[i] = config;
                }
            }

            //设置等级，经验
            Frame frmParent = UIManager.Instance.GetFrame("BattleEndWin1");
            // These early returns skip only the display; the experience, level and skill changes
            // above are already applied.
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Pic");
            if (frmParent == null)
            {
                return;
            }

            Label lblLevel = frmParent.GetChild("Level") as Label;
            if (lblLevel != null)
            {
                if (m_iLevel < entityData.levelData.Length - 1)
                {
                    // The label shows the level before the gain, one-based, e.g. m_iLevel 2 shows
                    // "Lv3"; LevelUp moves it up as the bar passes each level.
                    lblLevel.Text = "Lv" + (m_iLevel + 1).ToString();
                }
                else
                {
                    lblLevel.Text = "Lv Max";
                }

                // Only the first label found is stored; later calls keep using that reference.
                if (m_lblLevel == null)
                {
                    m_lblLevel = lblLevel;
                }
            }

            Label lblExp = frmParent.GetChild("Exp") as Label;
            if (lblExp != null)
            {
                if (m_iLevel < entityData.levelData.Length - 1)
                {
                    // Shows the post-gain XP over the next price of the level in m_iLevel;
                    // UpdateExp rewrites this text while and after the bar moves.
                    lblExp.Text = STAR.Player.PlayerManager.Data.ActiveSlot.XP.ToString() + "/" + entityData.levelData[m_iLevel + 1].upgradePrice.ToString();
                }
                else
                {
                    lblExp.Text = "N/A";
                }

                if (m_lblExp == null)
                {
                    m_lblExp = lblExp;
                }
            }

            //经验条
            HealthBar health = frmParent.GetChild("ExpBar") as HealthBar;
            if (health != null)
            {
                if (iLevel < entityData.levelData.Length - 1)
                {
                    // Target fraction at the new level, e.g. 80 of 200 gives 0.4; anything at or
                    // below zero is set to 0.
                    float fProgress = (float)STAR.Player.PlayerManager.Data.ActiveSlot.XP / (float)entityData.levelData[iLevel + 1].upgradePrice;
                    if (fProgress <= 0.0f)
                    {
                        fProgress = 0;
                    }

                    // The bar animates from the old fraction to the new one across iUpLevel
                    // level-ups; the handlers are resolved from full method-name strings, so
                    // renaming LevelUp or UpdateExp breaks them, with LevelUp as ChangeEvent and
                    // UpdateExp as EndEvent.
                    health.SetProgress(fPreviousProgress, fProgress, true, iUpLevel);
                    health.AddEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.UpdateExp"));

                    health.ChangeEvent = new UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.LevelUp"), health);
                    health.EndEvent = new UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.UpdateExp"), health);
                }
                else if (iLevel == entityData.levelData.Length - 1)
                {
                    float fProgress = 0;
                    health.SetProgress(fPreviousProgress, fProgress, true, iUpLevel);
                    health.AddEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.UpdateExp"));

                    health.ChangeEvent = new UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.LevelUp"), health);
                    health.EndEvent = new UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.BattleEnd.UpdateExp"), health);
                }
                else
                {
                    // Any other level index sets the bar to 0 directly with no animation or
                    // handlers.
                    health.Progress = 0.0f;
                }  
            }
        }

        /// <summary>
        /// Bar handler for each level passed: it plays the label effect, raises m_iLevel and
        /// rewrites the text, e.g. m_iLevel 2 becomes 3 and shows "Lv4", or "Lv Max" at the last
        /// index; it returns early when the sender is not a bar or no label was stored.
        /// </summary>
        public static void LevelUp(object sender)
        {
            HealthBar health = sender as HealthBar;
            if (health == null)
            {
                return;
            }

            if (m_lblLevel == null)
            {
                return;
            }

            m_lblLevel.AddEffect("LevelUp");

            uint uiID = STAR.Player.PlayerManager.Data.ActiveSlot.ID;
            EntityData entityData = EntityFactory.Instance.FindEntityData(uiID);

            m_iLevel++;
            if (m_iLevel < entityData.levelData.Length - 1)
            {
                m_lblLevel.Text = "Lv" + (m_iLevel + 1).ToString();
            }
            else
            {
                m_lblLevel.Text = "Lv Max";
            }
        }

        /// <summary>
        /// Bar handler that rescales the bar's current fraction to points of the next price at
        /// m_iLevel, e.g. 0.4 of 200 shows "80/200"; at the last level it shows "N/A".
        /// </summary>
        public static void UpdateExp(object sender)
        {
            HealthBar health = sender as HealthBar;
            if (health == null)
            {
                return;
            }

            if (m_lblExp == null)
            {
                return;
            }

            uint uiID = STAR.Player.PlayerManager.Data.ActiveSlot.ID;
            EntityData entityData = EntityFactory.Instance.FindEntityData(uiID);

            if (m_iLevel < entityData.levelData.Length - 1)
            {
                int iUpgradePrice = entityData.levelData[m_iLevel + 1].upgradePrice;
                m_lblExp.Text = Mathf.RoundToInt(health.CurrentProgress * iUpgradePrice) + "/" + iUpgradePrice;
            }
            else
            {
                m_lblExp.Text = "N/A";
            }
        }

        /// <summary>
        /// Shows the unit granted by the battle on the first win panel; ID 0 or a unit already in
        /// the slot's entity list leaves icon and name empty, which also clears a previous reward.
        /// </summary>
        public static void SetAwardUnit(uint uiUnitID)
        {
            Texture2D unitIcon = null;
            string strUnitName = string.Empty;

            if (uiUnitID > 0)
            {
                //只有未获得的出战单位才会获得奖励
                bool bFound = false;
                // Linear search of the slot's entity list; the first match means the unit is
                // already owned and no reward is shown.
                for (int i = 0; i < STAR.Player.PlayerManager.Data.ActiveSlot.entityConfig.Count; i++)
                {
                    if (STAR.Player.PlayerManager.Data.ActiveSlot.entityConfig[i].id == uiUnitID)
                    {
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    EntityData entityData = EntityFactory.Instance.FindEntityData(uiUnitID);
                    uint uiPortraitID = entityData.ResPortraitID;
                    Texture2D[] arrPortrait = DataCenter.Instance.FindPortrait(uiPortraitID);
                    if (arrPortrait != null && arrPortrait.Length > 0)
                    {
                        unitIcon = arrPortrait[0];
                    }

                    strUnitName = entityData.Name;
                    // A reward shown here also sets Lineup.HasNewUnit; the unit is not added to
                    // the slot here.
                    Lineup.HasNewUnit = true;
                }        
            }

            Frame frmParent = UIManager.Instance.GetFrame("BattleEndWin1");
            if (frmParent == null)
            {
                return;
            }
            
            frmParent = frmParent.GetChild("Pic");
            if (frmParent == null)
            {
                return;
            }

            Label lblPortrait = frmParent.GetChild("Unit") as Label;
            if (lblPortrait != null)
            {
                if (unitIcon != null)
                {
                    // A null background removes any previous portrait when no unit is awarded or
                    // no portrait was found.
                    lblPortrait.Style.normal.background = unitIcon;
                }
                else
                {
                    lblPortrait.Style.normal.background = null;
                }
            }

            Label lblUnitName = frmParent.GetChild("UnitName") as Label;
            if (lblUnitName != null)
            {
                lblUnitName.Text = strUnitName;
            }
        }

        /// <summary>
        /// Only stores the bounds; the roll happens when Award runs.
        /// </summary>
        public static void SetAwardMoney(int iMoneyMin, int iMoneyMax)
        {
            m_iRollMoneyMin = iMoneyMin;
            m_iRollMoneyMax = iMoneyMax;
        }

        public static void Award(object sender)
        {
            // Rolls once, adds the amount to the slot's Money, and passes the same amount to
            // _RC_AddMoney.
            int iRollMoney = Random.Range(m_iRollMoneyMin, m_iRollMoneyMax);
            STAR.Player.PlayerManager.Data.ActiveSlot.Money += iRollMoney;
            STAR.Player.PlayerManager.Data.ActiveSlot._RC_AddMoney(iRollMoney);

            //默认的执行一遍，如果提示过则不再提示
            if (STAR.Player.PlayerManager.Instance.Main.ShowHelpTips)
            {
                // Progress only moves while the main player's ShowHelpTips is true; playing the
                // next unplayed level of the current map adds one, e.g. progress map 0 with 3 done
                // and level 3 chosen gives 4, as long as level 3 exists in that map.
                if (ChooseLevel.ChoosedMapIndex == STAR.Player.PlayerManager.Data.ActiveSlot.ProgressMapIndex
                    && ChooseLevel.SelectedLevelIndex == STAR.Player.PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount
                    && ChooseLevel.SelectedLevelIndex < DataCenter.Instance.FindScene(ChooseLevel.ChoosedMapIndex).battles.Length)
                {
                    STAR.Player.PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount++;
                }
                else if (ChooseLevel.ChoosedMapIndex == STAR.Player.PlayerManager.Data.ActiveSlot.ProgressMapIndex + 1
                    && ChooseLevel.SelectedLevelIndex == 0)
                {
                    // Playing the first level of the following map advances the progress map and
                    // counts that level as done.
                    STAR.Player.PlayerManager.Data.ActiveSlot.ProgressMapIndex++;
                    STAR.Player.PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount = 1;
                }
            }
            
            //保存
            PlayerManager.Save();

            //修改UI的信息：显示确认按钮，隐藏标题
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            // After the award the title hides and the confirm button appears, the reverse of
            // InitWin2.
            Frame frmAward = frmParent.GetChild("Award");
            if (frmAward != null)
            {
                frmAward.Visible = false;
            }

            Frame frmConfirm = frmParent.GetChild("Confirm");
            if (frmConfirm != null)
            {
                frmConfirm.Visible = true;
            }

            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            //金钱
            RollLabel lblMoney1 = frmParent.GetChild("Money1") as RollLabel;
            if (lblMoney1 != null)
            {
                // The amount is split into thousands, hundreds, tens and ones across four labels,
                // e.g. 2345 rolls 2, 3, 4, 5; the second argument differs per digit.
                lblMoney1.Roll(iRollMoney / 1000, 4);
            }

            RollLabel lblMoney2 = frmParent.GetChild("Money2") as RollLabel;
            if (lblMoney2 != null)
            {
                lblMoney2.Roll((iRollMoney % 1000) / 100, 3);
            }

            RollLabel lblMoney3 = frmParent.GetChild("Money3") as RollLabel;
            if (lblMoney3 != null)
            {
                lblMoney3.Roll((iRollMoney % 100) / 10, 2);
            }

            RollLabel lblMoney4 = frmParent.GetChild("Money4") as RollLabel;
            if (lblMoney4 != null)
            {
                lblMoney4.Roll((iRollMoney % 10), 1);
            }
        }

        /// <summary>
        /// Returns true when nothing is rolling, including when the panel or Widgets child is
        /// missing, so Close can proceed; if any digit was rolling it finishes every rolling one
        /// and returns false.
        /// </summary>
        public static bool EndRoll()
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return true;
            }

            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return true;
            }

            bool bRolling = false;

            for (int i = 0; i < frmParent.ChildrenCount; i++ )
            {
                // Labels are looked up by name from Money1 up to the child count of Widgets; names
                // that are missing or not RollLabels are skipped.
                RollLabel label = frmParent.GetChild("Money" + (i + 1)) as RollLabel;
                if (label != null)
                {
                    if (label.Rolling)
                    {
                        bRolling = true;
                        label.EndRoll();
                    }
                }
            }

            return !bRolling;
        }

        /// <summary>
        /// 得到完整的Frame的对象
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmParent = UIManager.Instance.GetFrame("BattleEndWin2");
            return frmParent;
        }
    }

    /// <summary>
    /// 战斗暂停
    /// </summary>
    public sealed class BattlePause
    {
        /// <summary>
        /// 暂停 
        /// </summary>
        public static void Show()
        {
            UIManager.Instance.DisplayUI("BattlePause", true);
            // Restart is disabled in PvP and enabled otherwise each time the menu opens.
            SetButtonState(Battle.IsPvP);
        }

        /// <summary>
        /// 继续游戏 
        /// </summary>
        public static void Hide()
        {
            UIManager.Instance.HideUI("BattlePause");
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public static void Pause(object sender)
        {
            Show();
            // In PvP only the menu appears and the scene keeps running; otherwise the scene is
            // paused.
            if (!Battle.IsPvP)
            {
                scSceneProgram.CurrentScene.PauseGame();
            }
        }

        /// <summary>
        /// 继续游戏 
        /// </summary>
        public static void Continue(object sender)
        {
            Hide();
            // The scene is resumed in both modes, which has no pause to undo in PvP.
            scSceneProgram.CurrentScene.ResumeGame();
        }

        /// <summary>
        /// 重新开始游戏 
        /// </summary>
        public static void Restart(object sender)
        {
            Hide();
            Battle.Hide();

            if (Battle.IsPvP)
            {
                // In PvP a result of 0 is sent before the connection is shut down below.
                CANewConnector.Send(new SyncBattleResult(0));
            }

            // The scene is resumed before it is destroyed, then the battle restarts from the map
            // and level stored in ChooseLevel's statics.
            scSceneProgram.CurrentScene.ResumeGame();
            Object.Destroy(scSceneProgram.CurrentScene);
            UIManager.Instance.CreateUIEffect();
                
            CANewConnector.Shutdown();
            // FindScene is indexed with SelectedLevelIndex, so it must be a valid level of
            // ChoosedMapIndex, not -1.
            Login.StartGame(DataCenter.Instance.FindScene(ChooseLevel.ChoosedMapIndex)[ChooseLevel.SelectedLevelIndex].config);
        }

        /// <summary>
        /// 设置
        /// </summary>
        public static void Setting(object sender)
        {
            Hide();
            // Pause menu and battle UI close before settings open, with true passed to
            // Setting.Show.
            Battle.Hide();

            PhoneUIFunctions.Setting.Show(true);
        }

        /// <summary>
        /// 退出游戏 
        /// </summary>
        public static void Exit(object sender)
        {
            Hide();
            Battle.Hide();

            // Same teardown as Restart, but it returns to the login screen instead of starting a
            // battle.
            if (Battle.IsPvP)
            {
                CANewConnector.Send(new SyncBattleResult(0));
            }

            scSceneProgram.CurrentScene.ResumeGame();
            Object.Destroy(scSceneProgram.CurrentScene);
            
            UIManager.Instance.CreateNonbattleUI(new System.Action(Login.Show));

            CANewConnector.Shutdown();
        }

        /// <summary>
        /// 设置是否能重新开始button
        /// </summary>
        public static void SetButtonState(bool bPvP)
        {
            // Missing pause frame or Restart child leaves the button unchanged.
            Frame frmParent = UIManager.Instance.GetFrame("BattlePause");
            if (frmParent == null)
            {
                return;
            }

            Button btnRestart = frmParent.GetChild("Restart") as Button;
            if (btnRestart != null)
            {
                if (bPvP)
                {
                    btnRestart.Disabled = true;
                }
                else
                {
                    btnRestart.Disabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 选择关卡
    /// </summary>
    public sealed class ChooseLevel
    {
        /// <summary>
        /// Index of the chosen level in ChoosedMapIndex, with -1 for none; Confirm refuses to go on
        /// while it is -1, and Award and BattlePause.Restart read it.
        /// </summary>
        public static int SelectedLevelIndex = -1;
        /// <summary>
        /// Map of the selected level, copied from the map in view when a level is chosen or
        /// progress is applied.
        /// </summary>
        public static int ChoosedMapIndex = 0;

        /// <summary>
        /// Map count that bounds NextMap and the button states; it is fixed here, independent of
        /// the frames and scene data.
        /// </summary>
        const int m_iMapCount = 5;
        /// <summary>
        /// Map currently scrolled into view; it changes when a switch starts, before the animation
        /// ends.
        /// </summary>
        static int m_iCurrentMapIndex = 0;
        /// <summary>
        /// Set while a map switch animation runs so further Previous or Next requests are ignored;
        /// EndSwitchMap clears it.
        /// </summary>
        static bool m_bSwitchingMap = false;

        public static void Show()
        {
            UIManager.Instance.DisplayUI("ChooseLevel", true);
            // EndSwitchMap(null) clears the switching flag and sets the arrow buttons;
            // SetCompleteLevelCount then applies the slot's saved progress and moves to its map.
            EndSwitchMap(null);
            SetCompleteLevelCount(STAR.Player.PlayerManager.Data.ActiveSlot.ProgressMapIndex, STAR.Player.PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount);
        }

        public static void Hide()
        {
            UIManager.Instance.HideUI("ChooseLevel");
        }

        private static void SwitchToTargetMap(int iIndex)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            Frame frmMapMove = frmParent.GetChild("MapMove");
            if (frmMapMove == null)
            {
                return;
            }

            // Maps sit 1000 units apart in the moving strip, so map index 2 places it at x -2000.
            frmMapMove.LocalPosition.x = iIndex * -1000;
            frmMapMove.Align();
        }

        public static void Close(object sender)
        {
            Hide();
            Login.Show();
        }

        public static void Choose(object sender)
        {
            ButtonGroup group = sender as ButtonGroup;
            // The previous selection decides below whether the info panel is refreshed; the sender
            // is cast to ButtonGroup without a null check.
            int iLevel = SelectedLevelIndex;

            SelectedLevelIndex = group.SelectedIndex;
            ChoosedMapIndex = m_iCurrentMapIndex;

            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            Frame frmLabel = frmParent.GetChild("LevelInfomation");
            if (frmLabel != null)
            {
                // The first pick after none leaves the panel as it is; later picks reset it and
                // refill text through EndDown.
                if (iLevel >= 0)
                {
                    frmLabel.Reset();
                    EndDown(sender);
                }
            }

            //重置其他组的选择
            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("MapMove");
            if (frmParent == null)
            {
                return;
            }

            int iMapCount = frmParent.ChildrenCount;
            for (int i = 0; i < iMapCount; i++)
            {
                // Clearing stops at the first missing Map frame.
                Frame frmMap = frmParent.GetChild("Map" + (i + 1));
                if (frmMap == null)
                {
                    return;
                }

                LevelButtonGroup levels = frmMap.GetChild("Levels") as LevelButtonGroup;
                if (levels != null)
                {
                    // Deselecting every other map's group keeps a single selected level across all
                    // maps.
                    if (levels != group)
                    {
                        levels.SelectedIndex = -1;
                    }
                }
            }
        }

        public static void EndDown(object sender)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            Frame frmLabel = frmParent.GetChild("LevelInfomation");
            if (frmLabel != null)
            {
                // Text is filled only when the index falls inside the viewed map's battles; the Up
                // effect plays either way.
                if (SelectedLevelIndex < DataCenter.Instance.FindScene(m_iCurrentMapIndex).battles.Length)
                {
                    frmLabel.GetChild("Target").Text = DataCenter.Instance.FindScene(m_iCurrentMapIndex).battles[SelectedLevelIndex].taskName;
                    frmLabel.GetChild("Reward").Text = DataCenter.Instance.FindScene(m_iCurrentMapIndex).battles[SelectedLevelIndex].award;
                }

                frmLabel.AddEffect("Up");
            }
        }

        public static void Lineup(object sender)
        {
            Hide();
            PhoneUIFunctions.Lineup.Show(false);
        }

        public static void Confirm(object sender)
        {
            // With no level chosen the screen stays; otherwise it moves to the lineup screen, as
            // Lineup does without the check.
            if (SelectedLevelIndex == -1)
            {
                return;
            }

            Hide();
            PhoneUIFunctions.Lineup.Show(false);
        }

        public static void DragMap(object sender)
        {
            Frame frm = sender as Frame;
            if (frm == null)
            {
                return;
            }

            // A drag of more than 10 units in either direction switches one map; smaller moves do
            // nothing.
            float fDeltaSteps = frm.LastDragPosition.x - frm.DragPosition.x;
            if (fDeltaSteps > 10)
            {
                NextMap(sender);
            }
            else if (fDeltaSteps < -10)
            {
                PreviousMap(sender);
            }
        }

        public static void PreviousMap(object sender)
        {
            if (m_bSwitchingMap)
            {
                return;
            }

            if (m_iCurrentMapIndex <= 0)
            {
                return;
            }

            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            Frame frmMapMove = frmParent.GetChild("MapMove");
            if (frmMapMove == null)
            {
                return;
            }

            m_bSwitchingMap = true;
            // The index changes when the animation starts, so EndSwitchMap computes the button
            // states from the new map.
            m_iCurrentMapIndex--;

            frmMapMove.AddEffect("Previous");
        }

        public static void NextMap(object sender)
        {
            if (m_bSwitchingMap)
            {
                return;
            }

            // The last map is index m_iMapCount - 1, i.e. 4.
            if (m_iCurrentMapIndex >= m_iMapCount - 1)
            {
                return;
            }

            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            Frame frmMapMove = frmParent.GetChild("MapMove");
            if (frmMapMove == null)
            {
                return;
            }

            m_bSwitchingMap = true;
            m_iCurrentMapIndex++;

            frmMapMove.AddEffect("Next");
        }

        public static void EndSwitchMap(object sender)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            Frame frmMapMove = frmParent.GetChild("MapMove");
            if (frmMapMove == null)
            {
                return;
            }

            // The flag clears only when the Maps and MapMove frames exist.
            m_bSwitchingMap = false;

            SetButtonStatus();
        }

        private static void SetButtonStatus()
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            Frame frmPrevious = frmParent.GetChild("PreviousMap");
            Frame frmNext = frmParent.GetChild("NextMap");

            // Both arrows are enabled first and then disabled at the ends, e.g. index 4 disables
            // Next and index 0 disables Previous.
            frmPrevious.Disabled = false;
            frmNext.Disabled = false;

            if (m_iCurrentMapIndex >= m_iMapCount - 1)
            {
                if (frmNext != null)
                {
                    frmNext.Disabled = true;
                }
            }

            if (m_iCurrentMapIndex <= 0)
            {
                if (frmPrevious != null)
                {
                    frmPrevious.Disabled = true;
                }
            }
        }

        /// <summary>
        /// 得到完整的Frame的对象
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmParent = UIManager.Instance.GetFrame("ChooseLevel");
            if (frmParent == null)
            {
                return null;
            }

            return frmParent;
        }

        /// <summary>
        /// 设置进度
        /// </summary>
        public static void SetCompleteLevelCount(int iMapIndex, int iCount)
        {
            // The state is set before the frame lookups, so it changes even when the screen is
            // absent.
            m_iCurrentMapIndex = iMapIndex;
            SelectedLevelIndex = iCount;

            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Maps");
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("MapMove");
            if (frmParent == null)
            {
                return;
            }

            // One fewer map than MapMove's children is walked, and the walk stops at the first
            // missing Map frame.
            int iMapCount = frmParent.ChildrenCount - 1;
            for (int i = 0; i < iMapCount; i++)
            {
                Frame frmMap = frmParent.GetChild("Map" + (i + 1));
                if (frmMap == null)
                {
                    return;
                }

                LevelButtonGroup levels = frmMap.GetChild("Levels") as LevelButtonGroup;
                if (levels != null)
                {
                    // Each map's selection is cleared; earlier maps count as fully complete and
                    // the progress map gets iCount complete.
                    levels.SelectedIndex = -1;

                    if (i < iMapIndex)
                    {
                        levels.CompleteLevels = levels.ChildrenCount;
                    }
                    else if (i == iMapIndex)
                    {
                        levels.CompleteLevels = iCount;
                        // Only on the final scene is a level preselected: the next unplayed one,
                        // or the last one when all are done, e.g. 8 of 8 selects index 7.
                        if (i == DataCenter.Instance.SceneCount - 1)
                        {
                            if (iCount < DataCenter.Instance.FindScene(i).battles.Length)
                            {
                                levels.SelectedIndex = iCount;
                                SelectedLevelIndex = iCount;
                            }
                            else
                            {
                                levels.SelectedIndex = iCount - 1;
                                SelectedLevelIndex = iCount - 1;
                            }
                        }
                    }
                    else if (i == iMapIndex + 1 && iCount == DataCenter.Instance.FindScene(iMapIndex).battles.Length)
                    {
                        // When the progress map is finished the next map opens with nothing
                        // complete, and view and selection move to its first level; maps after
                        // that get -1.
                        levels.CompleteLevels = 0;
                        m_iCurrentMapIndex = iMapIndex + 1;
                        SelectedLevelIndex = 0;
                    }
                    else
                    {
                        levels.CompleteLevels = -1;
                    }
                }
            }

            // The chosen map follows the view, the strip jumps there without animation, then
            // buttons and the info panel refresh.
            ChoosedMapIndex = m_iCurrentMapIndex;
            SwitchToTargetMap(m_iCurrentMapIndex);
            SetButtonStatus();
            EndDown(null);
        }

        public static void OpenWebsite(object sender)
        {
            // The page opens only when PvP.IsWifiEnable returns true.
            if (PvP.IsWifiEnable())
            {
                Application.OpenURL("http://www.developer.example");
            }
        }
    }

    /// <summary>
    /// 确认选择界面
    /// </summary>
    public sealed class ConfirmWindow
    {
        /// <summary>
        /// Callback and argument run by Confirm; Show resets action to null, so callers set both
        /// after calling Show.
        /// </summary>
        public static System.Action<int> action = null;
        public static int agument = 0;

        public static void Show()
        {
            UIManager.Instance.DisplayUI("ConfirmWindow", true);
            action = null;
        }

        public static void Hide()
        {
            UIManager.Instance.HideUI("ConfirmWindow");
        }

        /// <summary>
        /// 设置文本
        /// </summary>
        public static void SetText(string strText)
        {
            Frame frmParent = UIManager.Instance.GetFrame("ConfirmWindow");
            if (frmParent == null)
            {
                return;
            }

            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            Label lblText = frmParent.GetChild("Text") as Label;
            if (lblText != null)
            {
                lblText.Text = strText;
            }
        }

        /// <summary>
        /// 确认并且执行action
        /// </summary>
        public static void Confirm(object sender)
        {
            if (action != null)
            {
                // With no action set, Confirm only closes the window, the same as Cancel.
                action(agument);
            }

            Hide();
        }

        /// <summary>
        /// 取消
        /// </summary>
        public static void Cancel(object sender)
        {
            Hide();
        }
    }

    /// <summary>
    /// 继续界面
    /// </summary>
    public sealed class Continue
    {
        /// <summary>
        /// Save panel in focus, a flag that blocks deletion once the enter effect has started, and
        /// whether Confirm leads to PvP or level select.
        /// </summary>
        static int m_iSelectedSaveIndex = 0;
        static bool m_bEnteringGame = false;
        static bool m_bPvP = false;

        public static void Show(bool bPvP = false)
        {
            m_bPvP = bPvP;
            UIManager.Instance.DisplayUI("Continue", true);

            //显示信息
            SaveContainer data = PlayerManager.Load();
            for (int i = 0; i < data.players.Count; i++)
            {
                // Invalid records are shown as empty panels and skipped.
                if (!data.players[i].IsValid())
                {
	                DeleteSave(i);
                    continue;
                }

                SetHero(i, data.players[i].Name);
                SetLevel(i, data.players[i].Level);

                // The LatestLogin widget receives the save's Money value as text.
                string strLatestLogin = data.players[i].Money.ToString();
                SetLatestLogin(i, strLatestLogin);

                // Completion percentage over all scenes, e.g. three scenes of 10 battles with
                // progress map 1 and 4 done gives 14 of 30, shown as 46 after truncation; the walk
                // stops at the first missing scene.
                int iTotalLevels = 0;
                int iCompleteLevels = 0;
                for (int j = 0; j < DataCenter.Instance.SceneCount; j++)
                {
                    Scene s = DataCenter.Instance.FindScene(j);
                    if (s == null)
                    {
                        break;
                    }

                    iTotalLevels += s.battles.Length;
                    if (j < data.players[i].ProgressMapIndex)
                    {
                        iCompleteLevels += s.battles.Length;
                    }
                    else if (j == data.players[i].ProgressMapIndex)
                    {
                        iCompleteLevels += data.players[i].ProgressCompeleteLevelCount;
                    }
                }

                SetProgress(i, (int)((float)iCompleteLevels / (float)iTotalLevels * 100.0f));
            }

            // The first save is focused and deletion allowed again each time the screen opens.
            SetSelectedSave(0);
            m_bEnteringGame = false;
        }

        public static void Hide()
        {
            UIManager.Instance.HideUI("Continue");
        }

        public static void StartEndEffect(object sender)
        {
            // Nothing happens for an invalid save; otherwise the chosen panel plays ChoosedEnd,
            // the rest UnchoosedEnd, and deletion is blocked.
            if (!PlayerManager.Data.players[m_iSelectedSaveIndex].IsValid())
            {
                return;
            }

            Frame parent = GetParentFrame();
            if (parent == null)
            {
                return;
            }

            for (int i = 0; i < parent.ChildrenCount; i++)
            {
                if (m_iSelectedSaveIndex != i)
                {
                    parent.GetChild(i).AddEffect("UnchoosedEnd");
                }
                else
                {
                    parent.GetChild(i).AddEffect("ChoosedEnd");
                }
            }

            m_bEnteringGame = true;
        }

        public static void Confirm(object sender)
        {
            // The focused save becomes the active slot and units load before the next screen,
            // which m_bPvP chooses.
            PlayerManager.Data.Active(m_iSelectedSaveIndex);
            UnitManager.Instance.Load();

            Hide();
            if (!m_bPvP)
            {
                ChooseLevel.Show();
            }
            else
            {
                PvP.Show();
            }
        }

        public static void Close(object sender)
        {
            Hide();
            Login.Show();
        }

        public static void Delete(object sender)
        {
            // Deletion is refused once the enter effect has started or for an invalid save;
            // otherwise it asks first and passes the focused index to ConfirmDelete.
            if (m_bEnteringGame)
            {
                return;
            }

            if (!PlayerManager.Data.players[m_iSelectedSaveIndex].IsValid())
            {
                return;
            }

            ConfirmWindow.Show();
            ConfirmWindow.SetText(DataCenter.Instance.FindString(STAR.Res.StringID.Ask));
            ConfirmWindow.action = ConfirmDelete;
            ConfirmWindow.agument = m_iSelectedSaveIndex;
        }

        public static void ConfirmDelete(int iIndex)
        {
            // The record at iIndex is removed and saved, then the panel at the focused index is
            // blanked.
            PlayerManager.Delete(iIndex);
            PlayerManager.Save();
            DeleteSave(m_iSelectedSaveIndex);
        }

        public static void ChooseSave(object sender)
        {
            ButtonGroup group = sender as ButtonGroup;
            // The sender is cast to ButtonGroup without a null check.
            m_iSelectedSaveIndex = group.SelectedIndex;
        }

        /// <summary>
        /// 得到存档列表的Frame
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmParent = UIManager.Instance.GetFrame("Continue");
            if (frmParent == null)
            {
                return null;
            }

            // Returns the Saves child, which SetSelectedSave treats as a ButtonGroup.
            Frame frmParent2 = frmParent.GetChild("Saves");
            return frmParent2;
        }

        /// <summary>
        /// 设置上次选中的存档
        /// </summary>
        public static void SetSelectedSave(int iSelectedIndex)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            (frmParent as ButtonGroup).SelectedIndex = iSelectedIndex;
            m_iSelectedSaveIndex = iSelectedIndex;
        }

        public static void DeleteSave(int iIndex)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            // Panels are one-based, so save 0 is Save1; a missing panel is ignored.
            string strIndex = (iIndex + 1).ToString();
            frmParent = frmParent.GetChild("Save" + strIndex);

            if (frmParent == null)
            {
                return;
            }

            // Empty text with hidden widgets marks the slot as having no save; the setters below
            // undo this.
            frmParent.Text = "Empty";
            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Visible = false;
        }

        /// <summary>
        /// 设置存档的主角
        /// </summary>
        public static void SetHero(int iIndex, string strHero)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            string strIndex = (iIndex + 1).ToString();
            frmParent = frmParent.GetChild("Save" + strIndex);

            if (frmParent == null)
            {
                return;
            }

            // Each setter clears the Empty text and shows the widgets, so any one of them marks
            // the panel as filled.
            frmParent.Text = string.Empty;
            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Visible = true;
            Frame frmHero = frmParent.GetChild("Hero");
            if (frmHero != null)
            {
                frmHero.Text = strHero;
            }
        }

        /// <summary>
        /// 设置存档的等级
        /// </summary>
        public static void SetLevel(int iIndex, int iLevel)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            string strIndex = (iIndex + 1).ToString();
            frmParent = frmParent.GetChild("Save" + strIndex);

            if (frmParent == null)
            {
                return;
            }

            frmParent.Text = string.Empty;
            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Visible = true;
            Frame frmLevel = frmParent.GetChild("Level");
            if (frmLevel != null)
            {
                // Levels are stored zero-based and shown one-based, e.g. 0 shows 1.
                frmLevel.Text = (iLevel + 1).ToString();
            }
        }

        /// <summary>
        /// 设置上次登录时间
        /// </summary>
        public static void SetLatestLogin(int iIndex, string strLatestLogin)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            string strIndex = (iIndex + 1).ToString();
            frmParent = frmParent.GetChild("Save" + strIndex);

            if (frmParent == null)
            {
                return;
            }

            frmParent.Text = string.Empty;
            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Visible = true;
            Frame frmLatestLogin = frmParent.GetChild("LatestLogin");
            if (frmLatestLogin != null)
            {
                frmLatestLogin.Text = strLatestLogin;
            }
        }

        public static void SetProgress(int iIndex, int iProgress)
        {
            Frame frmParent = GetParentFrame();
            if (frmParent == null)
            {
                return;
            }

            string strIndex = (iIndex + 1).ToString();
            frmParent = frmParent.GetChild("Save" + strIndex);

            if (frmParent == null)
            {
                return;
            }

            frmParent.Text = string.Empty;
            frmParent = frmParent.GetChild("Widgets");
            if (frmParent == null)
            {
                return;
            }

            frmParent.Visible = true;
            Frame frmProgress = frmParent.GetChild("Progress");
            if (frmProgress != null)
            {
                // The value is shown as given with a percent sign, e.g. 46 shows "46%".
                frmProgress.Text = iProgress + "%";
            }
        }
    }
}
