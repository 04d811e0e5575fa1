/*
 * Trigger kinds; Count, 5, equals the number of members before it.
 */
namespace STAR.AI
{
    public enum NormalTriggerType
    {
        GameLoad = 0,
        ClickButton,
        DisplayUI,
        Timer,
        Money,
        Count
    }
}
