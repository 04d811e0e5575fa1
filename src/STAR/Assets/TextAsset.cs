/*
 * Delivers the text of one Unity text asset to listeners, loaded from Resources when an embedded
 * path is given and from a package otherwise. Instances are registered in a static table by name,
 * with category and name joined by '$'. Open takes a package reference and queues the listener;
 * the listener is answered once Load finds the text in Resources, or later when OnPackageLoaded
 * reads it from the package. Close removes the listener and a reference, forgetting the text when
 * the package count reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace STAR.Assets
{
    public class TextAsset : IAssetObject, IPackageListener
    {
        /// <summary>
        /// Create replaces any entry with the same name, and Find returns null for an unknown name.
        /// </summary>
        private static Dictionary<string, TextAsset> _table = new Dictionary<string, TextAsset>();

        public string text { get; private set; }

        public string name { get; private set; }

        public IPackage package { get; private set; }

        private string _embedded;
        private List<IAssetListener> _listener = new List<IAssetListener>();
        /// <summary>
        /// Set to false after one failed Resources load, so every later load goes to the package.
        /// </summary>
        private bool _try_embedded = true;

        private TextAsset(IPackage package, string name, string embedded)
        {
            this.package = package;
            this.name = name;
            _embedded = embedded;
        }

        public static TextAsset Create(IPackage package, string name, string embedded)
        {
            var asset = new TextAsset(package, name, embedded);
            _table[name] = asset;
            return asset;
        }

        public static TextAsset Create(IPackage package, string category, string name, string embedded)
        {
            return Create(package, category + '$' + name, embedded);
        }

        public static TextAsset Find(string name)
        {
            if (_table.ContainsKey(name))
                return _table[name];
            return null;
        }


        public static TextAsset Find(string category, string name)
        {
            return Find(category + '$' + name);
        }

        /// <summary>
        /// Only AddListener calls this, with addRef false because it has already taken a reference.
        /// </summary>
        private void Load(bool addRef)
        {
            if (addRef)
                package.AddReference();
            if (text != null)
                return;

            if (_try_embedded && _embedded != null)
            {
                var asset = EmbeddedPackage.LoadAsset(_embedded);
                // The as-cast yields null for any other type and Unity's bool test then fails, so
                // only a Unity TextAsset is accepted.
                if (asset!=null && asset as UnityEngine.TextAsset)
                {
                    var text = asset as UnityEngine.TextAsset;
                    // Only the string is kept, not the Unity asset it came from.
                    this.text = text.text;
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
        /// Each successful Open took one reference and should be matched by one Close; a null
        /// listener only drops the reference.
        /// </summary>
        public void Close(IAssetListener listener)
        {
            if (listener != null)
                _listener.Remove(listener);
            if (package.RemoveReference() <= 0)
            {
                // Forgetting the string makes a later Open load it again.
                text = null;
            }
        }

        #endregion

        /// <summary>
        /// Copies and clears the queue before calling out, so each listener is told once even if a
        /// callback opens this asset again.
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
        /// Returns false only when the listener is already queued, and no reference is added then.
        /// </summary>
        protected bool AddListener(IAssetListener listener)
        {
            if (text != null)
            {
                package.AddReference();
                listener.OnAssetObjectLoaded(this);
                return true;
            }
            else if (!_listener.Contains(listener))
            {
                package.AddReference();
                // Queued before Load, so a synchronous Resources hit is answered through
                // _NotifyAll along with any other listeners still waiting.
                _listener.Add(listener);
                Load(false);
                if (text != null)
                    _NotifyAll();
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
        /// Also runs when the package failed or was closed; text then stays null, but queued
        /// listeners are still notified and should check it.
        /// </summary>
        public void OnPackageLoaded(IPackage package)
        {
            var asset = package.LoadAsset(name);
            if (asset!=null &&  asset as UnityEngine.TextAsset)
            {
                var text = asset as UnityEngine.TextAsset;
                this.text = text.text;
            }
            _NotifyAll();
        }

        #endregion

        public override string ToString()
        {
            // Once loaded, ToString returns the text itself, not a description of it.
            return text!=null ? text : name + " not ready";
        }
    }
}
