/*
 * Defines a buff built from child buffs and its runtime instance. CombinedBuff.NewInstance creates
 * one CombinedBuffInst holding a child instance per child buff, in order. The instance acts as a
 * scheduler task: being added applies the whole buff, activation ends it by zeroing its repeat
 * count, and removal undoes the children and detaches it from the receiving entity. Starting and
 * stopping are forwarded to the child instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using STAR.Res;
using STAR.Player;
using STAR.Time;
using STAR.Util;

namespace STAR.Entity
{
    public class CombinedBuffInst : IBuffInstance, ITask
    {
        private CombinedBuff _buff;
        private List<IBuffInstance> _children;
        private Entity _who;
        private Entity _sender;
        private float _interval;
        private int _repeat;

        public CombinedBuffInst(CombinedBuff buff, Entity recv, Entity sender, int child)
        {
            _buff = buff;
            _children = new List<IBuffInstance>(child);
            // Taken from the buff data, where Interval equals Length and Repeat is always 1, so
            // Alive stays true until OnTaskActived or Stop sets the count to 0.
            _interval = buff.Interval;
            _repeat = buff.Repeat;
            _who = recv;
            _sender = sender;
        }

        public string TaskName
        {
            get { return string.Empty; }
        }

        public float ActiveTime
        {
            get { return 0.0f; }
        }

        public float Interval
        {
            get { return _interval; }
        }

        public bool Alive
        {
            get { return _repeat > 0; }
        }

        public void AddBuff(IBuffInstance bi)
        {
            _children.Add(bi);
        }

        public IBuffData Data
        {
            get { return _buff; }
        }

        /********* ITask 接口 *********/
        public void OnTaskAdded()
        { _buff.Apply(_who, _sender); }

        /// <summary>
        /// Zeroing the repeat count turns Alive false after the single activation.
        /// </summary>
        public void OnTaskActived()
        { _repeat = 0; }

        public void OnTaskRemoved()
        { _buff.UnApply(_who, _sender); _who.RemoveBuff(this); }

        /************ 接口 ************/

        public void Stop()
        { _repeat = 0; }

        /// <summary>
        /// Forwards only to the children; this instance is not added to the Scheduler here.
        /// </summary>
        public void StartBuff()
        {
            for (int i = 0; i < _children.Count; i++)
            { _children[i].StartBuff(); }
        }

        public void StopBuff()
        {
            for (int i = 0; i < _children.Count; i++)
            { _children[i].StopBuff(); }
        }

        /// <summary>
        /// Merges with another buff that shares either the same id or the same type id.
        /// </summary>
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

    public class CombinedBuff : IBuffData
    {
        public uint id;
        public uint tid;
        public List<IBuffData> children;
        public float time;

        public uint activeEffect;
        #region IBuffData成员
        public uint ID 
        {
            get { return id; }
        }

        public uint TypeID
        {
            get { return tid; }
        }

        public EBuffAttr Attr
        {
            get { return EBuffAttr.EVIL; }
        }

        public float Length
        {
            get { return time; }
        }

        public float Interval
        {
            get { return time; }
        }

        public int Repeat
        {
            get { return 1; }
        }

        public void Apply(Entity recv, Entity sender)
        {            
            // Spawns activeEffect on the receiver before applying the children; UnApply undoes
            // only the children.
            recv.NewEffect(activeEffect, 0);

            for (int i = 0; i < children.Count; i++)
            { children[i].Apply(recv, sender); }
        }

        public void UnApply(Entity recv, Entity sender)
        {
            for (int i = 0; i < children.Count; i++)
            { children[i].UnApply(recv, sender); }
        }

        /// <summary>
        /// Child instances are created in the order of children, so StartBuff and StopBuff reach
        /// them in that order.
        /// </summary>
        public IBuffInstance NewInstance(Entity recv, Entity sender)
        {
            CombinedBuffInst bi = new CombinedBuffInst(this, recv, sender, children.Count);
            for (int i = 0; i < children.Count; i++)
            { bi.AddBuff(children[i].NewInstance(recv, sender)); }
            return bi;
        }
        #endregion
    }
}
