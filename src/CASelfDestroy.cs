/*
 * Destroys its object after a delay. On destruction it decrements the limiter count under _handle,
 * and Drop ignores a null handle.
 */
using System.Collections;
using UnityEngine;

public class CASelfDestroy : MonoBehaviour
{
	public string _handle;

	public void WaitForDestroy(float time)
	{
		StartCoroutine(_LateDestroy(time));
	}

	private void OnDestroy()
	{
		if (MainEntry.instance != null)
		{
			MainEntry.instance.limiter.Drop(_handle);
		}
	}

	private IEnumerator _LateDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		base.transform.parent = null;
		Object.Destroy(base.transform.gameObject);
	}
}
