namespace STAR.Entity
{
    /// <summary>
    /// entity抛出来的事件
    /// </summary>
    public enum EntityEventType
    {
        /// <summary>
        /// 实体正在死亡消失
        /// </summary>
        DESTROY,
        /// <summary>
        /// 实体正从天坠下
        /// </summary>
        FALLEN,
        /// <summary>
        /// 实体开始释放技能。
        /// </summary>
        START_SKILL_CAST,
		/// <summary>
		/// 受到治疗
		/// </summary>
		HEAL_RECEIVED,
		/// <summary>
		/// 受到伤害
		/// </summary>
		DAMAGE_RECEIVED,
		/// <summary>
		/// 进入无敌状态
		/// </summary>
		ENTER_INVINCIBLE,
		/// <summary>
		/// 退出无敌状态
		/// </summary>
		LEAVE_INVINCIBLE,
		/// <summary>
		/// 进入僵直状态
		/// </summary>
		ENTER_STUN,
		/// <summary>
		/// 退出僵直状态
		/// </summary>
		LEAVE_STUN,
		/// <summary>
		/// The entries from here have no summaries; COUNT must stay last.
		/// </summary>
		HERO_MANA_CHANGE,
        DRIVE_OFF,
        FIND_ENEMY_ON_SLEEP,
        FIND_ENEMY_ON_WALKING,
        COUNT
    }
}
