/*
 * Four states; NONE is zero, the default value.
 */
namespace STAR.Net
{
    public enum StateType
    {
        NONE = 0,
        WAIT,
        READY,
		ERROR
    }
}
