/*
 * Downloads one Unity asset bundle through WWW, either directly or through the version cache, and
 * tracks its life as a state machine. Each state change is pushed to the state listeners, which is
 * how MassivePackageManager keeps the package in the list for its current state. The manager then
 * calls Load and Update to start and poll the download. Package listeners waiting on the result
 * are called once, when the load ends or the package is closed, and a reference count decides when
 * the bundle is unloaded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Assets
{
    public class AssetBundlePackage : IPackage
    {
        public string name { get; private set; }

        public int priority { get; private set; }

        public string url { get; private set; }

        public int version { get; private set; }

        public long wantedSize { get; private set; }

        /// <summary>
        /// Exists from Load until the package is closed; progress and LoadAsset read it.
        /// </summary>
        private WWW _www;

        private EPackageState _state;

        public EPackageState state
        {
            get { return _state; }
            // Setting the same state again notifies nobody; each real change passes the previous
            // state, which the manager needs to take the package out of its old list.
            private set
            {
                if (_state != value)
                {
                    EPackageState prevState = _state;
                    _state = value;
                    //notify state change to listeners
                    foreach (IPackageStateListener l in _statelistener)
                    {
                        l.OnPackageStateChanged(this, prevState);
                    }
                }
            }
        }

        public float progress
        {
            // Loading reports the download's own progress, Loaded reports 1, and every other state
            // reports 0.
            get { return state == EPackageState.Loading ? _www.progress : state == EPackageState.Loaded ? 1 : 0.0f; }
        }


        /// <summary>
        /// Number of live users; RemoveReference clamps it at zero and closes the package there.
        /// </summary>
        private long _reference;
        private List<IPackageListener> _listener = new List<IPackageListener>();
        private List<IPackageStateListener> _statelistener = new List<IPackageStateListener>();


        public AssetBundlePackage(MassivePackageManager mgr, string name, string url, int version, int priority, long wantedSize)
        {
            this.state = version < 0 ? default(EPackageState) : EPackageState.None;
            // A null name falls back to the url.
            this.name = name == null ? url : name;
            this.url = url;
            this.version = version;
            this.priority = priority;
            this.wantedSize = wantedSize;
            // Registration comes last, after the state is set, because the manager files the
            // package under its current state and subscribes to its changes.
            mgr.AddPackage(this);
        }

        private void _OnBegin()
        {

        }

        /// <summary>
        /// With no one waiting, one reference is dropped: from a count of 0 it goes to -1, is
        /// clamped to 0, and a freshly Loaded bundle is unloaded and closed at once.
        /// </summary>
        private void _OnEnd()
        {
            if (_listener.Count == 0)
            {
                RemoveReference();
            }
            else
            {
                _CallAllListener();
            }
        }

        /// <summary>
        /// Copies and clears the list before calling out, so each listener is called once even if
        /// it adds itself again during the callback.
        /// </summary>
        private void _CallAllListener()
        {
            var listeners = new IPackageListener[_listener.Count];
            _listener.CopyTo(listeners);
            _listener.Clear();
            foreach (var l in listeners)
            {
                l.OnPackageLoaded(this);
            }
        }

        #region IPackage implementation
        public UnityEngine.Object LoadAsset(string name)
        {
            if (this.state != EPackageState.Loaded || this._www == null)
            {
                return null;
            }
            // A name the bundle lacks logs a warning with the url and the name, and returns null.
            if (_www.assetBundle.Contains(name))
            {
                return _www.assetBundle.Load(name);
            }
            else
            {
                Debug.LogWarning(string.Format("{0} 找不到 {1}", this.url, name));
                return null;
            }
        }

        /// <summary>
        /// True means the package is now, or already was, in Waiting; any other state, such as
        /// Loading, Loaded or Error, is left as is and returns false.
        /// </summary>
        public bool WaitForLoad()
        {
            if (this.state == EPackageState.Waiting)
            {
                return true;
            }
            else if (this.state == EPackageState.None || this.state == EPackageState.Closed || this.state == default(EPackageState))
            {
                this.state = EPackageState.Waiting;
                return true;
            }
            return false;
        }

        public void Cleanup()
        {

        }

        public long AddReference()
        {
            _reference++;
            Debug.Log("add reference " + _reference);
            return _reference;
        }

        public long RemoveReference()
        {
            _reference--;
            Debug.Log("remove reference " + _reference);
            if (_reference <= 0)
            {
                _reference = 0;
                switch (this.state)
                {
                    // Unload(true) also destroys every object loaded from the bundle, so assets
                    // taken from it become invalid.
                    case EPackageState.Loaded:
                        _www.assetBundle.Unload(true);
                        _www.Dispose();
                        _www = null;
                        this.state = EPackageState.Closed;
                        break;
                    // Disposing the WWW cancels the download; the waiting listeners are then
                    // called with the state already Closed, so their LoadAsset gets null.
                    case EPackageState.Loading:
                        _www.Dispose();
                        _www = null;
                        this.state = EPackageState.Closed;
                        this._CallAllListener();
                        break;
                    // No request exists yet, so the waiting listeners are just released the same
                    // way.
                    case EPackageState.Waiting:
                        this.state = EPackageState.Closed;
                        this._CallAllListener();
                        break;
                    default:
                        // None, Closed and Error only log a warning.
                        Debug.LogWarning("not really closed");
                        break;
                }
            }
            return _reference;
        }

        /// <summary>
        /// Returns false only in Error; a package that is already Loading or Loaded returns true
        /// without a new request.
        /// </summary>
        public bool Load()
        {
            if (WaitForLoad())
            {
                // A version below zero bypasses the cache with a plain WWW; otherwise the cache
                // serves the bundle when it already holds that version.
                _www = this.version < 0 ? new WWW(url) : WWW.LoadFromCacheOrDownload(url, version);
                // Set after _www exists, so progress and Update never see Loading without a
                // request.
                state = EPackageState.Loading;
                _OnBegin();
                return true;
            }
            else if (this.state == EPackageState.Error)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets Error only long enough for _OnEnd to release the waiting listeners or drop a
        /// reference, then restores the old state; both changes are reported, so the manager moves
        /// the package to the Error list and back.
        /// </summary>
        public bool Stop()
        {
            EPackageState oldState = this.state;
            this.state = EPackageState.Error;
            this._OnEnd();
            this.state = oldState;
            return true;
        }

        /// <summary>
        /// Polled by the manager for each package in the Loading list; returns true while the
        /// download runs and false otherwise.
        /// </summary>
        public bool Update()
        {
            if (state != EPackageState.Loading)
            {
                return false;
            }

            if (_www.isDone)
            {
                // A finished request with an error, or one that yields no bundle, ends in Error;
                // in both outcomes _OnEnd runs afterwards.
                if (_www.error != null || _www.assetBundle == null)
                {
                    Debug.Log(_www.error);
                    state = EPackageState.Error;
                }
                else
                {
                    state = EPackageState.Loaded;
                }
                _OnEnd();
                return false;
            }
            return true;
        }

        /// <summary>
        /// A listener already in the list is ignored. Before a result exists the listener is
        /// queued; in Loaded, Error and any other state, including Closed, it is called at once.
        /// </summary>
        public void AddListener(IPackageListener l)
        {
            if (_listener.Contains(l))
            {
                return;
            }
            switch (state)
            {
                case EPackageState.None:
                case EPackageState.Waiting:
                case EPackageState.Loading:
                    _listener.Add(l);
                    break;
                case EPackageState.Loaded:
                case EPackageState.Error:
                default:
                    l.OnPackageLoaded(this);
                    break;
            }
        }

        public void AddStateListener(IPackageStateListener l)
        {
            if (_statelistener.Contains(l))
            {
                return;
            }
            _statelistener.Add(l);
        }
        #endregion
    }
}
