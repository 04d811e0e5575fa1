using System;

namespace STAR.AI
{
    /// <summary>
    /// ActiveTrigger evaluates the conditions; Enabled controls whether the trigger takes part at
    /// all.
    /// </summary>
    public interface ITrigger
    {
        /// <summary>
        /// Trigger名称
        /// </summary>
        String Name { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        Boolean Enabled { get; set; }
        /// <summary>
        /// 检测条件并启用事件响应
        /// </summary>
        void ActiveTrigger();
    }
}
