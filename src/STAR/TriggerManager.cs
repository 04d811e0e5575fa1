using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using STAR.Entity;
using STAR.Player;
using STAR.Time;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Manager triggers in battle scene
		/// </summary>
		public class TriggerManager : Singleton<TriggerManager>
		{
			private List<LinkedList<ITrigger>> m_lNormalTriggers = new List<LinkedList<ITrigger>>((int)NormalTriggerType.Count);
			private List<LinkedList<ITrigger>> m_lBattleTriggers = new List<LinkedList<ITrigger>>((int)BattleTriggerType.Count);//Battle triggers
			
			/// <summary>
			/// Register coded script
			/// </summary>
			private static readonly Dictionary<string, Action> _CodedTriggerRegister = new Dictionary<string, Action>();
	
			public TriggerManager()
			{
				for (int ii = 0; ii < (int)NormalTriggerType.Count; ++ii)
					m_lNormalTriggers.Add(new LinkedList<ITrigger>());
				for (int ii = 0; ii < (int)BattleTriggerType.Count; ++ii)
					m_lBattleTriggers.Add(new LinkedList<ITrigger>());
				
				_CodedTriggerRegister.Add("Class1", Class1.Register);
				
			}
			
			public ITrigger ActivedTrigger { get; set; }
			public Entity.Entity ActivedUnit { get; set; }
			public PlayerBase ActivedPlayer { get; set; }
	
	        #region Finding trigger
	        /// <summary>
	        /// Finding
	        /// </summary>
	        public ITrigger Find(string name)
	        {
	            for (int ii = 0; ii < (int)BattleTriggerType.Count; ++ii)
	            {
	                for (LinkedListNode<ITrigger> node = m_lBattleTriggers[ii].First; node != null; node = node.Next)
	                {
	                    ITrigger trigger = node.Value;
	                    if (trigger.Name == name)
	                    {
	                        return trigger;
	                    }
	                }
	            }
	            return null;
	        }
	
	        /// <summary>
	        /// Find at class
	        /// </summary>
	        public ITrigger Find(string name, BattleTriggerType type)
	        {
	            for (LinkedListNode<ITrigger> node = m_lBattleTriggers[(int)type].First; node != null; node = node.Next)
	            {
	                ITrigger trigger = node.Value;
	                if (trigger.Name == name)
	                {
	                    return trigger;
	                }
	            }
	            return null;
	        }
	        #endregion
			
			/// <summary>
			/// Add triggers
			/// </summary>
			/// <param name="evt">
			/// Trigger type
			/// </param>
			/// <param name="t">
			/// Trigger to be insertted
			/// </param>
			public void AddTrigger(NormalTriggerType evt, ITrigger t)
			{
				m_lNormalTriggers[(int)evt].AddLast(t);
			}
			
			/// <summary>
			/// Add triggers
			/// </summary>
			/// <param name="evt">
			/// Trigger type
			/// </param>
			/// <param name="t">
			/// Trigger to be insertted
			/// </param>
			public void AddTrigger(BattleTriggerType evt, ITrigger t)
			{
				m_lBattleTriggers[(int)evt].AddLast(t);
			}
		
			/// <summary>
			/// Invoke trigger
			/// </summary>
			public void Raise(NormalTriggerType evt)
			{
				for (LinkedListNode<ITrigger> node = m_lNormalTriggers[(int)evt].First; node != null; node = node.Next)
				{
					ITrigger trigger = node.Value;
					if (trigger.Enabled)
						trigger.ActiveTrigger();	
				}
			}		
			
			/// <summary>
			/// Invoke trigger
			/// </summary>
			private void Raise(BattleTriggerType evt)
			{
				for (LinkedListNode<ITrigger> node = m_lBattleTriggers[(int)evt].First, next; node != null; node = next)
				{
					ITrigger trigger = node.Value;
					next = node.Next;
					if (trigger.Enabled)
						trigger.ActiveTrigger();	
				}
			}
			
			public Trigger CreateTrigger(Action action)
			{
				return new Trigger(action);
			}
			
			public TimerTrigger CreateTimerTrigger(Action action, bool enabled, float fStartDelay, float fInterval, int iRepeat)
			{
				return new TimerTrigger(action, enabled, fStartDelay, fInterval, iRepeat);
			}
			
			public void RegisterNormalTriggers()
			{				
			}
			
			/// <summary>
			/// Register one coded battle script
			/// </summary>
			public void RegisterBattleTrigger(string name)
			{
				_CodedTriggerRegister[name]();
			}
			
			/// <summary>
			/// Clear all normal triggers
			/// </summary>
			public void ClearNormalTriggers()
			{
				ActivedTrigger = null;
				for (int ii = 0; ii < m_lNormalTriggers.Count; ++ii)
				{
					if (ii == (int)NormalTriggerType.Timer)
					{
	                    for (LinkedListNode<ITrigger> node = m_lNormalTriggers[ii].First; node != null; node = node.Next)
	                    {
							ITask task = node.Value as ITask;
	                        task.Stop();
	                    }
					}
					
					m_lNormalTriggers[ii].Clear();
				}
			}
			
			/// <summary>
			/// Clear all triggers in battle
			/// </summary>
			public void ClearBattleTriggers()
			{
				ActivedTrigger = null;
				for (int ii = 0; ii < m_lBattleTriggers.Count; ++ii)
				{
					if (ii == (int)BattleTriggerType.Timer)
					{
	                    for (LinkedListNode<ITrigger> node = m_lBattleTriggers[ii].First; node != null; node = node.Next)
	                    {
							ITask task = node.Value as ITask;
	                        task.Stop();
	                    }
					}
					
					m_lBattleTriggers[ii].Clear();
				}				
			}
			
	        /// <summary>
			/// Stop all triggers in battle
	        /// </summary>
	        public void StopBattleTriggers()
	        {
	            for (int ii = 0; ii < m_lBattleTriggers.Count; ++ii)
	            {
	                // Stop all the timers
	                if (ii == (int)BattleTriggerType.Timer)
	                {
	                    for (LinkedListNode<ITrigger> node = m_lBattleTriggers[ii].First; node != null; node = node.Next)
	                    {
							ITask task = node.Value as ITask;
	                        task.Stop();
	                    }
	                }
	                // Disable all the others
	                else
	                {
	                    for (LinkedListNode<ITrigger> node = m_lBattleTriggers[ii].First; node != null; node = node.Next)
	                    {
	                        node.Value.Enabled = false;
	                    }                
	                }
	            }
	        }
			
			/// <summary>
			/// Get the target of current action
			/// </summary>
			public void GetUnit()
			{
				
			}
			
			/// <summary>
			/// Get the skill releaseed/to be released by current actioin
			/// </summary>
			public void GetSkill()
			{
				
			}
			
			/// <summary>
			/// Get the amount changed  of player's money
			/// </summary>
			public void GetMoney()
			{
				
			}
			
			/// <summary>
			/// Get target that was be just clicked
			/// </summary>
			public void GetClickedButton()
			{
				
			}
			
			/// <summary>
			/// Get target layer just be displaied
			/// </summary>
			public void GetDisplayedUI()
			{
				
			}			
				
			/// <summary>
			/// Entity was dead
			/// </summary>
			public static void RaiseEntityFallen(PlayerBase player, Entity.Entity entity)
			{
				Instance.ActivedPlayer = player;
				Instance.ActivedUnit = entity;
				Instance.Raise(BattleTriggerType.UnitBeKilled);
			}
			
			/// <summary>
			/// New game
			/// </summary>
			public static void RaiseGameLoad()
			{
				Instance.Raise(BattleTriggerType.GameLoad);				
			}
			
			/// <summary>
			/// Money up/down
			/// </summary>
			public static void RaiseMoneyChange(PlayerBase player)
			{
				Instance.ActivedPlayer = player;
				Instance.Raise(BattleTriggerType.Money);				
			}
			
			/// <summary>
			/// Hero was die
			/// </summary>
			public static void RaiseHeroDie(PlayerBase player, Entity.Entity entity)
			{
				Instance.ActivedPlayer = player;
				Instance.ActivedUnit = entity;
				Instance.Raise(BattleTriggerType.HeroDie);	
			}
			
		}
	}
}
