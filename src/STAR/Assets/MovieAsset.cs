/*
 * Holds one Unity object, exposed as texture, for listeners, loading it from Resources when an
 * embedded path is given and from a package otherwise. Instances are registered in a static table
 * keyed by name, with '$' joining category and name. Open takes a package reference and answers
 * the listener at once or queues it until OnPackageLoaded runs. Close removes a listener and a
 * reference, dropping the object when the package count reaches zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Assets
{
	public class MovieAsset : IAssetObject, IPackageListener
	{
		/// <summary>
		/// Create overwrites an entry with the same name, and Find returns null for an unknown one.
		/// </summary>
		private static Dictionary<string, MovieAsset> _table = new Dictionary<string, MovieAsset> ();

		public UnityEngine.Object texture { get; private set; }

		public string name { get; private set; }

		public IPackage package { get; private set; }

		private string _embedded;
		private List<IAssetListener> _listener = new List<IAssetListener> ();
		/// <summary>
		/// Turned off after one failed Resources load so the package is used from then on.
		/// </summary>
		private bool _try_embedded = true;

		private MovieAsset (IPackage package, string name, string embedded)
		{
			this.package = package;
			this.name = name;
			_embedded = embedded;
		}

		public static MovieAsset Create (IPackage package, string name, string embedded)
		{
			var asset = new MovieAsset (package, name, embedded);
			_table [name] = asset;
			return asset;
		}

		public static MovieAsset Create (IPackage package, string category, string name, string embedded)
		{
			return Create (package, category + '$' + name, embedded);
		}

		public static MovieAsset Find (string name)
		{
			if (_table.ContainsKey (name))
				return _table [name];
			return null;
		}


		public static MovieAsset Find (string category, string name)
		{
			return Find (category + '$' + name);
		}

		/// <summary>
		/// Called only from AddListener, with addRef false because a reference is already taken
		/// there.
		/// </summary>
		private void Load (bool addRef)
		{
			if (addRef)
				package.AddReference ();
			if (texture != null)
				return;

			if (_try_embedded && _embedded != null) {
				var asset = EmbeddedPackage.LoadAsset (_embedded);
				// The is-test accepts any non-null result, so whatever object is found at the path
				// is kept, whatever its type.
				if (asset != null && asset is UnityEngine.Object) {
					var texture = asset as UnityEngine.Object;
					this.texture = texture;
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
		/// A null listener only drops the reference; one Close belongs to each successful Open.
		/// </summary>
		public void Close (IAssetListener listener)
		{
			if (listener != null)
				_listener.Remove (listener);
			if (package.RemoveReference () <= 0) {
				texture = null;
			}
		}

		#endregion

		/// <summary>
		/// The queue is emptied before the callbacks, so each listener is told once per load.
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
		/// False only when the listener is already queued; then no reference is added.
		/// </summary>
		protected bool AddListener (IAssetListener listener)
		{
			if (texture != null) {
				package.AddReference ();
				listener.OnAssetObjectLoaded (this);
				return true;
			} else if (!_listener.Contains (listener)) {
				package.AddReference ();
				// A Resources hit fills texture at once, so the listener is answered here instead
				// of being queued.
				Load (false);
				if (texture != null)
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
		/// Also called for a failed or closed package; texture then stays null, yet the queued
		/// listeners are still notified and must check it.
		/// </summary>
		public void OnPackageLoaded (IPackage package)
		{
			var asset = package.LoadAsset (name);
			if (asset != null && asset is UnityEngine.Object) {
				var texture = asset as UnityEngine.Object;
				this.texture = texture;
			}
			_NotifyAll ();
		}

		#endregion

		public override string ToString ()
		{
			return texture != null ? texture.ToString () : name + " not ready";
		}
	}
}
