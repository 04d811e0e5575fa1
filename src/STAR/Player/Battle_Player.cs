/*
 * Supplies the player kinds for a battle: a computer player that only sets IsComputer, and a local
 * player that mirrors its actions to the peer device. LocalPlayer first lets PlayerBase perform
 * each spawn, damage, recycle or clone. It then gives new entities network sync IDs from its own
 * counter and sends a packet through CANewConnector, so the other side can repeat the action under
 * the same IDs. It also links hero mana and fall events to the battle UI, hands out local state
 * machines, and sends pause, resume and battle result packets.
 */
using System;
using STAR.Config;
using STAR.Entity;
using STAR.Net;
using STAR.Net.Packet;

using UnityEngine;

namespace STAR.Player
{
    using Entity = STAR.Entity.Entity;

    public class ComputerPlayer : PlayerBase
    {
        public ComputerPlayer() { IsComputer = true; }
    }

    public class LocalPlayer : PlayerBase
    {
        /// <summary>
        /// The master starts the counter at 0 and the other side at 1. Because NextSyncID adds 2
        /// before returning, the master hands out 2, 4, 6… and the other side 3, 5, 7…, so IDs made
        /// on the two devices never clash.
        /// </summary>
        public LocalPlayer(bool isMater = false)
        {
            if (isMater)
                _sync = 0U;
            else
                _sync = 1U;
            IsComputer = false;
        }
        // 生成一个同步ID.
        public uint NextSyncID() { return _sync += 2U; }

        private uint _sync;

        #region Spawn override methods.

        public override MineEntity SpawnMine(uint id, PathEx path, ERunDirection dir, float absDist)
        {
            Debug.LogWarning("LocalPlayer.SpawnMine");
            // The base spawn runs first and the ID is assigned afterwards, so the packet carries
            // the ID the local entity already holds.
            var mine = base.SpawnMine(id, path, dir, absDist);
            mine.NetSyncID = NextSyncID();
            CANewConnector.Send(new RemoteSpawnMine(id, _ForceID, mine.NetSyncID, path._id, absDist, dir));
            return mine;
        }

        public override HomeEntity SpawnHome(uint id, PathEx path, ERunDirection dir, float absDist)
        {
            var home = base.SpawnHome(id, path, dir, absDist);
            home.NetSyncID = NextSyncID();
            CANewConnector.Send(new RemoteSpawnHomeAt(id, 0, home.NetSyncID, path._id, absDist, dir, EEntityTypeFlags.None));
            return home;
        }

        public override HeroEntity SpawnHero(uint id, PathEx path, ERunDirection dir, float absDist)
        {
            var hero = base.SpawnHero(id, path, dir, absDist);
            // The active slot's skill config is both added to the hero and sent, so the remote
            // hero gets the same skills.
            var activepDat = PlayerManager.Data.ActiveSlot;
            hero.AddSkills(activepDat.skillConfig);
            // Mana changes refresh the UI; both listeners are removed again when the hero falls.
            hero.AddListener(EntityEventType.HERO_MANA_CHANGE, _RefreshLocalPlayerMana);
            hero.AddListener(EntityEventType.FALLEN, _OnHeroFallen);
            hero.NetSyncID = NextSyncID();
            CANewConnector.Send(new RemoteSpawnHeroAt(id, 0, hero.NetSyncID, activepDat.skillConfig, path._id, absDist, dir, EEntityTypeFlags.None));
            return hero;
        }

        public override NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, PathEx path, ERunDirection dir, float absDist, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
        {
            // Each NPC spawn takes two IDs, one for the NPC and one for DefaultChildNetSyncID. A
            // master counter at 6 gives the NPC 8 and the child 10. The embedInSkill argument is
            // not passed on: the base always receives false here, as in CloneNPC, while
            // SpawnNPCByRecycle passes it through.
            var npc = base.SpawnNPC(id, level, ignoreMoney, ignoreFood, path, dir, absDist, false, addFlags);
            npc.NetSyncID = NextSyncID();
            npc.DefaultChildNetSyncID = NextSyncID();
            CANewConnector.Send(new RemoteSpawnNPCAt(id, level, _ForceID, npc.NetSyncID, npc.DefaultChildNetSyncID, path._id, absDist, dir, addFlags));
            return npc;
        }

