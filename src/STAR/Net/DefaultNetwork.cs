/*
 * Keeps a single TCP link between two game instances and carries typed packets over it. Start
 * either listens and accepts one peer or connects to one, then runs a send thread that drains the
 * outgoing queue and a receive thread that fills the incoming queue; callers queue packets with
 * Send and handle them one at a time with Receive. Each frame on the wire is a 4-byte signature, a
 * 4-byte body length and the body, with the integers in the machine's byte order through
 * BitConverter. The _netReady flag is shared by both threads and Stop, and a decoder must be
 * registered for a signature before frames with it arrive. HexConverter is a separate helper that
 * turns hex text into bytes and back.
 */
using System;
using System.IO;
using System.Text;


namespace STAR.Net {

internal class HexConverter
{
  public HexConverter()
  {}

    /// <summary>
    /// Reads two hex digits per byte, so "0A1F" gives {0x0A, 0x1F}, and an odd last character is
    /// ignored ("ABC" gives {0xAB}). Returns null for null input, for fewer than two characters,
    /// and, after logging, for any pair that is not hex.
    /// </summary>
    public static byte[] GetBytes(string hexString)
    {
        byte[] returnBytes = null;
        if (hexString == null)
        {
            return null;
        }

        int length = hexString.Length / 2;
        if (length == 0)
        {
            return null;
        }
        returnBytes = new byte[length];
        for (int i = 0; i < length; i++)
        {
            byte currentValue;
            if (!byte.TryParse(hexString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out currentValue))
            {
                returnBytes = null;
                System.Console.WriteLine("HexConverter::GetBytes, 转换16进制字符串到byte[]异常:");
                break;
            }
            returnBytes[i] = currentValue;
        }
        return returnBytes;
    }

