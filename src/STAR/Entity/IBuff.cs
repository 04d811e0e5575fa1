/*
 * IBuffData describes a buff and applies or removes it between a receiver and a sender.
 * NewInstance creates an IBuffInstance, which starts, stops and may combine with other buff data.
 */
using System;

namespace STAR.Entity
{
    public interface IBuffData
    {
        UInt32 ID { get; }
        UInt32 TypeID { get; }
        EBuffAttr Attr { get; }
        Single Length { get; }
        Single Interval { get; }
        Int32 Repeat { get; }
        void Apply(Entity recv, Entity sender);
        void UnApply(Entity recv, Entity sender);
        IBuffInstance NewInstance(Entity recv, Entity sender);
    }

    public interface IBuffInstance
    {
        void StartBuff();
        void StopBuff();
        Boolean CombineWith(IBuffData buff);
        IBuffData Data { get; }
    }
}