        public override NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, Entity refEntity, ERunDirection dir, bool embedInSkill, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
        {
            var npc = base.SpawnNPC(id, level, ignoreMoney, ignoreFood, refEntity, dir, false, addFlags);
            npc.NetSyncID = NextSyncID();
            npc.DefaultChildNetSyncID = NextSyncID();
            // The reference entity is sent as its ForceID and NetSyncID pair instead of a path
            // position.
            CANewConnector.Send(new RemoteSpawnNPCRef(id, level, _ForceID, npc.NetSyncID, npc.DefaultChildNetSyncID, refEntity.ForceID, refEntity.NetSyncID, dir, addFlags));
            return npc;
        }

        public override NPCEntity SpawnNPC(uint id, int level, bool ignoreMoney, bool ignoreFood, EEntityTypeFlags addFlags = EEntityTypeFlags.None)
        {
            var npc = base.SpawnNPC(id, level, ignoreMoney, ignoreFood, addFlags);
            npc.NetSyncID = NextSyncID();
            npc.DefaultChildNetSyncID = NextSyncID();
            CANewConnector.Send(new RemoteSpawnNPC(id, level, _ForceID, npc.NetSyncID, npc.DefaultChildNetSyncID));
            return npc;
        }

        public override NPCEntity SpawnNPCByRecycle(uint id, int level, Entity refEntity, ERunDirection dir, bool embedInSkill, Entity recycled, Entity sender)
        {
            var npc = base.SpawnNPCByRecycle(id, level, refEntity, dir, embedInSkill, recycled, sender);
            npc.NetSyncID = NextSyncID();
            npc.DefaultChildNetSyncID = NextSyncID();
            // The reference, recycled and sender entities are each sent as a ForceID and NetSyncID
            // pair.
            CANewConnector.Send(new RemoteSpawnNPCByRecycle(id, level, _ForceID, npc.NetSyncID, npc.DefaultChildNetSyncID, refEntity.ForceID, refEntity.NetSyncID, dir, recycled.ForceID, recycled.NetSyncID, sender.ForceID, sender.NetSyncID));
            return npc;
        }

        public override NPCEntity CloneNPC(Entity proto, float weak, Entity refEntity, ERunDirection dir, bool embedInSkill)
        {
            var npc = base.CloneNPC(proto, weak, refEntity, dir, false);
            npc.NetSyncID = NextSyncID();
            // Only one new ID is taken; this method does not set the clone's
            // DefaultChildNetSyncID.
            CANewConnector.Send(new RemoteCloneNPC(proto.ForceID, proto.NetSyncID, weak, refEntity.ForceID, refEntity.NetSyncID, dir, npc.ForceID, npc.NetSyncID));
            return npc;
        }

        #endregion

        #region Hero event handlers.

        private void _RefreshLocalPlayerMana(EntityBase e, EntityEventArgs args)
        {
            // Shows the mana of Hero, not of the entity that raised the event, truncated to an
            // int.
            PhoneUIFunctions.Battle.SetMana((int)Hero._property.MP);
        }

        private void _OnHeroFallen(EntityBase e, EntityEventArgs args)
        {
            e.RemoveListener(EntityEventType.HERO_MANA_CHANGE, _RefreshLocalPlayerMana);
            e.RemoveListener(EntityEventType.FALLEN, _OnHeroFallen);
        }

        #endregion

        #region Synchronize APIs.

        public override void SyncDoNPCRecycle(Entity recycled, Entity sender)
        {
            base.SyncDoNPCRecycle(recycled, sender);
            // The base applies the recycle locally before the pair IDs are sent.
            CANewConnector.Send(new Net.Packet.SyncNPCRecycle(sender.ForceID, sender.NetSyncID, recycled.ForceID, recycled.NetSyncID));
        }

        public override void _SyncEntityLocation(Entity entity)
        {
            // A null entity is logged and skipped, and an entity with no Path is skipped silently,
            // since its location is sent as a path ID plus a distance.
            if (entity == null)
            {
                Debug.LogError("null entity for _SyncEntityLocation");
                return;
            }
            if (entity.Path == null)
                return;
            CANewConnector.Send(new ResetEntityLocation(_ForceID, entity.NetSyncID, entity.Path._id, entity.AbsPathDist));
        }

