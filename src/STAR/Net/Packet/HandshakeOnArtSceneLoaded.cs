/*
 * Defines a handshake packet whose 8-byte body is the two integers _major and _version. Decode
 * overwrites them from the wire, but Process does not compare them; it only makes sure the seeker
 * object exists.
 */
using System.IO;
using System.Linq;

namespace STAR.Net.Packet {
    public class HandshakeOnArtSceneLoaded :
        IPacketData {
        int _major = 720;
        int _version = 105;

        public HandshakeOnArtSceneLoaded() { }

        public byte[] Encode() {
            MemoryStream ms = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(ms);
            wr.Write(_major);
            wr.Write(_version);

            wr.Close();
            var res = ms.ToArray();
            ms.Close();
            return res;
        }

        public void Decode(byte[] data) {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader rd = new BinaryReader(ms);
            _major = rd.ReadInt32();
            _version = rd.ReadInt32();

            rd.Close();
            ms.Close();
        }

        public void Process() {
            // 另外一个玩家进入了美术场景.需要创建一个寻找对方场景存在的组件
            // 创建这个组件会使对方收到握手包，那么对方就会创建本地的存在
            UnityEngine.GameObject seekerObj = UnityEngine.GameObject.Find("/_loader_seeker_");
            // GameObject.Find with a leading slash looks only at root objects, so a repeated
            // handshake reuses the existing seeker instead of adding another.
            if (seekerObj == null) {
                seekerObj = new UnityEngine.GameObject("_loader_seeker_");
                seekerObj.AddComponent<CALoaderSeeker>();
            }
        }

        public PacketSignature Signature {
            get { return PacketSignature.HandshakeOnArtSceneLoaded; }
        }
    }
}
