/*
 * Spawns a mine on this side to mirror one the peer created. The payload is the id, force, sync
 * ID, path index, absolute distance and run direction. These are written as uint, int, uint, int,
 * float and int, which is 24 bytes, and read back in that order. Process checks the path index,
 * spawns the mine through the player for the translated force, then stamps the mine with the
 * peer's sync ID so later packets can find it by that ID.
 */
using System;
using System.IO;
using UnityEngine;
using STAR.Config;
using STAR.Entity;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class RemoteSpawnMine : IPacketData {
    private UInt32 id;
    private int force;
    private UInt32 syncid;
    private int pathid;
    private float absDist;
    private ERunDirection dir;
    public RemoteSpawnMine() { }
    public RemoteSpawnMine(UInt32 id, int force, UInt32 syncid, int pathid, float absDist, ERunDirection dir) {
      this.id = id;
      this.force = force;
      this.syncid = syncid;
      this.pathid = pathid;
      this.absDist = absDist;
      this.dir = dir;
    }
    public PacketSignature Signature { get { return PacketSignature.RemoteSpawnMine; } }
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(id);
      writer_.Write(force);
      writer_.Write(syncid);
      writer_.Write(pathid);
      writer_.Write(absDist);
      // The enum is sent as its int value and Decode casts it back, so both ends need the same
      // ERunDirection numbering.
      writer_.Write((int)dir);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      id = reader_.ReadUInt32();
      force = reader_.ReadInt32();
      syncid = reader_.ReadUInt32();
      pathid = reader_.ReadInt32();
      absDist = reader_.ReadSingle();
      dir = (ERunDirection)reader_.ReadInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // Valid indexes are 0 to Count-1. For example, with 4 paths, -1 and 4 are logged and the
      // packet is dropped before any spawn.
      if (pathid < 0 || pathid >= Singleton<PathManagerEx>.Instance.Count) {
        Debug.LogError(string.Format("RemoteSpawnMine: invalid pathid{0}. ", pathid));
        return;
      }
      PathEx pathEx_ = Singleton<PathManagerEx>.Instance[pathid];
      MineEntity mine_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(force)].SpawnMine(id, pathEx_, dir, absDist);
      mine_.NetSyncID = syncid;
    }
  }
}
