/*
 * A timed buff that makes the receiver send part of each attack back to the attacker as spell
 * damage. On meeting an enemy while walking, the receiver also stops and loops its attack
 * animation. Apply subscribes both handlers and UnApply removes them. The handlers are instance
 * methods of this data object, so the delegates passed to RemoveListener equal the ones added.
 */
using STAR.Config;
using UnityEngine;

namespace STAR.Entity
{
    public class FeedbackBuff : IBuffData
    {
        #region IBuffData

        public uint ID              { get { return id; } }
        public uint TypeID          { get { return tid; } }
        public EBuffAttr Attr       { get { return attr; } }
        public float Length         { get { return time; } }
        public float Interval       { get { return time; } }
        public int Repeat           { get { return 1; } }

        public void Apply(Entity recv, Entity sender)
        {
            recv.NewEffect(activeEffect, 0);
            recv.AddListener( EntityEventType.DAMAGE_RECEIVED, _OnDamageRecv );
            recv.AddListener( EntityEventType.FIND_ENEMY_ON_WALKING, _OnEnemyFound );
            // Stop mode is entered here, and left in UnApply, only when enterStopMode is set.
            if (enterStopMode)
                recv.EnterStopMode();
        }

        public void UnApply(Entity recv, Entity sender)
        {
            recv.RemoveListener( EntityEventType.DAMAGE_RECEIVED, _OnDamageRecv );
            recv.RemoveListener( EntityEventType.FIND_ENEMY_ON_WALKING, _OnEnemyFound );
            if (enterStopMode)
                recv.LeaveStopMode();
        }

        private void _OnDamageRecv(EntityBase who, EntityEventArgs args)
        {
            var e = who as Entity;
            // Only Attack damage is reflected. With power 0.3, a 100-point hit sends 30 spell
            // damage back to LastSender.
            if (e.LastDamageType == EDamageType.Attack)
            {
                var d = e.LastDamage * power;
                e.Owner.SyncDirectlyDamage(e.LastSender, e, d, EDamageType.Spell);
            }
        }

        private void _OnEnemyFound(EntityBase who, EntityEventArgs args)
        {
            var e = who as Entity;
            e.EnterStopMode();
            e.CrossAnimation("attack_01", UnityEngine.WrapMode.Loop, 0f);
        }

        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            return new FeedbackBuffInst(this, recv, sender);
        }
        #endregion

        public uint id;
        public uint tid;
        public EBuffAttr attr;

        public uint activeEffect;

        public float power;
        public bool enterStopMode;

        public float time;
    }
}
