/*
 * Base for a player that owns entities in a level. It spawns its single hero and its NPCs through
 * EntityManager, gives each one a run path, and builds the state machines for its NPCs and hero.
 * Spawn variants either place the new entity on a path at a given distance or next to a reference
 * entity at contact distance, and can start it inside a skill. The Sync methods are hooks that do
 * nothing or return 0 here, for subclasses to override. The hero's death adds experience to the
 * active save slot.
 */
using System;
using STAR.Config;
using STAR.Data;
using STAR.Effect;
using STAR.Entity;
using STAR.UI;
using UnityEngine;
using STAR.Net;
using STAR.Status;

namespace STAR.Player
{
	public abstract class PlayerBase : ICompanion
	{
        public virtual void Release()
        {
            Debug.Log(GetType().Name + " released");
        }

		public virtual bool ShowHelpTips { get { return false; } } //是否在战斗中显示帮助面板
		public bool IsComputer  { get; protected set; }
		public LevelBase Level  { get; set; }
        /// <summary>
        /// Set by SpawnHero; while it is non-null, a further SpawnHero call throws.
        /// </summary>
        public HeroEntity Hero  { get; protected set; }

		public virtual HeroEntity SpawnHero(uint id, PathEx path, ERunDirection dir, float absDist)
		{
			if (Hero != null)
				throw new NullReferenceException("Cannot have more than one hero.");
			// A null path passes no parent; otherwise the hero is parented under the path's world
			// object.
			Transform parent = path==null? null : path.World.gameObject.transform;
			// The hero's level comes from the current level's HeroLevel, not from a parameter.
			Hero = EntityManager.Instance.CreateHero(
				id, LevelBase.Current.HeroLevel, this, parent);
            // Experience is granted through this state-change handler; see CalcuExprience.
            Hero.StateChange += new EntityStateChange(CalcuExprience);
			
			// The hero's own type flags go into the run path along with the path, direction and
			// distance.
			XRunPath run = new XRunPath(path, dir, absDist, Hero.EntityTypeFlags);
			Hero.SetRunPath(run);
			
			return Hero;
		}

		public virtual NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, 
			PathEx path, ERunDirection dir, float absDist, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
		{
			// An id with no configured entity property yields null instead of an entity.
			if( ConfigData.GetEntityProperty(id) == null )
				return null;
			
			NPCEntity e = EntityManager.Instance.CreateNPC(id, level, this, path==null? null : path.World.gameObject.transform);
			// The caller's addFlags are OR-ed onto the NPC's own flags for the run path.
			XRunPath run = new XRunPath(path, dir, absDist, addFlags|e.EntityTypeFlags);
			// Skill mode is set on the run path before the path is attached to the entity.
			if (embedInSkill == true)
				run.EnterSkill();
			e.SetRunPath(run);
			return e;
		}

		public virtual NPCEntity SpawnNPCByRecycle(uint id, int level,
			Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, 
			Entity.Entity recycled)
		{
			// Uses refEntity as the sender too. Because this is a virtual call, a subclass
			// override of the seven-argument form also applies here.
			return SpawnNPCByRecycle(id, level, refEntity, dir, embedInSkill, recycled, refEntity);
		}
		
		/// <summary>
		/// 召唤兵种.
		/// 多人模式下需要发送SyncSpawnNPCByRecycle 
		/// </summary>
		/// <param name="id">兵种ID.</param>
		/// <param name="level">兵种等级.</param>
		/// <param name="refEntity">参考的实体对象.</param>
		/// <param name="dir">召唤方向.</param>
		/// <param name="embedInSkill">True 如果是在释放技能时调用.</param>
		/// <param name="recycled">Recycled.</param>
        /// <param name="sender">召唤兵种的实体.</param>
		public virtual NPCEntity SpawnNPCByRecycle(uint id, int level, 
			Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, 
			Entity.Entity recycled, Entity.Entity sender)
		{
			if (!ConfigData.ContainsEntityProperty(id))
				return null;

			NPCEntity e = EntityManager.Instance.CreateNPC(
				id, level, this,refEntity.RunningPath==null? null : refEntity.RunningPath.World.gameObject.transform);
			// Places the NPC next to refEntity at contact distance, instead of at an absolute
			// distance along a path.
			XRunPath run = new XRunPath(refEntity, dir, XRunPath.DIST_CONTACT, e.EntityTypeFlags);
			if (embedInSkill)
				run.EnterSkill();
			e.SetRunPath(run);
            // When the recycled entity is an NPC, it becomes the new NPC's anchor; any other type
            // leaves the anchor null.
            e.StateMachine.compaignAnchor = recycled as NPCEntity;
            // Both sync hooks run only after the NPC is placed; in this class they do nothing.
            _SyncSpawnNPC(recycled, e);
            SyncDoNPCRecycle(recycled, sender);
			return e;
		}

