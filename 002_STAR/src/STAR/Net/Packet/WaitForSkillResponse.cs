using UnityEngine;
using STAR.Scene;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class WaitForSkillResponse {
    public WaitForSkillResponse() { }

    public PacketSignature Signature { get { return PacketSignature.WaitForSkillResponse; } }
  }
}
