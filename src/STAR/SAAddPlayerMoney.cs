
/*
 * An action that passes the stored minimum and maximum amounts to the battle-end screen as the
 * money award range each time it runs.
 */
namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Add player money
		/// </summary>
		public class SAAddPlayerMoney : ISimpleAction
		{
			private int _amountMin;
			private int _amountMax;
			public SAAddPlayerMoney(int amountMin, int amountMax)
			{
				_amountMin = amountMin;
				_amountMax = amountMax;
			}
			
			public void DoAction()
			{
				PhoneUIFunctions.BattleEnd.SetAwardMoney(_amountMin, _amountMax);
			}
		}
	}
}
