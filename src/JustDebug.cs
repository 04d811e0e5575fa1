/*
 * Logs Unity's persistent data path when the component starts.
 */
using System.Collections;
using UnityEngine;

public class JustDebug : MonoBehaviour
{
	private void Start()
	{
		Debug.Log("dataPath:" + Application.persistentDataPath);
	}

	/// <summary>
	/// Removes only this component, not its object.
	/// </summary>
	private IEnumerator Delayed()
	{
		yield return new WaitForSeconds(1f);
		Object.Destroy(this);
		yield return 0;
	}
}
