using System;
using System.Collections.Generic;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Action trigger
		/// Will test Condition and invoke actions, or false actions
		/// multitype of actions permitted for one trigger
		/// </summary>
		public class MultiActionTrigger : ISimpleConditionContainer, ITrigger
		{
			protected string _name;
			protected bool _enable;	
			protected List<ISimpleAction> _actions;
			protected List<ISimpleAction> _falseActions;
			
			/// <summary>
			/// While null, the true actions always run.
			/// </summary>
			protected ISimpleCondition _condition = null;
			
			/// <summary>
			/// Capacities only preallocate the two lists.
			/// </summary>
			public MultiActionTrigger(string name, bool enable, int capacity1 = 2, int capacity2 = 2)
			{
				_name = name;
				_enable = enable;
				_actions = new List<ISimpleAction>(capacity1);
				_falseActions = new List<ISimpleAction>(capacity2);
			}
			
			#region ITrigger
			public virtual string Name { get { return _name; } set { _name = value; } }
			public virtual bool Enabled { get { return _enable; } set { _enable = value; } }
			#endregion
			
			/// <summary>
			/// Add action
			/// </summary>
			public virtual void AddTrueAction(ISimpleAction action)
			{
				_actions.Add(action);
			}
			
			/// <summary>
			/// Add false action
			/// </summary>
			public virtual void AddFalseAction(ISimpleAction action)
			{
				_falseActions.Add(action);
			}
			
			/// <summary>
			/// Active
			/// </summary>
			public virtual void ActiveTrigger()
			{
				// Set before any action runs, so the actions can see which trigger fired.
				TriggerManager.Instance.ActivedTrigger = this;
				
				// No condition counts as passing; a failed check runs the false actions instead.
				if (_condition != null && !_condition.Check())
				{
					for (int ii = 0; ii < _falseActions.Count; ++ii)
						_falseActions[ii].DoAction();	
				}
				else
				{
					// Actions run in the order they were added.
					for (int ii = 0; ii < _actions.Count; ++ii)
						_actions[ii].DoAction();
				}
			}
			
			/// <summary>
			/// Add condition
			/// one condition for each trigger
			/// </summary>
			public void AddCondition(ISimpleCondition c)
			{
				// Replaces any earlier condition; passing null clears it.
				_condition = c;
			}
		}
	}
}
