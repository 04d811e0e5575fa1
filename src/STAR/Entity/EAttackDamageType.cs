namespace STAR.Entity
{
    /// <summary>
    /// 攻击类型。 0 - hero; 1 - normal; 2 - pierce; 3 - advanced。
    /// </summary>
    public enum EAttackDamageType
    {
        /// <summary>
        /// General is the entry the summary calls normal, value 1.
        /// </summary>
        Hero = 0,
        General,
        Pierce,
        Advanced
    }
}
