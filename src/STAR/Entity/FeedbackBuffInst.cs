/*
 * Runtime instance of a FeedbackBuff that runs as a one-shot scheduler task. StartBuff sets the
 * activation time one interval ahead and registers with the Scheduler; being added applies the
 * buff, activation zeroes the repeat count so Alive turns false, and removal unapplies the buff
 * and detaches the instance from its receiver.
 */
using UnityEngine;

using STAR.Res;
using STAR.Player;
using STAR.Time;
using STAR.Util;

namespace STAR.Entity
{
    public class FeedbackBuffInst: IBuffInstance, ITask
    {
        private FeedbackBuff _buff;
        private Entity       _recv;
        private Entity       _sender;
        private float  _activeTime;
        private float  _interval;
        private int    _repeat;

        public FeedbackBuffInst(FeedbackBuff buff, Entity recv, Entity sender)
        {
            _buff = buff;
            _interval = buff.Interval;
            _repeat = buff.Repeat;
            _recv = recv;
            _sender = sender;
        }

        public string TaskName
        {
            get { return string.Empty; }
        }

        public float ActiveTime
        {
            get { return _activeTime; }
        }

        public float Interval
        {
            get { return _interval; }
        }

        public bool Alive
        {
            get { return _repeat > 0; }
        }

        public IBuffData Data
        {
            get { return _buff; }
        }

        /********* ITask 接口 *********/
        public void OnTaskAdded()
        { _buff.Apply(_recv, _sender); }

        public void OnTaskActived()
        { _repeat = 0; }

        public void OnTaskRemoved()
        { _buff.UnApply(_recv, _sender); _recv.RemoveBuff(this); }

        /************ 接口 ************/

        public void Stop()
        { _repeat = 0; }

        public void StartBuff()
        {
            // E.g. Now 10.0 and an interval of 2.5 give an activation time of 12.5; it is set
            // before Add so ActiveTime already holds it when the task is registered.
            _activeTime = Scheduler.Now + _interval;
            Scheduler.Instance.Add(this);
        }

        /// <summary>
        /// Ends the buff by making Alive false rather than removing the task directly.
        /// </summary>
        public void StopBuff()
        {
            _repeat = 0;
        }

        public bool CombineWith(IBuffData buff)
        {
            if(buff.ID == _buff.id
                || buff.TypeID == _buff.TypeID)
            {
                return true;
            }

            return false;
        }
    }
}
