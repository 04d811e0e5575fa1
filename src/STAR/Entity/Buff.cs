/*
 * Defines a periodic buff and its running instance, which the Scheduler drives as a task.
 * StartBuff sets the first due time and registers the instance. Each activation applies the HP and
 * MP change and the effect, reschedules one interval later and counts down the repeats. Alive
 * turns false when the count reaches zero, either naturally or through Stop or StopBuff, and
 * OnTaskRemoved detaches the instance from its entity.
 */
using UnityEngine;
using STAR.Config;
using STAR.Time;

namespace STAR.Entity
{
    public class PeroidBuff : IBuffData
    {
        public PeroidBuff(uint id, EBuffAttr attr, bool startupActive, float interval, int count, uint activeEffect, float HP, float MP)
        {
            this.id = id;
            this.attr = attr;
            this.startupActive = startupActive;
            this.interval = interval;
            this.count = count;
            this.activeEffect = activeEffect;
            this.HP = HP;
            this.MP = MP;
        }

        #region IBuffData

        public uint ID                  { get { return id; } }
        public uint TypeID              { get { return tid; } }
        public EBuffAttr Attr           { get { return attr; } }
        /// <summary>
        /// Total duration: an interval of 2 with count 5 gives 10.
        /// </summary>
        public float Length             { get { return interval * count; } }
        public float Interval           { get { return interval; } }
        public int Repeat               { get { return count; } }

        public void Apply(Entity recv, Entity sender)
        {
            // A non-negative HP heals through the owner's sync. A negative HP is sent as spell
            // damage of its absolute value, so -20 deals 20.
            if (HP >= 0)
                sender.Owner.SyncBuffHP(recv, sender, HP);
            else
                sender.Owner.SyncSpellDamage(recv, sender, -HP);
            recv.ApplyBuffMP(sender, MP);
            recv.NewEffect(activeEffect, 0);
        }

        /// <summary>
        /// Left empty because each tick's HP and MP change is kept and nothing is reverted when the
        /// buff ends.
        /// </summary>
        public void UnApply(Entity recv, Entity sender)
        {
        }

        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            return new PeroidBuffInst(this, recv, sender);
        }

        #endregion

        public uint id;
        public uint tid;
        public EBuffAttr attr;
        public bool startupActive;
        public float interval;
        public int count;
        public uint activeEffect;

        public float HP;
        public float MP;
    }

    public class PeroidBuffInst : IBuffInstance, ITask
    {
        public PeroidBuffInst(PeroidBuff buff, Entity who, Entity sender)
        {
            _buff = buff;
            _interval = buff.Interval;
            _repeat = buff.Repeat;
            _who = who;
            _sender = sender;
        }
        
        #region ITask

        public string TaskName      { get { return string.Empty; } }
        public float ActiveTime     { get { return _activeTime; } }
        public float Interval       { get { return _interval; } }
        public bool Alive           { get { return _repeat > 0; } }

        public void OnTaskAdded()
        {
        }

        public void OnTaskActived()
        {
            _buff.Apply(_who, _sender);
            // The next due time is one interval after now, so ticks stay spaced by _interval.
            _activeTime = Scheduler.Now + _interval;
            _repeat--;
        }

        public void OnTaskRemoved()
        {
            _who.RemoveBuff(this);
        }

        public void Stop()
        {
            _repeat = 0;
        }

        #endregion

        #region IBuffInstance

        public IBuffData Data       { get { return _buff; } }

        public void StartBuff()
        {
            // With startupActive the first tick is due immediately. With count 3 and interval 1,
            // ticks fall at now, now+1 and now+2, and _repeat then reaches 0.
            if (_buff.startupActive)
                _activeTime = Scheduler.Now;
            else
                _activeTime = Scheduler.Now + _interval;
            Singleton<Scheduler>.Instance.Add(this);
        }

        public void StopBuff()
        {
            _repeat = 0;
        }

        /// <summary>
        /// Combines with any buff data that has the same ID or the same TypeID.
        /// </summary>
        public bool CombineWith( IBuffData buff )
        {
            if (buff.ID == _buff.id || buff.TypeID == _buff.TypeID)
                return true;
            return false;
        }

        #endregion

        private PeroidBuff _buff;

        private Entity _who;
        private Entity _sender;

        private float _activeTime;
        private float _interval;
        private int _repeat;
    }
}
