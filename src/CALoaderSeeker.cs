/*
 * Every 0.3 seconds it looks for a root object named _loader_. Once found, it flags that object's
 * CALevelLoader as having the remote art scene loaded, then destroys its own object.
 */
using System.Collections;
using UnityEngine;

public class CALoaderSeeker : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(_Seeking());
	}

	private IEnumerator _Seeking()
	{
		while (true)
		{
			Debug.Log("等待对方场景资源加载");
			GameObject loader = GameObject.Find("/_loader_") as GameObject;
			if (loader == null)
			{
				yield return new WaitForSeconds(0.3f);
				continue;
			}
			loader.GetComponent<CALevelLoader>().netSync_RemoteArtSceneLoaded = true;
			Object.Destroy(base.gameObject);
			yield break;
		}
	}
}