    /// <summary>
    /// Writes each byte as two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF"; null gives null
    /// and an empty array gives an empty string.
    /// </summary>
    public static string ToHexString(byte[] pakCache)
    {
        if (pakCache == null)
        {
            return null;
        }
        System.Text.StringBuilder hexString = new System.Text.StringBuilder();
        for (int i = 0; i < pakCache.Length; i++)
        {
            hexString.Append(pakCache[i].ToString("X2"));
        }
        return hexString.ToString();
    }
}

/// <summary>
/// 这是一个很简单的封装, 用来向某服务器IP:PORT建立TCP连接.
/// 创建此对象, 并Start()就会自动连接, 并保持连接直到Stop()
/// </summary>
public class MyTCPConnection :
    IConnection, IRegister {
    string _ip;
    int _port;
    /// <summary>
    /// True makes Start listen on _ip:_port and wait for the peer; false makes it connect to that
    /// address.
    /// </summary>
    bool _isMaster;
    /// <summary>
    /// Socket for the one peer link, used by both loop threads; in master mode it is the socket
    /// returned by Accept.
    /// </summary>
    System.Net.Sockets.Socket _sock;
    /// <summary>
    /// Listening socket, set only in master mode and closed by Stop.
    /// </summary>
    System.Net.Sockets.Socket _serverOnly;
    /// <summary>
    /// Shared run flag: set once the link is up, cleared by either loop when it exits and by Stop;
    /// the send loop checks it on every pass, the receive loop only between packets.
    /// </summary>
    bool _netReady;

    System.Threading.Thread _sendThread;
    System.Threading.Thread _recvThread;

    /// <summary>
    /// Packets waiting for the send thread; every access locks the queue itself.
    /// </summary>
    System.Collections.Generic.Queue<Packet.IPacketData> _outPack;
    /// <summary>
    /// Decoded packets waiting for Receive; the receive thread adds to it under a lock on the
    /// queue.
    /// </summary>
    System.Collections.Generic.Queue<Packet.IPacketData> _inPack;

    /// <summary>
    /// Maps the int value of a PacketSignature to a function that builds a packet from its body
    /// bytes; the receive loop looks up each frame's signature here.
    /// </summary>
    System.Collections.Generic.Dictionary<int, System.Func<byte[], Packet.IPacketData>> _decoder;

    /// <summary>
    /// Only stores settings; no socket exists until Start. The port defaults to 19090.
    /// </summary>
    public MyTCPConnection(bool isMaster, string ip, int port = 19090) {
        _ip = ip;
        _port = port;
        _isMaster = isMaster;
        _netReady = false;
        _outPack = new System.Collections.Generic.Queue<Packet.IPacketData>();
        _inPack = new System.Collections.Generic.Queue<Packet.IPacketData>();
        _decoder = new System.Collections.Generic.Dictionary<int, System.Func<byte[], Packet.IPacketData>>();
    }

    public bool NetworkReady { get { return _netReady; } }

    /// <summary>
    /// Registering the same signature again replaces the earlier decoder.
    /// </summary>
    public void Register(PacketSignature sig, Func<byte[], Packet.IPacketData> func) {
        _decoder[(int)sig] = func;
    }

    /// <summary>
    /// Blocks until the link is up: in master mode until a peer is accepted, otherwise until the
    /// connect finishes. Registration comes first so the decoder table is filled before the receive
    /// thread runs. Any exception is logged, Stop tears down the partial state and false is
    /// returned.
    /// </summary>
    public bool Start() {
        DefaultDecoder.Register(this);

        try {
            if (_isMaster) {
                _StartMaster();
            } else {
                _StartClient();
            }
        }
		catch (Exception e) {
            System.Console.WriteLine(e);
            Stop();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works after a failed Start as well as while the threads run; queued packets in both
    /// directions are dropped, and the thread fields are only cleared, not joined.
    /// </summary>
    public void Stop() {
        try {
            // Closing the socket ends the receive loop, and _netReady below ends the send loop.
            if (_sock != null) _sock.Close();
            _sendThread = null;
            _recvThread = null;
            if (_isMaster && _serverOnly != null) {
                _serverOnly.Close();
                _serverOnly = null;
            }
        }
		catch (Exception e) {
            System.Console.WriteLine(e);
        }
        lock (_inPack) _inPack.Clear();
        lock (_outPack) _outPack.Clear();
        _netReady = false;
    }

    /// <summary>
    /// Listens with a backlog of 5, but Accept is called once, so only the first peer is served;
    /// _ip has to be a literal IPv4 address for IPAddress.Parse.
    /// </summary>
    void _StartMaster() {
        _serverOnly = new System.Net.Sockets.Socket(
			System.Net.Sockets.AddressFamily.InterNetwork,
			System.Net.Sockets.SocketType.Stream,
			System.Net.Sockets.ProtocolType.Tcp
			);
        _serverOnly.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(_ip), _port));

        System.Console.WriteLine("_StartMaster Listen {0}:{1}", _ip, _port);
        _serverOnly.Listen(5);
        _sock = _serverOnly.Accept();

        System.Console.WriteLine("_StartMaster Listen Accept");
        // Set before the threads start, because both loops exit at once while it is false.
        _netReady = true;

        _sendThread = new System.Threading.Thread(new System.Threading.ThreadStart(_SendLoop));
        _recvThread = new System.Threading.Thread(new System.Threading.ThreadStart(_RecvLoop));

        _sendThread.Name = "_MASTER_THREAD_SEND_";
        _recvThread.Name = "_MASTER_THREAD_RECV_";

        _sendThread.Start();
        _recvThread.Start();
    }

    void _StartClient() {
        _sock = new System.Net.Sockets.Socket(
			System.Net.Sockets.AddressFamily.InterNetwork,
			System.Net.Sockets.SocketType.Stream,
			System.Net.Sockets.ProtocolType.Tcp
			);

        System.Console.WriteLine("_StartClient Connect {0}:{1}", _ip, _port);
        _sock.Connect(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(_ip), _port));
        System.Console.WriteLine("_StartClient Connect ok");
        _netReady = true;

        _sendThread = new System.Threading.Thread(new System.Threading.ThreadStart(_SendLoop));
        _recvThread = new System.Threading.Thread(new System.Threading.ThreadStart(_RecvLoop));

        _sendThread.Name = "_CLIENT_THREAD_SEND_";
        _recvThread.Name = "_CLIENT_THREAD_RECV_";

        _sendThread.Start();
        _recvThread.Start();
    }

