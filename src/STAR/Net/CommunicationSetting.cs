/*
 * Holds the network settings shared by discovery, host expiry and packet framing; times are in
 * milliseconds and lengths in bytes.
 */
using System;

namespace STAR.Net
{
    class CommunicationSetting
    {
        /// <summary>
        /// When set, the environment variable replaces the default discovery address; it is read
        /// once, when the class is first used.
        /// </summary>
        public static String BroadcastAddress = Environment.GetEnvironmentVariable("STAR_BROADCAST_ADDRESS") ?? "234.234.0.1";
        public static Int32 BroadcastPort = 9090;
        public static Int32 BroadcastInterval = 500;
        public static Int32 DeadInterval = 1200000;
        public static Int32 CommunicationPort = 6060;
        public static Int32 RequiredLatency = 1000;
        public static Int32 MaxPackLength = 512;
        public static Int32 PackHeadLength = 8;
        public static Int32 PackLengthOffset = 4;
        public static Int32 PackSignatureOffset = 0;
    }
}
