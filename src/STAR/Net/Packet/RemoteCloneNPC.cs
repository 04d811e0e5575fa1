/*
 * Carries an NPC clone made on the other side so it can be repeated here: the prototype entity,
 * the weak value, a reference entity, the facing direction, and the force and sync number the
 * clone gets. The 32-byte body is eight 4-byte values, with the direction sent as an int. Process
 * finds the prototype and the reference by their force and sync pairs, clones through the target
 * player, then stamps the clone with the sender's sync number.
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
    public class RemoteCloneNPC : IPacketData
    {
        int ptForce;
        uint ptSync;
        float weak;
        int refForce;
        uint refSync;
        ERunDirection dir;          // NPC面向方向
        int entityForce;
        uint entitySync;            // NPC同步编号

        public RemoteCloneNPC() { }
        public RemoteCloneNPC(int ptForce, uint ptSync, float weak, int refForce, uint refSync, ERunDirection dir,int entityForce,uint entitySync)
        {
            this.ptForce = ptForce;
            this.ptSync = ptSync;
            this.weak = weak;
            this.refForce = refForce;
            this.refSync = refSync;
            this.dir = dir;
            this.entityForce = entityForce;
            this.entitySync = entitySync;
        }

        public PacketSignature Signature { get { return PacketSignature.RemoteCloneNPC; } }

        public byte[] Encode()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(ptForce);
            wr.Write(ptSync);
            wr.Write(weak);
            wr.Write(refForce);
            wr.Write(refSync);
            // The enum is sent as its int value, so both sides need the same ERunDirection
            // numbering.
            wr.Write((int)dir);
            wr.Write(entityForce);
            wr.Write(entitySync);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }
        public void Decode(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            ptForce = rd.ReadInt32();
            ptSync = rd.ReadUInt32();
            weak = rd.ReadSingle();
            refForce = rd.ReadInt32();
            refSync = rd.ReadUInt32();
            dir = (ERunDirection)rd.ReadInt32();
            entityForce = rd.ReadInt32();
            entitySync = rd.ReadUInt32();

            rd.Close();
            ms.Close();
        }
        public void Process()
        {
            PlayerBase target = PlayerManager.Instance[Functions.TranslateForce(entityForce)];
            PlayerBase cfgp = PlayerManager.Instance[Functions.TranslateForce(ptForce)];
            PlayerBase cfgr = PlayerManager.Instance[Functions.TranslateForce(refForce)];
            Entity.Entity pt = cfgp.FindBySyncID(ptSync);
            Entity.Entity r = cfgr.FindBySyncID(refSync);
            Entity.NPCEntity cloned = target.CloneNPC(pt, weak, r, dir, false);
            // Sets the clone's NetSyncID to entitySync, the number sent by the other side.
            cloned.NetSyncID = entitySync;
        }
    }
}
