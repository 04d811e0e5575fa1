/*
 * Loads objects from Unity's Resources folders. DownloadManager creates an EBDResourceWatcher per
 * id and path, or loads a path directly. Each watcher holds one Resource and refills its Value
 * from Resources.Load on every Check, Load or _Create call, reporting through events, a callback
 * or a new instance. Functions maps force indices and searches a transform tree for a child by
 * name.
 */
using UnityEngine;
using System.IO;
using STAR.Assets;

namespace STAR.Util
{
    public class DownloadManager : Singleton<DownloadManager>
    {
        public EBDResourceWatcher FetchEmbedRes(uint name, string path)
        {
            return new EBDResourceWatcher(name, path);

        }
        public UnityEngine.Object _Load(string path)
        {
            UnityEngine.Object res = Resources.Load(path);
            return res;
        }
        public string _LoadXML(string path)
        {
            UnityEngine.TextAsset res = Resources.Load(path) as UnityEngine.TextAsset;
            // A missing path or a non-text asset leaves res null, so reading text throws
            // NullReferenceException.
            return res.text;
        }
    }
    public class EBDResourceWatcher : ResourceWatcher
    {
        private Resource _res;
        public EBDResourceWatcher(uint name, string path) : base(ResourceNecessity.Obligatory)
        {
            _res = new Resource(name, path, null);
        }
        /// <summary>
        /// Check reloads on every call, raises Progress and then Finished, and returns true whether
        /// or not Value was found.
        /// </summary>
        public override bool Check()
        {
            bool succ = true;
            _res.Value = Resources.Load(_res.Path);
            if (_res.Value == null)
            {
                succ = false;
            }
            Raise_Progress(new ResourceEventArgs(_res));
            Raise_Finished(new ResourceEventArgs(_res, succ));
            return true;
        }
        /// <summary>
        /// The callback runs before Load returns, and its args leave Failed false, so the callback
        /// must test Resource.Value for null.
        /// </summary>
        public void Load(System.Action<object, ResourceEventArgs> action)
        {
            _res.Value = Resources.Load(_res.Path);
            action(this, new ResourceEventArgs(_res));
        }
        public UnityEngine.Object _Create()
        {
            _res.Value = Resources.Load(_res.Path);
            // Instantiate creates a copy of the loaded asset; a null Value makes Unity's
            // Instantiate throw.
            return UnityEngine.Object.Instantiate(_res.Value);
        }
        public string URL { get { return _res.Path; } }
        public override uint Name { get { return _res.Name; } }
    }
    class Functions
    {
        public static int TranslateForce(int force)
        {
            // Zero stays zero and any other value becomes 3 minus it: 1 gives 2, and 2 gives 1.
            return force == 0 ? 0 : 3 - force;
        }
        /// <summary>
        /// A depth-first search that checks each child, then that child's subtree, before the next
        /// sibling. It never compares t itself and returns the first match, or null.
        /// </summary>
        public static Transform FindTransform(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                else
                {
                    Transform res = FindTransform(child, name);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }
            return null;
        }

    }
}
