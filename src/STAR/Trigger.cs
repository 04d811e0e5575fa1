/*
 * A trigger wrapping one delegate: activating it records itself as the manager's active trigger,
 * then calls the delegate. Enabled starts true; TriggerManager.Raise checks it, ActiveTrigger does
 * not.
 */
using System;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Action trigger
		/// Invokes the action when activated
		/// </summary>
		public class Trigger : ITrigger
		{
			protected Action _action;
			protected bool _bEnabled = true;
			public Trigger(Action action)
			{
				_action = action;
			}
			
			#region ITrigger
			public bool Enabled { get { return _bEnabled; } set { _bEnabled = value; } }
			public string Name { get; set; }
			public void ActiveTrigger()
			{
				TriggerManager.Instance.ActivedTrigger = this;
				_action();
			}
			#endregion
		}
	}
}
