/*
 * Defines a text packet whose body is the string encoded with Encoding.Default, so the text only
 * matches if both machines use the same default encoding.
 */
using System.Text;

namespace STAR.Net.Packet {
    /// <summary>
    /// 一个测试用的包，只能传输一个字符串，接收者会把接收到的字符串直接打印到log里面。
    /// </summary>
    public class Log :
        IPacketData {
        string _text;

        public Log() : this(null) { }

        public Log(string text) {
            _text = text;
        }

        public byte[] Encode() {
            if (_text != null) return Encoding.Default.GetBytes(_text);
            return null;
        }

        /// <summary>
        /// A null body leaves the previous text unchanged.
        /// </summary>
        public void Decode(byte[] data) {
            if (data != null) _text = Encoding.Default.GetString(data);
        }

        public void Process() {
            UnityEngine.Debug.Log(string.Format("Network:{0}", _text));
        }

        public PacketSignature Signature {
            get { return PacketSignature.Log; }
        }
    }

}
