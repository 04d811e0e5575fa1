namespace STAR.Entity
{
    /// <summary>
    /// 防御类型。0 - hero; 1 - light; 2 - medium; 3 - heavy。
    /// </summary>
    public enum EArmorType
    {
        /// <summary>
        /// Values 0 to 3 line up with the numbering in the summary.
        /// </summary>
        Hero = 0,
        Light,
        Medium,
        Heavy
    }
}
