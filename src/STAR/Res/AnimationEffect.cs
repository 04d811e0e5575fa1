/*
 * On each instance request, asks the container to cross-fade to the named clip with the wrap mode
 * and limit; copy is ignored.
 */
using UnityEngine;

namespace STAR.Res
{
	// 动画特效
	public class AnimationEffect : IEffect
	{
		public string clip;
		public WrapMode mode;
		
		public AnimationEffect(string clip, WrapMode mode)
		{
			this.clip = clip;
			this.mode = mode;
		}

		public void NewInstance(IEffectContainer who, float limit, int copy)
		{ who.CrossAnimation(clip, mode, limit); }
		
		public void Cleanup() { }
	}
}
