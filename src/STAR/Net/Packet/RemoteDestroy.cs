/*
 * Asks the peer to destroy one synchronized entity. Encode writes the force as an int and the sync
 * ID as a uint, which is 8 bytes, and Decode reads them back in the same order. Process finds the
 * entity through the player for the translated force and hands it to its sync state machine.
 */
using System;
using System.IO;
using STAR.Entity;
using UnityEngine;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class RemoteDestroy : IPacketData {
    private int force;
    private UInt32 rcNSID;
    public RemoteDestroy() { }
    public RemoteDestroy(int force, uint rcNSID) { this.force = force; this.rcNSID = rcNSID; }
    public PacketSignature Signature { get { return PacketSignature.SyncDestroy; } }

    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(force);
      writer_.Write(rcNSID);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      force = reader_.ReadInt32();
      rcNSID = reader_.ReadUInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      PlayerBase p_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(force)];
      Entity.Entity u_ = p_.FindBySyncID(rcNSID);
      // An entity that is not found is skipped without an error log, unlike the spawn and reset
      // packets.
      if (u_ != null) {
        u_._SyncStateMachine._SyncRemoteDestroy();
      }
    }
  }
}
