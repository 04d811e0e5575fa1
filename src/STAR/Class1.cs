namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Holds only the empty Register hook; nothing here registers a trigger.
		/// </summary>
		class Class1
		{
			/// <summary>
			/// Don't remove this function forced by UDA
			/// register your coded script to TriggerManager._CodedTriggerRegister
			/// </summary>
			public static void Register()
			{
			}
		}
	}
}
