/*
 * Local NPC state machine. After each automatic skill choice it sends the selection to the server
 * and syncs the locations of caster and target. Its Walk handler can also sync location.
 */
using STAR.Config;
using STAR.Player;
using STAR.Entity;
using STAR.AI;

using STAR.Net.Packet;

namespace STAR.Entity
{
/******************
 * 2013-07-02
 * LocalNPCSM需要负责发送sync包
 * 逻辑是，处于等待状态时，不能处理
 * 
 * 当NPC不在行走状态 则不会触发选择技能
 * 逻辑先发CreateEntity，再发制造Buff的SkillWalk
 * 由于服务器锁步处理，所以：
 * 服务器会立即处理
 */

public class LocalNPCSM : SimpleNPCSM
{
	
public LocalNPCSM(NPCEntity e) : base(e)
{
    
}


protected override void LateSelectSkill()
{
	base.LateSelectSkill();
	if (this._casting >= 0)
	{
		Skill skill = _skills[_casting];
		CANewConnector.Send(new NPCSelectSkill(
			_casting, 
			skill.who.ForceID, skill.who.NetSyncID, 
			skill.target == null ? 0 : skill.target.ForceID, (uint)(skill.target == null ? 0 : (int)skill.target.NetSyncID), 
			skill.path == null ? -1 : skill.path._id, 
			skill.distance, 
			skill.point));

		// Each entity's location is synced through its own owner.
		skill.who.Owner._SyncEntityLocation(skill.who);
		if(skill.target != null)
			skill.target.Owner._SyncEntityLocation(skill.target);
	}
}
protected override void UpdateWalk (float deltaTime)
{
	base.UpdateWalk (deltaTime);
	// This switch runs after the base handler, so it sees the phase the base left behind: the sync
	// fires only while the phase is still Enter.
	switch(statePhase)
	{
	case StatePhase.Enter:
		entity.Owner._SyncEntityLocation(entity);
		break;
	}
}

}
}
