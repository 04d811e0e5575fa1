/*
 * Condition that holds when at least one child condition added through AddCondition holds,
 * checking the children in the order they were added.
 */
using System.Collections.Generic;

namespace STAR.AI
{
    public class SCOr : ISimpleCondition, ISimpleConditionContainer
    {
        private List<ISimpleCondition> _conditions;
        public SCOr(int capacity)
        {
            _conditions = new List<ISimpleCondition>(capacity);
        }
        #region ISimpleCondition implementation

        /// <summary>
        /// Returns true at the first passing child without checking the rest; with no children the
        /// result is false.
        /// </summary>
        public bool Check()
        {
            for (int i = 0; i < _conditions.Count; i++)
            {
                if (_conditions[i].Check())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        public void AddCondition(ISimpleCondition c)
        {
            _conditions.Add(c);
        }
    }
}
