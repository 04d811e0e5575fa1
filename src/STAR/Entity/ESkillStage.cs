/*
 * Skill stages numbered 0 to 3; Stop is zero, the default.
 */
namespace STAR.Entity
{
    public enum ESkillStage
    {
        Stop = 0,
        Ready,
        Cast,
        Interrupt
    }
}
