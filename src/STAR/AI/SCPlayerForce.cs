/*
 * Checks that the trigger manager's active player belongs to a given force; when there is no
 * active player the condition fails.
 */
using STAR.Entity;
using STAR.Player;

namespace STAR.AI
{
	public class SCPlayerForce:ISimpleCondition
	{
		private int force;
		public SCPlayerForce(int force)
		{
			this.force=force;
		}

		#region ISimpleCondition implementation
		public bool Check()
		{
			PlayerBase playerBase=TriggerManager.Instance.ActivedPlayer;
			if(playerBase==null)
			{
				return false;
			}
			return playerBase._ForceID==force;
		}
		#endregion
	}
}
