namespace STAR.Player
{
    /// <summary>
    /// COUNT must remain last as the number of event types.
    /// </summary>
    public enum PlayerEventType
    {
        /// <summary>
        /// 玩家金钱发生变化
        /// </summary>
        MONEY_CHANGE = 0,
        /// <summary>
        /// 玩家负重能力发生变化
        /// </summary>
        FOOD_CHANGE,
        /// <summary>
        /// 玩家获得胜利
        /// </summary>
        WIN,
        /// <summary>
        /// 玩家被击败
        /// </summary>
        DEFEATED,

        COUNT
    }
}
