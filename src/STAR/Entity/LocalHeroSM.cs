/*
 * Local hero state machine that reports its decisions to the server. After the base skill choice
 * it sends the selected automatic skill. It also sends each locally started player skill with its
 * slot index and aim.
 */
using STAR.Config;
using STAR.Player;
using STAR.Entity;
using STAR.AI;

using STAR.Net.Packet;

namespace STAR.Entity
{
/******************
 * 2013-07-08
 * 发现地方子弹死了，而Hero的HERO技能没有被取消 
 * 于是觉得 TargetEntity 的 _data 为空 未设置
 * 
 * LocalHeroSM需要负责发送sync包
 * 逻辑是，处于等待状态时，不能处理
 * 
 * 当英雄不在行走状态 则不会触发选择技能
 * 逻辑先发CreateEntity，再发制造Buff的SkillWalk
 * 由于服务器锁步处理，所以：
 * 服务器会立即处理
 */

public class LocalHeroSM : HeroSM
{

public LocalHeroSM(HeroEntity e) : base(e)
{
    
}

protected override void LateSelectSkill()
{
    base.LateSelectSkill();
	
	// Sent only when the base choice found a skill; a missing target is sent as 0 for both IDs and
	// a missing path as -1.
	if( this._casting >= 0)
	{
		Skill skill = _skills[_casting];
		CANewConnector.Send(new NPCSelectSkill(
			_casting, 
			skill.who.ForceID, skill.who.NetSyncID, 
			skill.target == null ? 0 : skill.target.ForceID, (uint)(skill.target == null ? 0 : (int)skill.target.NetSyncID), 
			skill.path == null ? -1 : skill.path._id, 
			skill.distance,
			skill.point));
	}
}

///<summary>
///与NPC 的区别：主动技能只可以被其他主动技能和玩家触发，不被自动触发
///</summary>
public override void _iLocalPlayerSkill(Skill skill, int index4Sync)
{
	base._iLocalPlayerSkill(skill, index4Sync);
	uint targetNetID = skill.target != null ? skill.target.NetSyncID : 0;
	// Without a target, the net ID is 0 and the force ID is -1.
	int targetID = targetNetID == 0 ? -1 : skill.target.ForceID;
	int pathID = skill.path != null ? skill.path._id : -1;
			
	CANewConnector.Send(new RemotePlayerSkill(entity.NetSyncID, index4Sync, targetID, targetNetID, pathID, skill.distance, skill.point));
	return;
}

}
}
