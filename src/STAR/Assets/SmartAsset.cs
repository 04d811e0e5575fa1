/*
 * Wraps an asset object in a struct that remembers whether it opened the target, so Open reaches
 * the target at most once and Close reaches it only after a successful Open. As a struct, each
 * copy keeps its own open flag.
 */
using UnityEngine;

namespace STAR.Assets
{
	public struct SmartAsset<T> : IAssetObject where T:IAssetObject
	{
		private bool _opened;
		private T _target;

		public SmartAsset (T target)
		{
			_opened=false;
			_target=target;
		}

		public bool isOpen { get { return _opened; } }

		public T target { get { return _target; } }

		#region IAssetObject implementation
		public string name
		{
			get{return _target.name;}
		}
				
		public IPackage package
		{
			get{return _target.package;}
		}

		public void Cleanup ()
		{
			_target.Cleanup ();
		}

		public bool Open (IAssetListener listener)
		{
			if (_opened)
				return false;
			// The flag takes the target's result, so a failed Open leaves the wrapper closed and a
			// later Open may try again.
			return _opened=_target.Open (listener);
		}

		public void Close (IAssetListener listener)
		{
			if (_opened) {
				_target.Close (listener);
				_opened = false;
			}
		}
		#endregion
	}
}
