/*
 * Skill that recycles a unit for its owner: it refunds money and mana, then either spawns a linked
 * NPC or recycles the unit through the owner.
 */
using System;
using UnityEngine;
using STAR.Player;
using STAR.Config;

namespace STAR.Entity
{
    public class RecycleSkill : Skill
    {
        public RecycleSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Passes the base checks, then rejects a chosen target flagged SPC_CantRecycle; a null
        /// target passes.
        /// </summary>
        public override bool Check()
        {
            if (!base.Check())
            {
                return false;
            }
            if (target != null)
            {
                if ((target.EntityTypeFlags & EEntityTypeFlags.SPC_CantRecycle) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the base effect, so no damage or buff is applied. The refund is BuyPrice ×
        /// spellPower truncated to int, e.g. 75 × 0.5 gives 37. Mana is MPFull × floatParam1 for
        /// the owner's hero, and linkChance works as the probability of the spawn branch.
        /// </summary>
        override public void ApplyActiveEffect(Entity val)
        {
            // 建筑无法回收
            if ((val.EntityTypeFlags & EEntityTypeFlags.SPC_CantRecycle) != 0)
            {
                return;
            }

            if (LevelData.spellPower > 0.0f) {
                who.Owner.AddMoney((int)(val._data.levelData[val.Level].BuyPrice * LevelData.spellPower), 0);
            }
            if (LevelData.floatParam1 > 0.0f) {
                who.Owner.Hero.ApplyManaResume(val._data.levelData[val.Level].property.MPFull * LevelData.floatParam1);
            }
            if (LevelData.link > 0 && UnityEngine.Random.value < LevelData.linkChance)
            {
                who.Owner.SpawnNPCByRecycle(LevelData.link, LevelData.linkLevel, target, who.Direction, true, val, who);
            }
            else
            {
                who.Owner.SyncDoNPCRecycle(val, who);
            }
            val.NewEffect(data.hitArtObjectEffect, 0);
        }
    }
}