		public virtual NPCEntity CloneNPC(Entity.Entity proto, float weak, Entity.Entity refEntity, ERunDirection dir, bool embedInSkill)
		{
			// The copy is made from proto rather than from a config id, so no property check comes
			// before it.
			NPCEntity e = EntityManager.Instance.Clone(proto, weak, this, refEntity.RunningPath==null? null : refEntity.RunningPath.World.gameObject.transform);
			XRunPath run = new XRunPath(refEntity, dir, XRunPath.DIST_CONTACT, e.EntityTypeFlags);
			if (embedInSkill == true)
				run.EnterSkill();
			e.SetRunPath(run);
			return e;
		}

		public virtual NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, 
			EEntityTypeFlags addFlags = EEntityTypeFlags.None)
		{
			// Reuses refEntity's path, its direction and the absolute value of its position, so
			// the new NPC starts where refEntity stands; refEntity must have a RunningPath.
			return SpawnNPC(id, level, ignoreMoney, ignoreFood, refEntity.RunningPath.Path, refEntity.RunningPath.Direction, Mathf.Abs(refEntity.RunningPath.Position), embedInSkill, addFlags);
		}

		public virtual void SyncDoNPCRecycle(Entity.Entity recycled, Entity.Entity sender)//同步出世效果!
		{ }

		public virtual void SyncCreateBuff(uint id, Entity.Entity sender, Entity.Entity receiver, float chance)//同步创建buff
		{ }

        public virtual void SyncBuffHP(Entity.Entity recv, Entity.Entity sender, float hp)//同步buffhp
        { }

        /// <summary>
        /// Each damage hook in this class returns 0.
        /// </summary>
        public virtual float SyncGoldenTouchDamage(Entity.Entity recv, Entity.Entity sender, float power)//同步镀金伤害
        {
            return 0;
        }

        public virtual float SyncSpellDamage(Entity.Entity recv, Entity.Entity sender, float power)//同步魔法伤害
        {
            return 0;
        }

        public virtual float SyncAttackDamage(Entity.Entity recv, Entity.Entity sender)//同步攻击伤害
        {
            return 0;
        }
		
		protected virtual void _SyncSpawnNPC(Entity.Entity sender, Entity.Entity recycled)
		{ }
		
		protected void _ShowFriendlyFire(Vector3 pos, int dmg)//客户端显示
		{
			// The damage is shown negated as a combo count at the position's x and y, so 30 damage
			// shows as -30.
			MainEntry.instance.ShowComboCount(new Vector2(pos.x, pos.y), -dmg);
		}

		protected virtual void _SetupHeroHealth(HeroEntity h)
		{
			// Only when the mode is ModeType.NONE is the hero's health pushed as a text tip of the
			// form name[HP/HPFull].
			if (CANewConnector.Mode == ModeType.NONE)
				Singleton<TextTipControl>.Instance.PushText(Entity.Entity.EntityName(h.Property.ID) + "[" + h.Property.HP + "/" + h.Property.HPFull + "]");
		}		

		#region 状态机
        /// <summary>
        /// On the sender's death, adds 12 × k experience to the active slot, where k = int(0.625 +
        /// 1.375 × (slot level × 5000 − sender's HPFull)). For example, level 2 and HPFull 2000
        /// give k = int(11000.625) = 11000 and 132000 XP.
        /// </summary>
        void CalcuExprience(Entity.Entity sender, EntityState newState, EntityState lastState, object param)
        {
            if (newState == EntityState.DEATH)
            {
                var p = sender.Property;

                int hPMax = PlayerManager.Data.ActiveSlot.Level * 5000;
                int k = (int)(0.625f + 1.375f * (hPMax - p.HPFull));
                int experience = k * 12;

                PlayerManager.Data.ActiveSlot.XP += experience;
            }
            
        }
		/// <summary>
		/// Returns the plain NPCStateMachine and HeroStateMachine here; RemotePlayer returns its
		/// remote versions instead.
		/// </summary>
		public virtual StateMachine GetNPCSM(NPCEntity e)
		{
			return new NPCStateMachine(e);
		}
		public virtual StateMachine GetHeroSM(HeroEntity e)
		{
            return new HeroStateMachine(e);
		}
		#endregion
	}
}
