/*
 * Caches textures and NPC game-object assets by name in static tables and loads them on demand for
 * listeners. TextureAsset first tries an embedded copy; otherwise it registers with its package
 * and waits for OnPackageLoaded, which loads the texture and calls each waiting listener once.
 * Each Open that returns true adds one package reference and each Close removes one, dropping the
 * texture when the package reports none left. NPCAssetWrapper forwards listener and cleanup calls
 * to a GameObjectAsset created under the npc category and adds line and offset values of its own.
 */
using UnityEngine;

namespace STAR.Assets
{
	public class TextureAsset : IAssetObject, IPackageListener
	{
		string _embedded;
		System.Collections.Generic.List<IAssetListener> _listener = new System.Collections.Generic.List<IAssetListener>();
		static System.Collections.Generic.Dictionary<string, TextureAsset> _table = new System.Collections.Generic.Dictionary<string, TextureAsset>();
		bool _try_embedded = true;
		
		private TextureAsset(IPackage package, string name, string embedded)
		{
			this.package = package;
			this.name = name;
			_embedded = embedded;
		}
		
		public Texture texture { get; private set; }
		
		public string name { get; private set; }
		
		public IPackage package { get; private set; }
		
		public static TextureAsset Create(IPackage package, string name, string embedded)
		{
			TextureAsset asset = new TextureAsset(package, name, embedded);
			// A later Create with the same name replaces the earlier entry in the shared table.
			_table[name] = asset;
			return asset;
		}
		
		public static TextureAsset Create(IPackage package, string category, string name, string embedded)
		{
			// Category and name are joined with '$' into one key, so Find("ui", "icon") looks up
			// "ui$icon".
			return Create(package, category + '$' + name, embedded);
		}
		
		public static TextureAsset Find(string name)
		{
			if (_table.ContainsKey(name))
			{
				return _table[name];
			}
			return null;
		}
		
		public static TextureAsset Find(string category, string name)
		{
			return Find(category + '$' + name);
		}
		
		void Load(bool addRef)
		{
			if (addRef)
			{
				package.AddReference();
			}
			
			if (texture != null)
				return;

			// After one failed attempt the embedded copy is never tried again and only the package
			// is used.
			if (_try_embedded && _embedded != null)
			{
				UnityEngine.Object obj = EmbeddedPackage.LoadAsset(_embedded);
				if (obj != null && obj is UnityEngine.Texture)
				{
					texture = obj as UnityEngine.Texture;
					return;
				}
				_try_embedded = false;
			}
			
			// The asset waits on the package when WaitForLoad returns true or the package is not
			// in the Error state; otherwise queued listeners are not called from here.
			if (package != null && (package.WaitForLoad() || package.state != EPackageState.Error))
			{
				package.AddListener(this);
			}
		}
		
		public void Cleanup()
		{
		}
		
		public bool Open(IAssetListener listener)
		{
			return AddListener(listener);
		}
		
		public void Close(IAssetListener listener)
		{
			if (listener != null)
				_listener.Remove(listener);
			
			// Each Close gives back one reference, even for a listener that was not registered;
			// when none remain the texture is cleared so a later Open loads it again.
			if (package.RemoveReference() <= 0)
				texture = null;
		}
		
		void _NotifyAll()
		{
			if (_listener.Count > 0)
			{
				// Listeners are copied and the list cleared before the callbacks run, so a
				// callback can call Open again without altering this loop, and each listener is
				// notified once per load.
				IAssetListener[] tmp = new IAssetListener[_listener.Count];
				_listener.CopyTo(tmp);
				_listener.Clear();
				
				foreach (IAssetListener l in tmp)
				{
					l.OnAssetObjectLoaded(this);
				}
					
			}
		}
		
		protected bool AddListener(IAssetListener listener)
		{
			if (texture != null)
			{
				package.AddReference();
				listener.OnAssetObjectLoaded(this);
				return true;
			}
			
			// A listener that is already waiting is refused without adding a reference; otherwise
			// a reference is added and the listener is answered at once if the texture is ready,
			// or queued until the package finishes.
			if (!_listener.Contains(listener))
			{
				package.AddReference();
				Load(false);
				if (texture != null)
					listener.OnAssetObjectLoaded(this);
				else
					_listener.Add(listener);
				return true;
			}
			return false;
		}
		
		protected void RemoveListener(IAssetListener listener)
		{
			_listener.Remove(listener);
		}
		
		public void OnPackageLoaded(IPackage package)
		{
			// Listeners are notified even when the package has no texture under this name, in
			// which case texture stays null.
			UnityEngine.Object obj = package.LoadAsset(name);
			if (obj != null && obj is UnityEngine.Texture)
			{
				UnityEngine.Texture texture = obj as UnityEngine.Texture;
				this.texture = texture;
			}
			
			_NotifyAll();
		}
		
		public override string ToString()
		{
			return (texture != null) ? texture.ToString() : name + " not ready";
		}
	}
	
	public class NPCAssetWrapper : IAssetObject
	{
		GameObjectAsset _target;
		static System.Collections.Generic.Dictionary<string, NPCAssetWrapper> _table = new System.Collections.Generic.Dictionary<string, NPCAssetWrapper>();
		
		public NPCAssetWrapper(GameObjectAsset asset, string name)
		{
			_target = asset;
			this.name = name;
		}

		public UnityEngine.GameObject gameObject { get { return _target.gameObject; } }
		
		public float line { get; set; }
		
		public float offset { get; set; }
		
		public string name { get; private set; }
		
		public IPackage package { get { return _target.package; } }
		
		public void Cleanup()
		{
			_target.Cleanup();
		}
		
		public bool Open(IAssetListener listener)
		{
			return _target.Open(listener);
		}
		
		public void Close(IAssetListener listener)
		{
			_target.Close(listener);
		}
		
		public static NPCAssetWrapper Create(IPackage package, string name, string embedded)
		{
			// The wrapped GameObjectAsset is registered under the npc category key, while this
			// wrapper is registered under the bare name.
			GameObjectAsset go = GameObjectAsset.Create(package, "npc", name, embedded);
			NPCAssetWrapper asset = new NPCAssetWrapper(go, name);
			_table[name] = asset;
			return asset;
		}
		
		public static NPCAssetWrapper Find(string name)
		{
			if (_table.ContainsKey(name))
			{
				return _table[name];
			}
			return null;
		}
	}
}
