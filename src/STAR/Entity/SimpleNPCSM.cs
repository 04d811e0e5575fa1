/*
 * Default state behaviour for NPC entities. Spawn applies a born buff and fades in over one
 * second. Walk moves the NPC and schedules an automatic skill choice each frame, and Attack runs
 * the chosen skill through its ready and cast phases. Death sinks the body toward its path for
 * five seconds, then Destroy fades it out and schedules the entity's OnDestroy. MiningBack brings
 * resources to the owner's hero, Controlled hands movement to an IEntityController set by
 * EnterControlled, and StopMode holds position until no enemy is near.
 */
using UnityEngine;

using STAR.Config;
using STAR.Player;
using STAR.Entity;
using STAR.AI;


namespace STAR.Entity
{
/***************************************
 * 负责一般奴隶、防御塔、以及一般英雄（SetSkillIndex之前）的状态，特殊英雄有自己 HeroSM 
 * 注意事项
 * 				2013-7-26
 * motion 是否会被切掉，要看是否有不相等的事件触发
 * 如ready->cast 不会被切，ready->idle就会被切
 * 
 * *************************************/

/// <summary>
/// Simple NPC statemachine.
/// 这是一个普通的NPC的状态机.
/// A(local client)
///  enter  (动画表演通知服务器，将buff创建广播给周围玩家)
///  update (播放动画表演，并走向下一个状态，技能选择)
///  EnterControlled (可控制状态 由NPC借口决定)
///  update (收到NPC传来的移动更新)
/// B(remote client)
///  EnterControlled (server 广播过来的状态)
///  update (传来的移动更新强行移动npc)
///  
/// 非 Skill_Walk 采用枚举broadcast的简易方法
/// 				2013-06-24
/// 
/// 2013-08-02
/// 原子行为：
/// 找到敌人，选择目标,
/// 如果路径启动被重走，技能会触发吗？
/// </summary>
public class SimpleNPCSM : StateMachine
{

/// <summary>
/// Set by EnterControlled and driven each frame in the Controlled state; if it is null, Controlled
/// falls straight back to Walk.
/// </summary>
private IEntityController controller;

public SimpleNPCSM(NPCEntity entity)
: base(entity)
{}


/// <summary>
/// state update functions
/// </summary>
/// <param name="deltaTime"></param>

protected override void UpdateSpawn (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Update:
        stateTime += deltaTime;
        // stateTime is used directly as alpha: 0.3 s gives alpha 0.3, and past 1 s the NPC moves
        // on to Ready.
        entity.SetAlpha(stateTime);
        if(stateTime > 1f)//hardcode to 1 second
            JumpStateImmediately(State.Ready);
        break;

    case StatePhase.Enter:
		// Without a Character the phase stays Enter, so this retries every frame until one exists.
		if(entity.Character == null)
			break;
        if(entity.Character.animation != null)
            entity.Character.animation.enabled = false;
        if(entity.Character.renderer != null)
        entity.Character.renderer.enabled = false;
		
		// The born buff comes from the level data at the entity's current level and is applied by
		// the entity to itself.
		uint bornPreBuffID = entity._data.levelData[entity.Level].preBuffID;
        entity.Owner.SyncCreateBuff(bornPreBuffID, entity, entity, 1f);
		
		// An NPC with a Parent skips the fade-in and reaches Ready, and from there Walk, within
		// this same call.
		if((entity as NPCEntity).Parent != null)
		{
            entity.Mock_AnimBorn();
        	JumpStateImmediately(State.Ready);
			return;
		}
		entity.NewEffect(entity._data.ResSpawnEffect, 0f);
        entity.SetAlpha(0.0f);
        entity.Mock_AnimBorn();
        statePhase = StatePhase.Update;
        stateTime = 0f;
		
        break;

    case StatePhase.Exit:
        break;
    }
}

protected override void UpdateReady (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Enter:
        JumpStateImmediately(State.Walk);
        break;

    case StatePhase.Update:
        //do nothing
        break;

    case StatePhase.Exit:
        break;
    }
		
}

