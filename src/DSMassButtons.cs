/*
 * Draws an 8 by 5 grid of 96-pixel squares using the first button texture, while a coroutine
 * advances flip through the texture indices every 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class DSMassButtons : MonoBehaviour {

	public Texture[] buttonTex;
	int flip;
	public GUIStyle style;
	void Start () {
		StartCoroutine (_Flip ());
	}
	
	IEnumerator _Flip ()
	{
		WaitForSeconds step = new WaitForSeconds (0.3f);
		while (true) {
			if (++flip >= buttonTex.Length)
				flip = 0;
			yield return step;
		}
		
	}

	void OnGUI()
	{
		if (buttonTex!=null) {
			for (int x = 0; x < 8; x++) {
				for (int y = 0; y < 5; y++) {
					GUI.DrawTexture (new Rect (x * 96, y * 96, 96, 96), buttonTex [0]);
				}
			}
		}
	}
	
}