    /// <summary>
    /// Polls the outgoing queue without pausing while _netReady holds. It dequeues under the lock
    /// but writes outside it, so callers of Send are not held up by socket writes. Each packet goes
    /// out as signature, length, body; an AddBuff with its 20-byte body is 4 + 4 + 20 = 28 bytes.
    /// Any socket error ends the loop and clears _netReady, which also stops the receive loop after
    /// its current packet.
    /// </summary>
    void _SendLoop() {
        try {
            while (_netReady) {

                Packet.IPacketData pdata = null;
                lock (_outPack) {
                    if (_outPack.Count != 0) pdata = _outPack.Dequeue();
                }

                if (pdata != null)
                {
                    byte[] ptmp = pdata.Encode();
                    byte[] psig = BitConverter.GetBytes((int)pdata.Signature);
                    byte[] lenOfBytes = BitConverter.GetBytes(ptmp.Length);

                    int haveSend = 0;
                    while (haveSend < 4) {
                        haveSend += _sock.Send(psig);
                    }

                    haveSend = 0;
                    while (haveSend < 4) {
                        haveSend += _sock.Send(lenOfBytes);
                    }

                    haveSend = 0;
                    while (haveSend < ptmp.Length) {
                        haveSend += _sock.Send(ptmp);
                    }
                }
            }
        }
		catch (Exception e) {
            System.Console.WriteLine(e);
        }
        _netReady = false;
        System.Console.WriteLine("Thread.Exit {0}", System.Threading.Thread.CurrentThread.Name);
    }

    /// <summary>
    /// Reads the fixed 8-byte header, then exactly len body bytes through requests of at most 4096
    /// bytes; a 10000-byte body needs at least three reads (4096, 4096, 1808) before it is decoded.
    /// </summary>
    void _RecvLoop() {
        int haveRecv = 0;
        byte[] tmpBytes = new byte[4 + 4];
        byte[] chunk = new byte[4096];

        try {
            while (_netReady) {
                haveRecv = 0;
                while (haveRecv < 8) {
                    int got = _sock.Receive(tmpBytes, haveRecv, 8 - haveRecv, System.Net.Sockets.SocketFlags.None);
                    // Receive returning 0 means the peer closed the connection; turning it into an
                    // exception leaves the loop instead of spinning on empty reads.
                    if (got == 0) throw new System.Net.Sockets.SocketException((int)System.Net.Sockets.SocketError.ConnectionReset);
                    haveRecv += got;
                }

                Packet.IPacketData pdata;

                int sig = BitConverter.ToInt32(tmpBytes, 0);
                int len = BitConverter.ToInt32(tmpBytes, 4);

                // A negative length ends the connection; zero is allowed and yields an empty body
                // for the decoder.
                if (len < 0) throw new InvalidDataException(string.Format("invalid packet length {0}", len));

                MemoryStream body = new MemoryStream();
                haveRecv = 0;
                while (haveRecv < len) {
                    int got = _sock.Receive(chunk, 0, Math.Min(chunk.Length, len - haveRecv), System.Net.Sockets.SocketFlags.None);
                    if (got == 0) throw new System.Net.Sockets.SocketException((int)System.Net.Sockets.SocketError.ConnectionReset);
                    body.Write(chunk, 0, got);
                    haveRecv += got;
                }
                byte[] recvCache = body.ToArray();
                body.Close();

                try {
                    // An unregistered signature throws KeyNotFoundException here; that and any
                    // decode error drop only this frame, because its bytes were already consumed
                    // and the stream stays aligned on the next header.
                    pdata = _decoder[sig](recvCache);
                }
                catch (Exception e) {
                    System.Console.WriteLine("_FIAL_can not decode {0}", sig);
                    System.Console.WriteLine(e);
                    continue;
                }

                // Only decoded packets reach the queue; Process runs later, on whichever thread
                // calls Receive.
                lock (_inPack) _inPack.Enqueue(pdata);
            }
        }
        catch (Exception e) {
            System.Console.WriteLine(e);
        }
        _netReady = false;

        System.Console.WriteLine("Thread.Exit {0}", System.Threading.Thread.CurrentThread.Name);
    }

    /// <summary>
    /// Only queues the packet; the send thread encodes and writes it later, in queue order.
    /// </summary>
    public void Send(Packet.IPacketData data) {
        lock (_outPack) _outPack.Enqueue(data);
    }

    /// <summary>
    /// Handles at most one packet per call, so the caller has to keep calling it to drain the
    /// queue. Exceptions from Process are logged to the Unity console and do not stop later
    /// packets.
    /// </summary>
    public void Receive() {
        if (_inPack.Count > 0) {
            Packet.IPacketData pack = null;
            lock (_inPack) {
                pack = _inPack.Dequeue();
            }
            try {
                pack.Process();
            }
            catch (Exception e) {
                UnityEngine.Debug.LogError(string.Format("__ERROR__pack.Procress() {0}", e));
            }
        }
    }
}

}
