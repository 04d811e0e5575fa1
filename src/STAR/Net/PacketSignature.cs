 
/*
 * Packet kind identifiers, numbered from 0 in the order listed, so inserting a member shifts every
 * later value.
 */
namespace STAR.Net
{
    public enum PacketSignature
    {
        Log = 0,
        SyncBattleResult,
        Handshake,
        SceneLoaded,
        NPCSelectSkill,
        RemoteSpawnNPC,
        RemoteSpawnNPCAt,
        RemoteSpawnNPCRef,
        RemoteSpawnHomeAt,
        RemoteSpawnHeroAt,
        SyncHP,
        PathSwitch,
        AddBuff,
        SyncDestroy,
        RemotePlayerSkill,
        ResetEntityLocation,
        RemoteCloneNPC,
        RemoteSpawnNPCByRecycle,
        SyncNPCRecycle,
        PvPPrepareName,
        PvPPrepareMap,
        SyncBattleState,
        HandshakeOnArtSceneLoaded,
        WaitForSkillRequest,
        WaitForSkillResponse,
        RemoteSpawnMine,
        PvPPrepareReady,
		Exit,
        SyncNetState,
        /// <summary>
        /// MinSign aliases Log (0) and MaxSign aliases SyncNetState (28). Together they bound the
        /// range, so a new last signature needs MaxSign moved to it.
        /// </summary>
        MinSign = Log,
        MaxSign = SyncNetState
    }
}
