/*
 * A timed stat buff. Its instance applies the bonuses when the Scheduler adds it and stops being
 * Alive on its single activation, one time after start. It reverts the bonuses in OnTaskRemoved
 * before detaching from the entity. Stop and StopBuff cut the time short the same way.
 */
using STAR.Config;
using STAR.Time;

namespace STAR.Entity
{
    public class PropertyBuffInst : IBuffInstance, ITask
    {
        public PropertyBuffInst(PropertyBuff buff, Entity who, Entity sender)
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

        private PropertyBuff _buff;

        private Entity _who;
        private Entity _sender;

        private float _activeTime;
        private float _interval;
        private int _repeat;
    }

    public class PropertyBuff : IBuffData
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
            // Current HP and MP rise together with their maxima, so the bonus is usable at once.
            // For example, HP 80 of 100 with HPFull 50 becomes 130 of 150.
            recv._property.HP += HPFull;
            recv._property.MP += MPFull;
            recv._property.HPFull += HPFull;
            recv._property.MPFull += MPFull;
            recv._property.AtkHI += AtkHI;
            recv._property.AtkLO += AtkLO;
            recv._property.Armor += Armor;
            recv._property.Resistance += Resistance;
            // MoveSpeed is a multiplier, not an addition: 1.2 speeds up by 20% and 1 leaves speed
            // unchanged. It must be nonzero for UnApply to divide it back out.
            recv._property.MoveSpeed *= MoveSpeed;
            recv.NewEffect(activeEffect, 0);
        }

        public void UnApply(Entity recv, Entity sender)
        {
            // Current HP and MP are not reduced by the bonus; they are only clamped to the lowered
            // maxima. In the example above HP 130 falls to 100, while HP 60 would stay 60.
            recv._property.HPFull -= HPFull;
            recv._property.MPFull -= MPFull;
            if( recv._property.HP > recv._property.HPFull )
                recv._property.HP = recv._property.HPFull;
            if( recv._property.MP > recv._property.MPFull )
                recv._property.MP = recv._property.MPFull;
            // The remaining stats are reversed exactly, so each Apply must be matched by exactly
            // one UnApply.
            recv._property.AtkHI -= AtkHI;
            recv._property.AtkLO -= AtkLO;
            recv._property.Armor -= Armor;
            recv._property.Resistance -= Resistance;
            recv._property.MoveSpeed /= MoveSpeed;
        }

        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            return new PropertyBuffInst(this, recv, sender);
        }

        #endregion

        public uint id;
        public uint tid;
        public EBuffAttr attr;

        public uint activeEffect;
        
        public float time;
        public float HPFull;
        public float MPFull;
        public float AtkHI;
        public float AtkLO;
        public float Armor;
        public float Resistance;
        public float MoveSpeed;
    }
}
