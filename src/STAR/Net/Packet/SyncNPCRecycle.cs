/*
 * Tells this side that one entity was recycled. The rc and sd entities are each named by force and
 * sync ID and packed as int, uint, int and uint, which is 16 bytes, in the same order by Encode
 * and Decode.
 */
using System;
using System.IO;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class SyncNPCRecycle : IPacketData {
    private int sdForce;
    private UInt32 sdSync;
    private int rcForce;
    private UInt32 rcSync;
    public SyncNPCRecycle() { }
    public SyncNPCRecycle(int sdForce, UInt32 sdSync, int rcForce, UInt32 rcSync) {
      this.sdForce = sdForce;
      this.sdSync = sdSync;
      this.rcForce = rcForce;
      this.rcSync = rcSync;
    }
    public PacketSignature Signature { get { return PacketSignature.SyncNPCRecycle; } }

    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(sdForce);
      writer_.Write(sdSync);
      writer_.Write(rcForce);
      writer_.Write(rcSync);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      sdForce = reader_.ReadInt32();
      sdSync = reader_.ReadUInt32();
      rcForce = reader_.ReadInt32();
      rcSync = reader_.ReadUInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process()
    {
      // Both lookups run before any check, each through the player for its own translated force.
      Entity.Entity rc_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(rcForce)].FindBySyncID(rcSync);
      Entity.Entity sd_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(sdForce)].FindBySyncID(sdSync);
      // Only the rc entity has to exist. If it does, it is marked with the sd lookup result as the
      // argument; if it does not, only rc's force and sync ID are logged.
      if (rc_ != null)
      {
        rc_._iSync_MarkForAlreadyRecycled(sd_);
      }
      else
      {
        UnityEngine.Debug.LogError(string.Format("SyncNPCRecycle Error: rc={0}:{1}",rcForce,rcSync)) ;
      }
    }
  }
}
