/*
 * Base state machine for entities. Each State has a handler in stateActTable, and Update calls the
 * current one every frame; a handler moves through the Enter, Update and Exit phases by setting
 * statePhase itself. JumpStateImmediately switches state and runs the new handler's Enter at once,
 * so chains such as Ready to Walk finish in one call. HandleEvent takes outside events, records a
 * target state in evtState and defers the jump to LateJumpState after the frame's updates;
 * automatic skill choice also runs late, through LateSelectSkill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using STAR;
using STAR.AI;

using STAR.Config;
using STAR.Entity;
using STAR.Player;

namespace STAR.Entity
{

/// <summary>
/// State machine.
/// 注意 前端BLOCKER不触发其他事件，后端BLOCKER不触发动作表演
/// </summary>
public class StateMachine
{
	/// <summary>
	/// Indexed by (int)State, so the entry order must match the State enum. The entries are bound
	/// to this instance's virtual handlers, so subclass overrides are the ones called.
	/// </summary>
	protected System.Action<float>[] stateActTable;

	protected State state;
	protected StatePhase statePhase;
	protected State prevState;
	protected float stateTime;
	/// <summary>
	/// Sub-phase of Attack: ready time first, then casting.
	/// </summary>
	protected StateAttack stateAttack;
	
	protected Entity entity;// the entity that weared this brain
	
	public List<Skill> _skills = new List<Skill>(2);
	
	/// <summary>
	/// Index into _skills of the skill being used, or -1 when there is none.
	/// </summary>
	protected int _casting = -1;//meta protoss only cast 1 skill
	
	/// <summary>
	/// Target state of a pending event, applied by LateJumpState; State.None means nothing is
	/// pending.
	/// </summary>
	protected State evtState;//receive state change event when processing others logic
	/// <summary>
	/// Last accepted event, used to drop repeats until LateJumpState clears it.
	/// </summary>
	protected EStateEvent curEvent;
	
	/// <summary>
	/// Read by RemoteNPCSM to decide whether Walk moves the entity.
	/// </summary>
	protected bool syncWalking = true;

public StateMachine(Entity entity)
{
    /*
     * register update functions
     */
    if(stateActTable==null)
    {
		stateActTable = new System.Action<float>[] {
		    null,//None
		    UpdateSpawn,//Spawn
		    UpdateReady,//Ready
		    UpdateFallen,//Fallen
		    UpdateWalk,//Walk		
		    UpdateAttack,//Attack
			UpdateMining,//Mining
			UpdateMiningBack,//MiningBack
			UpdateDestroy,//Destroy
		    UpdateSleep,//Sleep
		    UpdateControlled,//controlled by player script
		    UpdateStopMode,//一个巫妖的技能，到达指定位置后，原地不动
		};
	}

    this.entity = entity;

    /*
     * 
     * initialize state
     */
    state = State.Spawn;
    // Starting in Spawn with phase Enter makes the first Update run the spawn setup.
    stateTime = 0f;
    statePhase = StatePhase.Enter;
    prevState = State.None;
}

public virtual void OnDestroy()
{
	// Only skills in _skills are destroyed here.
	foreach(Skill skill in this._skills)
	{
		skill.OnDestroy();
	}
	this._skills.Clear();
}

public virtual State Current {
    get
    {
        return state;
    }
}
public virtual void HandleEvent(EStateEvent newEvent)
{
	// Repeats are dropped only until LateJumpState resets curEvent; after a processed jump, the
	// same event can be accepted again.
	if(newEvent == this.curEvent)//防止事件的重复发送
		return;
		
	if(this.state == State.Destroy)
		return;// once destroyed ,nothing else can be done
		
	switch(newEvent)
	{
	case EStateEvent.DirectlyDestroy:
		curEvent = newEvent;
		evtState = State.Destroy;
        // Marks the entity as already recycled before the deferred jump to Destroy.
        entity.EntityTypeFlags |= EEntityTypeFlags.SP_AlreadyRecycled;
		PlayerManager.Instance.AddLateUpdate(LateJumpState);
		break;
		
	case EStateEvent.Die:
		evtState = State.Fallen;
		curEvent = newEvent;
		PlayerManager.Instance.AddLateUpdate(LateJumpState);		
		break;

	case EStateEvent.EnterStopMode:
		// A pending death wins over stop mode, and leaving stop mode is refused once the entity is
		// dead or dying.
		if(evtState == State.Fallen)
			return;
		evtState = State.StopMode;
		curEvent = newEvent;
		PlayerManager.Instance.AddLateUpdate(LateJumpState);		
		break;

	case EStateEvent.LeaveStopMode:
		{
			if(state == State.Fallen || evtState == State.Fallen)//死亡则不再执行
				return;
			evtState = State.Walk;
			curEvent = newEvent;
			PlayerManager.Instance.AddLateUpdate(LateJumpState);		
			break;
		}

	case EStateEvent.MiningBack:
		// MiningBack is accepted only when no other event is pending.
		if(evtState != State.None)
			return;
		evtState = State.MiningBack;
		curEvent = newEvent;
		PlayerManager.Instance.AddLateUpdate(LateJumpState);
		break;
		
	default:
		break;
	}
}

public virtual void Update(float deltaTime)
{
    /*
     * update current state
     */
   System.Action<float> stateAct = stateActTable[(int)state];
	// The None slot of the table is null, so a machine in State.None only logs.
	if (stateAct == null)
	{
		Debug.Log(entity._data.Name + " null state? " + state);
	}
	else
		stateAct(deltaTime);
}

