/*
 * A network link that starts, stops, sends packet data and receives.
 */
using STAR.Net.Packet;

namespace STAR.Net
{
    public interface IConnection
    {
        bool NetworkReady { get; }
        bool Start();
        void Stop();
        void Send(IPacketData data);
        void Receive();
    }
}
