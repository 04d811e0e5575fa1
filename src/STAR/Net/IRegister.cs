/*
 * Registers, per packet signature, a function that decodes bytes into packet data.
 */
using System;

namespace STAR.Net
{
    public interface IRegister
    {
		void Register(PacketSignature sign, Func<Byte[], Net.Packet.IPacketData> decode);
    }
}
