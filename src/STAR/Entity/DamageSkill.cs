/*
 * Skill subtype adding nothing; damage comes from the base Skill's ApplyActiveEffect.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class DamageSkill : Skill
    {
        public DamageSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }
    }
}
