/*
 * Basic repeating task for the Scheduler. It first becomes due fStartDelay seconds after creation,
 * and each time it fires it moves its due time forward by the interval and spends one repeat.
 */
using STAR.Time;
using UnityEngine;

namespace STAR.Time
{
	// 任务
	public class Task : ITask
	{
		protected	float	_active		= 0;
		protected	float	_interval	= 0;
		protected	string	_name	= string.Empty;
		protected	int		_repeat   = 1;

		public Task(string name, float fStartDelay, float interval, int repeat = 1)
		{
			// A zero interval would leave a repeating task due at the same time, so the
			// Scheduler's catch-up loop would never pass it.
			if( interval < 0.001f )
				interval = 0.001f;
			_name = name;
			_active = Scheduler.Now + fStartDelay;
			_interval = interval;
			_repeat = repeat;
		}

		public string TaskName { get { return _name; } set { _name = value; } }
		public float ActiveTime	{ get { return _active; } }
		public float Interval	{ get { return _interval; } }
		/// <summary>
		/// A repeat of 0 is dead, so -1 runs until Stop ends the task.
		/// </summary>
		public bool Alive { get { return _repeat != 0; } }

		/// <summary>
		/// With repeat 3, the task fires three times; the count then reaches 0, Alive becomes false
		/// and the scheduler drops the task.
		/// </summary>
		public virtual void OnTaskActived() { _active += _interval; --_repeat; }
		public virtual void OnTaskAdded() { }
		public virtual void OnTaskRemoved() { }
		public void Stop() { _repeat = 0; }
	}
}
