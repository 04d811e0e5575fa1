/*
 * Checks whether the money of the trigger manager's active player lies strictly between two
 * bounds.
 */
using STAR.Player;

namespace STAR.AI
{
    public class SCMoneyRange : ISimpleCondition
    {
        private int low;
        private int high;
        public SCMoneyRange(int low, int high)
        {
            this.low = low;
            this.high = high;
        }
        #region ISimpleCondition implementation
        public bool Check()
        {
            PlayerBase camp = TriggerManager.Instance.ActivedPlayer;
            int money = camp.Money;
            // Both bounds are exclusive: with low 100 and high 200, money of 100 or 200 fails and
            // 101 passes.
            return money > low && money < high;
        }
        #endregion
    }
}
