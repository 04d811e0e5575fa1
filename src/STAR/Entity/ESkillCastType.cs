/*
 * Skill cast kinds numbered 0 to 8; Unknown sits before SP_ArsenalBullet, not last.
 */
namespace STAR.Entity
{
    public enum ESkillCastType
    {
        TargetPosition = 0,
        TargetLock,
        Self,
        PlayerClick,
        PlayerSelect,
        PlayerSelectTarget,
		PlayerEject,
        Unknown,
        SP_ArsenalBullet
    }
}
