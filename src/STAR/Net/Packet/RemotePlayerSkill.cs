/*
 * Carries a skill cast by the opponent's hero: the skill index, an optional target as a force and
 * sync pair, an optional path with a distance, and a point. The body is 36 bytes: five 4-byte
 * integers, the distance and three floats. Process always acts on the opponent hero's state
 * machine, preparing the skill and then playing it.
 */
using System.Linq;

using System.IO;
using STAR.Util;
using STAR.Config;
using STAR.Player;
using STAR.Entity;
using UnityEngine;

namespace STAR.Net.Packet {
    public class RemotePlayerSkill : IPacketData {
        /// <summary>
        /// Written and read with the packet but not used by Process, which takes the hero from
        /// PlayerManager.Instance.Opponent.
        /// </summary>
        uint whoSync;

        int skillIndex4Sync;

        int targetForce;
        uint targetSync;

        int pathSync;

        float distance;
        Vector3 point;

        public RemotePlayerSkill() {
        }

        public RemotePlayerSkill(uint whoSync, int skillIndex4Sync, int targetForce, uint targetSync, int pathSync, float distance, Vector3 point) {
            this.whoSync = whoSync;
            this.skillIndex4Sync = skillIndex4Sync;
            this.targetForce = targetForce;
            this.targetSync = targetSync;
            this.pathSync = pathSync;
            this.distance = distance;
            this.point = point;
        }

        #region IPacketData imlements
        public PacketSignature Signature { get { return PacketSignature.RemotePlayerSkill; } }

        public byte[] Encode() {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(whoSync);
            wr.Write(skillIndex4Sync);
            wr.Write(targetForce);
            wr.Write(targetSync);
            wr.Write(pathSync);
            wr.Write(distance);
            wr.Write(point.x);
            wr.Write(point.y);
            wr.Write(point.z);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }

        public void Decode(byte[] data) {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            whoSync = rd.ReadUInt32();
            skillIndex4Sync = rd.ReadInt32();
            targetForce = rd.ReadInt32();
            targetSync = rd.ReadUInt32();
            pathSync = rd.ReadInt32();
            distance = rd.ReadSingle();
            point = new Vector3(rd.ReadSingle(), rd.ReadSingle(), rd.ReadSingle());

            rd.Close();
            ms.Close();
        }

        public void Process() {
            var oppoPlayer = PlayerManager.Instance.Opponent;
            // A negative targetForce means no target and a negative pathSync means no path; both
            // are passed on as null.
            var targetPlayer = targetForce < 0 ? null : PlayerManager.Instance[Functions.TranslateForce(targetForce)];
            var se = oppoPlayer.Hero._SyncStateMachine as Entity.HeroSM;

            Entity.Entity target = targetPlayer == null ? null : targetPlayer.FindBySyncID(targetSync);

            PathEx path = pathSync < 0 ? null : PathManagerEx.Instance[pathSync];

            // Preparation takes the target, path, distance and point first; playing then needs
            // only the skill index.
            se._iSyncPrepareSkill(skillIndex4Sync, target, path, distance, point);
            se._iSyncPlayerSkill(skillIndex4Sync);
        }
        #endregion
    }
}
