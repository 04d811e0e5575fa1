/*
 * Carries a home spawned by the opponent: id, level, sync number, path index, distance, direction
 * and extra flags, as a fixed 28-byte body of seven 4-byte values in the same order for Encode and
 * Decode. Process spawns the home for the opponent player at that path and distance and gives it
 * the sync number.
 */
using System.Linq;

using System.IO;
using STAR.Player;
using STAR.Config;
using STAR.Entity;

namespace STAR.Net.Packet {
    public class RemoteSpawnHomeAt : IPacketData {
        uint _id;
        int _lv;
        uint _syncid;
        int _pathid;
        float _dist;
        ERunDirection _dir;
        EEntityTypeFlags _addFlags;

        /// <summary>
        /// Starts from zeros, ERunDirection.Forward and EEntityTypeFlags.None until Decode fills
        /// the fields.
        /// </summary>
        public RemoteSpawnHomeAt() : this(0, 0, 0, 0, 0, ERunDirection.Forward, EEntityTypeFlags.None) { ; }

        public RemoteSpawnHomeAt(uint id, int level, uint syncid, int pathid, float dist, ERunDirection dir, EEntityTypeFlags addFlags) {
            this._id = id;
            this._lv = level;
            this._syncid = syncid;
            this._pathid = pathid;
            this._dist = dist;
            this._dir = dir;
            this._addFlags = addFlags;
        }

        public byte[] Encode() {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(_id);
            wr.Write(_lv);
            wr.Write(_syncid);
            wr.Write(_pathid);
            wr.Write(_dist);
            wr.Write((int)_dir);
            wr.Write((int)_addFlags);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }

        public void Decode(byte[] data) {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            _id = rd.ReadUInt32();
            _lv = rd.ReadInt32();
            _syncid = rd.ReadUInt32();

            _pathid = rd.ReadInt32();
            _dist = rd.ReadSingle();
            _dir = (ERunDirection)rd.ReadInt32();
            _addFlags = (EEntityTypeFlags)rd.ReadInt32();

            rd.Close();
            ms.Close();
        }

        public void Process() {
            // Only the id, path, direction and distance reach SpawnHome; the level and flags
            // travel with the packet but are not used here.
            HomeEntity remote = PlayerManager.Instance.Opponent.SpawnHome(_id, PathManagerEx.Instance[_pathid], _dir, _dist);
            remote.NetSyncID = _syncid;
        }

        public PacketSignature Signature {
            get { return PacketSignature.RemoteSpawnHomeAt; }
        }
    }
}
