/*
 * Drifts a cloud rightward with a slight sine pulse in its scale, wrapping it from past x 300 back
 * to -300.
 */
using UnityEngine;
public class CASimpleCloud : MonoBehaviour 
{
	float _speed;
	float _pos;
	float _scale;
	
	/// <summary>
	/// Speed falls between 2 and 12 and base scale between 0.5 and 1; the same draws are repeated
	/// on every wrap.
	/// </summary>
	void Start() { _speed = Random.value * 10 + 2; _scale = Random.value * 0.5f+0.5f; }
	void FixedUpdate()
	{
		transform.position += Vector3.right * _speed * Time.fixedDeltaTime;		
		transform.localScale= Vector3.one * (Mathf.Sin(_pos) * 0.018f + _scale);
		Vector3 curPos = transform.position;
		_pos += Time.fixedDeltaTime * 13;
		
		if (curPos.x > 300.0f)
		{
			transform.position = new Vector3(-300, curPos.y, curPos.z);
			_pos = 0;
			_scale = Random.value * 0.5f+0.5f; 
			_speed = Random.value * 10 + 2;
		}
	}
}
