/*
 * Save record pairing an entity id with its level, both written as XML attributes.
 */
using STAR.Config;
using System.Xml.Serialization;

namespace STAR.Player
{
	[XmlRoot]
	public struct EntityConfig
	{
		[XmlAttribute]	public uint id;
		[XmlAttribute]	public int	level;

        public EntityConfig(uint id, int level)
        {
            this.id = id;
            this.level = level;
        }
	}
}
