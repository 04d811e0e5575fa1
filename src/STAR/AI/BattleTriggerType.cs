/*
 * Battle trigger kinds; Count, 5, equals the number of members before it.
 */
namespace STAR.AI
{
    public enum BattleTriggerType
    {
        GameLoad = 0,
        Timer,
        UnitBeKilled,
        HeroDie,
        Money,
        Count
    }
}
