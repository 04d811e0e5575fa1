/*
 * Condition whose Check returns false in every case.
 */
namespace STAR.AI
{
	public class SCFalse :ISimpleCondition
	{
		public SCFalse ()
		{
		}
		#region ISimpleCondition implementation

		public bool Check()
		{
			return false;
		}
		#endregion
	}
}
