namespace STAR.Net.Packet {
  public class WaitForSkillRequest {
    public WaitForSkillRequest() { }

    public PacketSignature Signature {
      get {return PacketSignature.WaitForSkillRequest;}
    }
  }
}
