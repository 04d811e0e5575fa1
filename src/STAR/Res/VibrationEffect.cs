/*
 * Adds a camera shake affector to the current camera. It is limited through MainEntry's limiter
 * under one fixed key, so all vibration effects count together.
 */
using STAR.Camera;
using UnityEngine;

namespace STAR.Res
{
	// 震动特效:)
	public class VibrationEffect : IEffect
	{
		public float length;
		public float factor;
		public VibrationEffect(float length, float factor)
		{
			this.length = length;
			this.factor = factor;
		}

		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			// Shakes only while that key's limiter value is below copy; the shake's length is then
			// recorded against the key.
			if (CameraManager.Instance.Current != null && MainEntry.instance != null && MainEntry.instance.limiter["震屏"] < copy) {
				CameraManager.Instance.Current.Add(
					new VibrationAffector(length, factor)
					);
				MainEntry.instance.limiter.Add("震屏", length);
			}
		}

        public void Cleanup() { }
	}
}
