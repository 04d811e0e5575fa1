/*
 * Runs the coin and experience shops. Show opens one shop, and the button handlers send the
 * selected index through Purchase to native store functions, with Waiting shown until the native
 * side reports back through BuySuccess, BuyFail or BuyCancel. BuySuccess maps the product
 * identifier either to a coin amount or to SetAddExp. SetAddExp applies experience with level-ups,
 * unlocks skills and animates the shop's experience bar. The bar calls LevelUp and UpdateExp by
 * name during the animation; these share the cached labels and m_iLevel, the level currently
 * displayed, with SetAddExp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using STAR;
using STAR.Player;
using STAR.Entity;
using STAR.Battle;
using UI;
using System.Runtime.InteropServices;

namespace PhoneUIFunctions
{
    public sealed class InAppPurchase
    {
        /// <summary>
        /// __Internal binds these declarations to native functions statically linked into the
        /// player build rather than to a separate library.
        /// </summary>
        [DllImport("__Internal")]
        private static extern bool CanPurchase();
        [DllImport("__Internal")]
        private static extern void BuyCoin(int iIndex);
        [DllImport("__Internal")]
        private static extern void BuyExp(int iIndex);

        /// <summary>
        /// Opening the Exp shop calls SetAddExp with 0, which adds nothing but refreshes the level,
        /// experience text and bar for the active slot.
        /// </summary>
        public static void Show(BuyType eType)
        {
            switch (eType)
            {
                case BuyType.Money:
                    Singleton<UIManager>.Instance.DisplayUI("MoneyShop", true);
                    SetMoney(PlayerManager.Data.ActiveSlot.Money);
                    break;
                case BuyType.Exp:
                    Singleton<UIManager>.Instance.DisplayUI("ExpShop", true);
                    SetAddExp(0);
                    break;
            }
        }
        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI("MoneyShop");
            Singleton<UIManager>.Instance.HideUI("ExpShop");
        }
        /// <summary>
        /// Refuses at max level: with 10 levelData entries the last reachable level is 9, so Level
        /// 9 or above shows the max-level message instead of buying. Otherwise the selected button
        /// index is passed on as the product index.
        /// </summary>
        public static void BuyExp(object sender)
        {
            if (!(sender is ButtonGroup)) return;

            ButtonGroup buttonGroup = sender as ButtonGroup;
            if (buttonGroup == null)
                return;

            uint heroID = PlayerManager.Data.ActiveSlot.ID;
            EntityData entityData = Singleton<EntityFactory>.Instance.FindEntityData(heroID);
            if (PlayerManager.Data.ActiveSlot.Level >= entityData.levelData.Length - 1)
            {
                ConfirmWindow.Show();
                ConfirmWindow.SetText(Singleton<DataCenter>.Instance.FindString((uint)eUIMSG.MSG_MAXLEVELREACHED));
                ConfirmWindow.action = null;
                ConfirmWindow.agument = 0;
            }
            else
            {
                Purchase(BuyType.Exp, buttonGroup.SelectedIndex);
            }
        }
        public static void BuyMoney(object sender)
        {
            if (!(sender is ButtonGroup)) return;

            ButtonGroup buttonGroup = sender as ButtonGroup;
            if (buttonGroup == null)
                return;
            Purchase(BuyType.Money, buttonGroup.SelectedIndex);
        }
        /// <summary>
        /// Hides both shops and returns to the lineup screen.
        /// </summary>
        public static void Close(object sender)
        {
            Hide();
            Lineup.Show(false);
        }

        public enum BuyType
        {
            Money,
            Exp
        }

        /// <summary>
        /// The int-argument call below resolves to the native BuyExp, not the button handler that
        /// takes an object. An unrecognised type returns before Waiting is shown. When purchases
        /// are unavailable, the offline-payment message is shown instead.
        /// </summary>
        public static void Purchase(BuyType eType, int iIndex)
        {
            if (CanPurchase())
            {
                switch (eType)
                {
                    case BuyType.Money:
                        BuyCoin(iIndex);
                        break;

                    case BuyType.Exp:
                        BuyExp(iIndex);
                        break;

                    default:
                        return;
                }

                Waiting.Show();
            }
            else
            {
                ConfirmWindow.Show();
                ConfirmWindow.SetText(Singleton<DataCenter>.Instance.FindString((uint)eUIMSG.MSG_OFFLINEPAYMENT));
                ConfirmWindow.action = null;
                ConfirmWindow.agument = 0;
            }
        }

        /// <summary>
        /// Receives the native result by product identifier. Each coin product adds the same amount
        /// to Money and through _RC_AddMoney; each experience product goes through SetAddExp. An
        /// identifier matching no case credits nothing, but the labels, save and success message
        /// below still run.
        /// </summary>
        public static void BuySuccess(string strMessage)
        {
            Waiting.Hide();
            switch (strMessage)
            {
                case "com.DalvaRia.Pigodcn.Coin001":
                    PlayerManager.Data.ActiveSlot.Money += 12000;
                    PlayerManager.Data.ActiveSlot._RC_AddMoney(12000);
                    break;
                case "com.DalvaRia.Pigodcn.Coin0021":
                    PlayerManager.Data.ActiveSlot.Money += 25000;
                    PlayerManager.Data.ActiveSlot._RC_AddMoney(25000);
                    break;
                case "com.DalvaRia.Pigodcn.Coin003":
                    PlayerManager.Data.ActiveSlot.Money += 50000;
                    PlayerManager.Data.ActiveSlot._RC_AddMoney(50000);
                    break;
                case "com.DalvaRia.Pigodcn.Coin004":
                    PlayerManager.Data.ActiveSlot.Money += 100000;
                    PlayerManager.Data.ActiveSlot._RC_AddMoney(100000);
                    break;
                case "com.DalvaRia.Pigodcn.Exp01":
                    SetAddExp(2000);
                    break;
                case "com.DalvaRia.Pigodcn.Exp02":
                    SetAddExp(5000);
                    break;
                case "com.DalvaRia.Pigodcn.Exp03":
                    SetAddExp(10000);
                    break;
                case "com.DalvaRia.Pigodcn.Exp04":
                    SetAddExp(25000);
                    break;
                default:
                    break;
            }
            // Refreshes money in both the lineup and the shops and saves after any credit, so the
            // purchase is stored before the confirmation appears.
            Lineup.SetMoney(PlayerManager.Data.ActiveSlot.Money);
            SetMoney(PlayerManager.Data.ActiveSlot.Money);
            PlayerManager.Save();

            ConfirmWindow.Show();
            ConfirmWindow.SetText(Singleton<DataCenter>.Instance.FindString((uint)eUIMSG.MSG_PAYMENTSUCCESS));
            ConfirmWindow.action = null;
            ConfirmWindow.agument = 0;
        }

        public static void BuyFail(string strMessage)
        {
            Waiting.Hide();

            ConfirmWindow.Show();
            ConfirmWindow.SetText(Singleton<DataCenter>.Instance.FindString((uint)eUIMSG.MSG_PAYMENTFAILED));
            ConfirmWindow.action = null;
            ConfirmWindow.agument = 0;
        }

        /// <summary>
        /// A cancel only clears the waiting indicator and shows no message.
        /// </summary>
        public static void BuyCancel(string strMessage)
        {
            Waiting.Hide();
        }

        /// <summary>
        /// Either shop may be closed or not yet built. Each Money label is updated only when its
        /// frame exists, so one call keeps both shops in step.
        /// </summary>
        public static void SetMoney(int iMoney)
        {
            Frame parent = Singleton<UIManager>.Instance.GetFrame("ExpShop");
            Label money = parent == null ? null : parent.GetChild("Money") as Label;
            if (money != null)
            {
                money.Text = iMoney.ToString();
            }

            parent = Singleton<UIManager>.Instance.GetFrame("MoneyShop");
            if (parent == null)
                return;

            money = parent.GetChild("Money") as Label;
            if (money != null)
            {
                money.Text = iMoney.ToString();
            }
        }

        /// <summary>
        /// Adds experience to the active slot and spends it on levels: while XP covers the next
        /// level's upgradePrice, that price is subtracted and the level rises. Example with level
        /// 2, XP 300 and next prices 500, 1000 and 1500: adding 2000 gives 2300, then 1800 at level
        /// 3, then 800 at level 4, stopping after two level-ups. Reaching the last levelData index
        /// sets XP to 0.
        /// </summary>
        public static void SetAddExp(int iExp)
        {
            int iLevelUpCount = 0;
            int iOriginalLevel = PlayerManager.Data.ActiveSlot.Level;
            uint heroID = PlayerManager.Data.ActiveSlot.ID;
            EntityData data = Singleton<EntityFactory>.Instance.FindEntityData(heroID);
            if (data == null)
                return;
            // Progress is taken before the XP is added so the bar can animate from the old fill;
            // at max level it stays 0.
            float fOriginalProgress = 0;
            if (iOriginalLevel < data.levelData.Length - 1)
                fOriginalProgress = (float)PlayerManager.Data.ActiveSlot.XP / (float)data.levelData[iOriginalLevel + 1].upgradePrice;
            PlayerManager.Data.ActiveSlot.XP += iExp;

            // m_iLevel keeps the level from before the gain. The labels start there, and LevelUp
            // advances it once per level crossed during the bar animation.
            m_iLevel = iOriginalLevel;

            if (iOriginalLevel < data.levelData.Length - 1)
            {
                while (PlayerManager.Data.ActiveSlot.XP >= data.levelData[iOriginalLevel + 1].upgradePrice)
                {
                    PlayerManager.Data.ActiveSlot.XP -= data.levelData[iOriginalLevel + 1].upgradePrice;
                    ++iLevelUpCount;
                    ++iOriginalLevel;
                    if (iOriginalLevel >= data.levelData.Length - 1)
                    {
                        PlayerManager.Data.ActiveSlot.XP = 0;
                        break;
                    }
                }
                PlayerManager.Data.ActiveSlot.Level = iOriginalLevel;
            }

            // Update skill level
            List<SkillConfig> heroSkills = PlayerManager.Data.ActiveSlot.skillConfig;
            // A negative level marks a skill that is not yet available. It becomes level 0 once
            // the hero level reaches the upgradeHeroLevel of the skill's first levelData entry;
            // skills already at 0 or above are skipped.
            for (int i = 0; i < heroSkills.Count; ++i)
            {
                if (heroSkills[i].level >= 0)
                    continue;
                SkillConfig config = heroSkills[i];
                CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(heroSkills[i].id);
                if (iOriginalLevel >= skillData.levelData[0].upgradeHeroLevel)
                {
                    config.level = 0;
                    // The changed config is written back into the list at index i.
                    PlayerManager.Data.ActiveSlot.skillConfig[i] = config;
                }
            }

            // Update UI
            Frame parent = Singleton<UIManager>.Instance.GetFrame("ExpShop");
            if (parent == null)
                return;

            Label lblLevel = parent.GetChild("Level") as Label;
            if (lblLevel != null)
            {
                if (m_iLevel < data.levelData.Length - 1)
                {
                    // Levels are zero-based, so internal level 0 is shown as Lv1.
                    lblLevel.Text = "Lv" + (m_iLevel + 1).ToString();
                }
                else
                {
                    lblLevel.Text = "Lv Max";
                }
                // The first label found is cached for LevelUp and UpdateExp, which reach it only
                // through this field.
                if (m_lblLevel == null)
                    m_lblLevel = lblLevel;
            }

            Label lblExp = parent.GetChild("Exp") as Label;
            if (lblExp != null)
            {
                if (m_iLevel < data.levelData.Length - 1)
                {
                    // Shows the remaining XP against the price of the level after m_iLevel.
                    lblExp.Text = PlayerManager.Data.ActiveSlot.XP.ToString() + "/" + data.levelData[m_iLevel + 1].upgradePrice.ToString();
                }
                else
                {
                    lblExp.Text = "N/A";
                }
                if (m_lblExp == null)
                    m_lblExp = lblExp;
            }
            UnityEngine.Debug.LogWarning(iOriginalLevel);
            HealthBar expBar = parent.GetChild("ExpBar") as HealthBar;
            if (expBar != null)
            {
                if (iOriginalLevel < data.levelData.Length - 1)
                {
                    // The new fill is the leftover XP over the next price. With 800 left and a
                    // next price of 1500, the bar ends near 0.53 after the wraps counted by
                    // iLevelUpCount.
                    float fNewProgress = (float)PlayerManager.Data.ActiveSlot.XP / (float)data.levelData[iOriginalLevel + 1].upgradePrice;
                    if (fNewProgress <= 0)
                        fNewProgress = 0;
                    expBar.SetProgress(fOriginalProgress, fNewProgress, true, iLevelUpCount);
                    // The handlers are resolved from method-name strings, so renaming LevelUp or
                    // UpdateExp breaks these bindings without a compile error. ChangeEvent fires
                    // LevelUp, and EndEvent fires UpdateExp.
                    expBar.AddEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.UpdateExp"));
                    expBar.ChangeEvent = new UI.UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.LevelUp"), expBar);
                    expBar.EndEvent = new UI.UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.UpdateExp"), expBar);
                }
                else if (iOriginalLevel == data.levelData.Length - 1)
                {
                    // Reaching max level ends the bar at an empty fill while still playing the
                    // counted level-ups.
                    float fNewProgress = 0;
                    expBar.SetProgress(fOriginalProgress, fNewProgress, true, iLevelUpCount);
                    expBar.AddEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.UpdateExp"));
                    expBar.ChangeEvent = new UI.UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.LevelUp"), expBar);
                    expBar.EndEvent = new UI.UIEvent(ConfigReader.ConvertStringToMethod("PhoneUIFunctions.InAppPurchase.UpdateExp"), expBar);
                }
                else
                {
                    expBar.Progress = 0;
                }
                // Called once directly so the text matches the bar before any animation event
                // fires.
                UpdateExp(expBar);
            }
        }

        /// <summary>
        /// Fired by the bar's change event: raises the displayed level by one and plays LevelUp on
        /// the cached label, switching to Lv Max at the last levelData index.
        /// </summary>
        public static void LevelUp(object sender)
        {
            HealthBar expBar = sender as HealthBar;
            if (expBar == null)
                return;

            if (m_lblLevel == null) return;

            m_lblLevel.AddEffect("LevelUp");
            uint heroID = PlayerManager.Data.ActiveSlot.ID;
            EntityData data = Singleton<EntityFactory>.Instance.FindEntityData(heroID);
            ++m_iLevel;
            if (m_iLevel < data.levelData.Length - 1)
            {
                m_lblLevel.Text = "Lv" + (m_iLevel + 1).ToString();
            }
            else
            {
                m_lblLevel.Text = "Lv Max";
            }
        }

        /// <summary>
        /// Derives the shown XP from the bar's animated fill rather than the saved value: a
        /// CurrentProgress of 0.37 with price 500 displays 185/500.
        /// </summary>
        public static void UpdateExp(object sender)
        {
            HealthBar expBar = sender as HealthBar;
            if (expBar == null)
                return;

            if (m_lblExp == null) return;

            uint heroID = PlayerManager.Data.ActiveSlot.ID;
            EntityData data = Singleton<EntityFactory>.Instance.FindEntityData(heroID);
            if (m_iLevel < data.levelData.Length - 1)
            {
                int iUpgradePrice = data.levelData[m_iLevel + 1].upgradePrice;
                m_lblExp.Text = Mathf.RoundToInt(expBar.CurrentProgress * iUpgradePrice) + "/" + iUpgradePrice;
            }
            else
            {
                m_lblExp.Text = "N/A";
            }
        }

        /// <summary>
        /// Cached on first use by SetAddExp; until then LevelUp and UpdateExp return without doing
        /// anything.
        /// </summary>
        private static Label m_lblLevel = null;
        private static Label m_lblExp;
        private static int m_iLevel;

        static Dictionary<string, int> bm;
    }
}
