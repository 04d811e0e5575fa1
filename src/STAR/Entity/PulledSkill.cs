/*
 * Skill whose hit pulls the receiver along the skill's path.
 */
using UnityEngine;
using STAR.Config;

namespace STAR.Entity
{
    class PulledSkill : Skill
    {
        public PulledSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Applies base damage and buff, then hands the receiver a PulledController with the path,
        /// the x of the path point at the stored distance, bu_speed and floatParam1.
        /// </summary>
        public override void ApplyActiveEffect(Entity val)
        {
            base.ApplyActiveEffect(val);
            val.EnterControlled(new STAR.Entity.PulledController(path, path.GetPosByDist(distance).x, 
                data.bu_speed, LevelData.floatParam1));
        }
    }
}
