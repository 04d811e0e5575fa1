/*
 * An action that makes the opponent's hero start the skill at the stored index for the stored
 * entity index; the constructor takes the skill index first.
 */
using STAR.Entity;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Skill can be used when battle start
		/// </summary>
		public class SAComSelectSkill : ISimpleAction
		{
			private int skillIndex;
			private int entityIndex;
			public SAComSelectSkill(int index, int entityIndex)
			{
				skillIndex = index;
				this.entityIndex = entityIndex;
			}
			
			public void DoAction()
			{
				Player.PlayerManager.Instance.Opponent.Hero.StartPlayerSkill(skillIndex, entityIndex);
			}
		}
	}
}
