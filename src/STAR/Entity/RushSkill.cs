/*
 * Skill that runs the caster toward its target during the delay phase and strikes on arrival, with
 * no Wait phase or repeated waves.
 */
using System;
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class RushSkill : Skill
    {
        public RushSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Always reports success, whatever the base returns.
        /// </summary>
        public override bool EnterCast()
        {
            base.EnterCast();
            return true;
        }

        /// <summary>
        /// In Delay the caster walks at bu_speed each tick until the delay runs out or it is on the
        /// target's path within 3 units; then it strikes and idles for activeIdle. target must be
        /// set here.
        /// </summary>
        public override bool UpdateCast(float deltaTime)
        {
            activeInterval -= deltaTime;

            switch (castPhase)
            {
                case ECastSubPhase.Delay:
                    if (activeInterval <= 0 || 
                        (who.Path == target.Path && Mathf.Abs(who.AbsPathDist - target.AbsPathDist) < 3.0f))
                    {
                        if (Active())
                        {
                            return true;
                        }
                        castPhase = ECastSubPhase.Idle;
                        activeInterval = LevelData.activeIdle;
                    }
                    else
                    {
                        who.DoWalk(deltaTime, data.bu_speed);
                    }
                    return false;

                case ECastSubPhase.Idle:
                    if (activeInterval <= 0.0f)
                    {
                        return true;
                    }
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Every branch returns true, so UpdateCast ends right after the hit and the Idle phase is
        /// not reached.
        /// </summary>
        override protected bool Active()
        {
            switch (data.rangeType)
            {
                case ESkillRangeType.Single:
                    if (data.damageType == EDamageType.Attack)
                    {
                        who.Owner.SyncAttackDamage(target, who);
                    }
                    else
                    {
                        who.Owner.SyncSpellDamage(target, who, data.levelData[level].spellPower);
                    }
                    return true;
            }
            return true;
        }
    }
}
