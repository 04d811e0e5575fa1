namespace STAR.Entity
{
    /// <summary>
    /// 扣血之后死亡的不同方式
    /// </summary>
    public enum EDeathType
    {
		/// <summary>
		/// The default value, 0, leaves a corpse.
		/// </summary>
		Corpse = 0,//死亡并留下尸体，可执行，复活，重生等技能
		None//直接消失
    }
}
