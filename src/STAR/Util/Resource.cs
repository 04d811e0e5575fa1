/*
 * A mutable record of a numeric name, a load path and the loaded object, which watchers overwrite
 * on each load.
 */
using UnityEngine;
using System;

namespace STAR.Util
{
    public class Resource
    {
        public uint Name;
        public string Path;
        public UnityEngine.Object Value;
        public Resource(uint name, string path, UnityEngine.Object obj)
        {
            Name = name;
            Path = path;
            Value = obj;
        }
    }
}
