/*
 * Registry of character makers and avatar parts by id, filled while the resource XML is parsed,
 * with on-demand loading of their assets. Lookups return the registered entry at once and, if its
 * asset is not yet present, start a DownloadManager fetch whose callback stores the loaded
 * GameObject into that same entry.
 */
using System.Collections.Generic;
using STAR.Res;
using STAR.Util;

namespace STAR.Entity
{
	public class AvatarDB : Singleton< AvatarDB >
	{
		private Dictionary<uint, CACharacterMaker> _makeDB = new Dictionary<uint, CACharacterMaker>(5);
		private Dictionary<uint, AvatarPart> _partDB = new Dictionary<uint, AvatarPart>(10);

		/// <summary>
		/// Replaces any maker already stored under id, and returns the argument so the caller can
		/// keep filling it.
		/// </summary>
		public CACharacterMaker AddMaker(uint id, CACharacterMaker maker)
		{
			_makeDB[id] = maker;
			return maker;
		}
		
		public void AddPartial(uint id, AvatarPart part)
		{
			_partDB[id] = part;
		}
		
		/// <summary>
		/// Runs Cleanup on every entry but keeps them all registered.
		/// </summary>
		public void Clear()
		{
			foreach (KeyValuePair<uint, CACharacterMaker> kv in _makeDB) {
				kv.Value.Cleanup();
			}
			foreach (KeyValuePair<uint, AvatarPart> kv in _partDB) {
				kv.Value.Cleanup();
			}
		}
		
		/// <summary>
		/// Id 0 means no maker and returns null; an unregistered id throws from the dictionary
		/// indexer. The entry is returned before its container finishes loading.
		/// </summary>
		public CACharacterMaker FindMaker(uint id)
		{
			if (id == 0) { return null; }
            if (_makeDB[id].CharacterContainer == null) {
                DownloadManager.Instance.FetchEmbedRes(id, _makeDB[id].Path).Load(OnBaseLoaded);
            }
            return _makeDB[id];
		}
		
		public IGenerator FindModel(uint id)
		{
			if (id == 0) { return null; }
			// Ids not registered as parts fall back to the maker table, which is why the return
			// type is IGenerator.
			if (!_partDB.ContainsKey(id)) { return FindMaker(id); }
			if (_partDB[id].value == null) {
                DownloadManager.Instance.FetchEmbedRes(id, _partDB[id].path).Load(OnPartLoaded);
            }
			return _partDB[id];
		}
		
		public CACharacterPartial FindPartial(uint id)
		{
			if (id == 0) { return null; }
			if (_partDB[id].value == null) {
                DownloadManager.Instance.FetchEmbedRes(id, _partDB[id].path).Load(OnPartLoaded);
            }
			// Reads value right after starting the load; if it has not completed, value is still
			// null and null is returned.
			return _partDB[id].value == null ? null : _partDB[id].value.GetComponent< CACharacterPartial >();
		}

        public AvatarPart FindAvatarPart(uint id)
        {
            return (id == 0 || _partDB == null || !_partDB.ContainsKey(id)) ? null : _partDB[id];
        }

        /// <summary>
        /// The callbacks index the tables by args.Resource.Name, so that name must match the id the
        /// entry is stored under; on failure the entry keeps a null value.
        /// </summary>
        public void OnPartLoaded(object sender, ResourceEventArgs args)
        {
            if (args.Failed)
            {
                UnityEngine.Debug.LogError("fail to load part:" + args.Resource.Name);
            }
            else
            {
                _partDB[args.Resource.Name].value = args.Resource.Value as UnityEngine.GameObject;
            }
        }

        public void OnBaseLoaded(object sender, ResourceEventArgs args)
        {
            if (args.Failed)
            {
                UnityEngine.Debug.LogError("fail to load part:" + args.Resource.Name);
            }
            else
            {
                _makeDB[args.Resource.Name].CharacterContainer = args.Resource.Value as UnityEngine.GameObject;
            }
        }
	}
}
