/*
 * Carries one buff application between the two sides: the sender's force and sync number, the
 * receiver's force and sync number, and the buff's sync number. Encode and Decode use the same
 * field order, giving a 20-byte body of five 4-byte values. Process resolves both entities through
 * PlayerManager and applies the buff to the receiver with the sender as its source.
 */
using System;
using System.Linq;

using System.IO;
using STAR.Util;
using STAR.Entity;
using STAR.Player;
using UnityEngine;

namespace STAR.Net.Packet {
public class AddBuff : IPacketData {
    int sdForce;
    uint sdSync;
    int rcForce;
    uint rcSync;
    uint buffSync;

    public AddBuff() { ; }

    public AddBuff(int sdForce, uint sdSync, int rcForce, uint rcSync, uint buffSync) {
        this.sdForce = sdForce;
        this.sdSync = sdSync;
        this.rcForce = rcForce;
        this.rcSync = rcSync;
        this.buffSync = buffSync;
    }

    #region IPacketData implements
    public PacketSignature Signature { get { return PacketSignature.AddBuff; } }

    public byte[] Encode() {
        MemoryStream ms = new MemoryStream();
        BinaryWriter wr = new BinaryWriter(ms);

        wr.Write(sdForce);
        wr.Write(sdSync);
        wr.Write(rcForce);
        wr.Write(rcSync);
        wr.Write(buffSync);

        wr.Close();
        var res = ms.ToArray();
        ms.Close();
        return res;
    }

    public void Decode(byte[] data) {
        MemoryStream ms = new MemoryStream(data);
        BinaryReader rd = new BinaryReader(ms);

        sdForce = rd.ReadInt32();
        sdSync = rd.ReadUInt32();
        rcForce = rd.ReadInt32();
        rcSync = rd.ReadUInt32();
        buffSync = rd.ReadUInt32();

        rd.Close();
        ms.Close();
    }

    /// <summary>
    /// A missing sender throws; Receive catches and logs it, and the buff is not applied.
    /// </summary>
    public void Process() {
        var sdPlayer = PlayerManager.Instance[Functions.TranslateForce(sdForce)];
        Entity.Entity sdEntity = sdPlayer.FindBySyncID(sdSync);
        Entity.Entity rcEntity = PlayerManager.Instance[Functions.TranslateForce(rcForce)].FindBySyncID(rcSync);

        if (sdEntity == null)
            throw new System.Exception("sd is null");

        rcEntity._SyncAddBuff(buffSync, sdEntity);

        UnityEngine.Debug.Log(string.Format("网络传输远程信息: {0} Net={1} buff={2}", rcEntity._data.Name, rcEntity.NetSyncID, buffSync));
    }
    #endregion
}

}
