/*
 * Turns a named trigger on or off: DoAction looks the trigger up by name in the trigger manager
 * and sets its Enabled flag to the stored state. When no trigger has that name, it logs an error
 * with the name and changes nothing.
 */
using UnityEngine;

namespace STAR.AI
{
    public class SATriggerSwitch : ISimpleAction
    {
        private string _name;
        private bool _state;

        public SATriggerSwitch(string name, bool state)
        {
            _name = name;
            _state = state;
        }

        #region ISimpleAction implementation
        public void DoAction()
        {
            ITrigger trigger = TriggerManager.Instance.Find(_name);
            if (trigger != null)
            {
                trigger.Enabled = _state;
            }
            else
            {
                Debug.LogError("SATriggerSwitch.不存在的触发器:" + _name);
            }
        }
        #endregion
    }
}
