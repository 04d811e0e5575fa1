/*
 * Scheduler task holding a skill unusable for cdTime: constructing it clears the skill's cooldown
 * flag, and activation sets it back to true.
 */
using UnityEngine;
using STAR.Config;
using STAR.Time;

namespace STAR.Entity
{
    // 技能冷却计时器
    public class CooldownTimer : Task
    {
        private Skill skill;

        public CooldownTimer(Skill skill, float cdTime)
            : base("CDTimer", cdTime, 0.0f, 1)
        {
            skill.cooldown = false;
            this.skill = skill;
        }

        public override void OnTaskActived()
        {
            base.OnTaskActived();
            skill.cooldown = true;
        }
    }
}
