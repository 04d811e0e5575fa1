/*
 * A one-shot timed stun. The instance calls Apply, which shows the effect and puts the receiver
 * into stun, as soon as the Scheduler adds it. Its single activation falls one time after start
 * and zeroes the repeat count so Alive is false. OnTaskRemoved then calls LeaveStun and detaches
 * the instance from the entity. Stop and StopBuff zero the count early, which ends the stun
 * sooner.
 */
using STAR.Config;
using STAR.Time;

namespace STAR.Entity
{
    public class StunBuffInst : IBuffInstance, ITask
    {
        public StunBuffInst(StunBuff buff, Entity who, Entity sender)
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
            // Due once, the buff's time after the start, because Interval returns time.
            _activeTime = Scheduler.Now + _interval;
            Singleton<Scheduler>.Instance.Add(this);
        }

        public void StopBuff()
        {
            _repeat = 0;
        }

        /// <summary>
        /// Matches buff data with the same ID or the same TypeID.
        /// </summary>
        public bool CombineWith(IBuffData buff)
        {
            if (buff.ID == _buff.id || buff.TypeID == _buff.TypeID)
                return true;
            return false;
        }

        #endregion

        private StunBuff _buff;

        private Entity _who;
        private Entity _sender;

        private float _activeTime;
        private float _interval;
        private int _repeat;
    }

    public class StunBuff : IBuffData
    {
        #region IBuffData

        public uint ID { get { return id; } }
        public uint TypeID { get { return tid; } }
        public EBuffAttr Attr { get { return attr; } }
        public float Length { get { return time; } }
        public float Interval { get { return time; } }
        public int Repeat { get { return 1; } }

        public void Apply(Entity recv, Entity sender)
        {
            recv.NewEffect(activeEffect, 0);
            recv.EnterStun();
        }

        /// <summary>
        /// Only leaves stun; the effect started by Apply is not touched here.
        /// </summary>
        public void UnApply(Entity recv, Entity sender)
        {
            recv.LeaveStun();
        }

        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            return new StunBuffInst(this, recv, sender);
        }

        #endregion

        public uint id;
        public uint tid;
        public EBuffAttr attr;

        public uint activeEffect;

        public float time;
    }
}
