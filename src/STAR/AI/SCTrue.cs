/*
 * Condition whose Check returns true in every case.
 */
namespace STAR.AI
{
	public class SCTrue:ISimpleCondition
	{
		public SCTrue ()
		{
		}
		#region ISimpleCondition implementation

		public bool Check()
		{
			return true;
		}
		#endregion
	}
}
