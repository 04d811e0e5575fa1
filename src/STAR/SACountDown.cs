/*
 * An action that starts the battle screen's countdown with the amount stored at construction.
 */
using STAR;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Battle countdown
		/// </summary>
		public class SACountDown : ISimpleAction
		{
			private int _amount;
			public SACountDown(int amount)
			{
				_amount = amount;
			}
			
			public void DoAction()
			{
				PhoneUIFunctions.Battle.StartCountDown(_amount);
			}
		}
	}
}
