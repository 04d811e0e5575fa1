/*
 * Entity state events; None is zero, the default value.
 */
namespace STAR.Entity
{
    public enum EStateEvent
    {
        None = 0,
        Die,
        MiningBack,
        DirectlyDestroy,
        StopMode,
        EnterStopMode,
		LeaveStopMode
    }
}
