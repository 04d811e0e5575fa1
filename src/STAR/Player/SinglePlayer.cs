/*
 * Save data and behaviour for a local single-player game. SkillConfig and SimplePlayerData hold
 * what is written to XML for a save slot. SinglePlayer spawns its hero with the active slot's
 * skills and pushes mana changes to the battle UI through an event listener. Both listeners added
 * at spawn are removed when the hero falls.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using STAR.Config;
using STAR.Entity;
using UnityEngine;
using STAR.Time;

namespace STAR.Player
{
	#region class SkillConfig
	/// <summary>
	/// 保存用的技能结构
	/// </summary>
	[XmlRoot]
	public struct SkillConfig
	{
		[XmlAttribute]	public uint	id;
		[XmlAttribute]	public int	level;

		public SkillConfig(uint id, int level)
		{ this.id = id; this.level = level; }
	}
	#endregion
	[XmlRoot]
	public class SimplePlayerData
	{
		[XmlAttribute]	public string	Name       = null;
		[XmlAttribute]	public uint		ID         = 0;//玩家ID
		[XmlAttribute]	public int		Level      = 1;//玩家的等级等于主英雄的等级
		[XmlAttribute]	public System.DateTime LastPlayTime;
		[XmlAttribute]	public float	GameProgress = 0.0f;
		[XmlAttribute]	public int		ProgressMapIndex;
		[XmlAttribute]	public int		ProgressCompeleteLevelCount;

		// 资源及可学习资源
		[XmlAttribute]	public int		Money = 0;
		[XmlAttribute]	public int		IncMoney = 0;
		[XmlAttribute]	public int		DecMoney = 0;

		[XmlAttribute]	public int 		IncMoneyLAST, DecMoneyLAST;
		[XmlAttribute]	public int		XP = 0;				//玩家拥有的经验
		[XmlAttribute]	public int		EnabledUnitSlotNumber = 5;

		// 英雄和技能的配置
        [XmlArrayItem] public List<EntityConfig> entityConfig 	= new List<EntityConfig>(10);
        [XmlArrayItem] public List<SkillConfig>	 skillConfig 	= new List<SkillConfig>(3);
        [XmlArrayItem] public List<uint>		 unitInBattle 	= new List<uint>(7);

		/// <summary>
		/// Lazily built shared instance whose Name is string.Empty, the only name IsValid rejects;
		/// a fresh instance with a null Name still counts as valid.
		/// </summary>
		private static SimplePlayerData _empty = null;
		public static SimplePlayerData Empty
		{
			get {
                if (_empty != null)
					return _empty;
				_empty = new SimplePlayerData();
				_empty.Name = string.Empty;
				return _empty;
			}
		}

		public bool IsValid()
		{ return Name != string.Empty; }

		#region _RC

        /// <summary>
        /// Adds only while the sum stays below int.MaxValue; otherwise the whole amount is dropped,
        /// not clamped. For example, IncMoney = int.MaxValue − 5 with v = 10 leaves IncMoney
        /// unchanged.
        /// </summary>
        public void _RC_AddMoney(int v)
        {
            if (IncMoney < int.MaxValue - v)
                IncMoney += v;
        }
        /// <summary>
        /// Applies the same overflow guard to the running total of spending.
        /// </summary>
        public void _RC_DecMoney(int v) 
        {
            if (DecMoney < int.MaxValue - v)
                DecMoney += v;
        }

        /// <summary>
        /// Keeps one entry per id at its highest level. Adding id 7 at level 5 over level 3
        /// replaces the entry, while adding it at level 2 leaves the entry alone. The element is
        /// replaced whole because a struct read from a List indexer is a copy whose fields cannot
        /// be assigned in place.
        /// </summary>
        public void AddNewEntity(uint id, int level)
        {
            for (int s = 0; s < entityConfig.Count; ++s)
            {
                if (entityConfig[s].id == id)
                {
                    if (entityConfig[s].level < level)
                        entityConfig[s] = new EntityConfig(id, level);
                    return;
                }
            }
            entityConfig.Add(new EntityConfig(id, level));
        }
		#endregion
	}

	// 保存的单机玩家
	public class SinglePlayer : PlayerBase
	{
		public SinglePlayer()
		{
			IsComputer = false;
		}

		public override bool ShowHelpTips { get { return true; } } //是否在战斗中显示帮助面板
        /// <summary>
        /// Skills from the active slot are added after the base spawn, so the hero already exists
        /// when they are applied.
        /// </summary>
        public override HeroEntity SpawnHero(uint id, PathEx path, ERunDirection dir, float absDist)
		{
            HeroEntity h = base.SpawnHero(id, path, dir, absDist);
            SimplePlayerData data = PlayerManager.Data.ActiveSlot;
            h.AddSkills(data.skillConfig);

            // Two listeners are added here: mana changes refresh the UI, and falling removes both
            // listeners.
            h.AddListener(EntityEventType.HERO_MANA_CHANGE, _RefreshSinglePlayerMana);
            h.AddListener(EntityEventType.FALLEN, _OnHeroFallen);

            return h;
		}

		//单机的英雄，没有数据同步过程，需要单独处理UI.
		void _RefreshSinglePlayerMana(EntityBase e, EntityEventArgs args) { PhoneUIFunctions.Battle.SetMana((int)Hero._property.MP); }

        void _OnHeroFallen(EntityBase e, EntityEventArgs args)
        { 
            // Unsubscribes both handlers from the fallen entity so they do not fire for it again.
            e.RemoveListener(EntityEventType.HERO_MANA_CHANGE, _RefreshSinglePlayerMana);
            e.RemoveListener(EntityEventType.FALLEN, _OnHeroFallen); 
        }
    }
}
