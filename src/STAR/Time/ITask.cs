/*
 * A task with a name, active time, interval and alive flag, plus lifecycle callbacks and Stop.
 */
using System;

namespace STAR.Time
{
    public interface ITask
    {
        String TaskName { get; }
        Single ActiveTime { get; }
        Single Interval { get; }
        Boolean Alive { get; }
        void OnTaskAdded();
        void OnTaskActived();
        void OnTaskRemoved();
        void Stop();
    }
}
