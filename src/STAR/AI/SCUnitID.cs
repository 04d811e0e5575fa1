/*
 * Checks that the trigger manager's active unit has a given data ID; when there is no active unit
 * the condition fails.
 */
using STAR.Entity;

namespace STAR.AI
{
    public class SCUnitID : ISimpleCondition
    {
        private uint id;
        public SCUnitID(uint id)
        {
            this.id = id;
        }
        #region ISimpleCondition implementation
        public bool Check()
        {
            Entity.Entity entity = TriggerManager.Instance.ActivedUnit;
            if (entity == null)
            {
                return false;
            }
            return entity._data.ID == id;
        }
        #endregion
    }
}
