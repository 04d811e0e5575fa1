/*
 * Maps packet signatures to decoders, each of which builds a new packet object and fills it from
 * the body bytes. Register installs the whole table into an IRegister, as Communication does when
 * it is constructed.
 */
namespace STAR.Net
{
    public class DefaultDecoder {
        public DefaultDecoder() {
        }

        /// <summary>
        /// Each call returns a new instance. An exception from Decode reaches the caller, where
        /// OnRcvMsg logs it and drops the packet. The method group converts to Func&lt;byte[],
        /// IPacketData&gt; for each T.
        /// </summary>
        public static Packet.IPacketData Decode<T>(byte[] data) where T : Packet.IPacketData, new () {
            var pack = new T ();
            pack.Decode (data);

            return pack;
        }

        /// <summary>
        /// A signature not listed here has no decoder, so OnRcvMsg drops any packet that carries
        /// it.
        /// </summary>
        public static void Register(IRegister conn) {
            conn.Register ( PacketSignature.Log, Decode<Packet.Log>);
            conn.Register(PacketSignature.HandshakeOnArtSceneLoaded, Decode<Packet.HandshakeOnArtSceneLoaded>);
            conn.Register (PacketSignature.SceneLoaded, Decode<Packet.SceneLoaded>);
            conn.Register (PacketSignature.NPCSelectSkill, Decode<Packet.NPCSelectSkill> );
            conn.Register (PacketSignature.RemoteSpawnNPC, Decode<Packet.RemoteSpawnNPC> );
            conn.Register (PacketSignature.RemoteSpawnNPCAt, Decode<Packet.RemoteSpawnNPCAt> );
            conn.Register (PacketSignature.RemoteSpawnNPCRef, Decode<Packet.RemoteSpawnNPCRef> );
            conn.Register (PacketSignature.RemoteSpawnHomeAt, Decode<Packet.RemoteSpawnHomeAt> );
            conn.Register (PacketSignature.RemoteSpawnHeroAt, Decode<Packet.RemoteSpawnHeroAt> );
            conn.Register (PacketSignature.SyncHP, Decode<Packet.SyncHP> );
            conn.Register (PacketSignature.AddBuff, Decode<Packet.AddBuff> );
            // SyncDestroy decodes into RemoteDestroy; it is the only pair here whose signature and
            // type names differ.
            conn.Register (PacketSignature.SyncDestroy, Decode<Packet.RemoteDestroy> );
            conn.Register (PacketSignature.PathSwitch, Decode<Packet.PathSwitch> );
            conn.Register (PacketSignature.RemotePlayerSkill,Decode<Packet.RemotePlayerSkill>);
            conn.Register (PacketSignature.SyncBattleResult, Decode<Packet.SyncBattleResult> );
            conn.Register (PacketSignature.ResetEntityLocation, Decode<Packet.ResetEntityLocation> );
            conn.Register (PacketSignature.RemoteCloneNPC,Decode<Packet.RemoteCloneNPC>);
            conn.Register (PacketSignature.RemoteSpawnNPCByRecycle,Decode<Packet.RemoteSpawnNPCByRecycle>);
            conn.Register (PacketSignature.SyncNPCRecycle,Decode<Packet.SyncNPCRecycle>);

            conn.Register ( PacketSignature.PvPPrepareName, Decode<Packet.PvPPrepareName> );
            conn.Register (PacketSignature.PvPPrepareMap, Decode<Packet.PvPPrepareMap> );
            conn.Register (PacketSignature.PvPPrepareReady, Decode<Packet.PvPPrepareReady> );
            conn.Register (PacketSignature.WaitForSkillRequest, Decode<Packet.WaitForSkillRequest> );
            conn.Register (PacketSignature.WaitForSkillResponse, Decode<Packet.WaitForSkillResponse> );
            conn.Register (PacketSignature.RemoteSpawnMine, Decode<Packet.RemoteSpawnMine> );
            conn.Register (PacketSignature.SyncBattleState, Decode<Packet.SyncBattleState> );
            conn.Register (PacketSignature.Exit, Decode<Packet.Exit> );
            conn.Register (PacketSignature.SyncNetState, Decode<Packet.SyncNetState> );
        }
    }
}
