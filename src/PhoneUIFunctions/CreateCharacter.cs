/*
 * Drives the character-creation screen. Show opens the UI, labels one radio button per preset hero
 * from DataCenter's preset list, and selects the first hero. SetSelectedCharacter then fills the
 * information panel through the Set* helpers, each of which walks from the Widgets frame down to
 * its own child. ChooseCharacter and StartChangeEffect respond to selection events. Create writes
 * the chosen hero, with its preset units and skills, into the first free player slot, saves, and
 * moves on to level selection. RotateAvatar, ResetAvatarPosition and DestroyAvatar act on a scene
 * object found by the path /_Character/Avatar.
 */
using System.IO;
using UnityEngine;
using STAR.Player;
using UI;
using STAR;
using STAR.Res;
using STAR.Battle;
using STAR.Entity;

namespace PhoneUIFunctions
{
    public sealed class CreateCharacter
    {
        /// <summary>
        /// Displays the UI before the lookups so GetParentFrame can find its frame. Returns early,
        /// leaving the buttons unlabelled, when there are no preset heroes or the expected frames
        /// are absent.
        /// </summary>
        public static void Show()
        {
            Singleton<UIManager>.Instance.DisplayUI("CreateCharacter", true);
            HeroPresetSkills[] heroSkills = Singleton<DataCenter>.Instance._presetSkills;
            if (heroSkills == null)
                return;

            Frame info = GetParentFrame();
            if (info == null)
                return;

            info = info.GetChild("HerosButtonGroup");
            if (info == null)
                return;

            ButtonGroup hero = info.GetChild("Heroes") as ButtonGroup;
            for (int i = 0; i < heroSkills.Length; ++i)
            {
                uint dwHeroID = heroSkills[i].id;
                EntityData data = Singleton<EntityFactory>.Instance.FindEntityData(dwHeroID);
                // Buttons are numbered from 1, so preset entry 0 labels Hero1 and entry 2 labels
                // Hero3. A preset with no matching button is skipped.
                RadioButtonOverlay overlay = hero.GetChild("Hero" + (i+1)) as RadioButtonOverlay;
                if (overlay != null)
                {
                    overlay.Text = data.Name;
                }
            }

            // Set the initial hero information
            SetSelectedCharacter(0);
        }

        public static void Hide()
        {
            Singleton<UIManager>.Instance.HideUI("CreateCharacter");
        }

        public static void Close(object sender)
        {
            Hide();
            Login.Show();
        }

        /// <summary>
        /// Takes the first player slot whose IsValid is false. The break after the first match
        /// means only one slot is filled. When every slot is valid, nothing is created and the
        /// screen stays open.
        /// </summary>
        public static void Create(object sender)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;
            Frame info = parent.GetChild("HerosButtonGroup");
            if (info == null)
                return;
            ButtonGroup hero = info.GetChild("Heroes") as ButtonGroup;
            HeroPresetSkills[] heroSkills = Singleton<DataCenter>.Instance._presetSkills;
            // Reads the selection from the button group at click time, so the created hero is
            // whichever one is highlighted then.
            if (heroSkills == null || hero.SelectedIndex >= heroSkills.Length)
                return;
            EntityData entityData = Singleton<EntityFactory>.Instance.FindEntityData(heroSkills[hero.SelectedIndex].id);
            for (int i = 0; i < PlayerManager.Data.players.Count; ++i)
            {
                if (PlayerManager.Data.players[i].IsValid())
                    continue;

                // The slot is activated right after creation so the ActiveSlot writes below land
                // in slot i.
                PlayerManager.Create(entityData.Name, i);
                PlayerManager.Data.Active(i);
                PlayerManager.Data.ActiveSlot.ID = heroSkills[hero.SelectedIndex].id;

                // Add preset units
                EntityConfig[] entityConfigs = Singleton<DataCenter>.Instance.FindPresetUnits(heroSkills[hero.SelectedIndex].id).units;
                if (entityConfigs != null)
                {
                    for (int j = 0; j < entityConfigs.Length; ++j)
                    {
                        // Each preset unit goes into the slot's unit list, and its id also goes
                        // into unitInBattle, so every preset unit starts in the battle lineup.
                        PlayerManager.Data.ActiveSlot.entityConfig.Add(entityConfigs[j]);
                        PlayerManager.Data.ActiveSlot.unitInBattle.Add(entityConfigs[j].id);
                    }
                }

                // Add preset skills
                SkillConfig[] skillConfigs = Singleton<DataCenter>.Instance.FindPresetSkills(heroSkills[hero.SelectedIndex].id).skills;
                if (skillConfigs != null)
                {
                    for (int j = 0; j < skillConfigs.Length; ++j)
                    {
                        PlayerManager.Data.ActiveSlot.skillConfig.Add(skillConfigs[j]);
                    }
                }

                // Saves the filled slot before UnitManager reloads and the screen switches to
                // level selection.
                PlayerManager.Save();
                Singleton<UnitManager>.Instance.Load();
                Hide();
                ChooseLevel.Show();
                break;
            }
        }

