/*
 * Carries length-framed byte packets over one TCP connection, which the game uses as its Wi-Fi
 * link between a master, which runs Broadcast and TcpService and accepts a peer, and a client,
 * which connects to an IP address. TcpStream owns a TcpClient and three worker threads. The
 * connect thread makes the connection. The send thread drains a locked queue that a
 * ManualResetEvent signals. The receive thread reads header-then-body frames. It reports
 * Connected, Recved, Error and Disconnected through OnEvent from those threads, never from the
 * caller. WiFi starts Broadcast (and TcpService on the master), keeps one TcpStream, stops the
 * broadcast and service once a stream is up, and on any stream failure runs Packet.Exit and drops
 * the stream.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.Threading;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace STAR.Net
{
    /// <summary>
    /// Either wraps an already connected TcpClient (state READY) or connects later to an IP address
    /// on CommunicationSetting.CommunicationPort (state WAIT). The state becomes ERROR when a
    /// constructor fails or a worker fails while not stopping, and NONE after Stop.
    /// </summary>
    internal class TcpStream
    {
        public delegate void DelegateClientEventMethod(CommunicationEventType eventType, object eventData);
        /// <summary>
        /// eventData is this stream for Connected, an RcvMsg for Recved, and null for Error and
        /// Disconnected; handlers run on a worker thread.
        /// </summary>
        public event DelegateClientEventMethod OnEvent = null;
        public StateType State { get { return mState; } }
        /// <summary>
        /// Data can be queued before the connection exists, because Start signals the event when
        /// the queue already holds data. The send thread writes while holding this same lock, so a
        /// call here waits while a write is in progress.
        /// </summary>
        public void Send(byte[] sndData)
        {
            lock (mOutQueue)
            {
                mOutQueue.Enqueue(sndData);
                mOutEvent.Set();
            }
        }

        public void Start()
        {
            mStopping = false;
            // The event must be set exactly when the queue holds data. The send thread dequeues
            // without checking, and Dequeue on an empty queue throws, which that thread reports as
            // Disconnected. Stop leaves the event set, so it is reset here on restart.
            if (mOutQueue.Count > 0)
                mOutEvent.Set();
            else
                mOutEvent.Reset();

            // A stream built from an accepted client is already connected, so its workers start at
            // once and no Connected event is raised.
            if (mStream != null)
            {
                OnConnected();
                Debug.Log("TcpStream::Start, TCP连接开始通讯.");
                return;
            }

            // When the address failed to parse, mRemoteEP is null, Start does nothing and the
            // state stays ERROR.
            if (mRemoteEP != null)
            {
                mConnectThread = new Thread(ConnectRoutine);
                mConnectThread.Start();
                Debug.Log("TcpStream::Start, TCP开始尝试连接.");
            }
        }

        public void Stop()
        {
            // Set before the client is closed, so the worker threads that fail because of the
            // close return quietly instead of raising Error or Disconnected.
            mStopping = true;
            try
            {
                if (mStream != null)
                    mStream.Close();
                // Closing the stream ends the connect and receive threads; the send thread wakes
                // here, sees mStopping and ends.
                mOutEvent.Set();
                // Only the references are dropped; the threads are not joined and may still be
                // finishing after Stop returns.
                mConnectThread = null;
                mSendThread = null;
                mRecvThread = null;
            }
            catch (System.Exception e)
            {
                Debug.Log("TcpStream::Stop, Exception:" + e.Message);
            }
            mState = StateType.NONE;
        }

        public TcpStream(string remoteAddress)
        {
            try
            {
                mRemoteEP = new IPEndPoint(IPAddress.Parse(remoteAddress), CommunicationSetting.CommunicationPort);
                mState = StateType.WAIT;
            }
            catch (System.Exception e)
            {
                mState = StateType.ERROR;
                mRemoteEP = null;
                Debug.Log("TcpStream::ctor, " + e.Message);
            }
        }

        public TcpStream(TcpClient newClient)
        {
            try
            {
                // GetStream throws when the client is not connected, which leaves this stream in
                // ERROR instead of READY.
                newClient.GetStream();
                mStream = newClient;
                mState = StateType.READY;
            }
            catch (System.Exception e)
            {
                mState = StateType.ERROR;
                Debug.Log("TcpStream::ctor, " + e.Message);
            }
        }

        /// <summary>
        /// 连接线程方法.
        /// </summary>
        private void ConnectRoutine()
        {
            try
            {
                mStream = new TcpClient();
                mStream.Connect(mRemoteEP);
                // Connected is raised before the workers start and while the state is still WAIT.
                if (OnEvent != null)
                    OnEvent(CommunicationEventType.Connected, this);
                OnConnected();
                mConnectThread = null;
                mState = StateType.READY;
                Debug.Log("TcpStream::ConnectRoutine, TCP连接开始通讯.");
            }
            catch (System.Exception e)
            {
                // A failure caused by Stop is silent. Any other connect failure is reported as
                // Error, not Disconnected, and the state is left unchanged here.
                if (mStopping) return;
                OnEvent(CommunicationEventType.Error, null);
                Debug.Log("TcpStream::ConnectRoutine, Exception:" + e.Message);
            }
        }

        /// <summary>
        /// 发送线程方法.
        /// </summary>
        private void SendRoutine()
        {
            try
            {
                while (true)
                {
                    // Wakes while the queue holds data, or after Stop has set the event.
                    mOutEvent.WaitOne();
                    if (mStopping) break;
                    lock (mOutQueue)
                    {
                        // The event is reset only when the last item is taken, so a burst of Send
                        // calls is written one item per loop pass without waiting again.
                        byte[] sndData = mOutQueue.Dequeue();
                        if (mOutQueue.Count == 0)
                            mOutEvent.Reset();
                        mStream.GetStream().Write(sndData, 0, sndData.Length);
                    }
                    if (mStopping) break;
                }
            }
            catch (System.Exception e)
            {
                if (mStopping) return;
                // A write failure while not stopping is reported as Disconnected, the same as a
                // receive failure.
                mState = StateType.ERROR;
                if (OnEvent != null)
                    OnEvent(CommunicationEventType.Disconnected, null);
                Debug.Log("TcpStream::ConnectRoutine, Exception:" + e.Message);
                return;
            }
            Debug.Log("TcpStream::SendRoutine, Finished.");
        }

        /// <summary>
        /// 接收线程方法.
        /// </summary>
        private void RecvRoutine()
        {
            try
            {
                while (true)
                {
                    // recv header
                    int recvLen = 0;
                    // Read may return fewer bytes than asked, so the header and the body are each
                    // read in a loop until full. For example, a 10-byte body arriving as reads of
                    // 6 and 4 moves recvLen to 6, then 10. A return of 0 means the peer closed,
                    // and the thrown EndOfStreamException ends the loop as Disconnected.
                    byte[] recvBytes = new byte[CommunicationSetting.PackHeadLength];
                    while (recvLen < CommunicationSetting.PackHeadLength)
                    {
                        int readLen = mStream.GetStream().Read(recvBytes, recvLen, CommunicationSetting.PackHeadLength - recvLen);
                        if (readLen <= 0)
                            throw new System.IO.EndOfStreamException();
                        recvLen += readLen;
                    }
                    // BitConverter uses this machine's byte order, so both ends must share it.
                    int sign = BitConverter.ToInt32(recvBytes, CommunicationSetting.PackSignatureOffset);
                    int length = BitConverter.ToInt32(recvBytes, CommunicationSetting.PackLengthOffset);
                    // A header whose signature is outside 0..28, or whose length is negative or
                    // above MaxPackLength, is dropped. The loop then reads the next PackHeadLength
                    // bytes as a new header, without reading a body.
                    if (sign > 28 || sign < 0)
                        continue;
                    if (length > CommunicationSetting.MaxPackLength || length < 0)
                        continue;
                    // recv body
                    recvLen = 0;
                    // A length of 0 skips the body loop and yields a message with an empty body.
                    recvBytes = new byte[length];
                    while (recvLen < length)
                    {
                        int readLen = mStream.GetStream().Read(recvBytes, recvLen, length - recvLen);
                        if (readLen <= 0)
                            throw new System.IO.EndOfStreamException();
                        recvLen += readLen;
                    }
                    RcvMsg message = new RcvMsg((PacketSignature)sign, recvBytes);
                    // process
                    OnEvent(CommunicationEventType.Recved, message);
                    if (mStopping) break;
                }
            }
            catch (System.Exception e)
            {
                if (mStopping) return;
                mState = StateType.ERROR;
                if (OnEvent != null)
                    OnEvent(CommunicationEventType.Disconnected, null);
                Debug.Log("TcpStream::RecvRoutine, Exception:" + e.Message);
                return;
            }
            Debug.Log("TcpStream::RecvRoutine, Finished.");
        }

        /// <summary>
        /// 当开始数据通讯.
        /// </summary>
        private void OnConnected()
        {
            // Sending and receiving run on separate threads over the same network stream.
            mSendThread = new Thread(SendRoutine);
            mSendThread.Start();
            mRecvThread = new Thread(RecvRoutine);
            mRecvThread.Start();
        }

        private TcpClient mStream = null;
        private Queue<byte[]> mOutQueue = new Queue<byte[]>();
        /// <summary>
        /// Manual reset: it stays signalled while the queue holds data and after Stop, so one Set
        /// can serve several queued packets.
        /// </summary>
        private System.Threading.ManualResetEvent mOutEvent = new System.Threading.ManualResetEvent(false);
        private IPEndPoint mRemoteEP = null;
        private StateType mState;
        private Thread mConnectThread = null;
        private Thread mSendThread = null;
        private Thread mRecvThread = null;
        /// <summary>
        /// Set by Stop and read by all three worker routines to tell a requested shutdown from a
        /// real failure.
        /// </summary>
        private bool mStopping = false;
    }

    #region Wi-Fi Connections.

    /// <summary>
    /// Holds at most one TcpStream. The state is WAIT after Start, READY once a stream is connected
    /// or accepted, ERROR after a failure and NONE after Stop.
    /// </summary>
    internal class WiFi : Connection
    {
        /// <summary>
        /// Receives each packet's signature and body on the stream's receive thread.
        /// </summary>
        public System.Action<PacketSignature, byte[]> PostMessageAction = null;
        public override StateType State { get { return mState; } }

        public override List<ActiveHost> RemoteList
        {
            get
            {
                // Becomes null once a connection stops the broadcast, and after Stop.
                if (mBroadcast == null)
                    return null;
                return mBroadcast.RemoteList();
            }
        }

        public override void Start(ModeType mode)
        {
            mMode = mode;
            // The master both runs Broadcast and accepts through TcpService; a client only runs
            // Broadcast and waits for Connect.
            if (mMode == ModeType.MASTER)
            {
                mBroadcast = new Broadcast();
                mBroadcast.Start(mode);
                mService = new TcpService();
                mService.OnEvent += OnService;
                mService.Start();
            }
            else
            {
                mBroadcast = new Broadcast();
                mBroadcast.Start(mode);
            }
            mState = StateType.WAIT;
        }

        public override void Stop()
        {
            Debug.Log("WiFi::Stop");
            if (mBroadcast != null)
            {
                mBroadcast.Stop();
                mBroadcast = null;
            }
            if (mService != null)
            {
                mService.Stop();
                mService = null;
            }
            if (mStream != null)
            {
                mStream.Stop();
                mStream = null;
            }
            mState = StateType.NONE;
        }

        public override void Connect(string remoteDevice)
        {
            // A master gains its stream only through TcpService, so Connect is ignored there.
            if (mMode == ModeType.MASTER)
                return;

            // Any existing stream is stopped first, so calling Connect again replaces the
            // connection.
            if (mStream != null)
            {
                mStream.Stop();
                mStream = null;
            }
            mStream = new TcpStream(remoteDevice);
            mStream.OnEvent += OnClient;
            mStream.Start();
        }

        public override void Send(byte[] sndData)
        {
            // With no stream the data is dropped; before the stream connects, TcpStream queues it.
            if (mStream != null)
                mStream.Send(sndData);
        }

        private void OnService(CommunicationEventType eventType, object eventData)
        {
            if (mMode == ModeType.CLIENT)
                return;
            switch (eventType)
            {
                case CommunicationEventType.Accepted:
                    {
                        // Only the first accepted client is kept and any later one is closed.
                        // READY is set here because a stream made from an accepted client raises
                        // no Connected event. Stopping the broadcast and the service then ends
                        // accepting.
                        TcpClient newClient = (TcpClient)eventData;
                        if (mStream != null)
                        {
                            newClient.Close();
                            newClient = null;
                        }
                        else
                        {
                            mStream = new TcpStream(newClient);
                            mStream.OnEvent += OnClient;
                            mStream.Start();
                            mState = StateType.READY;
                            mBroadcast.Stop();
                            mBroadcast = null;
                            mService.Stop();
                            mService = null;
                        }
                    }
                    break;
                case CommunicationEventType.Error:
                    mState = StateType.ERROR;
                    break;
            }
        }

        private void OnClient(CommunicationEventType eventType, object eventData)
        {
            switch (eventType)
            {
                case CommunicationEventType.Connected:
                    mState = StateType.READY;
                    // This handler runs on the connect thread, so Broadcast.Stop is called off the
                    // Unity main thread. After an earlier connection the broadcast is gone already.
                    if (mBroadcast != null)
                    {
                        mBroadcast.Stop();
                        mBroadcast = null;
                    }
                    break;
                case CommunicationEventType.Recved:
                    {
                        // Forwarded on the receive thread, not the Unity main thread.
                        RcvMsg message = (RcvMsg)eventData;
                        if (PostMessageAction != null)
                            PostMessageAction(message.Sign, message.Body);
                    }
                    break;
                case CommunicationEventType.Error:
                    {
                        // Connect failures and dropped links take the same path: Packet.Exit runs
                        // on the worker thread, then the stream is stopped and dropped, so Send
                        // does nothing until the next Connect. Stop sets mStopping first, so a
                        // worker that fails afterwards raises no further event.
                        new Packet.Exit().Process();
                        mStream.Stop();
                        mStream = null;
                        mState = StateType.ERROR;
                    }
                    break;
                case CommunicationEventType.Disconnected:
                    {
                        new Packet.Exit().Process();
                        mStream.Stop();
                        mStream = null;
                        mState = StateType.ERROR;
                    }
                    break;
            }
        }

        /// <summary>
        /// 连接状态.
        /// </summary>
        private StateType mState;
        /// <summary>
        /// 连接模式.
        /// </summary>
        private ModeType mMode = ModeType.MASTER;
        /// <summary>
        /// 广播机制.
        /// </summary>
        private Broadcast mBroadcast = null;
        /// <summary>
        /// 通讯服务.
        /// </summary>
        private TcpService mService = null;
        /// <summary>
        /// 通讯流.
        /// </summary>
        private TcpStream mStream = null;
    }

    #endregion
}