///<summary>
///对于主动技能需要遍历改成一个列表调用
///否则相同类型技能冲突了
///</summary>
public virtual void AddSkill(Skill skill)
{
	if(skill == null)
	{
		//switch entity.level 1 -1 ... should be a null skill
		UnityEngine.Debug.Log("AddSkill: skill is null for entity-" + entity.ID);
		return;
	}
	skill.who = entity;
	_skills.Add(skill);	
}
public void AddSkill(uint skillID, int level)
{
	// ID 0 means no skill; if the factory returns null, the other overload logs it.
	if(skillID == 0)
		return;
		
	AddSkill(EntityFactory.Instance.CreateSkill( skillID, level ));
}
protected bool DoFallen()
{
	// Returns true only on the first call for a living entity, so callers use the result to run
	// one-time death effects.
	if (entity.StateFlag != EStateFlags.Destroy && entity.StateFlag != EStateFlags.Fallen)
	{    
		entity.StateFlag = EStateFlags.Fallen;
		entity.Mock_AnimDie();
		entity.NewEffect(entity._data.ResFallenEffect, 0f);
		entity.RaiseEvent(EntityEventType.FALLEN, entity);
		TriggerManager.RaiseEntityFallen(entity.Owner, entity);
		return true;
	}
	return false;
}

protected void LateJumpState()
{
	// Several events can queue this callback in one round. Only the first call finds a target
	// state; later calls return here.
	if(evtState == State.None)
		return;// having alreay been procesesed	
	
	JumpStateImmediately(evtState);
	
	curEvent = EStateEvent.None;
	evtState = State.None;
}

/// <summary>
/// Resets the state clock and runs the new handler's Enter at once with zero delta; that Enter may
/// jump again.
/// </summary>
protected void JumpStateImmediately(State ns)
{
	prevState = state;
	state = ns;
	stateTime = 0f;
	statePhase = StatePhase.Enter;

	stateActTable[(int)state](0.0f);
}

public virtual void _SyncSkillSelect(int index, Entity target , PathEx path , float dist, Vector3 point)
{
	// Sync from the owning client: ignored outside Walk, Attack and Sleep. Otherwise the skill at
	// index receives the sent aim and Attack starts immediately.
	if(this.state != State.Walk && this.state != State.Attack && this.state != State.Sleep)
		return;
	_casting = index;
	Skill skill = _skills[_casting];
	skill.target       = target;
	skill.path         = path;
	skill.point        = point;	
	JumpStateImmediately(State.Attack);
}

public void _SyncRemoteDestroy()
{
	// Unlike JumpStateImmediately, this does not run Destroy's Enter now; the next Update does.
	// Pending events are cleared, so a queued LateJumpState does nothing.
	if(entity.StateFlag == EStateFlags.Destroy || state == State.Destroy)
		return;
	
    // Sets SPC_CantRecycle on the entity before switching to Destroy.
    entity.EntityTypeFlags |= EEntityTypeFlags.SPC_CantRecycle;
	prevState = state;
	state = State.Destroy;
	stateTime = 0f;
	
    curEvent = EStateEvent.None;
    evtState = State.None;

	statePhase = StatePhase.Enter;
}

protected virtual void LateSelectSkill()
{
	//no late update if already controlled by others
	if((state != State.Walk && state != State.Attack) || evtState == State.Controlled)
		return;

	bool isAttack = false;
	_casting = -1;
	// The order of _skills is the priority: the first skill whose Check passes is used. With [A,
	// B], if A fails and B passes, _casting becomes 1.
	for(int i = 0; i < _skills.Count; i++)
	{
		Skill skill = _skills[i];
		if(skill.Check())
		{
			_casting = i;
			isAttack = true;
			break;
		}
	}
	
	if(isAttack)
        {
            JumpStateImmediately(State.Attack);
        }
        else
        {
            // With nothing to cast, the entity stays in or returns to Walk.
            if (state != State.Walk)
			{
                JumpStateImmediately(State.Walk);
			}
                
        }
}

/// <summary>
/// Same scan as LateSelectSkill, but it leaves _casting and the state untouched and only reports
/// whether any skill could cast.
/// </summary>
protected virtual bool _OnlyCheckSkill()
{
    //no late update if already controlled by others
    if((state != State.Walk && state != State.Attack) || evtState == State.Controlled)
        return false;

    bool isAttack = false;
    for(int i = 0; i < _skills.Count; i++)
    {
        Skill skill = _skills[i];
        if(skill.Check())
        {
            isAttack = true;
            break;
        }
    }

    if(isAttack){
        return true;
    }
    return  false;
}

/// <summary>
/// state update functions
/// </summary>
/// <param name="deltaTime"></param>
protected virtual void UpdateSpawn(float deltaTime)
{

}

protected virtual void UpdateReady(float deltaTime)
{

}


protected virtual void UpdateWalk(float deltaTime)
{

}

protected virtual void UpdateAttack(float deltaTime)
{
}

protected virtual void UpdateFallen(float deltaTime)
{
}

protected virtual void UpdateMining(float deltaTime)
{
}

protected virtual void UpdateMiningBack(float deltaTime)
{
}

protected virtual void UpdateDestroy(float deltaTime)
{
}

protected virtual void UpdateStopMode(float deltaTime)
{
}

protected virtual void UpdateSleep(float deltaTime)
{
    // Sleep keeps the entity fully opaque every frame.
    entity.SetAlpha(1.0f);
}

protected virtual void UpdateControlled(float deltaTime)
{
}
public virtual void EnterControlled(IEntityController ctrl)
{
}

}
}
