/*
 * A packet that exposes its signature, encodes and decodes bytes, and processes itself.
 */
namespace STAR.Net.Packet
{
    public interface IPacketData
    {
        PacketSignature Signature { get; }
        byte[] Encode();
        void   Decode(byte[] data);
        void Process();
    }
}
