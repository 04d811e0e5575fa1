/*
 * Drives the "Lineup" screen from the active player slot: it fills the hero stats, the skill list,
 * the unit roster and seven battle slots, and handles the screen's button and drag callbacks.
 * Every setter walks the frame tree from GetParentFrame ("Lineup" then "Widgets") by child name
 * and returns silently when any frame is missing. Show displays the frame, selects tab 2 and calls
 * Init. Hide saves the unit arrangement and detaches every highlight texture tracked in the static
 * fields. Upgrades go from a button to a confirm window whose callback (ConfirmUpgradeSkill or
 * ConfirmUpgradeUnit) charges money, saves, refreshes the labels and re-evaluates the highlights.
 * InitHighlightTextures must run before any highlight is built, or the highlights get null
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;
using STAR;
using STAR.Battle;
using STAR.Entity;
using STAR.Player;
using STAR.Sound;
using UI;

namespace PhoneUIFunctions
{
	/// <summary>
	/// All state is static, so there is only one lineup state and it persists across Show/Hide
	/// cycles.
	/// </summary>
	public sealed class Lineup
	{
		/// <summary>
		/// Records where a drag started: a roster entry or a battle slot.
		/// </summary>
		private enum MoveUnitType
		{
			AllUnits,
			UnitsInBattle,
			
			/// <summary>
			/// Count is the "no drag in progress" value; it is the initial value and
			/// PutdownUnitInBattle resets to it.
			/// </summary>
			Count
		}
		
		/// <summary>
		/// Selected tab: 0 shows SkillInfo, 1 shows Hero and 2 shows Units, per the switch in
		/// SelectChanged.
		/// </summary>
		private static         int           m_iLineupIndex  = 0;
		private static         MoveUnitType  m_eMoveType     = MoveUnitType.Count;
		/// <summary>
		/// Roster or battle-slot index of the dragged unit, read together with m_eMoveType; -1 when
		/// idle.
		/// </summary>
		private static         int           m_iMovingIndex  = -1;
		
		/// <summary>
		/// When true, Init highlights the last entry of entityConfig. Nothing in this class sets it
		/// back to false.
		/// </summary>
		public  static         bool          HasNewUnit      = false;
		/// <summary>
		/// The single new-unit highlight returned by SetUnitHighlight; Hide detaches it.
		/// </summary>
		private static         UI.Texture    m_uitexNewUnitHighlight  = null;
		/// <summary>
		/// Upgrade highlights currently attached to unit upgrade buttons, kept so Hide can detach
		/// them; SetUnitUpgradeStatus adds and removes entries.
		/// </summary>
		private static readonly List<UI.Texture> m_lUnitUpgradeHighlight  = new List<UI.Texture>();
		/// <summary>
		/// Same as the unit list, but for skill upgrade buttons managed by SetSkillUpgradeStatus.
		/// </summary>
		private static readonly List<UI.Texture> m_lSkillUpgradeHighlight = new List<UI.Texture>();
		/// <summary>
		/// At most one tab-button highlight exists, because SetOtherHighlight only builds one while
		/// this is null. It is cleared on every tab change and on Hide.
		/// </summary>
		private static         UI.Texture    m_uitexOtherHighlight    = null;
		
		/// <summary>
		/// Source textures shared by every highlight UI.Texture. The upgrade texture serves both
		/// the skill and the unit upgrade buttons.
		/// </summary>
		private static         Texture2D     m_texNewUnitHighlight    = null;
		private static         Texture2D     m_texUpgradeUnitHighlight= null;
		private static         Texture2D     m_texOtherHighlight      = null;
		
		/// <summary>
		/// Chooses where Close and Confirm lead: level selection or PvP preparation.
		/// </summary>
		private static         bool          m_bPvP                   = false;
		
		/// <summary>
		/// Resources.Load with "as Texture2D" leaves a field null when the asset is absent or of
		/// another type.
		/// </summary>
		public static void InitHighlightTextures()
		{
			m_texNewUnitHighlight     = Resources.Load("Texture2D/bingzhonggaoliang", typeof(Texture2D)) as Texture2D;
			m_texUpgradeUnitHighlight = Resources.Load("Texture2D/binghzongshengjigaoliang", typeof(Texture2D)) as Texture2D;
			m_texOtherHighlight       = Resources.Load("Texture2D/titilegaoliang", typeof(Texture2D)) as Texture2D;
		}
		
		
		/// <summary>
		/// Selecting tab 2 first runs SelectChanged, which shows the Units panel and resets its
		/// scroll. Init then fills in the data.
		/// </summary>
		public static void Show(bool bPvP = false)
		{
			UIManager.Instance.DisplayUI("Lineup", true);
			
			SetSelectedDetail(2);
			
			Init(bPvP);
		}
		
		/// <summary>
		/// Rebuilds every panel from the active slot. With no active slot only m_bPvP is updated
		/// and the panels keep their earlier contents.
		/// </summary>
		public static void Init(bool bPvP = false)
		{
			// Stored before the slot check so Close and Confirm route correctly even when nothing
			// else is filled.
			m_bPvP = bPvP;
			
			SimplePlayerData slot = PlayerManager.Data.ActiveSlot;
			if (slot == null)
			{
				return;
			}
			
			uint entityID = slot.ID;
			
			// The previous avatar is destroyed before the hero's model is created, so repeated
			// Init calls do not stack avatars.
			CreateCharacter.DestroyAvatar();
			EntityData entity = EntityFactory.Instance.FindEntityData(entityID);
			CreateCharacter.CreateAvatar(entity.ResModelID);
			DynamicPropDef property = entity.levelData[slot.Level].property;
			
			SetMoney(slot.Money);
			// The hero picture is the last portrait in the array. When there is none, hero stays
			// null and SetHero leaves HeroPic unchanged.
			Texture2D[] portrait = DataCenter.Instance.FindPortrait(entity.ResPortraitID);
			Texture2D   hero     = null;
			if (portrait != null && portrait.Length > 0)
			{
				hero = portrait[portrait.Length-1];
			}
			SetHero(hero);
			SetName(entity.Name, null);
			SetAttack((int)property.AtkLO, (int)property.AtkHI);
			SetDefense((int)property.Armor);
			SetHP((int)property.HPFull);
			SetMagicRegain((int)property.MR);
			SetDescription(DataCenter.Instance.FindString(entityID));
			SetLevelAndExp(slot.Level+1, slot.XP);
			
			// index is declared outside the loop so the clearing loop below continues from the
			// first unused roster slot.
			int index = 0;
			for (; index < slot.entityConfig.Count; ++index)
			{
				uint entityId   = slot.entityConfig[index].id;
				int  entityLev  = slot.entityConfig[index].level;
				
				entity       = EntityFactory.Instance.FindEntityData(entityId);
				Texture2D[] unitPortrait = DataCenter.Instance.FindPortrait(entity.ResPortraitID);
				
				// A roster slot needs three portraits: normal, active and disabled. Units with
				// fewer are skipped, and their slot keeps whatever it showed before.
				if (unitPortrait != null && unitPortrait.Length >= 3)
				{
					// A next level exists while entityLev+1 <= Length-1, and its upgradePrice is
					// the cost shown. -1 marks max level, which SetUnit renders as "LvMax"/"N/A".
					// Example with 5 levels: level 3 shows Lv4 and the price of levelData[4];
					// level 4 gives 5 > 4, so max.
					if (entityLev+1 <= entity.levelData.Length-1)
					{
						SetUnit(index, unitPortrait[0], unitPortrait[1], unitPortrait[2], entity.Name, entityLev+1, entity.levelData[entityLev+1].upgradePrice);
					}
					else  //max level
					{
						SetUnit(index, unitPortrait[0], unitPortrait[1], unitPortrait[2], entity.Name, entityLev+1, -1);
					}
				}
				
				// Only the final entry, the most recently added unit, gets the new-unit highlight.
				if (HasNewUnit && index == slot.entityConfig.Count-1)
				{
					m_uitexNewUnitHighlight = SetUnitHighlight(index);
				}
			}
			
			// Example: with 5 owned units, slots 0–4 are filled and slots 5–19 get a null icon,
			// which hides those frames.
			for (; index < 20; ++index)
			{
				//clear rest units' information
				SetUnit(index, null, null, null, string.Empty, 0, 0);
			}
			
			// There are seven battle slots and uiID 0 means empty. An occupied slot whose portrait
			// lookup fails is not touched, so it keeps its old icon.
			for (int i = 0; i < 7; ++i)
			{
				UnitManager.Unit unit = UnitManager.Instance.GetUnit(i);
				if (unit.uiID > 0)
				{
					Texture2D[] unitInBattlePortrait = DataCenter.Instance.FindPortrait(unit.uiPortrait);
					if (unitInBattlePortrait != null && unitInBattlePortrait.Length > 0)
					{
						SetUnitInBattle(i, unitInBattlePortrait[0]);
					}
				}
				else
				{
					SetUnitInBattle(i, null);
				}
			}
			
			SetUnitUpgradeStatus();
			
			
			for (int i = 0; i < slot.skillConfig.Count; ++i)
			{
				uint entityId   = slot.skillConfig[i].id;
				int  entityLev  = slot.skillConfig[i].level;
				
				CommonSkillData skillData = EntityFactory.Instance.FindSkillData(entityId);
				Texture2D[] unitPortrait = DataCenter.Instance.FindPortrait(skillData.resPortraitID);
				
				if (unitPortrait != null && unitPortrait.Length >= 3)
				{
					if (entityLev+1 <= skillData.levelData.Length-1)
					{
						SetSkill(i, unitPortrait[0], skillData.name, entityLev+1, skillData.levelData[entityLev+1].upgradeHeroLevel+1, skillData.levelData[entityLev+1].upgradePrice, DataCenter.Instance.FindString(entityId));
					}
					else  //max level
					{
						SetSkill(i, unitPortrait[0], skillData.name, entityLev+1, -1, -1, DataCenter.Instance.FindString(entityId));
					}
				}
			}
			
			// The status passes run after all labels are written. They grey labels, toggle buttons
			// and attach highlights based on the current money and hero level.
			SetSkillUpgradeStatus();
			
			SetUnitSlotStatus(slot.EnabledUnitSlotNumber);
			
			// Runs last so roster entries already placed in battle are shown disabled.
			UpdateUnitStatus();
		}
		
		/// <summary>
		/// The unit arrangement is saved before the frame is hidden, so every route out through
		/// Hide keeps the battle slots.
		/// </summary>
		public static void Hide()
		{
			UnitManager.Instance.Save();
			
			UIManager.Instance.HideUI("Lineup");
			
			if (m_uitexNewUnitHighlight != null)
			{
				m_uitexNewUnitHighlight.Parent.RemoveChild(m_uitexNewUnitHighlight);
				m_uitexNewUnitHighlight = null;
			}
			
			// Each tracked highlight is detached from its parent button before the list is
			// emptied, so the next Init starts with clean buttons.
			for (int i = 0; i < m_lUnitUpgradeHighlight.Count; ++i)
			{
				m_lUnitUpgradeHighlight[i].Parent.RemoveChild(m_lUnitUpgradeHighlight[i]);
				m_lUnitUpgradeHighlight[i] = null;
			}
			m_lUnitUpgradeHighlight.Clear();
			
			for (int i = 0; i < m_lSkillUpgradeHighlight.Count; ++i)
			{
				m_lSkillUpgradeHighlight[i].Parent.RemoveChild(m_lSkillUpgradeHighlight[i]);
				m_lSkillUpgradeHighlight[i] = null;
			}
			m_lSkillUpgradeHighlight.Clear();
			
			if (m_uitexOtherHighlight != null)
			{
				m_uitexOtherHighlight.Parent.RemoveChild(m_uitexOtherHighlight);
				m_uitexOtherHighlight = null;
			}
		}
		
		//close button on lineup
		public static void Close(object sender)
		{
			Hide();
			if (!m_bPvP)
			{
				ChooseLevel.Show();
			}
			else
			{
				PvPPrepare.Show(true);
			}
		}
		
		//play button on lineup
		public static void Confirm(object sender)
		{
			if (!m_bPvP)
			{
				int unitCount = UnitManager.Instance.GetUnitCount();
				if (unitCount < PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber &&
					unitCount < PlayerManager.Data.ActiveSlot.entityConfig.Count)
				{
					ConfirmWindow.Show();
					ConfirmWindow.SetText(DataCenter.Instance.FindString(9));
					// The warning window gets no callback, so this path does not start the game.
					ConfirmWindow.action  = null;
					ConfirmWindow.agument = 0;
				}
				else
				{
					ConfirmStartGame(0);
				}
			}
			else
			{
				// PvP skips the slot check and goes back to PvP preparation.
				Hide();
				PvPPrepare.Show(true);
			}
		}
		
		/// <summary>
		/// Starts the level chosen on ChooseLevel with its scene config. The int parameter gives it
		/// the same shape as the confirm-window callbacks.
		/// </summary>
		public static void ConfirmStartGame(int i)
		{
			Hide();
			Login.StartGame(DataCenter.Instance.FindScene(ChooseLevel.ChoosedMapIndex)[ChooseLevel.SelectedLevelIndex].config);
		}
		
		//lineup tabs
		public static void ChooseLineup(object sender)
		{
			SelectChanged();
			
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			UI.Frame lineupDetails = parent.GetChild("LineupDetails");
			if (lineupDetails == null)
			{
				return;
			}
			
			lineupDetails.AddEffect("Start");
		}
		/// <summary>
		/// Only records the new tab index and plays "Change"; the panels are swapped later, when
		/// SelectChanged reads m_iLineupIndex.
		/// </summary>
		public static void StartChangeEffect(object sender)
		{
			UI.RadioButtonGroup tabButton = sender as UI.RadioButtonGroup;
			if (tabButton == null)
			{
				return;
			}
			
			// Stored before the frame lookups, so the index updates even when the frames are
			// missing.
			m_iLineupIndex = tabButton.SelectedIndex;
			
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			UI.Frame lineupDetails = parent.GetChild("LineupDetails");
			if (lineupDetails == null)
			{
				return;
			}
			
			lineupDetails.AddEffect("Change");
		}
		/// <summary>
		/// Root of every lookup in this class; returns null while the "Lineup" frame is not
		/// registered.
		/// </summary>
		private static UI.Frame GetParentFrame()
		{
			UI.Frame lineup = UIManager.Instance.GetFrame("Lineup");
			if (lineup == null)
			{
				return null;
			}
			
			UI.Frame parent = lineup.GetChild("Widgets");
			return parent;
		}
		/// <summary>
		/// Needs all four frames; if any is missing, nothing changes. An index outside 0–2 keeps
		/// the current visibility but still resets the avatar and re-evaluates the highlights.
		/// </summary>
		public static void SelectChanged()
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			UI.Frame lineupDetails = parent.GetChild("LineupDetails");
			if (lineupDetails == null)
			{
				return;
			}
			UI.Frame skillInfo = lineupDetails.GetChild("SkillInfo");
			if (skillInfo == null)
			{
				return;
			}
			UI.Frame hero = lineupDetails.GetChild("Hero");
			if (hero == null)
			{
				return;
			}
			UI.Frame units = lineupDetails.GetChild("Units");
			if (units == null)
			{
				return;
			}
			switch (m_iLineupIndex)
			{
				case 0:
					skillInfo.Visible = true;
					hero.Visible = false;
					units.Visible = false;
					break;
				case 1:
					skillInfo.Visible = false;
					hero.Visible = true;
					units.Visible = false;
					break;
				case 2:
					skillInfo.Visible = false;
					hero.Visible = false;
					units.Visible = true;
					
					// once 'Units' frame comes to visible, set progress to 0
					UI.ScrollView allUnits = lineupDetails.GetChild("Units").GetChild("AllUnits") as UI.ScrollView;
					if (allUnits != null)
					{
						allUnits.Progress = 0;
					}
					break;
			}
			
			CreateCharacter.ResetAvatarPosition();
			// The tab highlight is removed and the two status passes run again. They rebuild it
			// only if they attach a new upgrade highlight, since both call SetOtherHighlight only
			// on that path.
			if (m_uitexOtherHighlight != null)
			{
				m_uitexOtherHighlight.Parent.RemoveChild(m_uitexOtherHighlight);
				m_uitexOtherHighlight = null;
			}
			SetSkillUpgradeStatus();
			SetUnitUpgradeStatus();
		}

		/// <summary>
		/// Keeps the button group and m_iLineupIndex in step, then refreshes the panels directly,
		/// without the tab effects.
		/// </summary>
		public static void SetSelectedDetail(int iSelectedIndex)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupButtonGroup");
			if (parent == null)
			{
				return;
			}
			
			UI.ButtonGroup lineupButtons = parent.GetChild("LineupButtons") as UI.ButtonGroup;
			
			lineupButtons.SelectedIndex = iSelectedIndex;
			m_iLineupIndex      = iSelectedIndex;
			
			SelectChanged();
		}
		
		//hero detail
		public static void SetMoney(int iMoney)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			for (int i = 0; i < parent.ChildrenCount; ++i)
			{
				UI.Frame item = parent.GetChild(i);
				if (item == null)
				{
					return;
				}
				
				UI.Label carry = item.GetChild("Money") as UI.Label;
				if (carry != null)
					carry.Text = iMoney.ToString();
			}
		}
		/// <summary>
		/// The picture is applied to every button state and the frame is resized to the texture.
		/// The x offset centres it on a 153-wide area with integer division: width 193 gives
		/// 30-20=10, width 153 gives 30.
		/// </summary>
		public static void SetHero(Texture2D texPic)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("HeroPic");
			if (child != null && texPic != null)
			{
				child.Style.normal.background = texPic;
				child.Style.hover.background = texPic;
				child.Style.active.background = texPic;
				child.Size = new Vector2(texPic.width, texPic.height);
				child.LocalPosition = new Vector2(30 - (texPic.width - 153) / 2, 18);
			}
		}
		/// <summary>
		/// A null texName is assigned as is, so Init's call clears the Namepic background.
		/// </summary>
		public static void SetName(string strName, Texture2D texName)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Property");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Name");
			if (child != null)
			{
				child.Text = strName;
			}
			
			child = parent.GetChild("Namepic");
			if (child != null)
			{
				child.Style.normal.background = texName;
			}
		}
		public static void SetHP(int iHP)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Property");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("HP");
			if (child != null)
			{
				child.Text = iHP.ToString();
			}
		}
		/// <summary>
		/// Shows the range as "min-max", for example "12-18".
		/// </summary>
		public static void SetAttack(int iMinAttack, int iMaxAttack)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Property");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Attack");
			if (child != null)
			{
				child.Text = iMinAttack.ToString() + "-" + iMaxAttack.ToString();
			}
		}
		public static void SetDefense(int iDefense)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Property");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Defense");
			if (child != null)
			{
				child.Text = iDefense.ToString();
			}
		}
		public static void SetMagicRegain(int iMagicRegain)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Property");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("MagicRegain");
			if (child != null)
			{
				child.Text = iMagicRegain.ToString();
			}
		}
		public static void SetDescription(string strDescription)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("DescriptionAndExp");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Description");
			if (child != null)
			{
				child.Text = strDescription;
			}
		}
		/// <summary>
		/// iLevel is 1-based (slot.Level+1), so levelData[iLevel] is the next level and its
		/// upgradePrice is the XP needed. Example: XP 50, price 200 gives progress 0.25. When
		/// iLevel &gt;= Length the labels show "Lv Max" and "N/A" and the bar stays at 0.
		/// </summary>
		public static void SetLevelAndExp(int iLevel, int iExp)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Hero");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("DescriptionAndExp");
			if (parent == null)
			{
				return;
			}
			
			// The level table comes from the active slot's hero, not from a parameter, so this
			// call needs an active slot.
			uint heroID          = PlayerManager.Data.ActiveSlot.ID;
			
			EntityData entity    = EntityFactory.Instance.FindEntityData(heroID);
			
			UI.Frame child = parent.GetChild("Level");
			if (child != null)
			{
				if (iLevel < entity.levelData.Length)
				{
					child.Text = iLevel.ToString();
				}
				else  //max level, display "Lv Max"
				{
					child.Text = "Lv Max";
				}
			}
			child = parent.GetChild("Exp");
			if (child != null)
			{
				if (iLevel < entity.levelData.Length)
				{
					child.Text = iExp.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
			
			UI.HealthBar expBar = parent.GetChild("ExpBar") as UI.HealthBar;
			if (expBar != null)
			{
				uint heroID1 = PlayerManager.Data.ActiveSlot.ID;
				
				EntityData entity1 = EntityFactory.Instance.FindEntityData(heroID1);
				
				float f = 0.0f;
				
				if (iLevel < entity1.levelData.Length)
				{
					f = (float)iExp/(float)entity1.levelData[iLevel].upgradePrice;
				}
				// A negative ratio, from negative XP or price, is clamped to 0.
				if (f <= 0.0f)
				{
					f = 0.0f;
				}
				
				expBar.Progress = f;
			}
		}
		
		/// <summary>
		/// Tab buttons are named "Lineup" plus index+1, so 0 targets Lineup1 (skills) and 2 targets
		/// Lineup3 (units). Nothing is built while another tab highlight exists.
		/// </summary>
		public static void SetOtherHighlight(int iIndex)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupButtonGroup");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupButtons");
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Lineup"+(iIndex+1));
			if (child != null && m_uitexOtherHighlight == null)
			{
				UI.Texture tex = new UI.Texture("OtherHighlight", string.Empty, Vector2.zero, child.Size,
								m_texOtherHighlight, "Normal:HighlightAlphaEffect");
				
				tex.InitEffects();
				tex.AddEffect("Normal");
				
				child.AddChild(tex);
				
				m_uitexOtherHighlight = tex;
			}
		}
		
		//skill panel
		public static void SetSkill(int iIndex, Texture2D texIcon, string strName, int iLevel, int iNeedHeroLevel, int iNeedMoney, string strDescription)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("SkillInfo");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Skills");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Skill"+(iIndex+1));
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Icon");
			if (child != null && texIcon != null)
			{
				child.Style.normal.background = texIcon;
			}
			child = parent.GetChild("Name");
			if (child != null)
			{
				child.Text = strName;
			}
			
			child = parent.GetChild("Level");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = "Lv"+iLevel.ToString();
				}
				else  //max level, display "LvMax"
				{
					child.Text = "LvMax";
				}
			}
			
			child = parent.GetChild("NeedHeroLevel");
			if (child != null)
			{
				if (iNeedHeroLevel >= 0)
				{
					child.Text = iNeedHeroLevel.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
			
			child = parent.GetChild("NeedMoney");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = iNeedMoney.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
			
			child = parent.GetChild("Description");
			if (child != null)
			{
				child.Text = strDescription;
			}
		}
		/// <summary>
		/// Rewrites only the level and requirement labels of one skill entry; callers pass -1 for
		/// both requirements at max level.
		/// </summary>
		public static void SetSkillLevel(int iIndex, int iLevel, int iNeedHeroLevel, int iNeedMoney, bool bLevelUp = false)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("SkillInfo");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Skills");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Skill"+(iIndex+1));
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Level");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = "Lv"+iLevel.ToString();
				}
				else  //max level, display "LvMax"
				{
					child.Text = "LvMax";
				}
			}
			
			child = parent.GetChild("NeedHeroLevel");
			if (child != null)
			{
				if (iNeedHeroLevel >= 0)
				{
					child.Text = iNeedHeroLevel.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
			child = parent.GetChild("NeedMoney");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = iNeedMoney.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
		}
		
		/// <summary>
		/// Skill{i+1} is matched to skillConfig[i]. Entries beyond the configured skills fail both
		/// checks and lose their highlight.
		/// </summary>
		public static void SetSkillUpgradeStatus()
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("SkillInfo");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Skills");
			if (parent == null)
			{
				return;
			}
			
			for (int i = 0; i < parent.ChildrenCount; ++i)
			{
				UI.Frame skill = parent.GetChild("Skill"+(i+1));
				if (parent == null)
				{
					return;
				}
				UI.Label needLevel = skill.GetChild("NeedHeroLevel") as UI.Label;
				if (needLevel == null)
				{
					continue;
				}
				UI.Label needMoney = skill.GetChild("NeedMoney") as UI.Label;
				if (needMoney == null)
				{
					continue;
				}
				UI.Button upgradeButton = skill.GetChild("Upgrade") as UI.Button;
				if (upgradeButton == null)
				{
					continue;
				}
				
				// Both labels are re-enabled first, so a requirement met since the last pass loses
				// its grey state.
				needLevel.Disabled = false;
				needMoney.Disabled = false;
				
				if (!IsSkillUpgradeMoneyEnough(i))
				{
					needMoney.Disabled = true;
				}
				if (!IsSkillUpgradeHeroLevelEnough(i))
				{
					needLevel.Disabled = true;
				}
				
				if (IsSkillUpgradeMoneyEnough(i) &&
					IsSkillUpgradeHeroLevelEnough(i))
				{
					upgradeButton.Disabled = false;
					// The child check stops repeated passes from stacking highlights on the same
					// button.
					if (upgradeButton.GetChild("UpgradeHighlight") == null)
					{
						UI.Texture tex = new UI.Texture("UpgradeHighlight", string.Empty, Vector2.zero, upgradeButton.Size,
										m_texUpgradeUnitHighlight, "Normal:HighlightAlphaEffect");
						
						tex.InitEffects();
						tex.AddEffect("Normal");
						
						upgradeButton.AddChild(tex);
						
						m_lSkillUpgradeHighlight.Add(tex);
						
						// While another tab is open, the skills tab button is highlighted to point
						// at the affordable upgrade.
						if (m_iLineupIndex != 0)
						{
							SetOtherHighlight(0);
						}
					}
				}
				else
				{
					UI.Texture upgradeHighlight = upgradeButton.GetChild("UpgradeHighlight") as UI.Texture;
					if (upgradeHighlight != null)
					{
						upgradeButton.RemoveChild(upgradeHighlight);
						
						m_lSkillUpgradeHighlight.Remove(upgradeHighlight);
					}
				}
			}
		}
		/// <summary>
		/// The skill index is the position of the button's parent (the Skill frame) inside its
		/// container. Indices beyond the configured skills are ignored.
		/// </summary>
		public static void UpgradeSkill(object sender)
		{
			UI.Button upgradeButton = sender as UI.Button;
			int       skillIndex    = upgradeButton.Parent.Parent.GetChildIndex(upgradeButton.Parent);
			
			if (skillIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
			{
				return;
			}
			
			SetSkillInfoToConfirmWindow(skillIndex);
		}
		/// <summary>
		/// Opens the skill upgrade window, enabled only when both hero level and money suffice, and
		/// sets ConfirmUpgradeSkill as its callback with this index. It returns without a window
		/// when the skill data or portraits are missing.
		/// </summary>
		private static void SetSkillInfoToConfirmWindow(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
			{
				return;
			}
			
			SkillConfig skillConfig   = PlayerManager.Data.ActiveSlot.skillConfig[iIndex];
			int         level         = skillConfig.level;
			// A negative stored level is treated as 0 before it is used as an index.
			if (level < 0)
			{
				level = 0;
			}
			
			CommonSkillData skillData = EntityFactory.Instance.FindSkillData(skillConfig.id);
			if (skillData == null)
			{
				return;
			}
			
			Texture2D[] texArray = DataCenter.Instance.FindPortrait(skillData.resPortraitID);
			if (texArray.Length <= 0)
			{
				return;
			}
			Texture2D tex = texArray[0];
			
			// At the last level nextLevel is clamped to the current level, so indexing stays in
			// range.
			int nextLevel = level+1;
			if (nextLevel >= skillData.levelData.Length)
			{
				nextLevel = level;
			}
			SkillLevelData dataBefore = skillData.levelData[level];
			SkillLevelData dataAfter  = skillData.levelData[nextLevel];
			
			SkillUpgradeConfirmWindow.Show(
				IsSkillUpgradeHeroLevelEnough(iIndex) &&
				IsSkillUpgradeMoneyEnough(iIndex)
			);
			SkillUpgradeConfirmWindow.SetUpgradeInfo(
				tex,
				DataCenter.Instance.FindString(skillConfig.id*10)
			);
			SkillUpgradeConfirmWindow.action = ConfirmUpgradeSkill;
			SkillUpgradeConfirmWindow.agument = iIndex;
		}
		public static void ConfirmUpgradeSkill(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
			{
				return;
			}
			
			SkillConfig skillConfig   = PlayerManager.Data.ActiveSlot.skillConfig[iIndex];
			CommonSkillData skillData = EntityFactory.Instance.FindSkillData(skillConfig.id);
			
			// At max level nothing is charged; only the max-level labels are shown.
			if (skillConfig.level >= skillData.levelData.Length - 1)
			{
				SetSkillLevel(iIndex, skillConfig.level+1, -1, -1);
				return;
			}
			
			int price = skillData.levelData[skillConfig.level+1].upgradePrice;
			
			// The price is subtracted from the Money field and also passed to _RC_DecMoney.
			PlayerManager.Data.ActiveSlot.Money -= price;
			
			PlayerManager.Data.ActiveSlot._RC_DecMoney(price);
			
			SetMoney(PlayerManager.Data.ActiveSlot.Money);
			++skillConfig.level;
			
			//update skillconfig
			PlayerManager.Data.ActiveSlot.skillConfig[iIndex] = skillConfig;
			PlayerManager.Save();
			
			// The labels use the new level. Example with 5 levels: going from 2 to 3 shows Lv4
			// with levelData[4]'s requirements; going from 3 to 4 reaches Length-1 and shows max.
			if (skillConfig.level >= skillData.levelData.Length - 1)
			{
				SetSkillLevel(iIndex, skillConfig.level+1, -1, -1);
			}
			else
			{
				SetSkillLevel(iIndex, skillConfig.level+1, skillData.levelData[skillConfig.level+1].upgradeHeroLevel+1, skillData.levelData[skillConfig.level+1].upgradePrice, true);
			}
			
			// Both status passes rerun because spending money can make unit upgrades unaffordable
			// too.
			SetSkillUpgradeStatus();
			SetUnitUpgradeStatus();
			
			// Refreshes the open window for the next step and registers the callback again, so
			// repeated confirms keep upgrading.
			SetSkillInfoToConfirmWindow(iIndex);
			
			UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Upgrade, true);
		}
		/// <summary>
		/// False at max level or when the next price is higher than Money; an exact balance is
		/// enough.
		/// </summary>
		private static bool IsSkillUpgradeMoneyEnough(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
			{
				return false;
			}
			
			uint skillId    = PlayerManager.Data.ActiveSlot.skillConfig[iIndex].id;
			int  skillLevel = PlayerManager.Data.ActiveSlot.skillConfig[iIndex].level;
			
			CommonSkillData skillData = EntityFactory.Instance.FindSkillData(skillId);
			
			if (skillLevel >= skillData.levelData.Length - 1 || skillData.levelData[skillLevel+1].upgradePrice > PlayerManager.Data.ActiveSlot.Money)
			{
				return false;
			}
			
			return true;
		}
		/// <summary>
		/// Compares the raw upgradeHeroLevel with slot.Level, both 0-based; the display adds 1 to
		/// each.
		/// </summary>
		private static bool IsSkillUpgradeHeroLevelEnough(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.skillConfig.Count)
			{
				return false;
			}
			
			uint skillId    = PlayerManager.Data.ActiveSlot.skillConfig[iIndex].id;
			int  skillLevel = PlayerManager.Data.ActiveSlot.skillConfig[iIndex].level;
			
			CommonSkillData skillData = EntityFactory.Instance.FindSkillData(skillId);
			
			if (skillLevel >= skillData.levelData.Length - 1 ||
				skillData.levelData[skillLevel+1].upgradeHeroLevel > PlayerManager.Data.ActiveSlot.Level)
			{
				return false;
			}
			
			return true;
		}
		
		//units panel
		public static void SetUnit(int iIndex, Texture2D texIcon, Texture2D texActiveIcon, Texture2D texDisableIcon, string strName, int iLevel, int iNeedMoney)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("AllUnits");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Unit"+(iIndex+1));
			if (parent == null)
			{
				return;
			}
			
			UI.Icon child = parent.GetChild("Icon") as UI.Icon;
			if (child != null)
			{
				if (texIcon != null)
				{
					parent.Visible = true;
					child.IconImage = texIcon;
					child.Style.normal.background = texIcon;
					child.Style.hover.background = texIcon;
					child.Style.active.background = texActiveIcon;
					
					child.DisableStyle.normal.background = texDisableIcon;
					child.DisableStyle.hover.background = texDisableIcon;
					child.DisableStyle.active.background = texDisableIcon;
				}
				else
				{
					parent.Visible = false;
					return;
				}
			}
			
			UI.Frame unitChild = parent.GetChild("Name");
			if (unitChild != null)
			{
				unitChild.Text = strName;
			}
			
			unitChild = parent.GetChild("Level");
			if (unitChild != null)
			{
				if (iNeedMoney >= 0)
				{
					unitChild.Text = "Lv"+iLevel.ToString();
				}
				else  //max level, display "LvMax"
				{
					unitChild.Text = "LvMax";
				}
			}
			
			unitChild = parent.GetChild("NeedMoney");
			if (unitChild != null)
			{
				if (iNeedMoney >= 0)
				{
					unitChild.Text = iNeedMoney.ToString();
				}
				else  //max level, display 'N/A'
				{
					unitChild.Text = "N/A";
				}
			}
		}
		/// <summary>
		/// Label-only refresh for one roster slot; -1 in iNeedMoney shows "LvMax" and "N/A".
		/// </summary>
		public static void SetUnitLevel(int iIndex, int iLevel, int iNeedMoney, bool bLevelUp = false)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("AllUnits");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Unit"+(iIndex+1));
			if (parent == null)
			{
				return;
			}
			
			UI.Frame child = parent.GetChild("Level");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = "Lv"+iLevel.ToString();
				}
				else  //max level, display "LvMax"
				{
					child.Text = "LvMax";
				}
			}
			child = parent.GetChild("NeedMoney");
			if (child != null)
			{
				if (iNeedMoney >= 0)
				{
					child.Text = iNeedMoney.ToString();
				}
				else  //max level, display 'N/A'
				{
					child.Text = "N/A";
				}
			}
		}
		/// <summary>
		/// Roster slot Unit{i+1} is matched to entityConfig[i]. The pass stops at the first missing
		/// or hidden slot, because Init hides only the slots after the last owned unit.
		/// </summary>
		public static void SetUnitUpgradeStatus()
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("AllUnits");
			if (parent == null)
			{
				return;
			}
			
			for (int i = 0; i < parent.ChildrenCount; ++i)
			{
				UI.Frame unit = parent.GetChild("Unit"+(i+1));
				if (unit == null || !unit.Visible)
				{
					return;
				}
				UI.Label mevel = unit.GetChild("NeedMoney") as UI.Label;
				if (mevel == null)
				{
					continue;
				}
				UI.Button upgradeButton = unit.GetChild("Upgrade") as UI.Button;
				if (upgradeButton == null)
				{
					continue;
				}
				
				// Only money decides a unit upgrade; an unaffordable one greys the cost label and
				// loses its highlight.
				if (IsUnitCanBeUpgrade(i))
				{
					mevel.Disabled = false;
					upgradeButton.Disabled = false;
					
					if (upgradeButton.GetChild("UpgradeHighlight") == null)
					{
						UI.Texture tex = new UI.Texture("UpgradeHighlight", string.Empty, Vector2.zero, upgradeButton.Size,
										m_texUpgradeUnitHighlight, "Normal:HighlightAlphaEffect");
						
						tex.InitEffects();
						tex.AddEffect("Normal");
						
						upgradeButton.AddChild(tex);
						
						m_lUnitUpgradeHighlight.Add(tex);
						
						// While another tab is open, the units tab button (index 2) is
						// highlighted.
						if (m_iLineupIndex != 2)
						{
							SetOtherHighlight(2);
						}
					}
				}
				else
				{
					mevel.Disabled = true;
					UI.Texture upgradeHighlight = upgradeButton.GetChild("UpgradeHighlight") as UI.Texture;
					if (upgradeHighlight != null)
					{
						upgradeButton.RemoveChild(upgradeHighlight);
						
						m_lUnitUpgradeHighlight.Remove(upgradeHighlight);
					}
				}
			}
		}
		
		/// <summary>
		/// Every owned unit is enabled first and then disabled if its id matches any of the seven
		/// battle slots, so units taken out of battle become selectable again.
		/// </summary>
		public static void UpdateUnitStatus()
		{
			for (int i = 0; i < PlayerManager.Data.ActiveSlot.entityConfig.Count; ++i)
			{
				SetUnitStatus(i, false);
				for (int j = 0; j < 7; ++j)
				{
					if (UnitManager.Instance.GetUnit(j).uiID == PlayerManager.Data.ActiveSlot.entityConfig[i].id)
					{
						SetUnitStatus(i, true);
					}
				}
			}
		}
		/// <summary>
		/// Disables both the icon and the ClickUnit button, so a unit already in battle can be
		/// neither dragged nor tapped.
		/// </summary>
		public static void SetUnitStatus(int iIndex, bool bInBattle)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			parent = parent.GetChild("AllUnits");
			if (parent == null)
			{
				return;
			}
			parent = parent.GetChild("Unit"+(iIndex+1));
			if (parent == null)
			{
				return;
			}
			
			UI.Icon child = parent.GetChild("Icon") as UI.Icon;
			if (child != null)
			{
				child.Disabled = bInBattle;
			}
			
			UI.Button temp = parent.GetChild("ClickUnit") as UI.Button;
			if (temp != null)
			{
				temp.Disabled = bInBattle;
			}
		}
		
		/// <summary>
		/// Returns the created texture so the caller can track and later detach it. It returns null
		/// when a frame is missing or the slot is hidden, and it scrolls to the bottom because new
		/// units are appended last.
		/// </summary>
		public static UI.Texture SetUnitHighlight(int iIndex)
		{
			UI.Texture ret = null;
			
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return ret;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return ret;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return ret;
			}
			
			UI.ScrollView allUnits = parent.GetChild("AllUnits") as UI.ScrollView;
			if (allUnits == null)
			{
				return ret;
			}
			
			UI.Frame unit = allUnits.GetChild("Unit"+(iIndex+1));
			if (unit == null || !unit.Visible)
			{
				return ret;
			}
			
			UI.Texture tex = new UI.Texture("NewUnitHighlight", string.Empty, Vector2.zero, unit.Size,
							m_texNewUnitHighlight, "Normal:HighlightAlphaEffect");
			
			tex.InitEffects();
			tex.AddEffect("Normal");
			
			unit.AddChild(tex);
			
			allUnits.Progress = 1;  //set to the bottom
			
			return tex;
		}
		
		/// <summary>
		/// The index comes from the Unit frame's position in AllUnits, reached through the button's
		/// parent.
		/// </summary>
		public static void UpgradeUnit(object sender)
		{
			UI.Button upgradeButton = sender as UI.Button;
			int       unitIndex     = upgradeButton.Parent.Parent.GetChildIndex(upgradeButton.Parent);
			
			if (unitIndex >= PlayerManager.Data.ActiveSlot.entityConfig.Count)
			{
				return;
			}
			
			SetUnitInfoToConfirmWindow(unitIndex);
		}
		/// <summary>
		/// Fills the unit upgrade window with current and next-level stats; at max level both sides
		/// show the same row. Armor and resistance are passed with 500 added to each.
		/// </summary>
		private static void SetUnitInfoToConfirmWindow(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.entityConfig.Count)
			{
				return;
			}
			
			EntityConfig entityConfig = PlayerManager.Data.ActiveSlot.entityConfig[iIndex];
			int         level         = entityConfig.level;
			
			EntityData entityData = EntityFactory.Instance.FindEntityData(entityConfig.id);
			if (entityData == null)
			{
				return;
			}
			
			Texture2D[] texArray = DataCenter.Instance.FindPortrait(entityData.ResPortraitID);
			if (texArray.Length <= 0)
			{
				return;
			}
			Texture2D tex = texArray[0];
			
			int nextLevel = level+1;
			if (nextLevel >= entityData.levelData.Length)
			{
				nextLevel = level;
			}
			EntityLevelData dataBefore = entityData.levelData[level];
			EntityLevelData dataAfter  = entityData.levelData[nextLevel];
			
			// The window is enabled only when IsUnitCanBeUpgrade passes, and it then gets
			// ConfirmUpgradeUnit as its callback with this index.
			UnitUpgradeConfirmWindow.Show(IsUnitCanBeUpgrade(iIndex));
			UnitUpgradeConfirmWindow.SetUpgradeInfo(
				tex,
				DataCenter.Instance.FindString(entityConfig.id),
				(int)dataBefore.property.HPFull,
				(int)dataBefore.property.AtkLO,
				(int)dataBefore.property.AtkHI,
				(int)dataBefore.property.Armor+500,
				(int)dataBefore.property.Resistance+500,
				(int)dataAfter.property.HPFull,
				(int)dataAfter.property.AtkLO,
				(int)dataAfter.property.AtkHI,
				(int)dataAfter.property.Armor+500,
				(int)dataAfter.property.Resistance+500
			);
			UnitUpgradeConfirmWindow.action = ConfirmUpgradeUnit;
			UnitUpgradeConfirmWindow.agument = iIndex;
		}
		public static void ConfirmUpgradeUnit(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.entityConfig.Count)
			{
				return;
			}
			
			EntityConfig entityConfig = PlayerManager.Data.ActiveSlot.entityConfig[iIndex];
			EntityData entityData = EntityFactory.Instance.FindEntityData(entityConfig.id);
			
			// At max level nothing is charged; only the max-level labels are shown.
			if (entityConfig.level >= entityData.levelData.Length - 1)
			{
				SetUnitLevel(iIndex, entityConfig.level+1, -1);
				return;
			}
			
			int price = entityData.levelData[entityConfig.level+1].upgradePrice;
			
			PlayerManager.Data.ActiveSlot.Money -= price;
			
			PlayerManager.Data.ActiveSlot._RC_DecMoney(price);
			
			SetMoney(PlayerManager.Data.ActiveSlot.Money);
			++entityConfig.level;
			
			// The incremented entry is assigned back into entityConfig before PlayerManager.Save.
			PlayerManager.Data.ActiveSlot.entityConfig[iIndex] = entityConfig;
			PlayerManager.Save();
			
			// Example with 5 levels: going from 3 to 4 reaches Length-1, so "LvMax" and "N/A" are
			// shown.
			if (entityConfig.level >= entityData.levelData.Length - 1)
			{
				SetUnitLevel(iIndex, entityConfig.level+1, -1);
			}
			else
			{
				SetUnitLevel(iIndex, entityConfig.level+1, entityData.levelData[entityConfig.level+1].upgradePrice, true);
			}
			
			SetUnitUpgradeStatus();
			SetSkillUpgradeStatus();
			
			SetUnitInfoToConfirmWindow(iIndex);
			
			UISoundManager.Instance.PlaySound(UISoundManager.UISoundType.Upgrade, true);
		}
		/// <summary>
		/// False at max level or when the next level's price is higher than Money.
		/// </summary>
		private static bool IsUnitCanBeUpgrade(int iIndex)
		{
			if (iIndex >= PlayerManager.Data.ActiveSlot.entityConfig.Count)
			{
				return false;
			}
			
			uint entityId   = PlayerManager.Data.ActiveSlot.entityConfig[iIndex].id;
			int  entityLev  = PlayerManager.Data.ActiveSlot.entityConfig[iIndex].level;
			
			EntityData entityData = EntityFactory.Instance.FindEntityData(entityId);
			
			if (entityLev >= entityData.levelData.Length - 1 || entityData.levelData[entityLev+1].upgradePrice > PlayerManager.Data.ActiveSlot.Money)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Seven battle slots exist, and indices from EnabledUnitSlotNumber to 6 are locked. The
		/// price depends on how many stay locked: two cost 10000, one costs 20000. Whichever locked
		/// button is pressed, the confirm opens the next slot in order.
		/// </summary>
		public static void UnlockUnitSlot(object sender)
		{
			if (!(sender is UI.ButtonGroup))
			{
				return;
			}
			
			UI.ButtonGroup unitsInBattle = sender as UI.ButtonGroup;
			if (unitsInBattle == null)
			{
				return;  //sender is not a button group
			}
			
			if (unitsInBattle.SelectedIndex < PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber ||
				unitsInBattle.SelectedIndex >= 7)
			{
				return; //not a locked button
			}
			
			// With too little money, the window shows an explanatory string and no callback is
			// assigned here.
			if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 2 &&
				PlayerManager.Data.ActiveSlot.Money < 10000)
			{
				ConfirmWindow.Show();
				ConfirmWindow.SetText(DataCenter.Instance.FindString(5));
			}
			else if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 1 &&
				PlayerManager.Data.ActiveSlot.Money < 20000)
			{
				ConfirmWindow.Show();
				ConfirmWindow.SetText(DataCenter.Instance.FindString(6));
			}
			else
			{
				ConfirmWindow.Show();
				// With three or more slots locked no text is set, yet the callback is still
				// attached, and ConfirmUnlockUnitSlot then charges nothing.
				if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 2)
				{
					ConfirmWindow.SetText(DataCenter.Instance.FindString(7));
				}
				else if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 1)
				{
					ConfirmWindow.SetText(DataCenter.Instance.FindString(8));
				}
				ConfirmWindow.action  = ConfirmUnlockUnitSlot;
				ConfirmWindow.agument = unitsInBattle.SelectedIndex;
			}
		}
		/// <summary>
		/// Example: 5 enabled means 2 locked, so 10000 is charged, the count becomes 6 and lock
		/// buttons Unit1–Unit6 are hidden.
		/// </summary>
		public static void ConfirmUnlockUnitSlot(int iIndex)
		{
			if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 2)
			{
				PlayerManager.Data.ActiveSlot.Money -= 10000;
				PlayerManager.Data.ActiveSlot._RC_DecMoney(10000);
			}
			else if (7 - PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber == 1)
			{
				PlayerManager.Data.ActiveSlot.Money -= 20000;
				PlayerManager.Data.ActiveSlot._RC_DecMoney(20000);
			}
			
			SetMoney(PlayerManager.Data.ActiveSlot.Money);
			
			// The pre-increment updates the slot count and passes the new value to the lock
			// display.
			SetUnitSlotStatus(++PlayerManager.Data.ActiveSlot.EnabledUnitSlotNumber);
			
			SetUnitUpgradeStatus();
			SetSkillUpgradeStatus();
		}
		
		/// <summary>
		/// Lock overlay buttons for unlocked slots are hidden. Example: 5 enabled hides Unit1–Unit5
		/// and shows Unit6–Unit7.
		/// </summary>
		public static void SetUnitSlotStatus(int iEnabledNumber)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("UnitsInBattleLock");
			if (parent == null)
			{
				return;
			}
			
			for (int i = 0; i < parent.ChildrenCount; ++i)
			{
				UI.Button unit = parent.GetChild("Unit"+(i+1)) as UI.Button;
				if (unit != null)
				{
					if (i < iEnabledNumber)
					{
						unit.Visible = false;
					}
					else
					{
						unit.Visible = true;
					}
				}
			}
		}
		
		//units and battle panel
		public static void SetUnitInBattle(int iIndex, Texture2D texIcon)
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("UnitsInBattle");
			if (parent == null)
			{
				return;
			}
			
			UI.Icon child = parent.GetChild("Unit"+(iIndex+1)) as UI.Icon;
			if (child != null)
			{
				child.IconImage = texIcon;
				child.Style.normal.background = texIcon;
				child.Style.hover.background = texIcon;
				child.Style.active.background = texIcon;
			}
		}
		/// <summary>
		/// Clears up to seven icons named Unit1–Unit7 under the "UnitsToBattle" frame.
		/// </summary>
		public static void ClearUnitInBattle()
		{
			UI.Frame parent = GetParentFrame();
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("LineupDetails");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("Units");
			if (parent == null)
			{
				return;
			}
			
			parent = parent.GetChild("UnitsToBattle");
			if (parent == null)
			{
				return;
			}
			
			for (int i = 0; i < 7; ++i)
			{
				UI.Icon child = parent.GetChild("Unit"+(i+1)) as UI.Icon;
				if (child != null)
				{
					child.IconImage = null;
					child.Style.normal.background = null;
					child.Style.hover.background = null;
					child.Style.active.background = null;
				}
			}
		}
		
		/// <summary>
		/// Tapping a roster entry puts it in the first empty battle slot. A negative result means
		/// all slots are full, and nothing moves.
		/// </summary>
		public static void ClickUnit(object sender)
		{
			UI.Frame child     = sender as UI.Frame;
			int      iIndex    = child.Parent.Parent.GetChildIndex(child.Parent);
			
			int      emptySlot = UnitManager.Instance.GetFirstEmptyUnitSlot();
			if (emptySlot >= 0)
			{
				UnitManager.Instance.MoveUnitToBattle(iIndex, emptySlot);
			}
			
			UpdateUnitStatus();
		}
		
		/// <summary>
		/// Starts a roster drag. It is ignored for empty slots or while another icon is already on
		/// the pointer, so only one drag runs at a time.
		/// </summary>
		public static void MoveUnit(object sender)
		{
			UI.Icon child = sender as UI.Icon;
			if (child == null || child.IconImage == null || UIManager.Instance.IconOnMouse != null)
			{
				return;
			}
			
			m_eMoveType     = MoveUnitType.AllUnits;
			m_iMovingIndex  = child.Parent.Parent.GetChildIndex(child.Parent);
			
			UIManager.Instance.IconOnMouse = child.IconImage;
		}
		/// <summary>
		/// Setting the slot id to 0 empties it, matching the uiID &gt; 0 test in Init; the roster
		/// entry is then re-enabled.
		/// </summary>
		public static void RemoveUnitInBattle(object sender)
		{
			UI.Icon child = sender as UI.Icon;
			if (child == null)
			{
				return;
			}
			
			int iIndex = child.Parent.GetChildIndex(child);
			
			UnitManager.Instance.SetUnit(iIndex, 0);
			
			SetUnitInBattle(iIndex, null);
			
			UpdateUnitStatus();
		}
		/// <summary>
		/// Battle icons are direct children of their group, so the index is the icon's own
		/// position, one level up instead of two as in the roster.
		/// </summary>
		public static void MoveUnitInBattle(object sender)
		{
			UI.Icon child = sender as UI.Icon;
			if (child == null || UIManager.Instance.IconOnMouse != null)
			{
				return;
			}
			
			m_eMoveType     = MoveUnitType.UnitsInBattle;
			m_iMovingIndex  = child.Parent.GetChildIndex(child);
			
			UIManager.Instance.IconOnMouse = child.IconImage;
		}
		/// <summary>
		/// Drops only the pointer icon; the drag state fields keep their values.
		/// </summary>
		public static void ReleaseUnit(object sender)
		{
			UIManager.Instance.IconOnMouse = null;
		}
		/// <summary>
		/// Drop target for drags. group.SelectedIndex is the target battle slot: a roster drag
		/// places the unit there and refreshes the roster, a battle-slot drag swaps the two slots.
		/// The drag state is reset afterwards, even when no drag was active.
		/// </summary>
		public static void PutdownUnitInBattle(object sender)
		{
			if (!(sender is UI.ButtonGroup))
			{
				return;
			}
			
			UI.ButtonGroup group = sender as UI.ButtonGroup;
			if (group == null)
			{
				return;
			}
			
			switch (m_eMoveType)
			{
				case MoveUnitType.AllUnits:
					UnitManager.Instance.MoveUnitToBattle(m_iMovingIndex, group.SelectedIndex);
					UpdateUnitStatus();
					break;
				case MoveUnitType.UnitsInBattle:
					UnitManager.Instance.ExchangeUnitsInBattle(m_iMovingIndex, group.SelectedIndex);
					break;
			}
			
			m_eMoveType     = MoveUnitType.Count;
			m_iMovingIndex  = -1;
			UIManager.Instance.IconOnMouse = null;
		}
		
		//experience add button
		public static void ExpShop(object sender)
		{
			Hide();
			InAppPurchase.Show(InAppPurchase.BuyType.Exp);
		}
		//gold add button
		public static void MoneyShop(object sender)
		{
			Hide();
			InAppPurchase.Show(InAppPurchase.BuyType.Money);
		}
		
		/// <summary>
		/// Scrolls the roster by the vertical drag step since the last event. Example: last y 200
		/// and current y 180 add 20 to ScrollPosition.y.
		/// </summary>
		public static void DragUnits(object sender)
		{
			UI.ScrollView allUnits = sender as UI.ScrollView;
			if (allUnits == null)
			{
				return;
			}
			
			float yDelta = allUnits.LastDragPosition.y - allUnits.DragPosition.y;
			allUnits.ScrollPosition.y += yDelta;
		}
		
		public static void ReleaseUnits(object sender)
		{
		}
	}
}
