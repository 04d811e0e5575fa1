/*
 * Plain data for a scene and its battles. Battle stores text fields and turns the optional ones
 * into empty strings when null. Scene indexes its battle array with a fallback to the first
 * battle.
 */
using System.Xml.Serialization;

namespace STAR.Res
{
    /// <summary>
    /// 一个战斗[/序列战斗\]的资料
    /// </summary>
    public struct Battle
    {
        public string name;             // 战斗的名称(本地化)
        public string config;           // 配置文件名
		public string taskName;
        public string suggestion;		// 首次出现战斗的提示语
        public string award;			// 击败战斗后获得奖励的文字描述
        public string picture;          // 预览图
        
        public Battle(string name, string config, string task, string suggestion, string award, string picture)
        {
            this.name = name;
            this.config = config;
			// Only name and config may stay null; the other four fields become string.Empty when
			// given null.
			this.taskName = task == null ? string.Empty : task;
            this.suggestion = suggestion == null ? string.Empty : suggestion;
            this.award = award == null ? string.Empty : award;
            this.picture = picture == null ? string.Empty : picture;
        }
    }
    /// <summary>
    /// 一个场景资料, 下面包括场景中的小战斗
    /// </summary>
    public class Scene
    {
        public string name;             // 场景的名称(本地化)
        public Battle[] battles;        // 场景中的各 小战斗
        public Scene() {}
        /// <summary>
        /// Out-of-range indices fall back to the first battle, so index 5 or -1 on a 3-battle scene
        /// returns battles[0]; an empty array has no fallback.
        /// </summary>
        public Battle this[int index]
        { get { return index >= battles.Length || index < 0 ? battles[0]: battles[index]; } }
    }
}
