/*
 * Replays damage dealt on the peer. It names the receiving and sending entities by force and sync
 * ID and adds the damage type and two float amounts. These are written as int, uint, int, uint,
 * int, float and float, which is 28 bytes, and read back in that order. Process applies the
 * amounts only when both entities are found.
 */
using System;
using System.IO;
using STAR.Entity;
using STAR.Player;
using UnityEngine;
using STAR.Util;
namespace STAR.Net.Packet {
  public class SyncHP : IPacketData {
    private int rcForce;
    private UInt32 rcNSID;
    private int sdForce;
    private UInt32 sdNSID;
    private EDamageType eDamageType;
    private float dmg;
    private float fixdmg;
    public SyncHP() { }
    public SyncHP(int rcForce, uint rcNSID, int sdForce, uint sdNSID, EDamageType eDamageType, float dmg, float fixdmg) {
      this.rcForce = rcForce;
      this.rcNSID = rcNSID;
      this.sdForce = sdForce;
      this.sdNSID = sdNSID;
      this.eDamageType = eDamageType;
      this.dmg = dmg;
      this.fixdmg = fixdmg;
    }
    public PacketSignature Signature { get { return PacketSignature.SyncHP; } }

    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(rcForce);
      writer_.Write(rcNSID);
      writer_.Write(sdForce);
      writer_.Write(sdNSID);
      // The damage type is sent as its int value and Decode casts it back, so both ends need the
      // same EDamageType numbering.
      writer_.Write((int)eDamageType);
      writer_.Write(dmg);
      writer_.Write(fixdmg);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      rcForce = reader_.ReadInt32();
      rcNSID = reader_.ReadUInt32();
      sdForce = reader_.ReadInt32();
      sdNSID = reader_.ReadUInt32();
      eDamageType = (EDamageType)reader_.ReadInt32();
      dmg = reader_.ReadSingle();
      fixdmg = reader_.ReadSingle();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // Each side resolves through the player for its own translated force; the error logs report
      // that player's _ForceID, not the raw force that was sent.
      PlayerBase pSD_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(sdForce)];
      PlayerBase pRC_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(rcForce)];
      Entity.Entity uRC_ = pRC_.FindBySyncID(rcNSID);
      Entity.Entity uSD_ = pSD_.FindBySyncID(sdNSID);
      // The receiver is checked first, so when both entities are missing, only the receiver error
      // is logged.
      if (uRC_ == null) {
        Debug.LogError(string.Format("NetPacket-SyncHP: @recv(Owner:{0},Net:{1}) is null", pRC_._ForceID, rcNSID));
        return;
      }
      if (uSD_ == null) {
        Debug.LogError(string.Format("NetPacket-SyncHP: @send(Owner:{0},Net:{1}) is null", pSD_._ForceID, sdNSID));
        return;
      }
      // The receiver's local HP is changed with the sender passed as the source, along with the
      // type and both amounts as they were sent.
      uRC_._iSyncApplyLocalHP(uSD_, eDamageType, dmg, fixdmg);
    }
  }
}
