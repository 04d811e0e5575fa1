/*
 * Byte-sized link role; MASTER is zero, the default.
 */
namespace STAR.Net
{
    public enum ModeType : byte
    {
        MASTER = 0,
        CLIENT
    }
}
