/*
 * Like the request packet, it has no payload and no processing: Encode returns null and Decode and
 * Process do nothing, so only the signature carries meaning.
 */
using UnityEngine;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  public class WaitForSkillResponse : IPacketData {
    public WaitForSkillResponse() { }

    public byte[] Encode() { return null; }

    public void Decode(byte[] data) { }

    public void Process() { }

    public PacketSignature Signature { get { return PacketSignature.WaitForSkillResponse; } }
  }
}
