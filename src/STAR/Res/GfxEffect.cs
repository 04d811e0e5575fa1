/*
 * Spawns a prefab from Resources, attaches it to the container at the bind point and has it
 * destroy itself after length seconds. Prefabs are cached per path in a static dictionary shared
 * by all instances. A per-path limiter on MainEntry caps how many copies are live at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace STAR.Res
{
	// 图形特效
	public class GfxEffect : IEffect
	{
		public string path;
		public string bind;
		public float length;
		
		public GfxEffect(string path, string bind, float length)
		{
			this.path = path;
			this.bind = bind;
			this.length = length;
		}

        private static Dictionary<string, GameObject> _cache = null;
        /// <summary>
        /// Only successful loads are cached, so a missing path is loaded again on every call.
        /// </summary>
        private static GameObject _LoadResource(string path) 
        {
            if (_cache == null)
                _cache = new Dictionary<string,GameObject>();
            else if (_cache.ContainsKey(path))
                return _cache[path];

            Object res = Resources.Load(path);
            if (res == null)
                return null;
            GameObject ins = res as GameObject;
            _cache[path] = ins;

            return ins;
        }

		public void NewInstance(IEffectContainer who, float limit, int copy)
		{// 预防性能问题
			// 释放时机太不一样了, LimitPool严格按照初始化时候的计数来计算, 所以若修改则需撤销计数, 性能出问题后再写.
			if (MainEntry.instance != null && MainEntry.instance.limiter.Count(path) < copy)
			{
                GameObject prefab = _LoadResource(path);
				if (prefab == null) 
				{
					Debug.LogError("effect not found:" + path);
					return;
				}
				
                GameObject ins = GameObject.Instantiate(prefab) as GameObject;
				ins.tag = DataCenter.TAG_GFX;
				who.AttachEffect(ins.transform, bind);
				CASelfDestroy of = ins.AddComponent<CASelfDestroy>();
				of.WaitForDestroy(length);
				of._handle = path;
				MainEntry.instance.limiter.Grab(path);
			}
		}

        /// <summary>
        /// Drops this path from the shared cache, so the next spawn by any effect using the path
        /// reloads it.
        /// </summary>
        public void Cleanup() 
        {
            if (_cache != null)
                _cache.Remove(path);
        }
	}
}
