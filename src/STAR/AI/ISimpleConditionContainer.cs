namespace STAR.AI
{
    /// <summary>
    /// 包含简单条件的容器
    /// </summary>
    public interface ISimpleConditionContainer
    {
        /// <summary>
        /// 增加条件
        /// </summary>
        void AddCondition(ISimpleCondition c);
    }
}
