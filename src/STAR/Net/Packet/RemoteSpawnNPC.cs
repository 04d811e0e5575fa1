/*
 * Holds four packet types that spawn an NPC on this side to mirror one the peer spawned. They
 * differ only in placement: no position, a path index with distance and direction, a reference
 * entity plus a recycled entity and its recycler, or a reference entity alone. Each Encode writes
 * its fields with BinaryWriter and the matching Decode reads them in exactly the same order, so a
 * field added to one must go at the same position in the other. Every Process ends the same way:
 * spawn through the player for the translated force, pass the child sync ID to
 * _iSyncDefaultPassengerNet, then set the NPC's NetSyncID.
 */
using System;
using System.IO;
using STAR.Entity;
using STAR.Config;
using STAR.Player;
using STAR.Util;
namespace STAR.Net.Packet {
  #region frontline
  // spawn without position
  public class RemoteSpawnNPC : IPacketData {
    /// <summary>
    /// _id and _lv go straight to SpawnNPC. _syncid becomes the new NPC's NetSyncID and
    /// _syncid_child goes to _iSyncDefaultPassengerNet.
    /// </summary>
    private UInt32 _id;
    private int _lv;
    private int _force;
    private UInt32 _syncid;
    private UInt32 _syncid_child;
    public RemoteSpawnNPC() { }
    public RemoteSpawnNPC(UInt32 id, int level, int force, UInt32 syncid, UInt32 syncid_child) {
      _id = id;
      _lv = level;
      _force = force;
      _syncid = syncid;
      _syncid_child = syncid_child;
    }
    /// <summary>
    /// The payload is uint, int, int, uint and uint, which is 20 bytes in BinaryWriter's
    /// little-endian layout.
    /// </summary>
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(_id);
      writer_.Write(_lv);
      writer_.Write(_force);
      writer_.Write(_syncid);
      writer_.Write(_syncid_child);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      _id         = reader_.ReadUInt32();
      _lv         = reader_.ReadInt32();
      _force      = reader_.ReadInt32();
      _syncid     = reader_.ReadUInt32();
      _syncid_child = reader_.ReadUInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // The two true arguments and EEntityTypeFlags.None are fixed here; this packet carries no
      // flags of its own.
      NPCEntity e_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(_force)].SpawnNPC(_id, _lv, true,true, EEntityTypeFlags.None);
      // The child sync ID is applied before NetSyncID is set, the same order used by all four
      // classes in this file.
      e_._iSyncDefaultPassengerNet(_syncid_child);
      e_.NetSyncID = _syncid;
    }
    public PacketSignature Signature { get { return PacketSignature.RemoteSpawnNPC; } }
  }
  #endregion
  #region extraline v2
  /// <summary>
  /// Adds path placement to the RemoteSpawnNPC fields: a path index, an absolute distance, a run
  /// direction and extra type flags. The payload is 36 bytes in all.
  /// </summary>
  public class RemoteSpawnNPCAt : IPacketData {
    private UInt32 _id;
    private int _lv;
    private int _force;
    private UInt32 _syncid;
    private UInt32 _syncid_child;
    private int _pathid;
    private float _dist;
    private ERunDirection _dir;
    private EEntityTypeFlags _addFlags;
    public RemoteSpawnNPCAt() { }
    public RemoteSpawnNPCAt(UInt32 id, int level, int force, UInt32 syncid, UInt32 syncid_child, int pathid, float dist, ERunDirection dir, EEntityTypeFlags addFlags) {
      _id = id;
      _lv = level;
      _force = force;
      _syncid = syncid;
      _syncid_child = syncid_child;
      _pathid = pathid;
      _dist = dist;
      _dir = dir;
      _addFlags = addFlags;
    }
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(_id);
      writer_.Write(_lv);
      writer_.Write(_force);
      writer_.Write(_syncid);
      writer_.Write(_syncid_child);
      writer_.Write(_pathid);
      writer_.Write(_dist);
      writer_.Write((int)_dir);
      // The direction and flags are cast to int for the wire and cast back in Decode, so both ends
      // must share the same enum values.
      writer_.Write((int)_addFlags);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      _id         = reader_.ReadUInt32();
      _lv         = reader_.ReadInt32();
      _force      = reader_.ReadInt32();
      _syncid     = reader_.ReadUInt32();
      _syncid_child = reader_.ReadUInt32();
      _pathid     = reader_.ReadInt32();
      _dist       = reader_.ReadSingle();
      _dir        = (ERunDirection)reader_.ReadInt32();
      _addFlags   = (EEntityTypeFlags)reader_.ReadInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // The path index is checked before anything is spawned. An index below 0 or at or above
      // Count is logged and the packet is dropped.
      if (_pathid < 0 || _pathid >= Singleton<PathManagerEx>.Instance.Count) {
        UnityEngine.Debug.LogError(string.Format("RemoteSpawnNPCAt: invalid pathid{0}. ", _pathid));
        return;
      }
      // This overload takes the path, direction and distance, a false argument and the flags sent
      // by the peer.
      NPCEntity e_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(_force)].SpawnNPC(_id, _lv, true,true, Singleton<PathManagerEx>.Instance[_pathid], _dir, _dist, false, _addFlags);
      e_._iSyncDefaultPassengerNet(_syncid_child);
      e_.NetSyncID = _syncid;
    }
    public PacketSignature Signature { get { return PacketSignature.RemoteSpawnNPCAt; } }
  }
  #endregion
  #region 远程生成NPC - 回收实体生成
  /// <summary>
  /// 远程生成NPC - 回收实体生成
  /// </summary>
  public class RemoteSpawnNPCByRecycle : IPacketData {
    /// <summary>
    /// Three entities travel as force and sync ID pairs. Process resolves the ref pair to
    /// refEntity, the rcy pair to recycled and the sd pair to recyclerSender.
    /// </summary>
    private UInt32 id;
    private int level;
    private int force;
    private int refForce;
    private UInt32 refSync;
    private ERunDirection dir;
    private int rcyForce;
    private UInt32 rcySync;
    private int sdForce;
    private UInt32 sdSync;
    private UInt32 _syncid;
    private UInt32 _syncid_child;

    public RemoteSpawnNPCByRecycle() { }
    /// <summary>
    /// The constructor takes syncid and syncid_child early, but Encode writes them last; only the
    /// order in Encode and Decode defines the wire layout.
    /// </summary>
    public RemoteSpawnNPCByRecycle(UInt32 id, int level,
      int force, UInt32 syncid, UInt32 syncid_child, 
      int refForce, UInt32 refSync,
      ERunDirection dir, 
      int rcyForce, UInt32 rcySync,
      int sdForce, UInt32 sdSync) {
        this.id = id;
        this.level = level;
        this.force = force;
        this.refForce = refForce;
        this.refSync = refSync;
        this.dir = dir;
        this.rcyForce = rcyForce;
        this.rcySync = rcySync;
        this.sdForce = sdForce;
        this.sdSync = sdSync;
        this._syncid = syncid;
        this._syncid_child = syncid_child;
      }
    public PacketSignature Signature {
      get { return PacketSignature.RemoteSpawnNPCByRecycle; }
    }

    /// <summary>
    /// The wire order is id, level, force, refForce, refSync, dir, rcyForce, rcySync, sdForce,
    /// sdSync, _syncid and _syncid_child. These are twelve 4-byte values, 48 bytes in all.
    /// </summary>
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(id);
      writer_.Write(level);
      writer_.Write(force);
      writer_.Write(refForce);
      writer_.Write(refSync);
      writer_.Write((int)dir);
      writer_.Write(rcyForce);
      writer_.Write(rcySync);
      writer_.Write(sdForce);
      writer_.Write(sdSync);
      writer_.Write(_syncid);
      writer_.Write(_syncid_child);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }

    /// <summary>
    /// The fields must be read in exactly the order Encode wrote them; a swap would silently mix
    /// the force and sync values.
    /// </summary>
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      id = reader_.ReadUInt32();
      level = reader_.ReadInt32();
      force = reader_.ReadInt32();
      refForce = reader_.ReadInt32();
      refSync = reader_.ReadUInt32();
      dir = (ERunDirection)reader_.ReadInt32();
      rcyForce = reader_.ReadInt32();
      rcySync = reader_.ReadUInt32();
      sdForce = reader_.ReadInt32();
      sdSync = reader_.ReadUInt32();
      _syncid = reader_.ReadUInt32();
      _syncid_child = reader_.ReadUInt32();
      reader_.Close();
      ms_.Close();
    }

    public void Process() {
      // find by sync
      Entity.Entity refEntity = Singleton<PlayerManager>.Instance[Functions.TranslateForce(refForce)].FindBySyncID(refSync);
      // find recycle entity and sender
      Entity.Entity recycled = Singleton<PlayerManager>.Instance[Functions.TranslateForce(rcyForce)].FindBySyncID(rcySync);
      // All three lookups run first, each under its own translated force, which can differ from
      // the force the NPC is spawned for.
      Entity.Entity recyclerSender = Singleton<PlayerManager>.Instance[Functions.TranslateForce(sdForce)].FindBySyncID(sdSync);
      // If any of the three is missing, nothing is spawned. The log shows all three sync IDs but
      // not which one failed.
      if (refEntity == null || recycled == null || recyclerSender == null) {
        UnityEngine.Debug.LogError(string.Format("RemoteSpawnNPCByRecycle: refEntity{0}, recycled{1} or sender{2} not found. ", refSync, rcySync, sdSync));
        return;
      }
      // spawn npc
      NPCEntity npc = Singleton<PlayerManager>.Instance[Functions.TranslateForce(force)].SpawnNPCByRecycle(id, level, refEntity, dir, false, recycled, recyclerSender);
      // The spawn call gets no path or distance; placement comes from refEntity and dir, and the
      // recycled entity and its recycler are passed along.
      npc._iSyncDefaultPassengerNet(_syncid_child);
      npc.NetSyncID = _syncid;
    }
  }
  #endregion
  #region SpawnNPCRefEntity 远程生成NPC - 附于实体
  /// <summary>
  /// Places the NPC relative to a reference entity instead of a path. refForce and refSync take the
  /// place of the path index and distance, so the payload is still 36 bytes.
  /// </summary>
  public class RemoteSpawnNPCRef : IPacketData {
    private UInt32 _id;
    private int _lv;
    private int _force;
    private UInt32 _syncid;
    private UInt32 _syncid_child;
    private int _refForce;
    private UInt32 _refSync;
    private ERunDirection _dir;
    private EEntityTypeFlags _addFlags;
    public RemoteSpawnNPCRef() { }
    public RemoteSpawnNPCRef(UInt32 id, int level,
      int force, UInt32 syncid, UInt32 syncid_child, 
      int refForce, UInt32 refSync,
      ERunDirection dir, EEntityTypeFlags addFlags) {
      _id = id;
      _lv = level;
      _force = force;
      _syncid = syncid;
      _syncid_child = syncid_child;
      _refForce = refForce;
      _refSync = refSync;
      _dir = dir;
      _addFlags = addFlags;
    }
    public byte[] Encode() {
      MemoryStream ms_ = new MemoryStream();
      BinaryWriter writer_ = new BinaryWriter(ms_);
      writer_.Write(_id);
      writer_.Write(_lv);
      writer_.Write(_force);
      writer_.Write(_syncid);
      writer_.Write(_syncid_child);
      writer_.Write(_refForce);
      writer_.Write(_refSync);
      writer_.Write((int)_dir);
      writer_.Write((int)_addFlags);
      writer_.Close();
      byte[] bytes_ = ms_.ToArray();
      ms_.Close();
      return bytes_;
    }
    public void Decode(byte[] data) {
      MemoryStream ms_ = new MemoryStream(data);
      BinaryReader reader_ = new BinaryReader(ms_);
      _id         = reader_.ReadUInt32();
      _lv         = reader_.ReadInt32();
      _force      = reader_.ReadInt32();
      _syncid     = reader_.ReadUInt32();
      _syncid_child = reader_.ReadUInt32();
      _refForce   = reader_.ReadInt32();
      _refSync    = reader_.ReadUInt32();
      _dir        = (ERunDirection)reader_.ReadInt32();
      _addFlags   = (EEntityTypeFlags)reader_.ReadInt32();
      reader_.Close();
      ms_.Close();
    }
    public void Process() {
      // The reference entity is found under its own translated force, which may differ from
      // _force.
      Entity.Entity target_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(_refForce)].FindBySyncID(_refSync);
      // This overload takes the reference entity, the direction, a false argument and the flags
      // sent by the peer.
      NPCEntity e_ = Singleton<PlayerManager>.Instance[Functions.TranslateForce(_force)].SpawnNPC(_id, _lv, true,true, target_, _dir, false, _addFlags);
      e_._iSyncDefaultPassengerNet(_syncid_child);
      e_.NetSyncID = _syncid;
    }
    public PacketSignature Signature { get { return PacketSignature.RemoteSpawnNPCRef; } }
  }
  #endregion
}
