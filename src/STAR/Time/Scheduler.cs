/*
 * Keeps tasks in a linked list sorted by ActiveTime and, on each Update, fires those that are due
 * by game time. A fired task gets OnTaskActived, is put back at its new time while Alive, and
 * otherwise gets OnTaskRemoved. Add and Remove call OnTaskAdded and OnTaskRemoved only when the
 * list actually changed. StopWatch is a separate helper that measures real elapsed seconds.
 */
using System;
using System.Collections.Generic;
using STAR.Time;
using UnityEngine;

namespace STAR.Time
{
	/// <summary>
	/// 任务管理器
	/// </summary>
	public class Scheduler : Singleton<Scheduler>
	{
		LinkedList<ITask>	_tasklist	= new LinkedList<ITask>();

		/// <summary>
		/// 当前时间
		/// </summary>
		static public float Now { get { return UnityEngine.Time.time; } }

		/// <summary>
		/// 添加定时任务,及时分发.
		/// </summary>
		/// <returns></returns>
		public ITask Add(ITask task)
		{
			if (_AddTask(task)==true)
				task.OnTaskAdded();
			return task;
		}

		public void Remove(ITask task)
		{
			if( _tasklist.Remove(task) )
				task.OnTaskRemoved();
		}

		public bool Contains(ITask task)
		{ return _tasklist.Contains(task); }

		/// <summary>
		/// Rejects duplicates, then inserts before the first later task, so equal times keep
		/// insertion order; times 1, 3 plus a new 3 become 1, 3, 3 (new).
		/// </summary>
		private bool _AddTask(ITask task)
		{
			if (_tasklist.Contains(task))
				return false;
			for (LinkedListNode<ITask> node=_tasklist.First;node!=null;node=node.Next)
			{
				if (task.ActiveTime < node.Value.ActiveTime)
				{
					node = _tasklist.AddBefore(node, task);
					return true;
				}
			}
			_tasklist.AddLast(task);
			return true;
		}

		// 通知Task检查是否触发了
		public void Update()
		{
			LinkedListNode<ITask> node = _tasklist.First;
			// A lagging task catches up within one call: with interval 0.5, ActiveTime 8 and Now
			// 10, it fires at 8, 8.5, 9, 9.5 and 10.
			while(node != null)
			{
				ITask task = node.Value;
				// Stops at the first task that is not yet due; because the list is sorted, no
				// later task is due either.
				if( task.ActiveTime > Scheduler.Now )
					break;
				// Removed before firing, so the re-insert below places the task at its new time.
				_tasklist.Remove(node);
				if( task.Alive )
					task.OnTaskActived();
				if( task.Alive ){
					// Repeat = 0 不用再添加， Repeat指定为-1时，会一直运行，需要去手动释放。
					// 不安全, StructureMap的Alive是安全的!
					// 但StructureMap是会修改StructureTask的时间的!
					_AddTask(task);
				}else{
					// Repeat = 0 不用再添加， Repeat指定为-1时，会一直运行，需要去手动释放。
					// 不安全, StructureMap的Alive是安全的!
					// 但StructureMap是会修改StructureTask的时间的!
					task.OnTaskRemoved();
				}
				// Restarts from the head because the re-inserted task may now be first again.
				node = _tasklist.First;
			}
		}
	}

    public class StopWatch
    {
        float _startup;
        float _stop;
        float _interval;

        public StopWatch()
        {
            // The start time is real time, the same clock that Stop reads.
            _stop = _startup = UnityEngine.Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 停止计时
        /// </summary>
        /// <returns>计时时长,秒</returns>
        public float Stop()
        {
            // Interval keeps the last Stop result and reads 0 before any Stop; calling Stop again
            // measures from the same start, not from the previous stop.
            _stop = UnityEngine.Time.realtimeSinceStartup;
            return _interval = _stop - _startup;
        }

        public float Interval { get { return _interval; } }
    }
}
