/*
 * A single operation, run through DoAction, with no arguments or result.
 */
namespace STAR.AI
{
    public interface ISimpleAction
    {
        void DoAction();
    }
}
