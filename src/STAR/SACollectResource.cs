
/*
 * An action that sets the battle screen's target resource type and target amount from the values
 * stored at construction, each time it runs.
 */
namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Collect serveral resource within specified time
		/// </summary>
		public class SACollectResource : ISimpleAction
		{
			private int _type;
			private int _amount;
			public SACollectResource(int type, int amount)
			{
				_type = type;
				_amount = amount;
			}
			
			public void DoAction()
			{
				PhoneUIFunctions.Battle.TargetResourceType = _type; 
				PhoneUIFunctions.Battle.TargetResource = _amount;
			}
		}
	}
}
