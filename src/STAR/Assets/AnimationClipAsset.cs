/*
 * Delivers one animation clip to listeners, taking it from Unity Resources when an embedded path
 * is given and from an asset package otherwise. Each instance is registered in a static table
 * under its name, with category and name joined by '$'. Open adds a package reference and either
 * calls the listener at once or queues it. Load tries Resources first, then registers this object
 * with the package, and OnPackageLoaded pulls the clip out of the package and notifies every
 * queued listener. Close removes a listener and drops a reference, forgetting the clip when the
 * package count reaches zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Assets
{
    public class AnimationClipAsset : IAssetObject, IPackageListener
    {
        /// <summary>
        /// Shared by all instances; Create replaces any earlier asset registered under the same
        /// name, and Find returns null for an unknown name.
        /// </summary>
        private static Dictionary<string, AnimationClipAsset> _table = new Dictionary<string, AnimationClipAsset>();

        public AnimationClip animationClip { get; private set; }

        public string name { get; private set; }

        public IPackage package { get; private set; }

        private string _embedded;
        private List<IAssetListener> _listener = new List<IAssetListener>();
        /// <summary>
        /// Set to false after the first failed Resources load, so later loads go straight to the
        /// package.
        /// </summary>
        private bool _try_embedded = true;

        private AnimationClipAsset(IPackage package, string name, string embedded)
        {
            this.package = package;
            this.name = name;
            _embedded = embedded;
        }

        public static AnimationClipAsset Create(IPackage package, string name, string embedded)
        {
            var asset = new AnimationClipAsset(package, name, embedded);
            _table[name] = asset;
            return asset;
        }

        /// <summary>
        /// With category "unit" and name "walk" the key becomes "unit$walk", the same key the
        /// two-argument Find builds.
        /// </summary>
        public static AnimationClipAsset Create(IPackage package, string category, string name, string embedded)
        {
            return Create(package, category + '$' + name, embedded);
        }

        public static AnimationClipAsset Find(string name)
        {
            if (_table.ContainsKey(name))
                return _table[name];
            return null;
        }


        public static AnimationClipAsset Find(string category, string name)
        {
            return Find(category + '$' + name);
        }

        /// <summary>
        /// AddListener calls this with addRef false because it has already added its own package
        /// reference.
        /// </summary>
        private void Load(bool addRef)
        {
            if (addRef)
                package.AddReference();
            if (animationClip != null)
                return;

            if (_try_embedded && _embedded != null)
            {
                var asset = EmbeddedPackage.LoadAsset(_embedded);
                // The as-cast yields null for any other type, and Unity's bool test on that result
                // then fails, so only a real clip is accepted.
                if (asset != null && asset as UnityEngine.AnimationClip)
                {
                    var animationClip = asset as UnityEngine.AnimationClip;
                    this.animationClip = animationClip;
                    return;
                }
                else
                    _try_embedded = false;
            }
            // A Loading package calls the listener when its load ends, and a Loaded one calls it at
            // once, so both take it too.
            if (package != null && (package.WaitForLoad() || package.state != EPackageState.Error))
                package.AddListener(this);
        }

        #region IAssetObject implementation

        public void Cleanup()
        {
        }

        public bool Open(IAssetListener listener)
        {
            return AddListener(listener);
        }

        /// <summary>
        /// A null listener only drops the reference; each successful Open should be matched by one
        /// Close.
        /// </summary>
        public void Close(IAssetListener listener)
        {
            if (listener != null)
                _listener.Remove(listener);
            if (package.RemoveReference() <= 0)
            {
                // Only this object's link to the clip is cleared; for an AssetBundlePackage,
                // RemoveReference itself unloads the bundle once the count reaches zero.
                animationClip = null;
            }
        }

        #endregion

        /// <summary>
        /// Copies and clears the queue before calling out, so each queued listener is called once
        /// even if a callback opens or closes this asset again.
        /// </summary>
        private void _NotifyAll()
        {
            if (_listener.Count > 0)
            {
                IAssetListener[] listeners = new IAssetListener[_listener.Count];
                _listener.CopyTo(listeners);
                _listener.Clear();
                foreach (var listener in listeners)
                {
                    listener.OnAssetObjectLoaded(this);
                }
            }
        }

        /// <summary>
        /// Returns false only when the listener is already queued, and then no reference is added;
        /// every other path adds one package reference.
        /// </summary>
        protected bool AddListener(IAssetListener listener)
        {
            if (animationClip != null)
            {
                package.AddReference();
                listener.OnAssetObjectLoaded(this);
                return true;
            }
            else if (!_listener.Contains(listener))
            {
                package.AddReference();
                // Load can fill the clip at once from Resources, and then the listener is answered
                // here instead of being queued.
                Load(false);
                if (animationClip != null)
                {
                    listener.OnAssetObjectLoaded(this);
                    return true;
                }
                _listener.Add(listener);
                return true;
            }
            return false;
        }

        protected void RemoveListener(IAssetListener listener)
        {
            _listener.Remove(listener);
        }

        #region IPackageListener implementation

        /// <summary>
        /// Also runs when the package ends in Error or is closed while waiting or loading;
        /// LoadAsset then returns null, the clip stays null, and the queued listeners are still
        /// notified, so they must check the clip.
        /// </summary>
        public void OnPackageLoaded(IPackage package)
        {
            var asset = package.LoadAsset(name);
            if (asset != null && asset as UnityEngine.AnimationClip)
            {
                var animationClip = asset as UnityEngine.AnimationClip;
                this.animationClip = animationClip;
            }
            _NotifyAll();
        }

        #endregion

        public override string ToString()
        {
            return animationClip != null ? animationClip.ToString() : name + " not ready";
        }
    }
}
