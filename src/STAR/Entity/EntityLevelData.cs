/*
 * Per-level entity data: sight, prices, skill slots and levels, a sub-entity, a buff id and
 * dynamic properties. The arrays are references, so copies of the struct share them.
 */
using STAR.Res;
using STAR.Player;
using STAR.Util;
using UnityEngine;

namespace STAR.Entity
{
    public struct EntityLevelData
    {
        public float            sightField;
        public int              upgradePrice;
        public int              BuyPrice;
        public uint[]           SkillSlot;
        public int[]            SkillLevels;
        public uint             SubEntityID;
        public int              SubEntityLevel;
        public uint             preBuffID;
        public DynamicPropDef   property;
    }
}
