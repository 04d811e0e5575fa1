/*
 * Drives one queued bullet skill for an arsenal entity through ready and cast stages, one step per
 * Update call. QueueSkill starts a run only while the phase is Exit: it selects skill 0, hands it
 * the firing angle and sets the phase to Enter. Update then moves Enter to Update and walks the
 * skill through ready and casting. When LeaveCast reports true the phase returns to Exit, ready
 * for the next queue.
 */
using System;
using UnityEngine;

namespace STAR.Entity
{
    public class ArsenalSM : StateMachine
    {
        /// <summary>
        /// Starts fully opaque and in Exit, so Update does nothing until QueueSkill moves the phase
        /// to Enter.
        /// </summary>
        public ArsenalSM(ArsenalEntity entity)
            : base(entity)
        {
            entity.SetAlpha(1.0f);
            statePhase = StatePhase.Exit;
        }

        public override void Update(float deltaTime)
        {
            if (_casting < 0)
            {//技能索引错误, 回避一个状态机工作错误
                return;
            }
            Skill skill = _skills[_casting];
            switch (statePhase)
            {
                // With a ready time the skill counts down first; without one, EnterCast runs here,
                // and if it refuses the machine jumps straight to State.Ready.
                case StatePhase.Enter:
                    statePhase = StatePhase.Update;
                    if (skill.ReadyTime > 0.0f)
                    {
                        skill.EnterReady();
                        entity.RaiseEvent(EntityEventType.START_SKILL_CAST, entity, null);
                        stateAttack = StateAttack.SkillReady;
                    }
                    else if (skill.EnterCast())
                    {//如果有CastTime, 要先EnterCast()
                        stateAttack = StateAttack.SkillCasting;
                        entity.RaiseEvent(EntityEventType.START_SKILL_CAST, entity, null);
                    }
                    else
                    {
                        JumpStateImmediately(State.Ready);
                    }
                    break;
                case StatePhase.Update:
                    switch (stateAttack)
                    {
                        case StateAttack.SkillReady:
                            // UpdateReady calls EnterCast itself when the countdown ends, so
                            // casting begins without another EnterCast here.
                            if (skill.UpdateReady(deltaTime))
                            {
                                stateAttack = StateAttack.SkillCasting;
                                break;
                            }
                            break;

                        case StateAttack.SkillCasting:
                            if (skill.UpdateCast(deltaTime))
                            {
                                // The phase returns to Exit only when LeaveCast returns true;
                                // otherwise the machine stays in SkillCasting.
                                if (skill.LeaveCast())
                                {
                                    statePhase = StatePhase.Exit;
                                }
                            }
                            break;
                    }
                    break;

                case StatePhase.Exit:
                    break;
            }
        }

        /// <summary>
        /// Returns false while a cast is running or no skill is configured. The first skill must be
        /// a BulletSkill, since the angle is written through that type.
        /// </summary>
        public bool QueueSkill(float angle)
        {
            if (statePhase == StatePhase.Exit)
            {
                if (_skills == null || _skills.Count <= 0)
                {
                    return false;
                }

                // 技能ready，准备切换转态
                _casting = 0;

                (_skills[_casting] as BulletSkill).angle = angle;
                statePhase = StatePhase.Enter;
                return true;
            }
            return false;
        }
    }
}
