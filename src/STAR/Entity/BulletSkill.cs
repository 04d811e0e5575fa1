/*
 * Skill whose activation fires a bullet through PlayerManager, picking the bullet kind from the
 * cast type.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class BulletSkill : Skill
    {
        /// <summary>
        /// Firing direction for arsenal bullets; written by ArsenalSM.QueueSkill before each cast.
        /// </summary>
        public float angle;

        public BulletSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Returning false after firing keeps Skill.UpdateCast going into its Wait phase and
        /// further waves; cast types with no bullet return true, which ends the cast at once.
        /// </summary>
        override protected bool Active()
        {
            switch (data.castType)
            {
                case ESkillCastType.TargetLock:
                    Singleton<PlayerManager>.Instance.SendBullet(new TracingBullet(this, who, target));
                    return false;
                case ESkillCastType.TargetPosition:
                    Singleton<PlayerManager>.Instance.SendBullet(new FreeBullet(this, who, target));
                    return false;
                case ESkillCastType.SP_ArsenalBullet:
                    Singleton<PlayerManager>.Instance.SendBullet(new ArsenalBullet(this, who, angle));
                    return false;
            }

            return true;
        }
    }
}