protected override void UpdateWalk (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Update:
        // A sleeping NPC only raises an event when it sees an enemy; it neither walks nor chooses
        // skills.
        if (entity.IsSleep)
        {
            if (entity.NearEnemy != null)
			{
                entity.RaiseEvent(EntityEventType.FIND_ENEMY_ON_SLEEP, entity);
			}
        }
        else
        {
            if(entity.NearEnemy != null)
			{
                entity.RaiseEvent(EntityEventType.FIND_ENEMY_ON_WALKING, entity);
			}
				

            entity.DoWalk(deltaTime);

            // Queued every frame so that skill choice runs after this frame's updates.
            PlayerManager.Instance.AddLateUpdate(LateSelectSkill);
        }
        break;

    case StatePhase.Enter:
		
		// Walk cannot start without a Character; the phase stays Enter and retries next frame.
		if(entity.Character == null)
		{
			break;
		}
        entity.Mock_AnimWalk();

        statePhase = StatePhase.Update;
        break;

    case StatePhase.Exit:
        break;
    }
		
}

protected override void UpdateAttack (float deltaTime)
{
	Skill skill = _skills[_casting];
	
    switch(statePhase)
    {
    case StatePhase.Enter:
        statePhase = StatePhase.Update;
        // Unlike the hero version, START_SKILL_CAST is raised only when the cast itself begins,
        // not at the start of the ready time.
        if(skill.ReadyTime > 0f)
		{
			skill.EnterReady();
			
			//ready time is considered as a part of cast
			stateAttack = StateAttack.SkillReady;
		}
		else
		{
			if(skill.EnterCast())
			{
				stateAttack = StateAttack.SkillCasting;
				entity.RaiseEvent(EntityEventType.START_SKILL_CAST, entity);
			}
			else
			{
			    JumpStateImmediately(State.Ready);
			}
		}
        break;

    case StatePhase.Update:
		switch(stateAttack)
		{		
		case StateAttack.SkillReady:
			if(skill.UpdateReady(deltaTime))
				stateAttack = StateAttack.SkillCasting;
			break;
			
		case StateAttack.SkillCasting:
			if(skill.UpdateCast(deltaTime))
			{
				if(skill.LeaveCast()==false)
					statePhase=StatePhase.Exit; // 未成功释放技能 说明技能指定目标行进中消失，无明确后续行为，切换至walk状态
				else
					LateSelectSkill();					
			}
			break;
		}
		
        break;

    case StatePhase.Exit:
        break;
    }
}

protected override void UpdateFallen (float deltaTime)
{    
    //表演死亡动画
    switch(statePhase)
    {
    case StatePhase.Update:
        stateTime += deltaTime;
		if(entity.Path != null && entity.Character != null)
		{
			//飞到自身路径上，缓慢
			Vector3 posByDist = entity.Path.GetPosByDist(entity.AbsPathDist);
			// Each frame moves the body a tenth of the remaining gap toward its point on the path.
			// The move happens only while the new height stays above 0: from y 5 toward a path
			// point at y 0 it goes to 4.5, then 4.05.
			Vector3 fixedPos = entity.Character.transform.position - posByDist;
			fixedPos /= 10;
			if((entity.Character.transform.position.y - fixedPos.y) > 0)
			entity.Character.transform.position -= fixedPos;
		}
        if(stateTime > 5.0f)//hardcode to 5 second
            JumpStateImmediately(State.Destroy);
        break;

    case StatePhase.Enter:
		
        statePhase = StatePhase.Update;
        // DoFallen does nothing if the entity is already Fallen or Destroy.
        DoFallen();
        break;

    case StatePhase.Exit:
        break;
    }
}

