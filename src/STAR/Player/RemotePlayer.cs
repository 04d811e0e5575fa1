/*
 * Player whose entities are driven from the remote side. Spawns and clones requested inside a
 * skill return null instead of creating anything. Every Sync hook does nothing or returns 0. Hero
 * health goes to the battle UI, and its NPCs and hero get remote state machines.
 */
using STAR.Config;
using STAR.Entity;
using STAR.Net;
using UnityEngine;

namespace STAR.Player
{
    // 远端玩家
	public class RemotePlayer : PlayerBase
	{
		public RemotePlayer()
		{
            IsComputer = false;
		}

		#region 策略
		/// <summary>
		/// The base six-argument overload calls this one virtually, so skill-embedded recycle
		/// spawns are refused through either form.
		/// </summary>
		public override NPCEntity SpawnNPCByRecycle(uint id, int level, Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, Entity.Entity recycled, Entity.Entity sender)
		{
			return embedInSkill == false ? base.SpawnNPCByRecycle(id, level, refEntity, dir, embedInSkill, recycled, sender) : null;
		}
		
		public override NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, PathEx path, ERunDirection dir, float absDist, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
		{
			return embedInSkill == false ? base.SpawnNPC(id, level, ignoreMoney, ignoreFood, path, dir, absDist, embedInSkill, addFlags) : null;
		}
		
		/// <summary>
		/// Calls the base reference overload, which in turn calls the path override above, so that
		/// override's embedInSkill check also runs.
		/// </summary>
		public override NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, Entity.Entity refEntity, ERunDirection dir, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
		{
			return embedInSkill == false ? base.SpawnNPC(id, level, ignoreMoney, ignoreFood, refEntity, dir, embedInSkill, addFlags) : null;
		}
		
		public override NPCEntity CloneNPC(Entity.Entity proto, float weak, Entity.Entity refEntity, ERunDirection dir, bool embedInSkill)
		{
			return embedInSkill == false ? base.CloneNPC(proto, weak, refEntity, dir, embedInSkill) : null;
		}
		#endregion

        #region 同步
        /// <summary>
        /// The recycle sync is empty, so a recycle spawn by this player triggers no sync.
        /// </summary>
        public override void SyncDoNPCRecycle(Entity.Entity recycled, Entity.Entity sender)
        {
        }

        public override void SyncCreateBuff(uint id, Entity.Entity sender, Entity.Entity receiver, float chance)
        { }

        public override void SyncBuffHP(Entity.Entity recv, Entity.Entity sender, float hp)
        { }

        public override float SyncGoldenTouchDamage(Entity.Entity recv, Entity.Entity sender, float power)
        {
            return 0;
        }

        public override float SyncSpellDamage(Entity.Entity recv, Entity.Entity sender, float power)
        {
            return 0;
        }

        public override float SyncAttackDamage(Entity.Entity recv, Entity.Entity sender)
        {
            return 0;
        }

        #endregion
		
		protected override void _SetupHeroHealth(HeroEntity h)
		{
                // Sends HP as a fraction of HPFull, together with whether the connection mode is
                // CLIENT.
                PhoneUIFunctions.Battle.SetHeroHP(
                    h._property.HP / h._property.HPFull,
                    CANewConnector.Mode == ModeType.CLIENT);
		}
		
		#region 状态机
		/// <summary>
		/// Remote machines replace the plain ones the base class builds.
		/// </summary>
		public override StateMachine GetNPCSM(NPCEntity e)
		{
			return new RemoteNPCSM(e);
		}
		public override StateMachine GetHeroSM(HeroEntity e)
		{
			return new RemoteHeroSM(e) as StateMachine;
		}
		#endregion
	}
}
