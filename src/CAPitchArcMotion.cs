/*
 * Moves the object along an arc: Start fixes a launch velocity, and each frame Update adds it plus
 * a fall speed that grows by gravity.
 */
using UnityEngine;

public class CAPitchArcMotion : MonoBehaviour 
{
	public Vector3 gravity = new Vector3(0, -0.1f, 0);
	public float startupAngle = 0.1f;
	public float startupSpeed = 3.0f;
	
	private Vector3 _speed = Vector3.zero;
	private Vector3 _fallSpeed = Vector3.zero;
	
	void Start()
	{
		// startupAngle/90 is the lerp weight, so 0 launches along forward and 90 straight up.
		_speed = Vector3.Lerp(transform.forward, transform.up, (startupAngle/90.0f)).normalized * startupSpeed;
	}
	
	void Update()
	{
		transform.position += _speed * Time.deltaTime;
		transform.position += (_fallSpeed += gravity) * Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider c)
	{
		
	}
}
