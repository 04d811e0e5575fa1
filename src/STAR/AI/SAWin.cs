/*
 * Raises the WIN event on one force's player, passing that same player as the event's argument.
 */
using STAR.Player;

namespace STAR.AI
{
	public class SAWin:ISimpleAction
	{
		private int _force;
		public SAWin(int force)
		{
			_force=force;
		}
		#region ISimpleAction implementation

		public void DoAction()
		{
			PlayerBase playerBase=PlayerManager.Instance[_force];
			playerBase.RaiseEvent(PlayerEventType.WIN, playerBase);
		}
		#endregion
	}
}