        public override void SyncCreateBuff(uint id, Entity sender, Entity receiver, float chance)
        {
            // The buff does not go through the base. An id of 0, a dead receiver or a failed roll
            // returns first, and the packet goes only when _SyncAddBuff returns true. Random.value
            // lies in 0..1, so a chance of 0.3 lets about 30% of calls through and a chance of 1
            // or more lets every call through.
            if (id == 0 || !receiver.Alive || UnityEngine.Random.value > chance)
                return;
            if (receiver._SyncAddBuff(id, sender))
                CANewConnector.Send(new AddBuff(sender.ForceID, sender.NetSyncID, receiver.ForceID, receiver.NetSyncID, id));
        }

        public override void SyncBuffHP(Entity recv, Entity sender, float dmg)
        {
            base.SyncBuffHP(recv, sender, dmg);
            // Sent after the base call, so the HP in the packet is the receiver's HP after the
            // damage; the owners' _ForceID values identify the two sides.
            CANewConnector.Send(new SyncHP(recv.Owner._ForceID, recv.NetSyncID, sender.Owner._ForceID, sender.NetSyncID, EDamageType.Buff, dmg, recv._property.HP));
        }

        public override float SyncGoldenTouchDamage(Entity recv, Entity sender, float power)
        {
            // The amount the base returns is both sent and returned, so the caller and the peer
            // use the same damage value.
            float dmgVal = base.SyncGoldenTouchDamage(recv, sender, power);
            CANewConnector.Send(new SyncHP(recv.Owner._ForceID, recv.NetSyncID, sender.Owner._ForceID, sender.NetSyncID, EDamageType.GoldenTouch, dmgVal, recv._property.HP));
            return dmgVal;
        }

        public override float SyncSpellDamage(Entity recv, Entity sender, float power)
        {
            float dmgVal = base.SyncSpellDamage(recv, sender, power);
            CANewConnector.Send(new SyncHP(recv.Owner._ForceID, recv.NetSyncID, sender.Owner._ForceID, sender.NetSyncID, EDamageType.Spell, dmgVal, recv._property.HP));
            return dmgVal;
        }

        public override float SyncAttackDamage(Entity recv, Entity sender)
        {
            float dmgVal = base.SyncAttackDamage(recv, sender);
            CANewConnector.Send(new SyncHP(recv.Owner._ForceID, recv.NetSyncID, sender.Owner._ForceID, sender.NetSyncID, EDamageType.Attack, dmgVal, recv._property.HP));
            return dmgVal;
        }

        public override float SyncDirectlyDamage(Entity recv, Entity sender, float dmgVal, EDamageType dType)
        {
            float value = base.SyncDirectlyDamage(recv, sender, dmgVal, dType);
            CANewConnector.Send(new SyncHP(recv.Owner._ForceID, recv.NetSyncID, sender.Owner._ForceID, sender.NetSyncID, dType, value, recv._property.HP));
            return value;
        }

        protected override void _SetupHeroHealth(HeroEntity h)
        {
            // HP is shown as a fraction, so 300 of 1200 gives 0.25. The flag is true only when the
            // connector runs as master.
            PhoneUIFunctions.Battle.SetHeroHP(h._property.HP / h._property.HPFull, CANewConnector.Mode == ModeType.MASTER);
        }

        #endregion

        #region State Machines.

        /// <summary>
        /// The local player's NPCs and heroes are driven by local state machines.
        /// </summary>
        public override StateMachine GetNPCSM(NPCEntity e)
        {
            return new LocalNPCSM(e);
        }

        public override StateMachine GetHeroSM(HeroEntity e)
        {
            return new LocalHeroSM(e);
        }

        #endregion

        #region Network Synchronizations.

        public override void Call_PauseGame()
        {
            // Pause and resume only send a packet; nothing is paused here.
            CANewConnector.Send(new SyncBattleState(SyncBattleState.EState.PAUSE));
        }

        public override void Call_ResumeGame()
        {
            CANewConnector.Send(new SyncBattleState(SyncBattleState.EState.RESUME));
        }

        public override void OnBattleWin()
        {
            // A win is sent as 1 and a defeat as -1.
            CANewConnector.Send(new Net.Packet.SyncBattleResult(1));
        }

        public override void OnBattleDefeat()
        {
            CANewConnector.Send(new Net.Packet.SyncBattleResult(-1));
        }

        #endregion
    }
}
