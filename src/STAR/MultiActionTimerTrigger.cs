/*
 * Runs a condition-and-actions trigger on a timer by registering it as a Scheduler task. Enabling,
 * in the constructor or through Enabled, sets the first active time to now plus the start delay
 * and adds the task; each OnTaskActived moves that time on by one interval, decrements the repeat
 * count and fires the trigger. Alive turns false once the count reaches zero or the trigger is
 * disabled, and Stop forces the count to zero.
 */
using System.Collections.Generic;

using STAR.Time;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Timer trigger
		/// Will test Condition and invoke actions, or false actions
		/// </summary>
		public class MultiActionTimerTrigger : MultiActionTrigger, ITask
		{
			protected float m_fActive; private float _delay;
			protected float m_fInterval;
			protected int m_iRepeat;
			
			public MultiActionTimerTrigger(string name, bool enabled, float fStartDelay, float fInterval, int iRepeatCount) : base(name, enabled, 2, 2)
			{
				// The interval is clamped, so 0 or a negative value becomes 0.001.
				if (fInterval < 0.001f)
					fInterval = 0.001f;
				
				_delay = fStartDelay;
				m_fInterval = fInterval;
				m_iRepeat = iRepeatCount;
				
				if (enabled)
				{
					m_fActive = Scheduler.Now + fStartDelay;
					Scheduler.Instance.Add(this);	
				}
			}
			
			#region MultiActionTrigger
			public override bool Enabled
			{
			    get { return _enable; }
			    set
			    {
			        // Returning on an unchanged value keeps the task from being added to the
			        // Scheduler twice.
			        if (value == _enable)
			            return;
			
			        if (value)
			        {
			            m_fActive = Scheduler.Now + _delay;
			            Scheduler.Instance.Add(this);
			        }
			        else
			            Scheduler.Instance.Remove(this);
			
			        _enable = value;
			    }
			}
			#endregion
			#region ITask
	        public string TaskName { get { return _name; } set {} }
	        public float ActiveTime { get { return m_fActive; } }
	        public float Interval { get { return m_fInterval; } }
	        public bool Alive { get { return m_iRepeat != 0 && Enabled; } }
			public override void ActiveTrigger()
			{
				base.ActiveTrigger();
			}
	        public void OnTaskActived()
	        {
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
	            m_iRepeat = 0;
	        }
			public int Repeat { get { return m_iRepeat; } }
		}
	}
}
