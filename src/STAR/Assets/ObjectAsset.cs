/*
 * Provides any Unity object, as theObject, from Resources when an embedded path is set and from a
 * package otherwise, to the listeners that open it. Instances are kept in a static table under
 * their name, with '$' joining category and name. Open adds a package reference and queues the
 * listener, which is answered when the object arrives from Resources or from OnPackageLoaded.
 * Close removes the listener and a reference, dropping the object once the package count reaches
 * zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Assets
{
	public class ObjectAsset : IAssetObject, IPackageListener
	{
		/// <summary>
		/// Create replaces an entry of the same name, and Find returns null when the name is
		/// absent.
		/// </summary>
		private static Dictionary<string, ObjectAsset> _table = new Dictionary<string, ObjectAsset> ();

		public UnityEngine.Object theObject { get; private set; }

		public string name { get; private set; }

		public IPackage package { get; private set; }

		private string _embedded;
		private List<IAssetListener> _listener = new List<IAssetListener> ();
		/// <summary>
		/// Cleared after the first failed Resources load, so later loads use only the package.
		/// </summary>
		private bool _try_embedded = true;

		private ObjectAsset (IPackage package, string name, string embedded)
		{
			this.package = package;
			this.name = name;
			_embedded = embedded;
		}

		public static ObjectAsset Create (IPackage package, string name, string embedded)
		{
			var asset = new ObjectAsset (package, name, embedded);
			_table [name] = asset;
			return asset;
		}

		public static ObjectAsset Create (IPackage package, string category, string name, string embedded)
		{
			return Create (package, category + '$' + name, embedded);
		}

		public static ObjectAsset Find (string name)
		{
			if (_table.ContainsKey (name))
				return _table [name];
			return null;
		}


		public static ObjectAsset Find (string category, string name)
		{
			return Find (category + '$' + name);
		}

		/// <summary>
		/// AddListener calls this with addRef false after taking its own reference.
		/// </summary>
		private void Load (bool addRef)
		{
			if (addRef)
				package.AddReference ();
			if (theObject != null)
				return;

			if (_try_embedded && _embedded != null) {
				var asset = EmbeddedPackage.LoadAsset (_embedded);
				// Any non-null object is accepted, with no type check.
				if (asset != null) {
					var theObject = asset;
                    this.theObject = theObject;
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
		/// Pairs with a successful Open, giving back the one reference that Open took.
		/// </summary>
		public void Close (IAssetListener listener)
		{
			if (listener != null)
				_listener.Remove (listener);
			if (package.RemoveReference () <= 0) {
                theObject = null;
			}
		}

		#endregion

		/// <summary>
		/// Emptying the queue before calling out means each listener is told once per load.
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
		/// Returns false only for a listener already queued, which then gets no new reference.
		/// </summary>
		protected bool AddListener (IAssetListener listener)
		{
			if (theObject != null) {
				package.AddReference ();
				listener.OnAssetObjectLoaded (this);
				return true;
			} else if (!_listener.Contains (listener)) {
				package.AddReference ();
				// The listener is queued before Load, so if Resources supplies the object at once,
				// _NotifyAll answers it together with any others still waiting.
				_listener.Add (listener);
				Load (false);
				if (theObject != null)
					_NotifyAll ();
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
		/// Also called when the package failed or was closed; theObject then stays null, but the
		/// queue is still notified.
		/// </summary>
		public void OnPackageLoaded (IPackage package)
		{
			var asset = package.LoadAsset (name);
			if (asset != null) {
				var theObject = asset;
                this.theObject = theObject;
			}
			_NotifyAll ();
		}

		#endregion

		public override string ToString ()
		{
            return theObject != null ? theObject.ToString() : name + " not ready";
		}
	}
}
