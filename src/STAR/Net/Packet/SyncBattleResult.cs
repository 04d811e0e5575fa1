/*
 * Applies a battle outcome sent by the peer. Encode writes state three times as ints, 12 bytes in
 * all, and Decode reads three ints and keeps the last one.
 */
using System.IO;
using UnityEngine;
using STAR.Player;
namespace STAR.Net.Packet {
  public class SyncBattleResult : IPacketData {
    private int state;
    public SyncBattleResult() { }
    public SyncBattleResult(int state) { this.state = state; }

    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(state);
      writer_.Write(state);
      writer_.Write(state);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      state = reader_.ReadInt32();
      state = reader_.ReadInt32();
      state = reader_.ReadInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // When state is 1, the main player gets DEFEATED and the opponent gets WIN. Any other value,
      // including 0, gives the reverse. Each player is passed as the argument of its own event.
      if (state == 1) {
        Debug.Log("远程指定战斗结果: 输");
        PlayerBase player_me_ = Singleton<PlayerManager>.Instance.Main;
        PlayerBase player_other_ = Singleton<PlayerManager>.Instance.Opponent;
        player_me_.RaiseEvent(PlayerEventType.DEFEATED, player_me_);
        player_other_.RaiseEvent(PlayerEventType.WIN, player_other_);
        return;
      }
      Debug.Log("远程指定战斗结果: 赢");
      PlayerBase player_me = Singleton<PlayerManager>.Instance.Main;
      PlayerBase player_other = Singleton<PlayerManager>.Instance.Opponent;
      player_me.RaiseEvent(PlayerEventType.WIN, player_me);
      player_other.RaiseEvent(PlayerEventType.DEFEATED, player_other);
      return;
    }

    public PacketSignature Signature { get { return PacketSignature.SyncBattleResult; } }
  }
}
