/*
 * Defines the Exit packet, which has no body: Encode returns null, Decode ignores its input and
 * Process only writes a log line.
 */
namespace STAR.Net.Packet {
    /// <summary>
    /// 一个空的包，只有signature.用来表示对方要断开这个链接了。
    /// </summary>
    public class Exit :
        IPacketData {

        public Exit() { }

        public byte[] Encode() { return null; }

        public void Decode(byte[] data) { ; }

        public void Process() {
            UnityEngine.Debug.Log(string.Format("Network:Exit"));
        }

        public PacketSignature Signature {
            get { return PacketSignature.Exit; }
        }
    }

}
