/*
 * A one-shot timed buff that makes the receiver invincible for its time. The instance applies the
 * buff as soon as the Scheduler adds it and is due once, at start plus time. On that activation it
 * zeroes its repeat count so Alive reports false, and OnTaskRemoved then leaves invincibility and
 * detaches the instance from the entity. Stop and StopBuff zero the count early, so Apply and
 * UnApply stay paired through the task's add and remove.
 */
using STAR.Config;
using STAR.Time;

namespace STAR.Entity
{
    public class InvincibleBuffInst : IBuffInstance, ITask
    {
        public InvincibleBuffInst(InvincibleBuff buff, Entity who, Entity sender)
        {
            _buff = buff;
            _interval = buff.Interval;
            _repeat = buff.Repeat;
            _who = who;
            _sender = sender;
        }

        #region ITask

        public string TaskName { get { return string.Empty; } }
        public float ActiveTime { get { return _activeTime; } }
        public float Interval { get { return _interval; } }
        public bool Alive { get { return _repeat > 0; } }

        public void OnTaskAdded()
        {
            _buff.Apply(_who, _sender);
        }

        public void OnTaskActived()
        {
            _repeat = 0;
        }

        public void OnTaskRemoved()
        {
            _buff.UnApply(_who, _sender);
            _who.RemoveBuff(this);
        }

        public void Stop()
        {
            _repeat = 0;
        }

        #endregion

        #region IBuffInstance

        public IBuffData Data { get { return _buff; } }

        public void StartBuff()
        {
            // The single activation is due one interval, the buff's time, after the start.
            _activeTime = Scheduler.Now + _interval;
            Singleton<Scheduler>.Instance.Add(this);
        }

        public void StopBuff()
        {
            _repeat = 0;
        }

        /// <summary>
        /// Matches any buff data with the same ID or TypeID.
        /// </summary>
        public bool CombineWith(IBuffData buff)
        {
            if (buff.ID == _buff.id || buff.TypeID == _buff.TypeID)
                return true;
            return false;
        }

        #endregion

        private InvincibleBuff _buff;

        private Entity _who;
        private Entity _sender;

        private float _activeTime;
        private float _interval;
        private int _repeat;
    }

    public class InvincibleBuff : IBuffData
    {
        #region IBuffData

        public uint ID { get { return id; } }
        public uint TypeID { get { return tid; } }
        public EBuffAttr Attr { get { return attr; } }
        public float Length { get { return time; } }
        public float Interval { get { return time; } }
        /// <summary>
        /// A single repeat, with Length and Interval both equal to time, so the buff's whole life
        /// is one interval.
        /// </summary>
        public int Repeat { get { return 1; } }

        public void Apply(Entity recv, Entity sender)
        {
            recv.NewEffect(activeEffect, 0);
            recv.EnterInvincible();
        }

        public void UnApply(Entity recv, Entity sender)
        {
            recv.LeaveInvincible();
        }

        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            return new InvincibleBuffInst(this, recv, sender);
        }

        #endregion

        public uint id;
        public uint tid;
        public EBuffAttr attr;

        public uint activeEffect;

        public float time;
    }
}
