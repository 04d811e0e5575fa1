/*
 * Skill effect kinds numbered 0 to 13. Removing any member, DEL_ entries included, renumbers every
 * later one.
 */
namespace STAR.Entity
{
    public enum ESkillEffectType
    {
        Damage = 0,
        Rush,
        SendBullet,
        DEL_Feedback,
        DEL_Invincible,
        DEL_PropertyModify,
        Summon,
        Clone,
        Recycle,
        DEL_Sacrifice,
        Mining,
        BUFF,
        DriveOff,
		Pulled
    }
}
