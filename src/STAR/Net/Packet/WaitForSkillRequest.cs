/*
 * Encode returns null, Decode ignores its input and Process does nothing, so only the
 * WaitForSkillRequest signature carries meaning.
 */
namespace STAR.Net.Packet {
  public class WaitForSkillRequest : IPacketData {
    public WaitForSkillRequest() { }

    public byte[] Encode() { return null; }

    public void Decode(byte[] data) { }

    public void Process() { }

    public PacketSignature Signature {
      get {return PacketSignature.WaitForSkillRequest;}
    }
  }
}
