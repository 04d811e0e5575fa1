/*
 * Cross-fades the container to optional when it is a sub-object and to clip otherwise, using the
 * same wrap mode and limit; copy is ignored.
 */
using UnityEngine;

namespace STAR.Res
{
	// 动画特效
	public class OptionalAnimEffect : IEffect
	{
		public string clip;
		public string optional;
		public WrapMode mode;
		
		public OptionalAnimEffect(string clip, string optional, WrapMode mode)
		{
			this.clip = clip;
			this.optional = optional;
			this.mode = mode;
		}
		
		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			if (who.IsSubObject) {
				who.CrossAnimation(optional, mode, limit);
			} else {
				who.CrossAnimation(clip, mode, limit);
			}
		}
		
		public void Cleanup() { }
	}
}
