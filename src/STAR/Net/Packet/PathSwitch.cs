/*
 * Carries a change of a path's default branch: which path, whether the child or the parent default
 * is set, and the new index. The body is 9 bytes, because the bool is written as a single byte
 * between the two integers.
 */
using System.IO;
using System.Linq;

using STAR.Config;
using STAR.Entity;
using STAR.Player;
using STAR.Util;

using UnityEngine;

namespace STAR.Net.Packet {
    public class PathSwitch :
        IPacketData {
        int pathIndex;
        bool isChild;
        int defaultIndex;

        /// <summary>
        /// Defaults to path -1, which Process treats as no path.
        /// </summary>
        public PathSwitch() : this(-1, true, 0) { ; }

        public PathSwitch(int pathIndex, bool isChild, int defaultIndex) {
            this.pathIndex = pathIndex;
            this.isChild = isChild;
            this.defaultIndex = defaultIndex;
        }

        public PacketSignature Signature {
            get { return PacketSignature.PathSwitch; }
        }

        public byte[] Encode() {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);

            wr.Write(pathIndex);
            wr.Write(isChild);
            wr.Write(defaultIndex);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }

        public void Decode(byte[] data) {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);

            pathIndex = rd.ReadInt32();
            isChild = rd.ReadBoolean();
            defaultIndex = rd.ReadInt32();

            rd.Close();
            ms.Close();
        }

        public void Process() {
            if (pathIndex >= 0) {
                PathEx path = PathManagerEx.Instance[pathIndex];
                // isChild picks whether defaultIndex replaces the path's _defaultChild or its
                // _defaultParent.
                if (isChild) {
                    path._defaultChild = defaultIndex;
                }
                else {
                    path._defaultParent = defaultIndex;
                }
            }
        }
    }
}
