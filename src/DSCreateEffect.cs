/*
 * Debug tool that spawns effects from the data center's effect table. Start copies the table's
 * keys into an array and registers two ShowFPS slots: one spawns ten instances of a random effect
 * with 10 as the last argument, the other ten of the effect at spkey with the adjustable limit.
 * OnGUI shows the child count, steps spkey and limit, and pressing F also spawns a random effect.
 */
using UnityEngine;
using STAR;
using STAR.Res;
using STAR.Entity;

public class DSCreateEffect : MonoBehaviour
{

	private int spkey;
	uint[] keys;

	int copy=10;
	int limit=50;
	// Use this for initialization
	void Start ()
	{
		keys = new uint[ 	Singleton<DataCenter>.Instance._effects.Keys.Count						  ];
		// Starts at the middle key, e.g. index 3 of 7 keys.
		spkey = keys.Length / 2;
		Singleton<DataCenter>.Instance._effects.Keys.CopyTo (keys, 0);
		ShowFPS.AddSlot ("Rnd Efx",_FS_AddEffect);
		ShowFPS.AddSlot ("SP Efx",_FS_AddEffectSP);
	}
	
	void _FS_AddEffectSP()
	{
		Debug.Log ("try effect:" + spkey);
		IEffect efx = Singleton<DataCenter>.Instance.FindEffect (keys [spkey]);
		if (efx != null) {
			for(int i=copy; i-->0;)
			{
				// Each instance sits at a random point with x and y in 0 to 1 and z in 0 to 50.
				efx.NewInstance (new DummyPointEffect (new Vector3 (UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value*50), true), 10f, limit);
			}
		} else {
			Debug.LogWarning ("no such effect");
		}
	}
	
	void _FS_AddEffect()
	{
		uint toAddKey = keys [UnityEngine.Random.Range (0, keys.Length)];
		Debug.Log ("try effect:" + toAddKey);
		IEffect efx = Singleton<DataCenter>.Instance.FindEffect (toAddKey);
		if (efx != null) {
			for(int i=copy; i-->0;)
			{
				efx.NewInstance (new DummyPointEffect (new Vector3 (UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value*50), true), 10f, 10);
			}
		} else {
			Debug.LogWarning ("no such effect");
		}

	}

	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.F)) {
			_FS_AddEffect();
		}
	}

	void OnGUI ()
	{
		float tw = 200;
		float th = 40;

		GUI.Label (new Rect (0, 0, 100, th), string.Format ("efx:{0}", transform.childCount));
		if (GUI.Button (new Rect (0, th, tw - 5f, th), "<<")) {
			spkey--;
		}
		
		if (GUI.Button (new Rect (tw, th, tw - 5f, th), ">>")) {
			spkey++;
		}

		// Clamped after both buttons so the label below indexes a key in range, e.g. 0 to 6 for 7
		// keys.
		if (spkey < 0) {
			spkey = 0;
		}

		if (spkey >= keys.Length) {
			spkey = keys.Length - 1;
		}

		GUI.Label (new Rect (tw + tw, th, tw - 5f, th), string.Format ("{0}", keys [spkey]));

		if (GUI.Button (new Rect (0, th + th + 30f, tw - 5f, th), "<<")) {
			// Each press moves limit by 5, with no bound.
			limit -= 5;
		}
		
		if (GUI.Button (new Rect (tw, th + th + 30f, tw - 5f, th), ">>")) {
			limit += 5;
		}
		
		GUI.Label (new Rect (tw + tw, th + th + 30f, tw - 5f, th), string.Format ("{0}", limit));

	}

}
