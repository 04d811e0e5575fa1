/*
 * Moves an existing entity onto a path at a given distance. The entity is named by force and sync
 * ID, and the path by an index into PathManagerEx. The payload is written as int, uint, int and
 * float, which is 16 bytes, and read back in that order. Process logs and returns without changing
 * anything if the entity is missing or the index is out of range.
 */
using System;
using System.IO;
using UnityEngine;
using STAR.Entity;
using STAR.Config;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class ResetEntityLocation : IPacketData {
    private int force;
    private UInt32 entitySync;
    private int pathSync;
    private float distance;
    public ResetEntityLocation() { }
    public ResetEntityLocation(int force, UInt32 entitySync, int pathSync, float distance) {
      this.force = force;
      this.entitySync = entitySync;
      this.pathSync = pathSync;
      this.distance = distance;
    }
    public PacketSignature Signature { get { return PacketSignature.ResetEntityLocation; } }
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(force);
      writer_.Write(entitySync);
      writer_.Write(pathSync);
      writer_.Write(distance);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      force = reader_.ReadInt32();
      entitySync = reader_.ReadUInt32();
      pathSync = reader_.ReadInt32();
      distance = reader_.ReadSingle();
      reader_.Close();
      ms_.Close();
    }
    /// <summary>
    /// The entity lookup runs first, so when both the entity and the path index are bad, only the
    /// missing-entity error is logged.
    /// </summary>
    public void Process() {
      Entity.Entity e_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(force)].FindBySyncID(entitySync);
      if (e_ == null) {
        Debug.LogError(string.Format("ResetEntityLocation: entity{0} not found. ", entitySync));
        return;
      }
      // For example, with 3 paths, -1 and 3 are rejected and only 0, 1 and 2 are accepted.
      if (pathSync < 0 || pathSync >= Singleton<PathManagerEx>.Instance.Count) {
        Debug.LogError(string.Format("ResetEntityLocation: invalid pathSync{0}. ", pathSync));
        return;
      }
      // The path is assigned before SetAbsPathDist is called with the received distance.
      e_.Path = Singleton<PathManagerEx>.Instance[pathSync];
      e_.SetAbsPathDist(distance);
    }
  }
}
