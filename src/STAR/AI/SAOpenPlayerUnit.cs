/*
 * Grants a unit when run: it marks the unit id as the award shown at battle end, then adds a new
 * entity with that id and level to the active slot of the player data.
 */
using STAR.Player;
using STAR.Entity;

namespace STAR.AI
{
    public class SAOpenPlayerUnit : ISimpleAction
    {
        private uint id;
        private int level;
        public SAOpenPlayerUnit(uint id, int level)
        {
            this.id = id;
            this.level = level;
        }

        #region ISimpleAction implementation
        public void DoAction()
        {
			PhoneUIFunctions.BattleEnd.SetAwardUnit(id);
            PlayerManager.Data.ActiveSlot.AddNewEntity(id, level);
        }
        #endregion
    }
}
