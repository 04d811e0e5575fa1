/*
 * Plays a one-shot clip at the container's position. The clip is loaded from Resources on first
 * use and kept for later calls, and a clip that failed to load is tried again next time.
 */
using UnityEngine;

namespace STAR.Res
{
	// 音效
	public class SoundEffect : IEffect
	{
		public string path;
		public AudioClip clip;
	    
		public SoundEffect(string path)
		{
			this.path = path;
			clip = null;
		}
		
		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			if (clip == null) {
				Object res = Resources.Load(path);
               	clip = res as AudioClip;
			}
			if (clip == null) {
				Debug.LogWarning("AudioClip not found:" + path);
				return;
			}

			// With no container, or a container without a transform, the main camera's position is
			// used.
			Vector3 pos = (who == null || who.EffectContainer == null)? UnityEngine.Camera.main.transform.position : who.EffectContainer.position;
            // Plays only when sound effects are enabled and the limiter value for this path is at
            // most copy; Add then records the clip's length against that path.
            if (SettingData.Setting.EnableSoundEffect && MainEntry.instance != null && MainEntry.instance.limiter[path] <= copy) {
				AudioSource.PlayClipAtPoint(clip, pos, SettingData.Setting.SoundEffectValue);
				MainEntry.instance.limiter.Add(path, clip.length);
			}
		}
		
		public void Cleanup() { }
	}
}
