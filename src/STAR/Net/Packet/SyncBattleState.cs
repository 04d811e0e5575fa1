/*
 * Carries one EState value, NONE by default, as a single 4-byte int. Decode casts whatever int
 * arrives back to EState, so a value outside NONE to ABORT is kept as an unnamed enum value
 * instead of failing.
 */
using System.IO;
using UnityEngine;
using STAR.Config;
namespace STAR.Net.Packet {
  public class SyncBattleState : IPacketData {
    public enum EState { NONE, PAUSE, RESUME, ABORT }
    EState _state = EState.NONE;

    public SyncBattleState() { }
    public SyncBattleState(EState state) { _state = state; }
    public PacketSignature Signature { get { return PacketSignature.SyncBattleState; } }

    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write((int)_state);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      _state = (EState)reader_.ReadInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      Debug.LogWarning("SyncBattleState is NOT IMPLEMENTED");
    }
  }
}
