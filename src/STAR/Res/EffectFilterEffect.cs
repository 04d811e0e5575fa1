/*
 * Forwards spawning to its non-null children only when a random roll and a target check both pass;
 * cleanup always reaches every non-null child.
 */
using System.Collections.Generic;
using STAR.Entity;
using UnityEngine;

namespace STAR.Res
{
	// 过滤特效, 根据目标类型, ID来判断是否可以生成
	public class EffectFilterEffect : IEffect
	{
		public List<IEffect> children;
		public float chance;
		public uint filterID;
		public EEntityTypeFlags filterType;
		
		public EffectFilterEffect(float chance, uint filterID, EEntityTypeFlags filterType, List<IEffect> children)
		{
			this.chance = chance;
			this.filterID = filterID;
			this.filterType = filterType;
			this.children = children;
		}
		
		public void NewInstance(IEffectContainer who, float limit, int copy)
		{
			// Random.value lies in [0,1], so chance 0.3 passes about 30% of the time. filterID 0
			// matches any container id. filterType must share at least one flag bit with the
			// container's flags, so None never passes.
			if (Random.value <= chance && 
				(filterID == 0 || who.EffectContainerID == filterID) &&
				(filterType & who.EntityTypeFlags) != 0) {
				for (int i = 0; i < children.Count; i++)
					if (children[i] != null)
						children[i].NewInstance(who, limit, copy);
			}
		}
		
		public void Cleanup()
		{
			for (int i = 0; i < children.Count; i++)
				if (children[i] != null)
					children[i].Cleanup();
		}
	}
}
