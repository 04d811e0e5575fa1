/*
 * Base skill that selects a target, counts down a ready time and then runs timed waves of
 * activation, each hitting targets with damage and a linked buff. Check tests cooldown and MP,
 * fills target, path, distance and point by cast type, starts the cooldown and loads accTime.
 * UpdateReady counts that down and calls EnterCast. UpdateCast then steps Delay, Active and Wait
 * for each wave and ends after Idle, before LeaveCast plays the leave effect. Subclasses change
 * selection, activation or the per-target effect. who must be set before Check.
 */
using System;
using UnityEngine;
using STAR.Config;
using STAR.Player;

namespace STAR.Entity
{
    public class Skill
    {
        /// <summary>
        /// True means the skill may be used; CooldownTimer clears it for the cooldown.
        /// </summary>
        public bool cooldown;
        /// <summary>
        /// Ready time left; Check loads it and UpdateReady counts it down.
        /// </summary>
        public float accTime;

        public CommonSkillData data;
        public int level;
        /// <summary>
        /// Caster; not set by the constructor and needed by every stage.
        /// </summary>
        public Entity who;
        /// <summary>
        /// target, path, distance and point describe the chosen target and are filled by Check; the
        /// PlayerSelect types read path and distance already set by the caller.
        /// </summary>
        public Entity target;
        public Vector3 point;
        public PathEx path;
        public float distance;

        /// <summary>
        /// Current sub phase of UpdateCast; EnterCast resets it to Delay.
        /// </summary>
        protected ECastSubPhase castPhase;
        /// <summary>
        /// Waves still to run in this cast.
        /// </summary>
        protected int activeCount;
        /// <summary>
        /// Time left in the current sub phase; it can go below zero by one tick's overshoot, which
        /// is dropped when the next phase reloads it.
        /// </summary>
        protected float activeInterval;

