using STAR.Player;
using STAR.Config;
using STAR.Entity;
using STAR.Net.Packet;


namespace STAR.Entity
{
/***************************************
 * RemoteNPCSM response receive location+state
 * RemoteNPCSM用于远程玩家的NPC
 * RemoteNPCSM 与 LocalNPCSM区别
 * LocalNPCSM发送攻击请求，remote 则不发送
 * 但每一种类型的NPC还是唯一的
 * 自爆车
 * SimpleNPCSM.Walking -> find near enemy -> skill just ready (file:AutoBomb }/Datas/NPCSkill/1045_bomb.asset)
 * 然后Walking==》Attack->Cast->Destroy,range is 0 1 get into Destroy while NOT casting
 * 
 * 子弹炮台
 * SimpleNPCSM.Walking -> find near enemy -> skill just ready ((file:Cannon) }/Datas/NPCSkill/1013_bullet.asset) range 8
 * Walking ==> Attack->Cast======fire bullet=====is casting
 * 				[never fire bullet]
 * 
 *  - for the first time, near-by 2 enemies was in list but only the first one is locked as target, problem? no target found
 *    because 
 *  - for the 2nd time, skill.LevelData is null , so skill.data is null (GetAllBuffByAura -> CreateEntityAndBuff -> CreateBulltet)
 *  
 *  
 * 2013-08-06
 * 此处需要修改，
 * 远端必须持续发送信息，当位置不一致时，强行拉回
 * 每5秒同步一次正确位置
 * 只单方向接收同步
 */
public class RemoteNPCSM : SimpleNPCSM
{

public RemoteNPCSM(NPCEntity entity) : base(entity)
{
    
}

/// <summary>
/// Remote units never choose skills; an attack begins only from a synced selection.
/// </summary>
protected override void LateSelectSkill()
{
    //no late update if already controlled by others
    if((state != State.Walk && state != State.Attack) || evtState == State.Controlled)
        return;

	_casting = -1;
    if (state != State.Walk){
        JumpStateImmediately(State.Walk);
	}
}

protected override void UpdateWalk(float deltaTime)
{
    switch(statePhase)
    {
    case StatePhase.Enter:
	    entity.Mock_AnimWalk();
        statePhase = StatePhase.Update;
        break;

    case StatePhase.Update:
        // When a skill could fire, walking stops and the unit waits in Exit for the owner's sync,
        // so it does not walk past.
        if (entity.NearEnemy != null && _OnlyCheckSkill())
        {
			statePhase = StatePhase.Exit;
        }
        else if(syncWalking){
	    	entity.DoWalk(deltaTime);
        }

        break;

    case StatePhase.Exit:
        break;
    }
}

}
}
