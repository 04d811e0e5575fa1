/*
 * Gives listeners a GameObject, loaded from Resources when an embedded path is given and from a
 * package otherwise, once that package finishes. Instances live in a static name table keyed by
 * category and name joined with '$'. Open takes a package reference and either answers at once or
 * queues the listener until OnPackageLoaded fires. Close drops a listener and a reference,
 * forgetting the object when the package count reaches zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Assets
{
	public class GameObjectAsset : IAssetObject, IPackageListener
	{
		/// <summary>
		/// Create overwrites any entry with the same name, and Find returns null when there is
		/// none.
		/// </summary>
		private static Dictionary<string, GameObjectAsset> _table = new Dictionary<string, GameObjectAsset> ();

		public GameObject gameObject { get; private set; }

		public string name { get; private set; }

		public IPackage package { get; private set; }

		private string _embedded;
		private List<IAssetListener> _listener = new List<IAssetListener> ();
		/// <summary>
		/// After one failed Resources load this stays false, so later loads go straight to the
		/// package.
		/// </summary>
		private bool _try_embedded = true;

		private GameObjectAsset (IPackage package, string name, string embedded)
		{
			this.package = package;
			this.name = name;
			_embedded = embedded;
		}

		public static GameObjectAsset Create (IPackage package, string name, string embedded)
		{
			var asset = new GameObjectAsset (package, name, embedded);
			_table [name] = asset;
			return asset;
		}

		public static GameObjectAsset Create (IPackage package, string category, string name, string embedded)
		{
			return Create (package, category + '$' + name, embedded);
		}

		public static GameObjectAsset Find (string name)
		{
			if (_table.ContainsKey (name))
				return _table [name];
			return null;
		}


		public static GameObjectAsset Find (string category, string name)
		{
			return Find (category + '$' + name);
		}

		/// <summary>
		/// Only AddListener calls this, with addRef false because it has already taken a reference.
		/// </summary>
		private void Load (bool addRef)
		{
			if (addRef)
				package.AddReference ();
			if (gameObject != null)
				return;

			if (_try_embedded && _embedded != null) {
				var asset = EmbeddedPackage.LoadAsset (_embedded);
				// The as-cast yields null for any other type, and Unity's bool test on that result
				// then fails.
				if (asset != null && asset as UnityEngine.GameObject) {
					var gameObject = asset as UnityEngine.GameObject;
					this.gameObject = gameObject;
					return;
				} else
					_try_embedded = false;
			}
			// A Loading package calls the listener when its load ends, and a Loaded one calls it at
			// once, so both take it too.
			if (package != null && (package.WaitForLoad () || package.state != EPackageState.Error))
				package.AddListener (this);
		}

		#region IAssetObject implementation

		public void Cleanup ()
		{
		}

		public bool Open (IAssetListener listener)
		{
			return AddListener (listener);
		}

		/// <summary>
		/// Each successful Open took one reference, so it should be matched by one Close.
		/// </summary>
		public void Close (IAssetListener listener)
		{
			if (listener != null)
				_listener.Remove (listener);
			if (package.RemoveReference () <= 0) {
				gameObject = null;
			}
		}

		#endregion

		/// <summary>
		/// Listeners are removed before they are called, so each queued listener is told once per
		/// load.
		/// </summary>
		private void _NotifyAll ()
		{
			if (_listener.Count > 0) {
				IAssetListener[] listeners = new IAssetListener[_listener.Count];
				_listener.CopyTo (listeners);
				_listener.Clear ();
				foreach (var listener in listeners) {
					listener.OnAssetObjectLoaded (this);
				}
			}
		}

		/// <summary>
		/// Returns false only for a listener that is already queued, and then no reference is
		/// taken.
		/// </summary>
		protected bool AddListener (IAssetListener listener)
		{
			if (gameObject != null) {
				package.AddReference ();
				listener.OnAssetObjectLoaded (this);
				return true;
			} else if (!_listener.Contains (listener)) {
				package.AddReference ();
				// Resources can supply the object at once, so the listener is answered here
				// instead of being queued.
				Load (false);
				if (gameObject != null)
					listener.OnAssetObjectLoaded (this);
				else
					_listener.Add (listener);
				return true;
			}
			return false;
		}

		protected void RemoveListener (IAssetListener listener)
		{
			_listener.Remove (listener);
		}

		#region IPackageListener implementation

		/// <summary>
		/// Also runs for a package that ended in Error or was closed early; the object then stays
		/// null but queued listeners are still told, so they should check gameObject.
		/// </summary>
		public void OnPackageLoaded (IPackage package)
		{
			var asset = package.LoadAsset (name);
			if (asset != null && asset as UnityEngine.GameObject) {
				var gameObject = asset as UnityEngine.GameObject;
				this.gameObject = gameObject;
			}
			_NotifyAll ();
		}

		#endregion

		public override string ToString ()
		{
			return gameObject != null ? gameObject.ToString () : name + " not ready";
		}
	}
}
