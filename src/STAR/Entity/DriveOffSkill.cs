/*
 * Skill whose hit also pushes the receiver away.
 */
using UnityEngine;
using STAR.Config;

namespace STAR.Entity
{
    class DriveOffSkill : Skill
    {
        public DriveOffSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Base damage and buff come first; the receiver then gets a DriveOffController built from
        /// the bullet distance, speed and height, starting from the caster's flat position.
        /// </summary>
        public override void ApplyActiveEffect(Entity val)
        {
            base.ApplyActiveEffect(val);
            val.EnterControlled(new STAR.Entity.DriveOffController(data.bu_distance, data.bu_speed,
                data.bu_height, who.FlatPosition, val));
        }
    }
}
