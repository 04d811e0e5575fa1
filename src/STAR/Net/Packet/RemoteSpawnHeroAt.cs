/*
 * Carries a hero spawned by the opponent: its id, level, sync number, skill list, path index,
 * distance along the path, direction and extra entity flags. The body length varies with the skill
 * list: 12 bytes, a 4-byte count, 8 bytes per skill, then 16 bytes, so two skills give 12 + 4 + 16
 * + 16 = 48 bytes. Process spawns the hero for the opponent player, gives it the sync number and
 * adds the skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using STAR.Player;
using STAR.Config;
using STAR.Entity;

namespace STAR.Net.Packet {
    public class RemoteSpawnHeroAt : IPacketData {
        uint _id;
        int _lv;
        uint _syncid;
        List<SkillConfig> _skills;
        int _pathid;
        float _dist;
        ERunDirection _dir;
        EEntityTypeFlags _addFlags;

        public RemoteSpawnHeroAt() { ; }
        public RemoteSpawnHeroAt(uint id, int level, uint syncid, List<SkillConfig> skills, int pathid, float dist, ERunDirection dir, EEntityTypeFlags addFlags) {
            this._id = id;
            this._lv = level;
            this._syncid = syncid;
            this._skills = skills;
            this._pathid = pathid;
            this._dist = dist;
            this._dir = dir;
            this._addFlags = addFlags;
        }

        public byte[] Encode() {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(_id);
            wr.Write(_lv);
            wr.Write(_syncid);

            // A null list and an empty list both go out as count 0, and Decode turns either into
            // an empty list.
            if (_skills == null || _skills.Count == 0)
                wr.Write((int)0);
            else {
                wr.Write(_skills.Count);
                for (int i = 0; i < _skills.Count; ++i) {
                    wr.Write(_skills[i].id);
                    wr.Write(_skills[i].level);
                }
            }

            wr.Write(_pathid);
            wr.Write(_dist);
            wr.Write((int)_dir);
            wr.Write((int)_addFlags);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }

        public void Decode(byte[] data) {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            _id = rd.ReadUInt32();
            _lv = rd.ReadInt32();
            _syncid = rd.ReadUInt32();

            int skillCnt = rd.ReadInt32();
            // Each skill takes 8 bytes, so a count larger than the remaining bytes allow is
            // rejected before the list is allocated; with 32 bytes left, any count above 4 throws.
            // Negative counts throw too.
            if (skillCnt < 0 || skillCnt > (ms.Length - ms.Position) / 8)
                throw new InvalidDataException(string.Format("invalid skill count {0}", skillCnt));
            _skills = new List<SkillConfig>(skillCnt);
            for (int i = 0; i < skillCnt; ++i) {
                _skills.Add(new SkillConfig(rd.ReadUInt32(), rd.ReadInt32()));
            }

            _pathid = rd.ReadInt32();
            _dist = rd.ReadSingle();
            _dir = (ERunDirection)rd.ReadInt32();
            _addFlags = (EEntityTypeFlags)rd.ReadInt32();

            rd.Close();
            ms.Close();
        }

        public void Process() {
            UnityEngine.Debug.Log(string.Format("_NET_RemoteSpawnHeroAt {0} Skills: {1}", _id, _skills == null ? "No Skill?" : _skills.Count.ToString()));
            // The level and the extra flags are decoded but not used here; _pathid indexes
            // PathManagerEx directly.
            HeroEntity remote = PlayerManager.Instance.Opponent.SpawnHero(_id, PathManagerEx.Instance[_pathid], _dir, _dist);
            remote.NetSyncID = _syncid;
            remote.AddSkills(_skills);
        }

        public PacketSignature Signature {
            get { return PacketSignature.RemoteSpawnHeroAt; }
        }
    }
}
