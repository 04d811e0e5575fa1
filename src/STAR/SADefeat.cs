/*
 * An action that looks up the player at the stored force index and raises DEFEATED, passing that
 * player.
 */
namespace STAR
{
	using Player;
	namespace AI
	{
		/// <summary>
		/// Defeat player
		/// </summary>
		public class SADefeat : ISimpleAction
		{
			private int _force;
			public SADefeat(int force)
			{
				_force = force;
			}
			
			public void DoAction()
			{
				PlayerBase player = PlayerManager.Instance[_force];
				player.RaiseEvent(PlayerEventType.DEFEATED, player);
			}
		}
	}
}
