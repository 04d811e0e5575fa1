/*
 * An action that writes its stored message to the Unity log.
 */
using UnityEngine;

namespace STAR
{
	namespace AI
	{
		/// <summary>
		/// Debug
		/// </summary>
		public class SADebugLog : ISimpleAction
		{
			private string _log;
			public SADebugLog(string log)
			{
				_log = log;
			}
			
			public void DoAction()
			{
				Debug.Log(_log);
			}
		}
	}
}
