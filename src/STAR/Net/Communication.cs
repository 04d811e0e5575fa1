/*
 * Sits between game code and a WiFi or Bluetooth transport. Start replaces any running connection,
 * and the new transport calls OnRcvMsg from its own thread. OnRcvMsg decodes the body with the
 * decoder registered for its signature and queues the result. Process, on the caller's thread,
 * drains the queue and runs each packet. Send frames the encoded body behind the same 8-byte
 * header the Bluetooth receiver checks: the signature, then the body length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using STAR.Net.Packet;
using System.Net.Sockets;

namespace STAR.Net
{
    public class Communication : IRegister
    {
        /// <summary>
        /// Written by the transport's thread and read by Process, so each access is guarded by a
        /// lock on the queue.
        /// </summary>
        private Queue<IPacketData> mInQueue = new Queue<IPacketData>();
        private Dictionary<PacketSignature, Func<byte[], IPacketData>> mDecodeMap =
            new Dictionary<PacketSignature, Func<byte[], IPacketData>>();
        public Communication()
        {
            // Installs every default decoder, and any later Register call for the same signature
            // replaces it.
            DefaultDecoder.Register(this);
        }

        public void Register(PacketSignature sign, Func<byte[], IPacketData> decode)
        {
            // Uses indexer assignment, so registering a signature twice keeps the last decoder
            // instead of throwing.
            mDecodeMap[sign] = decode;
        }

        private Connection mConnection = null;
        public StateType State
        {
            get
            {
                if (mConnection == null)
                {
                    return StateType.NONE;
                }
                return mConnection.State;
            }
        }

        public List<ActiveHost> RemoteList
        {
            get
            {
                if (mConnection != null)
                {
                    return mConnection.RemoteList;
                }
                return null;
            }
        }

        public bool NetworkReady
        {
            get
            {
                if (mConnection != null &&
                    mConnection.State == StateType.READY)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Stopping first ensures that only one connection runs at a time. Any layer other than
        /// WIFI selects Bluetooth.
        /// </summary>
        public void Start(ModeType mode, LayerType layer)
        {
            Stop();
            if (layer == LayerType.WIFI)
            {
                WiFi wifi = new WiFi();
                wifi.PostMessageAction = OnRcvMsg;
                mConnection = wifi;
            }
            else
            {
                Bluetooth bt = new Bluetooth();
                bt.PostMessageAction = OnRcvMsg;
                mConnection = bt;
            }
            mConnection.Start(mode);
        }

        public void Stop()
        {
            Debug.Log("Communication::Stop");
            if (mConnection != null) {
                mConnection.Stop();
                mConnection = null;
            }
        }

        public void Connect(string remoteAddress)
        {
            if(mConnection!=null){
                mConnection.Connect(remoteAddress);
            }
        }

        /// <summary>
        /// A signature with no decoder throws KeyNotFoundException, and so does a failing decoder.
        /// Both are logged and the packet is dropped.
        /// </summary>
        public void OnRcvMsg(PacketSignature pakSign, byte[] rcvBody)
        {
            IPacketData pakData = null;
            try
            {
                pakData = mDecodeMap[pakSign](rcvBody);
            }
            catch (Exception e)
            {
                Debug.Log("Communication::OnMsg, ({0})解码失败, " + pakSign + e.Message);
                return;
            }
            lock (mInQueue)
            {
                mInQueue.Enqueue(pakData);
            }
        }

        public void Send(IPacketData pakData)
        {
            if (mConnection == null)
            {
                return;
            }
            byte[] pakBody = pakData.Encode();
            // A 20-byte body gives a 28-byte message: the signature in bytes 0 to 3, 20 in bytes 4
            // to 7, and the body from byte 8. BitConverter uses machine byte order, matching the
            // Bluetooth receiver, which rejects messages longer than 512 bytes.
            byte[] sendData = new byte[CommunicationSetting.PackHeadLength + pakBody.Length];
            byte[] pknSign = BitConverter.GetBytes((Int32)pakData.Signature);
            byte[] pknLength = BitConverter.GetBytes(pakBody.Length);

            Array.Copy(pknSign, 0, sendData, 0, 4);
            Array.Copy(pknLength, 0, sendData, 4, 4);
            Array.Copy(pakBody, 0, sendData, 8, pakBody.Length);
            mConnection.Send(sendData);
        }

        /// <summary>
        /// A packet whose Process throws is logged, and the loop goes on to the next packet.
        /// </summary>
        public void Process()
        {
            while (mInQueue.Count > 0)
            {
                IPacketData pakData = null;
                lock (mInQueue)
                {
                    pakData = mInQueue.Dequeue();
                }
                try
                {
                    pakData.Process();
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("Communication::Process Failed_{0}_{1}", e.Message, pakData != null ? pakData.Signature.ToString() : "null sig"));
                }
            }
        }
    }
}
