/*
 * Damage kinds numbered 0 to 7 in the order listed.
 */
namespace STAR.Entity
{
    /// <summary>
    /// 伤害类型
    /// </summary>
    public enum EDamageType
    {
        Attack = 0,
        Spell,
        Buff,
        Feedback,
        None,
		Unknown,
		GoldenTouch,
		Mana
    }
}
