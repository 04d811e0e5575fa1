/*
 * Hero state machine with two skill sets: automatic skills in the inherited _skills list, which
 * LateSelectSkill chooses from, and player-triggered skills in _playerSkill, which start only
 * through QueuePlayerSkill or the _iSync methods. A player skill that starts casting joins
 * _castPlayerSkill. Update advances those skills before the base state handler runs, so they cast
 * alongside whatever the hero's own state is doing. Walk and Attack both regenerate mana each
 * frame. Walk also schedules a skill check after every frame's updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using STAR.Player;
using STAR.Config;
using STAR.Net.Packet;
using STAR.AI;		/*需要 TriggerManager*/

namespace STAR.Entity{
/***************************************
 * 注意事项
 * 				2013-7-26
 * motion 是否会被切掉，要看是否有不相等的事件触发
 * 如ready->cast 不会被切，ready->idle就会被切
 * 
 ***************************************/
public class HeroSM: StateMachine {

/// <summary>
/// Player skills by slot index; the UI cooldown and the sync packets refer to skills by this index.
/// </summary>
public List<Skill> _playerSkill = new List<Skill>(3);
/// <summary>
/// Player skills currently casting; each stays here until its UpdateCast reports completion.
/// </summary>
public List<Skill> _castPlayerSkill = new List<Skill>(3);


public HeroSM(HeroEntity entity)
: base(entity)
{}
	
public override void AddSkill(Skill skill)
{
	if(skill == null) {
		UnityEngine.Debug.LogError("添加英雄技能失败！ the pointer is null");
		return;
	}
	
	// Only these four cast types count as player skills and stay out of the automatic scan; every
	// other type goes to the base list.
	if(skill.data.castType == ESkillCastType.PlayerClick || skill.data.castType == ESkillCastType.PlayerEject 
	   || skill.data.castType == ESkillCastType.PlayerSelect || skill.data.castType == ESkillCastType.PlayerSelectTarget) {
		skill.who = entity;
		_playerSkill.Add(skill);
	}
	else {
		base.AddSkill (skill);
	}
}

public override void Update (float deltaTime)
{
	if(_castPlayerSkill.Count > 0) {
		// Finished skills are collected first and removed after the loop, because removing inside
		// the index loop would shift later entries and skip one.
		List<Skill> finishSkills = new List<Skill>(_castPlayerSkill.Count);
		for(int i = 0; i < _castPlayerSkill.Count; i++) {
			if(_castPlayerSkill[i].UpdateCast(deltaTime))
			{
				_castPlayerSkill[i].LeaveCast();
				finishSkills.Add(_castPlayerSkill[i]);
			}
		}
		for(int i = 0; i < finishSkills.Count; i++) {
			_castPlayerSkill.Remove(finishSkills[i]);
		}
	}
	
	base.Update (deltaTime);
}

/// <summary>
/// state update functions
/// </summary>
/// <param name="deltaTime"></param>

protected override void UpdateSpawn (float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Enter:
        entity.SetAlpha(0.0f);
		entity.Mock_AnimBorn();
		entity.NewEffect(entity._data.ResSpawnEffect, 0f);
        statePhase = StatePhase.Update;
        stateTime = 0f;
        break;

    case StatePhase.Update:
        stateTime += deltaTime;
        // stateTime is used directly as alpha, so the hero fades in over one second (0.5 at half a
        // second); the jump to Ready then passes straight on to Walk.
        entity.SetAlpha(stateTime);
        if(stateTime > 1f)//hardcode to 1 second
            JumpStateImmediately(State.Ready);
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
        // Ready only passes through: JumpStateImmediately runs Walk's Enter within this same call.
        JumpStateImmediately(State.Walk);
        break;

    case StatePhase.Update:
        //do nothing
        break;

    case StatePhase.Exit:
        break;
    }
		
}

/// <summary>
/// Before the phase switch, regenerates deltaTime × MR mana; for example 0.02 s at MR 5 adds 0.1.
/// </summary>
protected override void UpdateWalk (float deltaTime)
{
	((HeroEntity)entity).ApplyManaResume( deltaTime * entity._property.MR);
	
    switch(statePhase)
    {
    case StatePhase.Enter:
        //play idle anim
        entity.Mock_AnimIdle();
        statePhase = StatePhase.Update;
        break;

    case StatePhase.Update:
        // Registered on every Update frame, so skill choice runs after the frame's other updates
        // rather than in the middle of them.
        PlayerManager.Instance.AddLateUpdate(LateSelectSkill);
        break;

    case StatePhase.Exit:
        break;
    }
		
}

protected override void UpdateAttack (float deltaTime)
{
	((HeroEntity)entity).ApplyManaResume( deltaTime * entity._property.MR);
	
	// _casting must already point into _skills; LateSelectSkill or _SyncSkillSelect sets it before
	// jumping here.
	Skill skill = _skills[_casting];
	
    switch(statePhase)
    {
    case StatePhase.Enter:
        statePhase = StatePhase.Update;
        // With a ready time, START_SKILL_CAST is raised when the ready phase begins. Without one,
        // it is raised only if EnterCast succeeds, and a refused cast goes back through Ready to
        // Walk.
        if(skill.ReadyTime > 0f)
		{
			skill.EnterReady();
			//ready time is considered as a part of cast
			entity.RaiseEvent(EntityEventType.START_SKILL_CAST, entity);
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
				// After a completed cast, LateSelectSkill either picks the next skill or returns
				// the hero to Walk.
				if(skill.LeaveCast())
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
    //do nothing to remote player, wait until server notify the result
    switch(statePhase)
    {
    case StatePhase.Enter:
		// DoFallen succeeds only the first time, so zeroing the mana and raising the hero-death
		// trigger happen once.
		if(DoFallen())
		{
			((HeroEntity)entity).SetMana(0f);
			UnityEngine.Debug.Log("battle end ??");
			TriggerManager.RaiseHeroDie(entity.Owner, entity);
		}
        statePhase = StatePhase.Update;
        break;
	}

}

/// <summary>
/// Starts a player skill locally with no Check or cost of its own; index4Sync is not read here, and
/// overrides use it for the network message.
/// </summary>
public virtual void _iLocalPlayerSkill(Skill skill, int index4Sync)
{
	
	skill.EnterCast();
	this._castPlayerSkill.Add(skill);
}

/// <summary>
/// Remote counterpart of _iLocalPlayerSkill: starts the slot's skill without Check or mana cost.
/// </summary>
public void _iSyncPlayerSkill(int index)
{
	Skill skill = _playerSkill[index];
	skill.EnterCast();
	this._castPlayerSkill.Add(skill);
}

/// <summary>
/// Stores a synced aim on the slot's skill without starting it; starting is left to
/// _iSyncPlayerSkill.
/// </summary>
public void _iSyncPrepareSkill(int index, Entity target, PathEx path, float absDist, UnityEngine.Vector3 point)
{
	Skill skill = _playerSkill[index];
	skill.target       = target;
	skill.path         = path;
	skill.distance     = absDist;
	skill.point        = point;
}

public Skill FindSkill(int skillIndex)
{
	// Returns null outside 0..Count-1; with three player skills, index 3 or -1 gives null.
	if(skillIndex > (_playerSkill.Count - 1) || skillIndex < 0)
		return null;
	
	return _playerSkill[skillIndex];
}

public bool QueuePlayerSkill(int skillIndex, PathEx path = null, float absDist = 0.0f )
{
	if(skillIndex < 0 || skillIndex > (_playerSkill.Count - 1))
		return false;
	Skill skill = _playerSkill[skillIndex];	
	// Click skills keep their previous aim. The other types take the path, the distance and the
	// point at that distance along the path.
	if(skill.data.castType != ESkillCastType.PlayerClick)
	{
		skill.path         = path;
		skill.distance     = absDist;
		skill.point        = path.GetPosByDist(absDist);
	}
	
	// The cooldown display, mana cost and cast happen only once Check passes; on failure nothing
	// is spent and false is returned.
	if(skill.Check())
	{
		
		UnityEngine.Debug.Log(string.Format("技能{0}进入队列", skill.data.id));
		
		// Only the local main player's hero updates the on-screen cooldown.
		if(entity.Owner == PlayerManager.Instance.Main)
		{
			PhoneUIFunctions.Battle.SetSkillCooldown(skillIndex, skill.LevelData.coolDown, 0.0f);
		}
		((HeroEntity)entity).ApplyManaConsume(skill.LevelData.mp);
		
		_iLocalPlayerSkill(skill, skillIndex);
		return true;
	}

	return false;
}

public bool QueuePlayerSkill(int skillIndex, int entityIndex)
{
	if(skillIndex > (_playerSkill.Count - 1))
		return false;
	Skill skill = _playerSkill[skillIndex];	
	
	// Click skills need no target, so they go through the path overload with no path.
	if(skill.data.castType == ESkillCastType.PlayerClick)
	{
		return QueuePlayerSkill(skillIndex, (PathEx)null, 0.0f);
	}
	
	// The target found for entityIndex supplies the aim: its path, its distance along it and the
	// point there. If no target is found, the method returns false and nothing is spent.
	Entity target = PathManagerEx.Instance.FindFirstAsRightAI(entityIndex, skill.data, entity.ForceID);
	if(target == null)
		return false;
	
	skill.path         = target.Path;
	skill.distance     = target.AbsPathDist;
	skill.point        = target.Path.GetPosByDist(target.AbsPathDist);

	
	if(skill.Check())
	{
		if(entity.Owner == PlayerManager.Instance.Main)
		{
			PhoneUIFunctions.Battle.SetSkillCooldown(skillIndex, skill.LevelData.coolDown, 0.0f);
		}
		((HeroEntity)entity).ApplyManaConsume(skill.LevelData.mp);
		
		_iLocalPlayerSkill(skill, skillIndex);
		return true;
	}

	return false;
}

}
}
