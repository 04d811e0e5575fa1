/*
 * Skill that parks the caster inside a resource target, moves resource from the target to the
 * caster on each active wave, and releases the caster when the cast ends.
 */
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class MiningSkill : Skill
    {
        public MiningSkill(CommonSkillData data, int level)
            : base(data, level)
        {
        }

        /// <summary>
        /// Unlike the base Check, no MP is required, and the target must have free space and
        /// resource above zero; success starts the cooldown and loads the ready time.
        /// </summary>
        public override bool Check()
        {
            if (!cooldown)
            {
                return false;
            }

            target = who.FindTargetInRange(this);
            if (target == null)
            {
                return false;
            }

            if (!target.HasFreeSpace() || target._property.Resource <= 0)
            {
                return false;
            }

            path = target.Path;
            distance = target.AbsPathDist;

            _StartCD();
            accTime = LevelData.readyTime;
            return true;
        }

        /// <summary>
        /// The caster must enter mining mode and the base cast must start before it rides the
        /// target; it fades out over a fifth of delay plus end wait, e.g. (1.0 + 1.5) / 5 gives 0.5
        /// s.
        /// </summary>
        public override bool EnterCast()
        {
            if (who.EnterMining() && base.EnterCast())
            {
                target.AddPassenger(who);
                who.FadeOut((LevelData.activeDelay + LevelData.activeEndWait) / 5.0f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Undoes EnterCast in reverse: leave the target, bring back the resource, leave mining,
        /// fade back in. Returns false, unlike the base.
        /// </summary>
        public override bool LeaveCast()
        {
            base.LeaveCast();
            target.RemovePassenger(who);
            who.TakeBackResource();
            who.LeaveMining();
            who.FadeIn((LevelData.activeDelay + LevelData.activeEndWait) / 5.0f);
            return false;
        }

        /// <summary>
        /// The amount taken is spellPower capped by what the target holds, e.g. 30 held and power
        /// 50 moves 30. Returning false lets further waves run.
        /// </summary>
        protected override bool Active()
        {
            int contain = target._property.Resource;
            int needed = (int)data.levelData[level].spellPower;
            if (contain < needed)
            {
                needed = contain;
            }
            if (contain < 0)
            {
                Debug.LogWarning(string.Format("资源{0}:{1}已枯竭", target.ID, target._data.Name));
            }
            who._property.Resource += needed;
            target._property.Resource -= needed;

            ApplyActiveEffect(target);
            return false;
        }
    }
}
