/*
 * Describes an entity type: its resources, spawn and loot settings, combat types, path selection
 * mode and per-level data, which EntityBase reads at the entity's level.
 */
using System;
using STAR.Config;

namespace STAR.Entity
{
    public class EntityData
    {
        public uint ID;

        public String Name;

        // Model Res

        public uint ResModelID;

        public float ResModelLine;

        public uint ResPortraitID;

        public int ResFigureSize;

        public uint ResSpawnEffect;

        public uint ResFallenEffect;
        public uint ResSpecialEffect1;

        public float SpawnInterval;

        public EDeathType DeathType;
        // Loot

        public uint DropItemSlotID;
        
        public int RequiredFood = 0;
        
        public int LimitedInstance = 0;

        public bool TAXI;

        public bool Passenger = false;
		
		public EAttackDamageType AtkType;
		
		public EArmorType ArmorType;
		
		/// <summary>
		/// Used only for non-player entities by EntityBase.SetPathSelector.
		/// </summary>
		public EPathSelect PathSelType;
        
        // Level Array

        public EntityLevelData[] levelData;
    }
}
