/*
 * Holds one received packet as its signature and body bytes.
 */
using UnityEngine;

namespace STAR.Net {
    public class RcvMsg {
        public PacketSignature Sign;
        public byte[] Body;
        public RcvMsg(PacketSignature sign, byte[] body)
        {
            Sign = sign;
            Body = body;
        }
    }
}
