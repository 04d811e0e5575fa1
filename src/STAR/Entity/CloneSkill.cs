/*
 * Skill that, on each hit, spawns a linked NPC or clones the target for the caster's owner instead
 * of dealing damage.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class CloneSkill : Skill
    {
        public CloneSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Replaces the base effect entirely, so no damage or buff is applied. A nonzero link picks
        /// a configured NPC; with link 0 the target itself is cloned, passing spellPower on.
        /// </summary>
        public override void ApplyActiveEffect(Entity val)
        {
            val.NewEffect(data.hitArtObjectEffect, 0);
            if (LevelData.link != 0) {
                who.Owner.SpawnNPC(LevelData.link, LevelData.linkLevel, true, true, target, who.Direction, true);
            } else {
                who.Owner.CloneNPC(target, LevelData.spellPower, target, who.Direction, true);
            }
        }
    }
}
