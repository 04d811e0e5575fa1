/*
 * State machine for a hero driven from another client. Walk regenerates mana and plays the idle
 * animation but schedules no skill choice. LateSelectSkill never picks a skill, leaving casts to
 * the synced calls.
 */
using STAR.Player;
using STAR.Config;
using STAR.Entity;
using STAR.Net.Packet;


namespace STAR.Entity
{
/***************************************
 * 注意事项
 * 				2013-07-08
 * motion 是否会被切掉，要看是否有不相等的事件触发
 * 如ready->cast 不会被切，ready->idle就会被切
 * 
 ***************************************/
public class RemoteHeroSM : HeroSM
{

public RemoteHeroSM(HeroEntity e) : base(e)
{
    
}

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
        break;

    case StatePhase.Exit:
        break;
    }
		
}

protected override void LateSelectSkill()
{
    //no late update if already controlled by others
    if((state != State.Walk && state != State.Attack) || evtState == State.Controlled)
        return;
	
	// Clears the choice and returns to Walk; a skill starts again only through a synced call such
	// as _SyncSkillSelect.
	_casting = -1;
    if (state != State.Walk)
        JumpStateImmediately(State.Walk);
}

}
}