        /// <summary>
        /// Handles a hero button click: refreshes the panel for the newly selected index, then
        /// plays the panel's Start effect.
        /// </summary>
        public static void ChooseCharacter(object sender)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            Frame information = parent.GetChild("HeroInformation");
            if (information == null)
                return;

            parent = parent.GetChild("HerosButtonGroup");
            if (parent == null)
                return;

            ButtonGroup hero = parent.GetChild("Heroes") as ButtonGroup;
            if (hero == null)
                return;

            SetSelectedCharacter(hero.SelectedIndex);
            information.AddEffect("Start");
        }

        /// <summary>
        /// Only plays the Change effect on the information panel; the panel contents are filled
        /// separately by ChooseCharacter.
        /// </summary>
        public static void StartChangeEffect(object sender)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            Frame information = parent.GetChild("HeroInformation");
            if (information == null)
                return;

            information.AddEffect("Change");
        }

        /// <summary>
        /// Every lookup on this screen starts here. Returns the Widgets child of the
        /// CreateCharacter top frame, or null when that UI is not loaded.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame topframe = STAR.Singleton<UIManager>.Instance.GetFrame("CreateCharacter");
            if (topframe == null)
                return null;

            return topframe.GetChild("Widgets");
        }

        /// <summary>
        /// Writes the index into the button group first, so a call from Show with 0 also moves the
        /// visible highlight. An index at or beyond the preset count returns after that, leaving
        /// the previous hero's details in the panel.
        /// </summary>
        public static void SetSelectedCharacter(int iSelectedIndex)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;
            parent = parent.GetChild("HerosButtonGroup");
            if (parent == null)
                return;
            ButtonGroup hero = parent.GetChild("Heroes") as ButtonGroup;
            hero.SelectedIndex = iSelectedIndex;
            HeroPresetSkills[] heroSkills = Singleton<DataCenter>.Instance._presetSkills;
            if (heroSkills == null || hero.SelectedIndex >= heroSkills.Length)
                return;
            // Set hero information
            uint dwHeroID = heroSkills[hero.SelectedIndex].id;

            // Clears the current avatar before CreateAvatar is called with the new hero's model
            // id.
            DestroyAvatar();
            EntityData data = Singleton<EntityFactory>.Instance.FindEntityData(dwHeroID);
            CreateAvatar(data.ResModelID);
            // The stats shown come from the entry at index 0 of levelData, the hero's starting
            // level.
            DynamicPropDef property = data.levelData[0].property;

            Texture2D[] presetPortraits = Singleton<DataCenter>.Instance.FindPortrait(data.ResPortraitID);
            Texture2D texture = null;
            if (presetPortraits != null && presetPortraits.Length > 0)
                texture = presetPortraits[presetPortraits.Length - 1];

            SetHero(texture);
            SetName(data.Name, null);
            // Attack is shown as a range from the low and high values, so 12 and 18 display as
            // 12-18. Every stat is cast to int, dropping any fraction.
            SetAttack((int)property.AtkLO, (int)property.AtkHI);
            SetDefense((int)property.Armor);
            SetHP((int)property.HPFull);
            SetMagicRegain((int)property.MR);

            SkillConfig[] heroHasSkills = Singleton<DataCenter>.Instance.FindPresetSkills(dwHeroID).skills;
            if (heroHasSkills != null)
            {
                // Skill i of the preset fills panel slot Skill(i+1). Its description is looked up
                // in DataCenter's strings by the skill id itself.
                for (int i = 0; i < heroHasSkills.Length; ++i)
                {
                    uint skillID = heroHasSkills[i].id;
                    CommonSkillData skillData = Singleton<EntityFactory>.Instance.FindSkillData(skillID);
                    Texture2D[] presetSkillPic = Singleton<DataCenter>.Instance.FindPortrait(skillData.resPortraitID);
                    Texture2D pic = null;
                    if (presetSkillPic != null && presetSkillPic.Length > 0)
                        pic = presetSkillPic[0];

                    SetSkill(i, pic, skillData.name, Singleton<DataCenter>.Instance.FindString(skillID));
                }
            }
        }

        /// <summary>
        /// A null texture leaves the picture untouched. Otherwise the frame is resized to the
        /// texture and shifted to stay centred on the 153-pixel slot: a 193-wide picture gives x =
        /// 10 - 40/2 = -10, and a 153-wide one gives x = 10. The division is integer, so an excess
        /// of 1 pixel leaves x at 10.
        /// </summary>
        public static void SetHero(Texture2D texPic)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;

            Frame info = parent.GetChild("HeroPic");
            if (info != null && texPic != null)
            {
                info.Style.normal.background = texPic;
                info.Style.hover.background = texPic;
                info.Style.active.background = texPic;
                info.Size = new Vector2((float)texPic.width, (float)texPic.height);
                info.LocalPosition = new Vector2((float)(10 - (texPic.width - 153) / 2), 18f);
            }
        }

        /// <summary>
        /// The name text and name image are set independently. texName is assigned even when null,
        /// which is what SetSelectedCharacter passes, leaving Namepic with no background image.
        /// </summary>
        public static void SetName(string strName, Texture2D texName)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;

            Frame info = parent.GetChild("Name");
            if (info != null)
            {
                info.Text = strName;
            }
            info = parent.GetChild("Namepic");
            if (info != null)
            {
                info.Style.normal.background = texName;
            }
        }

        public static void SetHP(int iHP)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;
            Frame info = parent.GetChild("HP");
            if (info != null)
                info.Text = iHP.ToString();
        }

        public static void SetAttack(int iMinAttack, int iMaxAttack)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;
            Frame info = parent.GetChild("Attack");
            if (info != null)
                info.Text = iMinAttack.ToString() + "-" + iMaxAttack.ToString();
        }

        public static void SetDefense(int iDefense)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;

            Frame info = parent.GetChild("Defense");
            if (info != null)
                info.Text = iDefense.ToString();
        }

        public static void SetMagicRegain(int iMagicRegain)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;

            Frame info = parent.GetChild("MagicRegain");
            if (info != null)
                info.Text = iMagicRegain.ToString();
        }

        /// <summary>
        /// iIndex is zero-based and maps to frame SkillN with N = iIndex + 1; an index without a
        /// matching frame is ignored. A null icon keeps the slot's previous icon, while name and
        /// description are overwritten whenever their frames exist.
        /// </summary>
        public static void SetSkill(int iIndex, Texture2D texIcon, string strName, string strDescription)
        {
            Frame parent = GetParentFrame();
            if (parent == null)
                return;

            parent = parent.GetChild("HeroInformation");
            if (parent == null)
                return;

            parent = parent.GetChild("Skills");
            if (parent == null)
                return;

            parent = parent.GetChild("Skill" + (iIndex + 1));
            if (parent == null)
                return;

            Frame info = parent.GetChild("Icon");
            if (info != null && texIcon != null)
            {
                info.Style.normal.background = texIcon;
            }
            info = parent.GetChild("Name");
            if (info != null)
                info.Text = strName;
            info = parent.GetChild("Description");
            if (info != null)
                info.Text = strDescription;
        }

        public static void CreateAvatar(uint uiID)
        {
        }

        /// <summary>
        /// DetachChildren unparents every child of the avatar's parent, the avatar included.
        /// Afterwards the path /_Character/Avatar no longer matches, so the avatar functions find
        /// nothing. The detached objects are not destroyed.
        /// </summary>
        public static void DestroyAvatar()
        {
            GameObject model = GameObject.Find("/_Character/Avatar");
            if (model == null)
                return;
            model.transform.parent.DetachChildren();
        }

        /// <summary>
        /// Handles a drag: the horizontal drag delta becomes degrees of turn around the avatar's up
        /// axis. Dragging from x=100 to x=120 gives 100 - 120 = -20, turning the avatar 20 degrees
        /// in the negative direction.
        /// </summary>
        public static void RotateAvatar(object sender)
        {
            Frame frame = sender as Frame;
            if (frame == null)
                return;

            float fOffset = frame.LastDragPosition.x - frame.DragPosition.x;

            GameObject avatars = GameObject.Find("/_Character/Avatar");
            if (avatars == null)
                return;

            avatars.transform.Rotate(Vector3.up, fOffset);
        }

        /// <summary>
        /// Sets an absolute rotation of 115 degrees yaw and -5 degrees roll, discarding any turning
        /// done by RotateAvatar.
        /// </summary>
        public static void ResetAvatarPosition()
        {
            GameObject avatars = GameObject.Find("/_Character/Avatar");
            if (avatars == null)
                return;

            avatars.transform.rotation = Quaternion.Euler(0, 115.0f, -5.0f);
        }
    }
}
