/*
 * Three skill activation kinds; Persist is zero, the default.
 */
namespace STAR.Entity
{
    public enum ESkillActiveType
    {
        Persist = 0,
        OnDamaged,
        Interval
    }
}
