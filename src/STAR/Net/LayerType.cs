/*
 * Byte-sized transport choice; WIFI is zero, the default.
 */
namespace STAR.Net
{
    public enum LayerType : byte
    {
        WIFI = 0,
        BLUETOOTH
    }
}
