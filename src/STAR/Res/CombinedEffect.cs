/*
 * Forwards both spawning and cleanup to every non-null child in list order, passing the same
 * container, limit and copy through.
 */
using System.Collections.Generic;

namespace STAR.Res
{
	// 复合特效
	public class CombinedEffect : IEffect
	{
		public List<IEffect> children;
		
		public CombinedEffect(List<IEffect> children)
		{
			this.children = children;
		}
		
		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			for (int i=0; i<children.Count; i++)
				if (children[i] != null)
					children[i].NewInstance(who, limit, copy);
		}
		
		public void Cleanup()
		{
			for (int i=0; i<children.Count; i++)
				if (children[i] != null)
					children[i].Cleanup();
		}
	}
}
