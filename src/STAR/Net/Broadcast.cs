/*
 * Runs LAN discovery over UDP. A MASTER sends a datagram of three length-prefixed strings (the
 * signature, the player's pvp name and a fixed string) to the discovery address every
 * BroadcastInterval milliseconds. A CLIENT listens on BroadcastPort and records each sender whose
 * first string matches SIGNATURE as an ActiveHost keyed by IP address. The host list is shared
 * between the receive thread and RemoteList callers under a lock on the list itself. Each worker
 * loop ends at its first exception.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace STAR.Net
{
    class Broadcast
    {
        /// <summary>
        /// The receiver compares this exactly, so both sides must use the same value.
        /// </summary>
        public const string SIGNATURE = "PIGOD_SVC_2";

        /// <summary>
        /// Hosts are never removed, only skipped by RemoteList once dead. The list is cleared on
        /// each Start.
        /// </summary>
        private List<ActiveHost> mRemoteList = new List<ActiveHost>();

        private UdpClient mUDP = null;

        private IPEndPoint mBroadcastEP = null;

        private Thread mThread = null;

        private DateTime mLastTime = DateTime.Now;

        private ModeType mMode;

        /// <summary>
        /// Parsed once when the object is built, so a malformed configured address makes
        /// construction throw.
        /// </summary>
        private IPAddress mBroadcastAddress = IPAddress.Parse(CommunicationSetting.BroadcastAddress);

        public Broadcast()
        {
        }

        public void Start(ModeType mode)
        {
            // Clears hosts from any earlier run, so a restart begins discovery from scratch.
            mRemoteList.Clear();
            if(mode == ModeType.MASTER)
            {
                mMode = ModeType.MASTER;
                // The sender is not bound to a port, and EnableBroadcast lets it send to a
                // broadcast address.
                mUDP = new UdpClient();
                mUDP.EnableBroadcast = true;

                mBroadcastEP = new IPEndPoint(mBroadcastAddress, CommunicationSetting.BroadcastPort);

                mThread = new Thread(SendMessage);
                mThread.Start();
                Debug.Log("Broadcast::Init, Master started.");
            }
            else
            {
                mMode = ModeType.CLIENT;
                try
                {
                    // Binds the discovery port; if the bind fails, it is only logged and no
                    // receive thread starts. For the default address the first byte is 234, and
                    // 234 >> 4 = 14, so the group is joined.
                    mUDP = new UdpClient(CommunicationSetting.BroadcastPort);
                    mUDP.EnableBroadcast = true;
                    // Only a multicast group (224.0.0.0/4) is joined; another address is sent to directly.
                    if (mBroadcastAddress.GetAddressBytes()[0] >> 4 == 14)
                        mUDP.JoinMulticastGroup(mBroadcastAddress);
                    mThread = new Thread(RecvMessage);
                    mThread.Start();
                    Debug.Log("Broadcast::Init, Client started.");
                }
                catch (Exception)
                {
                    Debug.Log("Broadcast::Init, Client failed.");
                }
            }
        }

        /// <summary>
        /// Closing the socket makes a blocked send or receive fail, which ends the worker loop.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (mUDP != null)
                {
                    mUDP.Close();
                }
            }
            catch(Exception e)
            {
                Debug.Log("Broadcast::Fnit, " + e.Message);
            }
            mBroadcastEP = null;
            mUDP = null;
            mThread = null;
            if(mMode == ModeType.MASTER)
            {
                Debug.Log("Broadcast::Fnit, Master stoped.");
            }
            else
            {
                Debug.Log("Broadcast::Fnit, Client stoped.");
            }
        }

        /// <summary>
        /// The payload is rebuilt on each pass, so a change to the player name is sent on the next
        /// interval. BinaryWriter writes each string as a 7-bit-encoded length followed by UTF-8
        /// bytes.
        /// </summary>
        public void SendMessage()
        {
            while (true)
            {
                try
                {
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter(ms);
                    bw.Write(SIGNATURE);
                    bw.Write(STAR.Player.PlayerManager.Data.pvpInfo.name);
                    bw.Write("2.0.516");
                    bw.Flush();
                    byte[] sendData = ms.ToArray();
                    bw.Close();
                    ms.Close();
                    ms.Dispose();

                    // Any send failure, including use after Stop has closed or cleared mUDP, ends
                    // the loop.
                    mUDP.Send(sendData, sendData.Length, mBroadcastEP);
                    Thread.Sleep(CommunicationSetting.BroadcastInterval);
                }
                catch (Exception e)
                {
                    Debug.Log("Broadcast::SendMessage, " + e.Message);
                    break;
                }
            }
        }

        /// <summary>
        /// Checks Available and sleeps 10 ms when nothing is waiting, so Receive is called only
        /// when a datagram is ready. A datagram too short to hold three strings makes ReadString
        /// throw, which ends listening.
        /// </summary>
        public void RecvMessage()
        {
            IPEndPoint ep = null;
            while (true)
            {
                try
                {
                    if (mUDP.Available > 0)
                    {
                        byte[] recvData = mUDP.Receive(ref ep);
                        MemoryStream ms = new MemoryStream(recvData);
                        BinaryReader br = new BinaryReader(ms);
                        string sign = br.ReadString();
                        string user = br.ReadString();
                        string ver = br.ReadString();
                        br.Close();
                        ms.Close();
                        ms.Dispose();
                        // A mismatched signature is only logged, and the sender is not recorded.
                        if (sign == SIGNATURE)
                        {
                            // Receive fills ep with the sender, whose IP string becomes the host
                            // key.
                            UpdateHost(user, ver, ep.Address.ToString());
                        }
                        else
                        {
                            Debug.LogError("invalid signatrue: " + sign);
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("Broadcast::RecvMessage, " + e.Message);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs under the list lock. A known address has its user, version and time refreshed; an
        /// unknown one is appended.
        /// </summary>
        private void UpdateHost(string user, string ver, string remoteAddress)
        {
            lock (mRemoteList)
            {
                foreach (ActiveHost r in mRemoteList)
                {
                    if (r.Address == remoteAddress)
                    {
                        r.User = user;
                        r.Version = ver;
                        r.Active();
                        return;
                    }
                }
                ActiveHost remote = new ActiveHost(user, ver, remoteAddress);
                mRemoteList.Add(remote);
                Debug.Log("Broadcast::UpdateHost, N:" + remoteAddress);
            }
        }

        /// <summary>
        /// Returns a new list of hosts that are not dead, or null rather than an empty list when
        /// there are none.
        /// </summary>
        public List<ActiveHost> RemoteList()
        {
            List<ActiveHost> ret = new List<ActiveHost>();
            lock (mRemoteList)
            {
                foreach (ActiveHost r in mRemoteList)
                {
                    if (r.Dead)
                    {
                        continue;
                    }
                    ret.Add(r);
                }
            }
            if (ret.Count > 0)
            {
                return ret;
            }
            else
            {
                return null;
            }
        }

    }
}
