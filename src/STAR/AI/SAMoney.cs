/*
 * Adds a fixed amount of money to the player of one force when the action runs, looked up through
 * the player manager's indexer.
 */
using STAR.Player;
using UnityEngine;

namespace STAR.AI
{
	public class SAMoney:ISimpleAction
	{
		private int _force;
		private int _amount;
		public SAMoney(int force, int amount)
		{
			_force=force;
			_amount=amount;
		}
		
		#region ISimpleAction implementation
		public void DoAction ()
		{
			PlayerManager.Instance[_force].AddMoney(_amount);
		}
		#endregion
	}
}