protected override void UpdateMiningBack (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Update:
	    entity.DoWalk(deltaTime);
	    // On reaching the hero, the NPC takes the hero's direction, pays its carried Resource to
	    // the owner with the effect, empties it and resumes Walk.
	    if (entity.Nearby(entity.Owner.Hero))
		{
			entity.Direction = entity.Owner.Hero.Direction;
			entity.Owner.AddMoney(entity._property.Resource, entity._data.ResSpecialEffect1);
			entity._property.Resource = 0;
			JumpStateImmediately(State.Walk);
		}
        break;

    case StatePhase.Enter:
        entity.Mock_AnimWalk();
		
		// The NPC heads the opposite way to the hero's running direction until Nearby reports the
		// hero.
		if(entity.Owner.Hero.Direction == ERunDirection.Forward)
		{
			entity.Direction = ERunDirection.Backward;
		}
		else
		{
			entity.Direction = ERunDirection.Forward;
		}
		
        statePhase = StatePhase.Update;
        break;

    case StatePhase.Exit:
        break;
    }
		
}

protected override void UpdateDestroy (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Update:
        stateTime += deltaTime;
        // Alpha runs from 1 down to 0 over one second (0.75 at 0.25 s), then the phase becomes
        // Exit.
        entity.SetAlpha(1.0f - stateTime);
        if(stateTime > 1f)
            statePhase = StatePhase.Exit;
        break;

    case StatePhase.Enter:
		

        // An entity that reaches Destroy without going through Fallen, for example after
        // DirectlyDestroy, gets the die animation and fallen events here; the Destroy flag is set
        // only once.
        if (entity.StateFlag != EStateFlags.Destroy)
        {
            if(entity.StateFlag != EStateFlags.Fallen)
            {
                entity.Mock_AnimDie();
                entity.RaiseEvent(EntityEventType.FALLEN, entity);
                TriggerManager.RaiseEntityFallen(entity.Owner, entity);
            }
            entity.StateFlag = EStateFlags.Destroy;
        }

        statePhase = StatePhase.Update;
        break;

    case StatePhase.Exit:
        // Runs on every Update while the phase is Exit, each time scheduling the entity's
        // OnDestroy after that frame's updates.
        PlayerManager.Instance.AddLateUpdate(((EntityBase)entity).OnDestroy);
        break;
    }
		
}

protected override void UpdateControlled (float deltaTime)
{
	switch(statePhase)
	{
	case StatePhase.Update:
	   	// The controller moves the entity; a false return ends control and goes back to Walk.
	   	if(controller.UpdateController(entity, deltaTime) == false)
		{
			JumpStateImmediately(State.Walk);
		}
	    break;
	
	case StatePhase.Enter:	
		if(controller == null)
		{
			entity.SetAlpha(1.0f);
			JumpStateImmediately(State.Walk);
		}
		else
		{
	        statePhase = StatePhase.Update;
		}
	    break;
	
	case StatePhase.Exit:
	    break;
	}
}

protected override void UpdateStopMode (float deltaTime)
{
	switch(statePhase)
	{
	case StatePhase.Update:
		// Stop mode lasts until no enemy is near.
		if(entity.NearEnemy == null)
			JumpStateImmediately(State.Walk);
		break;
		
	case StatePhase.Enter:
	    statePhase = StatePhase.Update;
	    break;
	
	case StatePhase.Exit:
	    break;
	}
}

public override void EnterControlled(IEntityController ctrl)
{
	// Control is refused while death or destruction is pending, or while the entity is invincible,
	// fallen or destroyed.
	if(this.evtState == State.Fallen || evtState == State.Destroy
		   || ((entity.StateFlag & (EStateFlags.Invincible | EStateFlags.Fallen | EStateFlags.Destroy)) != 0))
		return;
		
	(entity as NPCEntity).LeaveSleep();
	
	controller = ctrl;
	evtState = State.Controlled;
	// Like HandleEvent's events, the jump to Controlled waits for the late update, but it does not
	// go through HandleEvent's repeat check.
	PlayerManager.Instance.AddLateUpdate(LateJumpState);
}

}
}
