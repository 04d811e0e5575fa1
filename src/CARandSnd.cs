/*
 * Plays a clip at this object's position at random. After a random start delay, every interval it
 * plays with probability rate, at the sound-effect volume setting.
 */
using STAR;
using System.Collections;
using UnityEngine;

public class CARandSnd : MonoBehaviour
{
	public float rate;

	public float interval;

	public AudioClip clip;

	private void Start()
	{
		// Interval is clamped to at least 2 s and rate to at least 0.01.
		if (interval < 2f)
		{
			interval = 2f;
		}
		if (rate < 0.01f)
		{
			rate = 0.01f;
		}
		if (clip != null)
		{
			StartCoroutine(BeginSound());
		}
		else
		{
			Object.Destroy(this);
		}
	}

	private IEnumerator BeginSound()
	{
		yield return new WaitForSeconds(Random.value * interval);
		while (true)
		{
			if (Random.value < rate)
			{
				AudioSource.PlayClipAtPoint(clip, base.transform.position, (float)SettingData.Setting.SoundEffectValue);
			}
			yield return new WaitForSeconds(interval);
		}
	}
}
