/*
 * Destroys objects more than 18 units outside the flat x range; otherwise removes just this
 * component.
 */
using UnityEngine;
using STAR.Config;

public class SceneObjectCutter : MonoBehaviour {

	public void DoCut()
	{
		if(transform.position.x+18 < PathManagerEx.FlatLeft || transform.position.x-18>PathManagerEx.FlatRight)
		{
			Object.Destroy(gameObject);
		}else
		{
			Destroy(this);
		}
	}
}
