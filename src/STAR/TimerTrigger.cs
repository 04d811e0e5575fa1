/*
 * Runs an action on a repeating schedule. While enabled, it sits in the Scheduler. Each
 * OnTaskActived call moves the next activation time forward by one interval, lowers the remaining
 * count and then runs the action, after recording itself as TriggerManager's active trigger.
 */
using System;

using STAR.Time;
using STAR.Util;
using STAR.Entity;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Timer trigger
		/// Invokes the action on schedule
		/// </summary>
		public class TimerTrigger : ITrigger, ITask
		{
			protected string m_sName = string.Empty;
			protected bool _bEnabled;
			protected float m_fActive; protected float _delay;
			protected float m_fInterval;
			protected int m_iRepeat;
			
			protected Action _action;
			public TimerTrigger(Action action, bool enabled, float fStartDelay, float fInterval, int iRepeatCount)
			{
				// The interval has a floor of 0.001, so each firing moves ActiveTime forward; for
				// example, 0 becomes 0.001.
				if (fInterval < 0.001f)
					fInterval = 0.001f;
				
				_action = action;
				_bEnabled = enabled;
				m_fInterval = fInterval;
				m_iRepeat = iRepeatCount;
				_delay = fStartDelay;
				
				if (enabled)
				{
					// The first activation comes one start delay after the scheduler's current
					// time. A disabled trigger is added only when Enabled later becomes true.
					m_fActive = Scheduler.Now + fStartDelay;
					Scheduler.Instance.Add(this);	
				}
			}

			#region ITask
	        public bool Enabled 
			{ 
				get { return _bEnabled; }
				set
				{
					// Returning early on an unchanged value prevents a second Add or Remove call.
					if (value == _bEnabled)
						return;
					
					if (value)
					{
						// Re-enabling waits the full start delay again, measured from now.
						m_fActive = Scheduler.Now + _delay;
						Scheduler.Instance.Add(this);
					}
					else
						Scheduler.Instance.Remove(this);
					
					_bEnabled = value;			
				}
			}

	        public string Name { get { return m_sName; } set { m_sName = value; } }
            public string TaskName { get { return m_sName; } set { m_sName = value; } }
	        public float ActiveTime { get { return m_fActive; } }
	        public float Interval { get { return m_fInterval; } }
	        /// <summary>
	        /// A negative repeat count never reaches zero when decremented (-1 becomes -2, then
	        /// -3), so the trigger stays alive until it is stopped or disabled.
	        /// </summary>
	        public bool Alive { get { return m_iRepeat != 0 && Enabled; } }
			
			/// <summary>
			/// Active
			/// </summary>
			public void ActiveTrigger()
			{
				TriggerManager.Instance.ActivedTrigger = this;
				_action();
			}
	        public void OnTaskActived()
	        {
	            // Adding to the previous activation time, not to Now, keeps the firings on a fixed
	            // grid.
	            m_fActive += m_fInterval;
	            --m_iRepeat;
	            this.ActiveTrigger();
	        }
	        public void OnTaskAdded()
	        {
	
	        }
	
	        public void OnTaskRemoved()
	        {
	
	        }
	        #endregion
			
	        public void Stop()
	        {
	            // Only the count is zeroed, so Alive becomes false while Enabled stays true.
	            m_iRepeat = 0;
	        }
			public int Repeat { get { return m_iRepeat; } }
		}
	}
}
