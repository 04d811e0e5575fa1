/*
 * Each GUI pass projects o1 and o2 to screen space and places o3 between them by the mouse's x
 * position.
 */
using UnityEngine;

public class DSTransform : MonoBehaviour
{
	public GameObject o1;
	public GameObject o2;
	public GameObject o3;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnGUI()
	{
		Vector3 sd = Camera.main.WorldToScreenPoint (o1.transform.position);
		Vector3 sc = Camera.main.WorldToScreenPoint (o2.transform.position);

		GUI.Box (new Rect (sd.x, Event.current.mousePosition.y, 10, 10), "o1");
		GUI.Box (new Rect (sc.x, Event.current.mousePosition.y, 10, 10), "o2");

		// v is 0 at o1's x and 1 at o2's x; e.g. sd.x 100, sc.x 300 and mouse x 200 give 0.5.
		float v = -(Event.current.mousePosition.x - sd.x) / (sd.x - sc.x);

		o3.transform.position = Camera.main.ScreenToWorldPoint (Vector3.Lerp (sd, sc, v));
	}
}
