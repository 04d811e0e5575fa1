/*
 * Plays one child picked at random, while cleanup reaches every non-null child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace STAR.Res
{
	// 随机特效, 取特效表单中的一个, 概率相等
	public class RandomEffect : IEffect
	{
		public List<IEffect> children;
		public RandomEffect(List<IEffect> children)
		{
			this.children = children;
		}
		
		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			// Integer Random.Range excludes its maximum, so with 3 children the index is 0, 1 or
			// 2; a null pick plays nothing.
			int index = Random.Range(0, children.Count);
			if (children[index] != null)
				children[index].NewInstance(who, limit, copy);

		}
		
		public void Cleanup()
		{
			for (int i=0; i<children.Count; i++)
				if (children[i] != null)
					children[i].Cleanup();

		}
	}
}
