/*
 * Byte-sized connection event codes; the values jump to 9 and 99.
 */
namespace STAR.Net
{
    public enum CommunicationEventType : byte
    {
        None = 0,
        Accepted = 1,
        Connected = 2,
        Sended = 3,
        Recved = 4,
        Disconnected = 9,
        Error = 99,
    }
}
