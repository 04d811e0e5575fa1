/*
 * Drives the in-battle phone HUD through static methods that look up named child frames under the
 * "Battle" UI frame and write portraits, resource counts, unit and skill buttons, health bars,
 * minimap icons and a resource countdown into them. Game code pushes state in through the Set*,
 * New* and Remove* methods, while UI events call the methods that take an object sender, which
 * forward choices to the unit, player and scene managers. Every setter quietly does nothing when
 * the Battle frame or the named child is absent, so calls made before Show or after Hide have no
 * effect. InitUnitTextures must run before minimap icons or unit health bars are created, and a
 * drag-cast flows from UseDragSkill, which opens the target selector, to ConfirmUseDragSkill,
 * which casts and closes it, through the shared pending skill index.
 */
using System;
using System.Collections.Generic;
using STAR;
using STAR.Battle;
using STAR.Entity;
using STAR.Player;
using UI;
using UnityEngine;

namespace PhoneUIFunctions
{
    public sealed class Battle
    {
        public Battle()
        {
        }


        #region Member
        
        /// <summary>
        /// Minimap icon textures, loaded by InitUnitTextures in this order, and chosen by
        /// NewMinimapUnit through its iUnitType argument, so valid types are 0 to 3.
        /// </summary>
        private static readonly string[] m_strUnitTexPath = 
        {
            "Texture2D/bt1",
            "Texture2D/lanse",
            "Texture2D/hongse",
			"Texture2D/bt"
        };
        
        private static readonly string[] m_strUseSkillTexPath = 
        {
            "Texture2D/使用技能/jinengkuang_di_b",
            "Texture2D/使用技能/jinengkuang_di_l",
            "Texture2D/使用技能/jinengkuang_you_b",
            "Texture2D/使用技能/jinengkuang_you_l",
        };
        
        /// <summary>
        /// Divided by the path length in SetMapWidth to get the share of the minimap that the view
        /// thumb covers.
        /// </summary>
        private const float  m_fMapWidthPerScreen       = 29.5f;
        
        /// <summary>
        /// These textures stay null until InitUnitTextures runs, so icons and health bars created
        /// before that get no image.
        /// </summary>
        private static Texture2D[]              m_texUnitTextures       = new Texture2D[4];
        private static Texture2D[]              m_texUseSkillTextures   = new Texture2D[4];
        private static Texture2D                m_texUnitBeAttacked     = null;
        private static Texture2D                m_texUnitHPInBackground = null;
        private static Texture2D                m_texUnitHPOutBackground= null;
        private static Texture2D                m_texUnitAlienHP        = null;
        private static Texture2D                m_texUnitEnemyHP        = null;
        
        #endregion
        
        #region Static Member

        /// <summary>
        /// Rotated by ChangeArsenalDirection and read back for the launch angle, so it must be
        /// assigned before that handler fires.
        /// </summary>
        public static Transform Arsenal		= null;

        /// <summary>
        /// Resource type whose progress UpdateResource writes into the countdown label; -1, set by
        /// HideBattleCountDown, matches no call that uses the default type 0.
        /// </summary>
        public static int                       TargetResourceType      = -1;
        /// <summary>
        /// Goal amount shown after the slash in the countdown label, for example "320/500" when it
        /// is 500.
        /// </summary>
        public static int                       TargetResource          = 0;
        
        /// <summary>
        /// Init hides this label and drops the reference.
        /// </summary>
        private static Label                    m_lblSkill = null; 
        #endregion
        
            
        #region Logic part
        
        /// <summary>
        /// Skill slot waiting for a target between UseDragSkill and ConfirmUseDragSkill; -1 means
        /// no drag-cast is pending.
        /// </summary>
        private static int                      m_iDraggingSkillIndex   = -1;

        public static bool IsPvP = false;

        #endregion
        
        #region Public Functions
        
        /// <summary>
        /// Passing false only redisplays the frame and keeps its current contents, skipping the
        /// reset done by Init.
        /// </summary>
        public static void Show(bool bInit = true)
        {
            Singleton<UIManager>.Instance.DisplayUI("Battle", bInit);
            
            if(bInit == true)
            {
                Init();
            }
        }
        
        /// <summary>
        /// The suggestion panel is made visible and its effect restarted on each call; the text is
        /// set only if the child label exists.
        /// </summary>
        public static void ShowSuggestion(string strContent)
        {   
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            // Animators are cleared before the effect is added again, so every call starts the
            // effect from the cleared state rather than adding to a running one.
            Frame fraSuggestion = fraParentFrame.GetChild("Suggestion");
            if(fraSuggestion == null)
            {
                return;
            }
            
            fraSuggestion.Visible = true;
            fraSuggestion.ClearAnimators(true);
            fraSuggestion.AddEffect("Suggestion");
            
            Label lblSuggestion = fraSuggestion.GetChild("SuggestionLabel") as Label;
            if(lblSuggestion != null)
            {
                lblSuggestion.Text = strContent;
            }
        }
        
