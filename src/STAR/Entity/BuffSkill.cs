/*
 * Skill subtype that keeps all base Skill behaviour unchanged.
 */
using UnityEngine;

namespace STAR.Entity
{
    public class BuffSkill : Skill
    {
        public BuffSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }
    }
}
