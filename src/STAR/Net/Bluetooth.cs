/*
 * Bridges to an Android Java object through Unity's JNI wrappers and exchanges packets with it as
 * hex strings. The constructor builds that object from the current Unity activity. If this fails,
 * the object stays null, State reports ERROR, and Start, Stop, Connect and Send only log and
 * return. Start launches a polling thread and, in MASTER mode, asks the Java side to accept. Each
 * received message is checked for length and header and passed, without its 8-byte header, to
 * PostMessageAction on that thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace STAR.Net
{
    public class Bluetooth : Connection
    {
        /// <summary>
        /// Called on the polling thread, not Unity's main thread. While it is null, the Java queue
        /// is not read and polling backs off.
        /// </summary>
        public Action<PacketSignature, byte[]> PostMessageAction;

        private AndroidJavaObject mJniBT = null;

        public Bluetooth()
        {
            try
            {
                // Attaches the calling thread to the Java VM before any JNI call on it.
                AndroidJNI.AttachCurrentThread();
                AndroidJavaObject currentActivity = null;
                // The using block disposes only the class handle; the activity object read from it
                // is kept for the constructor call.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                }
                mJniBT = new AndroidJavaObject("com.zalberen.Pigod.Net.RunUI", new object[] { currentActivity });
            }
            catch (Exception e)
            {
                mJniBT = null;
                mState = StateType.ERROR;
                Debug.Log("Bluetooth::Start, Exception:" + e.Message);
            }
        }

        private Thread mPopThread;

        /// <summary>
        /// The only state change in this class is to ERROR when construction fails; otherwise it
        /// stays NONE.
        /// </summary>
        private StateType mState = StateType.NONE;
        public override StateType State
        {
            get { return mState; }
        }

        public override List<ActiveHost> RemoteList
        {
            get
            {
                if (mJniBT != null)
                {
                    using (AndroidJavaObject remotes = mJniBT.Call<AndroidJavaObject>("getRemotes"))
                    {
                        if (remotes == null)
                        {
                            return null;
                        }
                        int len = remotes.Call<int>("size");
                        if (len == 0)
                        {
                            return null;
                        }
                    }
                }
                return null;
            }
        }

        private ModeType mMode = ModeType.MASTER;
        /// <summary>
        /// The mode is stored even when the Java object is missing.
        /// </summary>
        public override void Start(ModeType mode)
        {
            mMode = mode;
            if (mJniBT == null)
            {
                Debug.Log("Bluetooth::Start, Env is invalid.");
                return;
            }

            // Packets from the Java side are polled on their own thread in either mode.
            mPopThread = new Thread(PopRoutine);
            mPopThread.Start();

            if (mMode == ModeType.MASTER)
            {
                // The int result of doAccept is only logged.
                int i = mJniBT.Call<int>("doAccept");
                Debug.Log("Bluetooth::Start, 蓝牙模块开启接受模式 = " + i);
            }
        }

        public override void Stop()
        {
            if (mJniBT == null)
            {
                Debug.Log("Bluetooth::Stop, Env is invalid.");
                return;
            }
            // The Java side is reset before the pop thread is let go: once it is no longer
            // mPopThread, its loop ends.
            mJniBT.Call<int>("doInit");

            mPopThread = null;
        }

        public override void Connect(string remoteDevice)
        {
            if (mJniBT == null)
            {
                Debug.Log("Bluetooth::Stop, Env is invalid.");
                return;
            }
            // The remote device string is passed to the Java side unchanged, and its int result is
            // only logged.
            int i = mJniBT.Call<int>("doConnect", remoteDevice);
            Debug.Log("Bluetooth::Start, 蓝牙模块开启连接模式 = " + i);
        }

        public override void Send(byte[] sndData)
        {
            if (mJniBT == null)
            {
                Debug.Log("Bluetooth::Send, Env is invalid.");
                return;
            }
            // If the hex conversion returns null, nothing is sent.
            string hexString = HexConverter.ToHexString(sndData);
            if (hexString == null)
            {
                return;
            }
            mJniBT.Call<int>("doSendHexString", hexString);
        }

        private void PopRoutine()
        {
            // The poll interval adapts. Each empty poll adds 50 ms, up to 500 ms (reached after
            // nine empty polls), and any received message drops it back to 50 ms.
            int popInterval = 50;
            int inc = 50;
            int dec = 50;
            int maxPopInterval = 500;

            // Stop, or a later Start, replaces mPopThread, and this loop then exits after its
            // current sleep. An exception is logged and skips the sleep for that pass.
            while (mPopThread == Thread.CurrentThread)
            {
                try
                {
                    if (mJniBT == null || PostMessageAction == null)
                    {
                        popInterval += inc;
                    }
                    else
                    {
                        byte[] rcvMsg = null;
                        string hexString = mJniBT.Call<string>("popPackHexString");
                        if (hexString == null)
                        {
                            // nothing
                        }
                        else
                        {
                            rcvMsg = HexConverter.GetBytes(hexString);
                        }
                        if (rcvMsg == null)
                        {
                            popInterval += inc;
                        }
                        else
                        {
                            popInterval = dec;
                            // Accepts whole messages of 8 to 512 bytes inclusive.
                            if (rcvMsg.Length < CommunicationSetting.PackHeadLength
                                || rcvMsg.Length > CommunicationSetting.MaxPackLength)
                            {
                                Debug.Log("Bluetooth::PopRoutine, Bad packet length:" + rcvMsg.Length);
                            }
                            else
                            {
                                // The header holds the signature as an Int32 at offset 0 and the
                                // body length at offset 4, in machine byte order. A 20-byte
                                // message passes only with a signature from 0 to 28 and a length
                                // of 12.
                                int sign = BitConverter.ToInt32(rcvMsg, 0);
                                int len = BitConverter.ToInt32(rcvMsg, 4);
                                if (sign > 28 ||
                                    sign < 0 ||
                                    len != rcvMsg.Length - 8)
                                {
                                    Debug.Log("Bluetooth::PopRoutine, Bad packet head(T,S,L):"
                                        + rcvMsg.Length + sign + "," + len);
                                }
                                else
                                {
                                    // Copies out only the body, so the handler never sees the
                                    // header.
                                    byte[] rcvBody = new byte[len];
                                    Array.Copy(rcvMsg, 8, rcvBody, 0, len);
                                    PostMessageAction((PacketSignature)sign, rcvBody);
                                }
                            }
                        }
                    }
                    if (popInterval > maxPopInterval)
                    {
                        popInterval = maxPopInterval;
                    }
                    Thread.Sleep(popInterval);
                }
                catch (Exception e)
                {
                    Debug.Log("Bluetooth::PopRoutine, Exception:" + e.Message);
                }
            }
        }
    }
}