        /// <summary>
        /// Event handler that hides the suggestion panel; the sender is ignored.
        /// </summary>
        public static void HideSuggestion(object sender)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraSuggestion = fraParentFrame.GetChild("Suggestion");
            if(fraSuggestion == null)
            {
                return;
            }
            
            fraSuggestion.Visible = false;
        }
        
        /// <summary>
        /// Works like ShowSuggestion but on the "Hint" frame, its "HintLabel" child and its "Hint"
        /// effect.
        /// </summary>
        public static void ShowHint(string strContent)
        {   
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraHint = fraParentFrame.GetChild("Hint");
            if(fraHint == null)
            {
                return;
            }
            
            fraHint.Visible = true;
            fraHint.ClearAnimators(true);
            fraHint.AddEffect("Hint");
            
            Label lblHint = fraHint.GetChild("HintLabel") as Label;
            if(lblHint != null)
            {
                lblHint.Text = strContent;
            }
        }
        
        /// <summary>
        /// Event handler that hides the hint panel; the sender is ignored.
        /// </summary>
        public static void HideHint(object sender)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraHint = fraParentFrame.GetChild("Hint");
            if(fraHint == null)
            {
                return;
            }
            
            fraHint.Visible = false;
        }
        
        /// <summary>
        /// Resets the HUD for a new battle: zeroes the money and mana readouts, lets UnitManager
        /// fill the unit buttons, fills the skill buttons from the active slot's skill config and
        /// sizes the minimap thumb.
        /// </summary>
        public static void Init()
        {
            // resource
            SetMoney(0);
            // SetMana(0) also runs CheckIfSkillCanBeCasted with 0, so at this point a configured
            // skill is shown as castable only when its MP cost is 0 or less.
            SetMana(0);
            
            // unit
            Singleton<UnitManager>.Instance.SetUnitsToUI();
            
            // skill
            int i = 0;
            // Skill button i shows config entry i; the loop counter is kept so the next loop can
            // continue from where this one stops.
            for (; i < PlayerManager.Data.ActiveSlot.skillConfig.Count; ++i)
            {
                uint id = PlayerManager.Data.ActiveSlot.skillConfig[i].id;
                int level = PlayerManager.Data.ActiveSlot.skillConfig[i].level;
                CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(id);
                
                // A negative level hides the slot; otherwise the level indexes levelData for the
                // MP cost shown on the button and the cooldown started on it.
                if (level >= 0)
                {
                    SetSkill(i, Singleton<DataCenter>.Instance.FindPortrait(skillData.resPortraitID), (int)skillData.levelData[level].mp);
                    // The button starts its cooldown at battle start, lasting the level's cooldown
                    // plus 4.
                    SetSkillCooldown(i, skillData.levelData[level].coolDown + 4);
                }
                else
                {
                    SetSkill(i, null, 0);
                }
            }
            
            // Hides the remaining buttons up to three slots; with 1 configured skill, slots 1 and
            // 2 are hidden, and with 3 or more this loop does not run.
            for (; i < 3; ++i)
            {
                SetSkill(i, null, 0);
            }
            
            // The label is hidden and the reference dropped, so a later Init does not touch it
            // again.
            if (m_lblSkill != null)
            {
                m_lblSkill.Visible = false;
                m_lblSkill = null;
            }
            
            // map width
            SetMapWidth();
        }
        
        public static void Hide()
        {          
            // Hiding the battle countdown also resets TargetResourceType and TargetResource, as
            // long as the countdown label exists.
            Singleton<UIManager>.Instance.HideUI("Battle");
            HideBattleCountDown();
        }
        
        /// <summary>
        /// Button-group handler: the selected button's index is passed to UnitManager as the unit
        /// slot to create.
        /// </summary>
        public static void CreateUnit(object sender)
        {
            ButtonGroup fraUnits = sender as UI.ButtonGroup;

            Singleton<UnitManager>.Instance.CreateUnit(fraUnits.SelectedIndex);
        }
        
        /// <summary>
        /// Button-group handler that casts at once only skills whose cast type is PlayerClick;
        /// other cast types go through UseDragSkill and the target selector.
        /// </summary>
        public static void UseSkill(object sender)
        {
            ButtonGroup fraSkills = sender as UI.ButtonGroup;
            
            // The selected button index is used directly as the index into the active slot's skill
            // config, matching the order in which Init filled the buttons.
            uint id = PlayerManager.Data.ActiveSlot.skillConfig[fraSkills.SelectedIndex].id;
            STAR.Entity.CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(id);
            
            if (skillData.castType == ESkillCastType.PlayerClick)
            {
                Singleton<PlayerManager>.Instance.Main.Hero.StartPlayerSkill(fraSkills.SelectedIndex);
            }
        }
        
        /// <summary>
        /// Starts a drag-cast for a non-click skill: checks that the slot exists and that the hero
        /// has enough MP, picks friendly or enemy targeting, records the slot and opens the scene's
        /// target selector.
        /// </summary>
        public static void UseDragSkill(object sender)
        {
            //when selecting targets, do not switch interface.
            if(scSceneProgram.CurrentScene.targetSelectorVisible)
            {
                return;
            }

            Frame fraSkill = sender as UI.Frame;
            if(fraSkill == null)
            {
                return;
            }

            // Cleared before the checks, so each early return below leaves no pending skill and
            // ConfirmUseDragSkill then only closes the selector.
            m_iDraggingSkillIndex = -1;

            // The slot is taken from the frame's position among its siblings, so the skill frames
            // must be ordered like the skill config.
            int iSkillIndex = fraSkill.Parent.GetChildIndex(fraSkill);

            if (iSkillIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
            {
                return;
            }

            // The index is stored only once the selector opens. ConfirmUseDragSkill reads it later.


            uint id = PlayerManager.Data.ActiveSlot.skillConfig[iSkillIndex].id;
            int level = PlayerManager.Data.ActiveSlot.skillConfig[iSkillIndex].level;
            STAR.Entity.CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(id);
                        
            if (skillData.castType == STAR.Entity.ESkillCastType.PlayerClick)
            {
                // PlayerClick skills are handled by UseSkill, so a drag on them does nothing.
                return;
            }


            // The hero's MP is truncated to int before the comparison; for example, a cost of 30
            // with 29.9 MP gives 30 > 29, so the drag is refused.
            if (skillData.levelData[level].mp > (int)Singleton<PlayerManager>.Instance.Main.Hero._property.MP)
			{
				return;
			}


            // The Enemy flag takes precedence over Friend; a skill with neither flag keeps the
            // default friendly area.
            bool bFriendlyArea = true;

            if ((skillData.force & STAR.Player.ForceFlags.Enemy) != 0)
            {
                bFriendlyArea = false;
            }
            else if ((skillData.force & STAR.Player.ForceFlags.Friend) != 0)
            {
                bFriendlyArea = true;
            }


            m_iDraggingSkillIndex = iSkillIndex;
            scSceneProgram.CurrentScene.OpenTargetSelector(Singleton<PlayerManager>.Instance.Main.Hero.FindSkill(m_iDraggingSkillIndex), bFriendlyArea);
        }
        
        /// <summary>
        /// Finishes a drag-cast when the pointer is released: casts the pending skill at the map
        /// path under the pointer, then re-checks which skills the remaining MP allows.
        /// </summary>
        public static void ConfirmUseDragSkill(object sender)
        {
            try
            {
                // Unity's mouse y is measured from the bottom of the screen, so a release in the
                // top 160-pixel band is not treated as a target and no cast happens.
                if (m_iDraggingSkillIndex >= 0 && Input.mousePosition.y <= Screen.height - 160)
                {
                    float avgHeight = 0f;
                    STAR.Config.PathEx mapPath;

                    // FindPath fills the path and the average height at the screen point; when it
                    // finds nothing, the index stays set and only the selector is closed.
                    if (STAR.Singleton<STAR.Config.PathManagerEx>.Instance.FindPath(Input.mousePosition, out mapPath, out avgHeight))
                    {
                        Singleton<PlayerManager>.Instance.Main.Hero.StartPlayerSkill(m_iDraggingSkillIndex, mapPath, avgHeight);
                        // Cleared only after a successful cast, so a later confirm cannot cast the
                        // same drag twice.
                        m_iDraggingSkillIndex = -1;

                        // The skill's MP cost has presumably been spent by now, so each skill
                        // button's castable state is refreshed against the hero's current MP,
                        // truncated to int.
                        CheckIfSkillCanBeCasted((int)Singleton<PlayerManager>.Instance.Main.Hero._property.MP);
                    }
                }

                
            }
            catch (Exception exp)
            {
                // Any exception from the cast is logged instead of passed on, so the code after
                // the try block still runs.
                Debug.LogError(exp);
            }

            // Reached on every path, including failure, so the selector never stays open after a
            // release.
            scSceneProgram.CurrentScene.CloseTargetSelector();
            
        }
        
        /// <summary>
        /// Slider handler that copies the minimap slider's progress into the current camera
        /// tracker, which is cast to ScenePosScrollTracker.
        /// </summary>
        public static void ChangeMapPosition(object sender)
        {
            Slider sliMinimap = sender as UI.Slider;
            if(sliMinimap != null)
            {
                (STAR.Singleton<STAR.Camera.CameraManager>.Instance.Current.Tracker as STAR.Camera.ScenePosScrollTracker).Position = sliMinimap.Progress;
            }
        }
        
        /// <summary>
        /// Event handler that hides the frame that raised the event.
        /// </summary>
        public static void EndCooldown(object sender)
        {
            Frame frame = sender as Frame;
            
            if(frame != null)
            {
                frame.Visible = false;
            }
        }
        #endregion
        #region Interface
        
        /// <summary>
        /// Returns the "Battle" frame or null; the setters below stop early on null so they are
        /// harmless while the UI is not shown.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame bgBattle = STAR.Singleton<UIManager>.Instance.GetFrame("Battle");
            if(bgBattle == null)
            {
                return null;
            }
            
            return bgBattle;
        }
        
        /// <summary>
        /// bLeft picks the "HeroLeft" or "HeroRight" panel, and the portrait becomes the
        /// normal-state background of its "HeroPic" label.
        /// </summary>
        public static void SetHero(Texture2D texPortrait, bool bLeft)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            if(bLeft == true)
            {
                fraParentFrame = fraParentFrame.GetChild("HeroLeft");
            }
            else
            {
                fraParentFrame = fraParentFrame.GetChild("HeroRight");
            }
            
            if(fraParentFrame == null)
            {
                return;
            }
            
            Label lblPortrait = fraParentFrame.GetChild("HeroPic") as UI.Label;
            if(lblPortrait != null)
            {
                lblPortrait.Style.normal.background = texPortrait;
            }
        }
        
        /// <summary>
        /// Same panel choice as SetHero; fPercent goes straight into the "HP" health bar's
        /// Progress.
        /// </summary>
        public static void SetHeroHP(float fPercent, bool bLeft)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            if(bLeft == true)
            {
                fraParentFrame = fraParentFrame.GetChild("HeroLeft");
            }
            else
            {
                fraParentFrame = fraParentFrame.GetChild("HeroRight");
            }
            
            if(fraParentFrame == null)
            {
                return;
            }
            
            HealthBar hbHero = fraParentFrame.GetChild("HP") as UI.HealthBar;
            if(hbHero != null)
            {
                hbHero.Progress = fPercent;
            }
        }
        
        /// <summary>
        /// The money is first passed to UpdateResource as type 0, so the countdown label shows it
        /// only while TargetResourceType is 0.
        /// </summary>
        public static void SetMoney(int iMoney)
        {
            UpdateResource(iMoney);
			
			Frame fraParentFrame = GetParentFrame();
			if(fraParentFrame == null)
			{
				return;
			}

            Frame fraMoney = fraParentFrame.GetChild("Money");
			if(fraMoney != null)
			{
				fraMoney.Text = iMoney.ToString();
			}
		}
		
        /// <summary>
        /// Marks each configured skill button usable when iMana reaches its MP cost; for example,
        /// 30 mana against a cost of 25 enables it and against 35 disables it.
        /// </summary>
        public static void CheckIfSkillCanBeCasted(int iMana)
        {
            List<SkillConfig> configs = PlayerManager.Data.ActiveSlot.skillConfig;
            for (int i = 0; i < configs.Count; ++i)
            {
                // The id is unsigned, so this skips only entries with id 0, together with entries
                // whose level is negative, which Init hides.
                if (configs[i].id <= 0)
                {
                    continue;
                }

                if (configs[i].level < 0)
                {
                    continue;
                }

                CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(configs[i].id);
                SetSkillCastStatus(i, iMana >= skillData.levelData[configs[i].level].mp);
                
            }
        }

        /// <summary>
        /// Castable states are refreshed before the number is drawn, and that refresh still runs
        /// even when the Battle frame is missing.
        /// </summary>
        public static void SetMana(int iMana)
        {
            CheckIfSkillCanBeCasted(iMana);

            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraMana = fraParentFrame.GetChild("Mana");
            if(fraMana != null)
            {
                fraMana.Text = iMana.ToString();
            }
        }
        
        /// <summary>
        /// Draws the food count as "used/total", for example "12/20".
        /// </summary>
        public static void SetFood(int iUsedFood, int iTotalFood)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraFood = fraParentFrame.GetChild("Food");
            if(fraFood != null)
            {
                fraFood.Text = iUsedFood + "/" + iTotalFood;
            }
        }

        /// <summary>
        /// Plays the "Full" effect on the food readout.
        /// </summary>
        public static void FoodFullWarning()
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            Frame fraFood = fraParentFrame.GetChild("Food");
            if(fraFood != null)
            {
                fraFood.AddEffect("Full");
            }
        }
        
        /// <summary>
        /// Creates a health bar named by the unit ID under the "UnitHP" frame and returns it, or
        /// returns null when the frame is missing, a bar with that ID already exists, or the force
        /// ID is not 1 or 2.
        /// </summary>
        public static MeasuringBar NewUnitHP(int iID, int iForceID, Vector2 v2Position, int iLength)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return null;
            }
            
            fraParentFrame = fraParentFrame.GetChild("UnitHP");
            if(fraParentFrame == null)
            {
                return null;
            }
            
            if(fraParentFrame.GetChild(iID.ToString()) != null)
            {
                return null;
            }
            
            Texture2D texHPInForceColor = null;
            switch (iForceID)
            {
                // Force 1 gets the bar texture held in m_texUnitEnemyHP and force 2 the one in
                // m_texUnitAlienHP.
                case 1:
                    texHPInForceColor = m_texUnitEnemyHP;
                    break;
                case 2:
                    texHPInForceColor = m_texUnitAlienHP;
                    break;
                default:
                    return null;
            }
            
            // The frame is 2 wider than the bar length and 7 high; for example, iLength 40 gives a
            // 42 by 7 bar filling left to right.
            MeasuringBar mbarUnitHP = new MeasuringBar(iID.ToString(), string.Empty, v2Position, new Vector2(iLength + 2, 7f), Vector2.one, iLength, null, texHPInForceColor, m_texUnitHPInBackground, m_texUnitHPOutBackground, "lefttoright", string.Empty);
            
            fraParentFrame.AddChild(mbarUnitHP);
            
            return mbarUnitHP;
        }
        
        /// <summary>
        /// Moves the bar and sets its fill; IDs without a bar are ignored.
        /// </summary>
        public static void SetUnitHP(int iID, Vector2 v2Position, float fPercent)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("UnitHP");
            if(fraParentFrame == null)
            {
                return;
            }
            
            MeasuringBar mbarUnitHP = fraParentFrame.GetChild(iID.ToString()) as MeasuringBar;
            
            if(mbarUnitHP != null)
            {
                mbarUnitHP.LocalPosition = v2Position;
                mbarUnitHP.Progress = fPercent;
            }
        }
        
        /// <summary>
        /// Removes the bar whose child name is the unit ID; RemoveMinimapUnit also calls this.
        /// </summary>
        public static void RemoveUnitHP(int iID)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }

            fraParentFrame = fraParentFrame.GetChild("UnitHP");
            if(fraParentFrame == null)
            {
                return;
            }

            fraParentFrame.RemoveChild(iID.ToString());
        }
        
        /// <summary>
        /// Fills unit button iIndex, whose child names are 1-based: index 0 is "Unit1".
        /// </summary>
        public static void SetUnit(int iIndex, Texture2D[] aPics, int iCost, int iCountLeft)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            SkillIcon skiUnit = fraParentFrame.GetChild("Unit" + strFrameName) as SkillIcon;
            
            if(skiUnit == null)
            {
                return;
            }

            // Three textures are needed: normal and hover share entry 0, pressed uses entry 1, and
            // all disabled states use entry 2; with fewer than three, the button keeps its current
            // look.
            if (aPics != null && aPics.Length >= 3)
            {
                skiUnit.Style.normal.background = aPics[0];
                skiUnit.Style.hover.background = aPics[0];
                skiUnit.Style.active.background = aPics[1];
                
                skiUnit.DisableStyle.normal.background = aPics[2];
                skiUnit.DisableStyle.hover.background = aPics[2];
                skiUnit.DisableStyle.active.background = aPics[2];
            }
            
            NumberLabel lblCountLeft = skiUnit.GetChild("CountLeft") as NumberLabel;
            if(lblCountLeft != null)
            {
                // Counts over 100 are drawn as blank, counts from 0 to 100 as the number, and a
                // negative count leaves the previous text in place.
                if (iCountLeft > 100)
                {
                    lblCountLeft.Text = string.Empty;
                }
                else if (iCountLeft >= 0)
                {
                    lblCountLeft.Text = iCountLeft.ToString();
                }
            }
            
            NumberLabel lblCost = skiUnit.GetChild("Cost") as NumberLabel;
            if(lblCost != null)
            {
                lblCost.Text = iCost.ToString();
            }
            
            skiUnit.Visible = true;
        }
        
        /// <summary>
        /// Hides unit button iIndex, again named from 1, such as "Unit1" for index 0.
        /// </summary>
        public static void HideUnit(int iIndex)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iUnit = fraParentFrame.GetChild("Unit" + strFrameName) as Icon;
            if(iUnit != null)
            {
                iUnit.Visible = false;
            }
        }
        
        /// <summary>
        /// Sets whether unit button iIndex (named from 1) can be pressed.
        /// </summary>
        public static void SetUnitCreateStatus(int iIndex, bool bCanBeCreated)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iUnit = fraParentFrame.GetChild("Unit" + strFrameName) as Icon;
            if(iUnit != null)
            {
                iUnit.CanBeUsed = bCanBeCreated;
            }
        }
        
        /// <summary>
        /// Fills skill button iIndex (named from 1); a null texture array hides the button and
        /// returns before the cost label is updated.
        /// </summary>
        public static void SetSkill(int iIndex, Texture2D[] aPics, int iCost)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Skills");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iSkill = fraParentFrame.GetChild("Skill" + strFrameName) as Icon;
            if(iSkill == null)
            {
                return;
            }
            
            

            if(aPics == null)
            {
                iSkill.Visible = false;
                return;
            }
            
            // With fewer than three textures, the button keeps its look and visibility and only
            // the cost label is updated below.
            if (aPics.Length >= 3)
            {
                iSkill.Style.normal.background = aPics[0];
                iSkill.Style.hover.background = aPics[0];
                iSkill.Style.active.background = aPics[1];

                iSkill.DisableStyle.normal.background = aPics[2];
                iSkill.DisableStyle.hover.background = aPics[2];
                iSkill.DisableStyle.active.background = aPics[2];

                iSkill.Visible = true;
            }
            
            
            NumberLabel lblCost = iSkill.GetChild("Cost") as NumberLabel;
            if(lblCost != null)
            {
                lblCost.Text = iCost.ToString();
            }
        }
        
        /// <summary>
        /// Sets whether skill button iIndex (named from 1) can be pressed; CheckIfSkillCanBeCasted
        /// calls it for each configured skill.
        /// </summary>
        public static void SetSkillCastStatus(int iIndex, bool bCanBeCasted)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Skills");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iSkill = fraParentFrame.GetChild("Skill" + strFrameName) as Icon;
            if(iSkill != null)
            {
                iSkill.CanBeUsed = bCanBeCasted;
            }
        }
        
        /// <summary>
        /// fPassedTime lets a cooldown begin part-way; the default 0 starts it from the beginning.
        /// </summary>
        public static void SetUnitCooldown(int iIndex, float fCooldownTime, float fPassedTime = 0)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iUnit = fraParentFrame.GetChild("Unit" + strFrameName) as Icon;
            if(iUnit != null)
            {
                iUnit.StartCoolDown(fCooldownTime, fPassedTime);
            }
        }
        
        /// <summary>
        /// Skill counterpart of SetUnitCooldown, used by Init to start each skill's opening
        /// cooldown.
        /// </summary>
        public static void SetSkillCooldown(int iIndex, float fCooldownTime, float fPassedTime = 0)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Skills");
            if(fraParentFrame == null)
            {
                return;
            }
            
            string strFrameName = (iIndex + 1).ToString();
            
            Icon iSkill = fraParentFrame.GetChild("Skill" + strFrameName) as Icon;
            if(iSkill != null)
            {
                iSkill.StartCoolDown(fCooldownTime, fPassedTime);
            }
        }
        
        /// <summary>
        /// Sizes the minimap view thumb to the share of the whole path that one screen shows.
        /// </summary>
        public static void SetMapWidth()
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return;
            }
            
            MinimapSlider sldMiniView = fraParentFrame.GetChild("View") as MinimapSlider;
            if(sldMiniView != null)
            {
                float fRangeByMeter = Mathf.Abs(STAR.Config.PathManagerEx.AccFlatDistance);

                // For example, a path of 118 and a slider 200 wide give (29.5 / 118) * 200 = 50 as
                // the thumb width.
                float fWidthRate = ( m_fMapWidthPerScreen / fRangeByMeter ) * sldMiniView.Size.x;

                sldMiniView.ThumbWidth = fWidthRate;
            }
        }
        #endregion
        #region Minimap
        
        /// <summary>
        /// Loads every texture used by minimap icons and unit health bars into the static fields;
        /// NewMinimapUnit and NewUnitHP read those fields and get no image if this has not run.
        /// </summary>
        public static void InitUnitTextures()
        {
            m_texUnitTextures[0] = Resources.Load(m_strUnitTexPath[0], typeof(Texture2D)) as Texture2D;
            m_texUnitTextures[1] = Resources.Load(m_strUnitTexPath[1], typeof(Texture2D)) as Texture2D;
            m_texUnitTextures[2] = Resources.Load(m_strUnitTexPath[2], typeof(Texture2D)) as Texture2D;
            m_texUnitTextures[3] = Resources.Load(m_strUnitTexPath[3], typeof(Texture2D)) as Texture2D;
            m_texUnitBeAttacked = Resources.Load("Texture2D/longse", typeof(Texture2D)) as Texture2D;
            
            m_texUseSkillTextures[0] = Resources.Load(m_strUseSkillTexPath[0], typeof(Texture2D)) as Texture2D;
            m_texUseSkillTextures[1] = Resources.Load(m_strUseSkillTexPath[1], typeof(Texture2D)) as Texture2D;
            m_texUseSkillTextures[2] = Resources.Load(m_strUseSkillTexPath[2], typeof(Texture2D)) as Texture2D;
            m_texUseSkillTextures[3] = Resources.Load(m_strUseSkillTexPath[3], typeof(Texture2D)) as Texture2D;
            
            m_texUnitHPInBackground = Resources.Load("Texture2D/xuetiao_m", typeof(Texture2D)) as Texture2D;
            m_texUnitHPOutBackground = Resources.Load("Texture2D/xuetiao_lr", typeof(Texture2D)) as Texture2D;
            m_texUnitAlienHP = Resources.Load("Texture2D/hongxue", typeof(Texture2D)) as Texture2D;
            m_texUnitEnemyHP = Resources.Load("Texture2D/lanxue", typeof(Texture2D)) as Texture2D;
        }
        
        /// <summary>
        /// Moves the minimap view thumb; fPosition becomes the slider progress unchanged.
        /// </summary>
        public static void SetMinimapViewPosition(float fPosition)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return;
            }
            
            UI.Slider sldView = fraParentFrame.GetChild("View") as UI.Slider;
            if(sldView != null)
            {
                sldView.Progress = fPosition;
            }
        }
        
        /// <summary>
        /// Adds a 21 by 21 minimap icon named by the unit ID, with a hidden "BeAttacked" overlay as
        /// its child; returns null when the frames are missing or an icon with that ID already
        /// exists.
        /// </summary>
        public static UI.Texture NewMinimapUnit(int iID, int iUnitType, float fPosition)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return null;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return null;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return null;
            }
            
            if(fraParentFrame.GetChild(iID.ToString()) != null)
            {
                return null;
            }
            
            Vector2 v2UnitIconSize = new Vector2(21f, 21f);
            
            // x is fPosition times the free width, so 0 to 1 keeps the icon inside the strip; for
            // example, a 221-wide strip and fPosition 0.5 give x = 100.
            UI.Texture texUnit = new UI.Texture(iID.ToString(), string.Empty, new Vector2(fPosition * (fraParentFrame.Size.x - v2UnitIconSize.x), 1f), v2UnitIconSize, m_texUnitTextures[iUnitType], string.Empty);
            
            // The overlay's effects are set up now but stay hidden until UnitBeAttacked shows it.
            UI.Texture texBeAttacked = new UI.Texture("BeAttacked", string.Empty, Vector2.zero, texUnit.Size, m_texUnitBeAttacked, "BeAttacked:MinimapUnitAlphaEffect");
            texBeAttacked.Visible = false;
            texBeAttacked.InitEffects();
            
            texUnit.AddChild(texBeAttacked);
            
            fraParentFrame.AddChild(texUnit);
            
            return texUnit;
        }
        
        /// <summary>
        /// Repositions with the same formula as NewMinimapUnit, using the icon's own width; unknown
        /// IDs are ignored.
        /// </summary>
        public static void UpdateMinimapUnitPosition(int iID, float fPosition)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            UI.Texture texUnit = fraParentFrame.GetChild(iID.ToString()) as UI.Texture;
            if(texUnit != null)
            {
                texUnit.LocalPosition = new Vector2(fPosition * (fraParentFrame.Size.x - texUnit.Size.x), 1f);
            }
        }
        
        /// <summary>
        /// Health bars and minimap icons share unit IDs, so the unit's health bar is removed first,
        /// even when no minimap frame exists.
        /// </summary>
        public static void RemoveMinimapUnit(int iID)
        {
            RemoveUnitHP(iID);
            
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }

            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame.RemoveChild(iID.ToString());
        }
        
        /// <summary>
        /// Shows the unit's "BeAttacked" overlay and starts its effect; an overlay that is already
        /// visible is left alone, so repeated hits do not restart it.
        /// </summary>
        public static void UnitBeAttacked(int iID)
        {
            Frame fraParentFrame = GetParentFrame();
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Minimap");
            if(fraParentFrame == null)
            {
                return;
            }
            
            fraParentFrame = fraParentFrame.GetChild("Units");
            if(fraParentFrame == null)
            {
                return;
            }
            
            UI.Texture texUnit = fraParentFrame.GetChild(iID.ToString()) as UI.Texture;
            if(texUnit == null)
            {
                return;
            }
            
            UI.Texture texBeAttacked = texUnit.GetChild("BeAttacked") as UI.Texture;
            if(texBeAttacked != null)
            {
                if(texBeAttacked.Visible == false)
                {
                    texBeAttacked.Visible = true;
                    texBeAttacked.AddEffect("BeAttacked");				
                }
            }
        }
        
        /// <summary>
        /// Clears the overlay's animators and hides it, which lets the next UnitBeAttacked call
        /// show it again.
        /// </summary>
        public static void HideMinimapUnitBeAttacked(object sender)
        {
            Frame fraTexture = sender as Frame;
            if(fraTexture != null)
            {
                fraTexture.ClearAnimators(false);
                fraTexture.Visible = false;
            }
        }
        #endregion


        /// <summary>
        /// Returns the "Arsenal" label of the Battle frame, or null when the frame or the label is
        /// missing.
        /// </summary>
        public static Label GetArsenalTouchArea()
        {
            
            Frame fraParentFrame = GetParentFrame();
            
            if(fraParentFrame == null)
            {
                return null;
            }
            
            string strFrameName = "Arsenal";
            
            
            Label lblArsenal = fraParentFrame.GetChild(strFrameName) as Label;           
            
            if(lblArsenal != null)
            {
                return lblArsenal;
            }
            
            return null;
        }

        /// <summary>
        /// Turns the vertical drag distance on the arsenal area into an aim angle, rotates the
        /// Arsenal transform and starts the arsenal's skill with an angle in radians.
        /// </summary>
        public static void ChangeArsenalDirection(object sender)
        {
            Frame fra = sender as Frame;

            if (fra == null)
            {
                return;
            }

  
            // A drag of 0 gives 370 and a drag of 280 gives 315; for example, a drag of 140 gives
            // 370 - 27.5 = 342.5.
            float fAngle = 370f - ((float)(fra.DragPosition.y - fra.WorldPosition.y) / 280f) * 55f;

            // Only drags from 0 to 280 rotate the transform, by half the angle (157.5 to 185
            // degrees, or 171.25 in the example); other drags keep the last rotation.
            if (fAngle >= 315f && fAngle <= 370f)
            {
                Arsenal.rotation = Quaternion.AngleAxis(fAngle/2, Vector3.forward);
            }

             
            // The launch angle is 185 minus the current z rotation, from 0 to 27.5 degrees; for
            // example, 185 - 171.25 = 13.75 degrees, about 0.24 radians.
            STAR.Singleton<PlayerManager>.Instance.Main.Arsenal.StartSkill((185f - Arsenal.rotation.eulerAngles.z) * Mathf.Deg2Rad);
            return;
        }
        #region Count Down

        /// <summary>
        /// Clears and hides the countdown label and resets the tracked resource type and goal;
        /// nothing is reset when the label is missing.
        /// </summary>
        public static void HideBattleCountDown()
        {
            Frame frame = GetParentFrame();

            if (frame == null)
            {
                return;
            }

            CountdownLabel cdlCountDown = frame.GetChild("Countdown") as CountdownLabel;

            if (cdlCountDown != null)
            {
                TargetResourceType = -1;
                TargetResource = 0;

                cdlCountDown.Text = string.Empty;
                cdlCountDown.Visible = false;
            }
        }
        
        /// <summary>
        /// Shows the shared "Countdown" label and starts it at iAmount; UpdateResource writes
        /// progress text into the same label.
        /// </summary>
        public static void StartCountDown(int iAmount)
        {
            Frame frame = GetParentFrame();
            if (frame == null)
            {
                return;
            }
            CountdownLabel cdlCountDown = frame.GetChild("Countdown") as CountdownLabel;
            if (cdlCountDown != null)
            {
                cdlCountDown.Visible = true;
                cdlCountDown.LeftTime = iAmount;
            }
        }
        
        /// <summary>
        /// Writes "amount/goal" into the countdown label only when iType equals TargetResourceType;
        /// SetMoney passes the default type 0, so money shows only while the tracked type is 0.
        /// </summary>
        public static void UpdateResource(int iAmount, int iType = 0)
        {
            if (iType != TargetResourceType)
            {
                return;
            }

            Frame frame = GetParentFrame();
            if (frame == null)
            {
                return;
            }
            CountdownLabel cdlCountDown = frame.GetChild("Countdown") as CountdownLabel;
            if (cdlCountDown != null)
            {
                cdlCountDown.Visible = true;
                cdlCountDown.Text = iAmount + "/" + TargetResource;
            }
        }

        #endregion
    }
}
