/*
 * Loads an asset by path from Unity's Resources folders, returning null when nothing is found
 * there.
 */
using UnityEngine;

namespace STAR.Assets
{
	public class EmbeddedPackage {
		public EmbeddedPackage ()
		{
		}
		
		public static UnityEngine.Object LoadAsset(string name)
		{
			UnityEngine.Object ret = Resources.Load(name);
			return ret;
		}
	}
}
