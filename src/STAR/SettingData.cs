/*
 * An XML-serializable settings record with on/off switches and volume values for music and sound
 * effects. Each is written as an attribute of a Setting root element, and the type also provides a
 * shared default instance.
 */
using System.Xml.Serialization;

namespace STAR
{
    /// <summary>
    /// 设置数据，音效与音乐的开关开/关及它俩之间的音量大小
    /// </summary>
    [XmlRoot("Setting")]
    public class SettingData
    {
        /// <summary>
        /// 音乐开关
        /// </summary>
        [XmlAttribute("EnableMusic")]
        public bool EnableMusic;
        /// <summary>
        /// 音乐音量大小
        /// </summary>
        [XmlAttribute("MusicValue")]
        public int MusicValue;
        /// <summary>
        /// 音效开关
        /// </summary>
        [XmlAttribute("EnableSoundEffect")]
        public bool EnableSoundEffect;
        /// <summary>
        /// 音效音量大小
        /// </summary>
        [XmlAttribute("SoundEffectValue")]
        public int SoundEffectValue;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SettingData()
        {
            
        }

        /// <summary>
        /// Cached default returned by Setting. It is built on first access with both switches on
        /// and both volumes at 7. The same object then goes to every caller, so a change made
        /// through it is seen by later callers.
        /// </summary>
        private static SettingData m_sdSettingData = null;
        /// <summary>
        /// 默认音量音效设置，不可读写
        /// </summary>
        public static SettingData Setting
        {
            get
            {
                if (m_sdSettingData != null)
                {
                    return m_sdSettingData;
                }
                m_sdSettingData = new SettingData();
                m_sdSettingData.EnableMusic = true;
                m_sdSettingData.MusicValue = 7;
                m_sdSettingData.EnableSoundEffect = true;
                m_sdSettingData.SoundEffectValue = 7;
                return m_sdSettingData;
            }
        }
    }
}
