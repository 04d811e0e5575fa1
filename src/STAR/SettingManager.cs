/*
 * Keeps one cached SettingData, loading it on first use from an XML file in the persistent data
 * folder and writing it back on Save. Every member is static, and Load fills the cache only when
 * it is empty.
 */
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

namespace STAR
{
    public class SettingManager : Singleton<SettingManager>
    {
        // 存储位置
        private static string m_strFilePath = null;
        private static string SAVEFILE
        {
            get
            {
                if (m_strFilePath == null)
                {
                    m_strFilePath = Application.persistentDataPath + "/SettingData.xml";
                }
                return m_strFilePath;
            }
        }
        /// <summary>
        /// 存储的数据对象
        /// </summary>
        private static SettingData m_sdSettingData;
        /// <summary>
        /// 存储的数据对象
        /// </summary>
        public static SettingData SettingData { get { return Load(); } }
        /// <summary>
        /// 自动从本地局部变量或文件读取设置
        /// </summary>
        /// <returns></returns>
        public static SettingData Load()
        {
            return m_sdSettingData == null ? _Load() : m_sdSettingData;
        }

        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <returns>设置数据</returns>
        private static SettingData _Load()
        {
            // With no file, the cache points at the shared default object from
            // SettingData.Setting, so a later Save writes that object.
            if (!File.Exists(SAVEFILE))
            {
                // 读取默认设置
                m_sdSettingData = SettingData.Setting;
            }
            else
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SettingData));
                FileStream stream = File.OpenRead(SAVEFILE);                //读取文件
                m_sdSettingData = serializer.Deserialize(stream) as SettingData;
                stream.Close(); stream.Dispose();

                // If the deserialized root is not a SettingData, a fresh instance is used instead,
                // with both switches off and both volumes at zero.
                if (m_sdSettingData == null)
                    m_sdSettingData = new SettingData();
            }
            return m_sdSettingData;
        }

        /// <summary>
        /// 保存当前设置到文件
        /// </summary>
        public static void Save()
        {
            //创建XML序列化成对象
            XmlSerializer serializer = new XmlSerializer(typeof(SettingData));

            //创建文件，如果此文件存在则会覆盖
            StreamWriter stream = File.CreateText(SAVEFILE);

            // Reading SettingData goes through Load, so saving before any load first reads the
            // file or takes the defaults.
            serializer.Serialize(stream, SettingData);          //序列化
            stream.Close(); stream.Dispose();
        }
    }
}