        public Skill(CommonSkillData data, int level)
        {
            cooldown = true;
            this.data = data;
            this.level = level;
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// level must index data.levelData.
        /// </summary>
        public SkillLevelData LevelData
        {
            get { return data.levelData[level]; }
        }

        public float ReadyTime
        {
            get { return data.levelData[level].readyTime; }
        }

        virtual public bool Check()
        {
            // Fails while cooling down or when MP is below the cost; MP is only compared here, not
            // spent.
            if (!cooldown || who._property.MP < LevelData.mp)
            {
                return false;
            }

            switch (data.castType)
            {
                case ESkillCastType.PlayerSelect:
                    break;

                case ESkillCastType.PlayerSelectTarget:
                    target = path.SelectSingle(distance, this);
                    if (target == null)
                    {
                        return false;
                    }
                    path = target.Path;
                    distance = target.AbsPathDist;
                    point = target.Character.transform.position;
                    break;

                case ESkillCastType.Self:
                case ESkillCastType.PlayerClick:
                    // 只有附近有敌人时有主动技能才可以释放
                    float sf = who._data.levelData[who.Level].sightField - 0.01f;
                    // Subtracting 0.01 puts a sight field of 0 at -0.01, below the threshold, so
                    // such casters skip the enemy test.
                    if (sf > 0.0001f && who.Path.FindNearEnemyOf(who, sf) == null)
                    {
                        return false;
                    }
                    target = who;
                    path = target.Path;
                    distance = target.AbsPathDist;
                    point = target.Character.transform.position;
                    break;

                case ESkillCastType.TargetLock:
                    target = who.FindTargetInRange(this);
                    if (target == null)
                    {
                        return false;
                    }
                    point = target.Character.transform.position;
                    path = target.Path;
                    distance = target.AbsPathDist;
                    break;

                case ESkillCastType.TargetPosition:
                    target = who.FindTargetInRange(this);
                    if (target == null)
                    {
                        return false;
                    }
                    point = target.Character.transform.position;
                    path = target.Path;
                    distance = target.AbsPathDist;
                    // The target is dropped after its position is kept, so later effects go to
                    // point through DummyPointEffect.
                    target = null;
                    break;

                default:
                    Debug.Log("尚不支持的技能类型" + data.castType);
                    return false;
            }
            // The cooldown starts when Check passes, before the ready time and cast run.
            _StartCD();
            accTime = data.levelData[level].readyTime;

            return true;
        }

        public virtual void EnterReady()
        {
            who.Mock_AnimIdle();
        }

        /// <summary>
        /// E.g. readyTime 0.5 with 0.2 ticks ends on the third call at -0.1. EnterCast is called
        /// here, so callers must not call it again.
        /// </summary>
        virtual public bool UpdateReady(float delta)
        {
            accTime -= delta;
            if (accTime <= 0.0f)
            {
                EnterCast();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Trace with activeCount 2, delay 0.3, end wait 0.2 and idle 1.0: Delay 0.3, hit, Wait
        /// 0.2, Delay 0.3, hit, Wait 0.2, Idle 1.0, then true. An Active returning true ends the
        /// cast at once; activeCount 0 or 1 gives a single wave.
        /// </summary>
        virtual public bool UpdateCast(float deltaTime)
        {
            activeInterval -= deltaTime;

            switch (castPhase)
            {
                case ECastSubPhase.Delay:
                    if (activeInterval <= 0)
                    {
                        if (Active())
                        {
                            return true;
                        }
                        castPhase = ECastSubPhase.Wait;
                        activeInterval = LevelData.activeEndWait;
                    }
                    return false;

                case ECastSubPhase.Wait:
                    if (activeInterval <= 0.0f)
                    {
                        if (--activeCount <= 0)
                        {
                            castPhase = ECastSubPhase.Idle;
                            activeInterval = LevelData.activeIdle;
                            who.Mock_AnimIdle();
                        }
                        else
                        {
                            castPhase = ECastSubPhase.Delay;
                            activeInterval = LevelData.activeDelay;

                            // Later waves replay only the looping cast effects; the Once variants
                            // play in EnterCast only.
                            who.NewEffect(data.castArtEffect, activeInterval + LevelData.activeEndWait);
                            if (target != null) {
                                target.NewEffect(data.castArtObjectEffect, 0);
                            } else {
                                if (data.castArtObjectEffect != 0) {
                                    Singleton<DataCenter>.Instance.FindEffect(data.castArtObjectEffect).NewInstance(new DummyPointEffect(point, true), 0.0f, 3);
                                }
                            }
                        }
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
        /// Cast effects last delay plus end wait. With no target, the object effects are placed at
        /// point, and ids of 0 are skipped there. The base always returns true.
        /// </summary>
        public virtual bool EnterCast()
        {
            activeCount = LevelData.activeCount;
            castPhase = ECastSubPhase.Delay;
            activeInterval = LevelData.activeDelay;

            float des = activeInterval + LevelData.activeEndWait;
            who.NewEffect(data.castArtEffect, des);
            who.NewEffect(data.castArtEffectOnce, des);
            if (target != null)
            {
                target.NewEffect(data.castArtObjectEffect, 0);
                target.NewEffect(data.castArtObjectEffectOnce, 0);
            }
            else
            {
                if (data.castArtObjectEffect != 0) {
                    Singleton<DataCenter>.Instance.FindEffect(data.castArtObjectEffect).NewInstance(new DummyPointEffect(point, true), 0.0f, 3);
                }
                if (data.castArtObjectEffectOnce != 0) {
                    Singleton<DataCenter>.Instance.FindEffect(data.castArtObjectEffectOnce).NewInstance(new DummyPointEffect(point, true), 0.0f, 3);
                }
            }
            return true;
        }

        /// <summary>
        /// The target's location is synced through its owner before the leave effect; the base
        /// always returns true.
        /// </summary>
        public virtual bool LeaveCast()
        {
            if (target != null)
            {
                target.Owner._SyncEntityLocation(target);
                target.NewEffect(data.castArtEffectLeave, 0);
            }
            else
            {
                if (data.castArtEffectLeave != 0)
                {
                    Singleton<DataCenter>.Instance.FindEffect(data.castArtEffectLeave).NewInstance(
                        new DummyPointEffect(point, true), 0.0f, 3);
                }
            }
            return true;
        }

        /// <summary>
        /// True ends the cast and false goes on to Wait. Single hits one target and ends once it is
        /// dead or missing, so a live target keeps taking waves. LinearArea hits along the path and
        /// always continues. Other range types end without effect.
        /// </summary>
        virtual protected bool Active()
        {
            switch (data.rangeType)
            {
                case ESkillRangeType.Single:
                    if (data.castType == ESkillCastType.PlayerSelect)
                    {
                        // PlayerSelect picks its target only now, from the stored path and
                        // distance.
                        target = path.SelectSingle(distance, this);
                        if (target == null)
                        {
                            return false;
                        }
                    }
                    ApplyActiveEffect(target);
                    return target != null ? !target.Alive : true;

                case ESkillRangeType.LinearArea:
                    if (data.castType == ESkillCastType.TargetLock || data.castType == ESkillCastType.PlayerSelectTarget)
                    {
                        // Locked targets are hit around the target's own position; other cast
                        // types use the stored path and distance.
                        target.Path.BC_SplInRange(who, target, target.AbsPathDist, this);
                    } else {
                        path.BC_SplInRangeAfter(distance, who, this);
                    }
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A null receiver gets nothing. The Buff and Feedback damage types throw; every other type
        /// reaches the buff step, which uses link and linkChance.
        /// </summary>
        public virtual void ApplyActiveEffect(Entity recv)
        {
            if (recv == null)
            {
                return;
            }

            recv.NewEffect(data.hitArtObjectEffect, 0);
            who.NewEffect(data.castArtEffectOnHit, 0);

            switch (data.damageType)
            {
                case EDamageType.Attack:
                    who.Owner.SyncAttackDamage(recv, who);
                    break;
                case EDamageType.Spell:
                    who.Owner.SyncSpellDamage(recv, who, LevelData.spellPower);
                    break;
                case EDamageType.GoldenTouch:
                    who.Owner.SyncGoldenTouchDamage(recv, who, LevelData.spellPower);
                    break;
                case EDamageType.Buff:
                    throw new NotImplementedException("技能(Skill)不能以BUFF伤害作为伤害类型");
                case EDamageType.Feedback:
                    throw new NotImplementedException("技能(Skill)不能以Feedback伤害作为伤害类型");
            }

            //产生Buff
            who.Owner.SyncCreateBuff(LevelData.link, who, recv, LevelData.linkChance);
        }

        /// <summary>
        /// A cooldown of 0 or less starts no timer, so the skill stays usable.
        /// </summary>
        protected void _StartCD()
        {
            float cd = data.levelData[level].coolDown;
            if (cd > 0.0f)
            {
                Singleton<STAR.Time.Scheduler>.Instance.Add(new CooldownTimer(this, cd));
            }
        }

        /// <summary>
        /// Delay waits before a hit, Wait follows it, and Idle ends the cast.
        /// </summary>
        public enum ECastSubPhase
        {
            Delay,
            Wait,
            Idle,
        }
    }

    /// <summary>
    /// Configuration shared by all levels of a skill; levelData is indexed by level.
    /// </summary>
    public class CommonSkillData
    {
        public uint             id;
        public String           name;
        public uint             resPortraitID;
        public ESelectSingleType selType;
        public ESkillCastType   castType;   // 释放方法
        public ESkillEffectType effect;
        public ESkillActiveType activeType; // 技能发起的时机点, 比如action命中
        public EDamageType      damageType; // 技能作用的影响类型
        public ESkillRangeType  rangeType;  //技能作用的范围类型
        public ForceFlags       force;      //技能作用的阵营
        public EEntityTypeFlags entityType;
        public EWalkFlags walkType;
        public EStateFlags stateType;       // 受控状态类型

        //以下是技能对子弹的配置
        public bool bu_traceable;           // 是否追踪目标，还是直线飞行
        public float bu_speed;
        public float bu_height;
        public float bu_distance;
        public uint bu_ArtModel;

        public uint readyArtAnim;       //释放动画
        public uint readyArtSound;      //释放前声音
        public uint readyArtEfect;      //释放前特效
        public uint readyArtObjectEffect;   //技能目标释放前特效
        
        public uint castArtEffectOnHit;
        public uint castArtEffectOnce;
        public uint castArtEffect;
        public uint castArtEffectLeave;
        public uint castArtObjectEffect;    //技能目标释放期间特效
        public uint castArtObjectEffectOnce;
        public uint hitArtObjectEffect;
        public SkillLevelData[] levelData;
    }

    public class SkillLevelData
    {
        public float coolDown;
        public int upgradeHeroLevel;
        public int upgradePrice;
        public float mp;

        public int targetCount;
        public float minObjectRange;
        public float maxObjectRange;

        public float spellPower;

        // 技能执行间隔时间
        public float readyTime;

        public bool readyInterrupt;  // 释放时是否真的打断
        public bool castInterrupt;   // 释放时是否真的打断

        //技能执行1次波数
        public int activeCount;
        //技能开始时间
        public float activeDelay;
        //技能结束后等等时间
        public float activeEndWait;
        //两次技能释间间的思考时间
        public float activeIdle;

        public float range;
        
        public float floatParam1;
        /// <summary>
        /// link and linkChance serve several roles: a buff id in Skill.ApplyActiveEffect, an NPC id
        /// in the summon, clone and recycle skills, and a 0..1 chance in recycling.
        /// </summary>
        public uint link;
        public float linkChance;
        public int linkLevel;
    }
}
