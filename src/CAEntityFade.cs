using STAR.Entity;
using System.Collections;
using UnityEngine;

public class CAEntityFade : MonoBehaviour
{
	public float duration;

	public float elapsed;

	public Entity who;

	/// <summary>
	/// Both fades share the elapsed field and do not reset it; Entity.FadeIn and FadeOut set it
	/// to zero before each start.
	/// </summary>
	public void StartFadeIn()
	{
		if (base.gameObject.active)
		{
			// Stopping by name only affects coroutines started by name. These are started by
			// name.
			StopCoroutine("_FadeOut");
			StartCoroutine("_FadeIn");
		}
	}

	public void StartFadeOut()
	{
		if (base.gameObject.active)
		{
			StopCoroutine("_FadeIn");
			StartCoroutine("_FadeOut");
		}
	}

	private IEnumerator _FadeIn()
	{
		while (elapsed < duration)
		{
			who.SetAlpha(elapsed / duration);
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		who.SetAlpha(1f);
		yield return 0;
	}

	private IEnumerator _FadeOut()
	{
		while (elapsed < duration)
		{
			who.SetAlpha((duration - elapsed) / duration);
			elapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		who.SetAlpha(0f);
		yield return 0;
	}
}
