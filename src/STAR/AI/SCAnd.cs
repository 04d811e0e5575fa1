/*
 * Condition that holds only when every child condition added through AddCondition holds, checking
 * the children in the order they were added.
 */
using System.Collections.Generic;

namespace STAR.AI
{
    public class SCAnd : ISimpleCondition, ISimpleConditionContainer
    {
        private List<ISimpleCondition> _conditions;
        public SCAnd(int capacity)
        {
            _conditions = new List<ISimpleCondition>(capacity);
        }
        #region ISimpleCondition implementation
        /// <summary>
        /// Stops at the first failing child, so later children are not checked; with no children
        /// the loop never runs and the result is true.
        /// </summary>
        public bool Check()
        {
            for (int i = 0; i < _conditions.Count; i++)
            {
                if (!_conditions[i].Check())
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        public void AddCondition(ISimpleCondition c)
        {
            _conditions.Add(c);
        }
    }
}
