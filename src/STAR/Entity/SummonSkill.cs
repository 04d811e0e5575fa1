/*
 * Skill that spawns a linked NPC on the skill's path at each active wave.
 */
using UnityEngine;
using STAR.Config;

namespace STAR.Entity
{
    public class SummonSkill : Skill
    {
        public SummonSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Nothing spawns when link is 0 or no path was chosen; returning false keeps the waves
        /// going.
        /// </summary>
        override protected bool Active()
        {
            if (LevelData.link > 0 && path != null)
            {
                NPCEntity npc = who.Owner.SpawnNPC(LevelData.link, LevelData.linkLevel, true, true, path, who.Direction, distance, true, EEntityTypeFlags.SP_Summoned);
                npc.NewEffect(data.hitArtObjectEffect, 0);
            }
            return false;
        }
    }
}
