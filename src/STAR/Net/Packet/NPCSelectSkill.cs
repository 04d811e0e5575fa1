/*
 * Carries an NPC's skill choice: the skill index, the acting entity and its target as force and
 * sync pairs, an optional path with a distance along it, and a point. The body is 40 bytes: six
 * 4-byte integers, the path distance and three floats for the point, written and read in the same
 * order. Process looks both entities up and hands the choice to the sender's sync state machine.
 */
using System.Linq;

using System.IO;
using STAR.Util;
using STAR.Config;
using STAR.Player;
using STAR.Entity;
using UnityEngine;

namespace STAR.Net.Packet
{
    public class NPCSelectSkill : IPacketData
    {
        int index;
        int sendForce;
        uint sendSync;
        int targetForce;
        uint targetSync;
        int pathIndex;
        float pathDistance;
        Vector3 point;
        public NPCSelectSkill() { }
        public NPCSelectSkill(int index,int sendForce,uint sendSync,int targetForce,uint targetSync, int pathIndex, float pathDistance, Vector3 point)
        {
            this.index = index;
            this.sendForce = sendForce;
            this.sendSync = sendSync;
            this.targetForce = targetForce;
            this.targetSync = targetSync;
            this.pathIndex = pathIndex;
            this.pathDistance = pathDistance;
            this.point = point;
        }

        public PacketSignature Signature { get { return PacketSignature.NPCSelectSkill; } }

        public byte[] Encode()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(index);
            wr.Write(sendForce);
            wr.Write(sendSync);
            wr.Write(targetForce);
            wr.Write(targetSync);
            wr.Write(pathIndex);
            wr.Write(pathDistance);
            // The vector goes out as its x, y and z floats; Decode rebuilds it in the same order,
            // since C# evaluates the constructor arguments left to right.
            wr.Write(point.x);
            wr.Write(point.y);
            wr.Write(point.z);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }
        public void Decode(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            index = rd.ReadInt32();
            sendForce = rd.ReadInt32();
            sendSync = rd.ReadUInt32();
            targetForce = rd.ReadInt32();
            targetSync = rd.ReadUInt32();
            pathIndex = rd.ReadInt32();
            pathDistance = rd.ReadSingle();
            point = new Vector3(rd.ReadSingle(), rd.ReadSingle(), rd.ReadSingle());

            rd.Close();
            ms.Close();
        }
        public void Process()
        {
            var send = PlayerManager.Instance[Functions.TranslateForce(sendForce)];
            var tar = PlayerManager.Instance[Functions.TranslateForce(targetForce)];
            Entity.Entity sender = send.FindBySyncID(sendSync);
            Entity.Entity receiver = tar.FindBySyncID(targetSync);
            // If either entity is not known locally, the packet is logged and dropped rather than
            // throwing.
            if(sender==null || receiver == null)
            {
                UnityEngine.Debug.LogError(string.Format("NPCSelectSkill: sender{0} or receiver{1} not found. ", sendSync, targetSync));
                return;
            }
            // A negative pathIndex means no path and passes null; any other value selects a path
            // from PathManagerEx.
            sender._SyncStateMachine._SyncSkillSelect(index, receiver, pathIndex < 0 ? null : PathManagerEx.Instance[pathIndex], pathDistance, point);
        }
    }
}
