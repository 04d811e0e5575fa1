
/*
 * An action that hands a fixed experience amount to the battle-end screen as its award.
 */
namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Add player exp
		/// </summary>
		public class SAAddPlayerExp : ISimpleAction
		{
			private int _exp;
			public SAAddPlayerExp(int exp)
			{
				_exp = exp;
			}
			
			public void DoAction()
			{
				PhoneUIFunctions.BattleEnd.SetAwardExp(_exp);
			}
		}
	}
}
