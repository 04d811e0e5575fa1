/*
 * Plays PvP against the running game. In the LAN test, the UI is walked to PvPPrepare so the game
 * hosts. The nested Peer then connects over loopback TCP, reads frames on its own thread into a
 * queue and writes frames with the game's packet classes. The test follows the exchange in order:
 * names, map choice, ready, scene-loaded handshake, hero spawns and a path switch, a buff, and the
 * battle result. The Bluetooth test reads private fields by reflection to reach the receive
 * thread. It checks that closing the prepare screen ends the threads within two seconds and that
 * the next Create starts TCP.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using STAR.Config;
using STAR.Entity;
using STAR.Net;
using STAR.Net.Packet;
using STAR.Player;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>LAN PvP: the game hosts; the test is the peer over loopback, with the game's own packets.</summary>
    public class PvPTests
    {
        /// <summary>The other copy of the game, played by the test: frames as the game writes them.</summary>
        private sealed class Peer : IDisposable
        {
            /// <summary>
            /// One connection per Peer; Dispose closes it.
            /// </summary>
            private readonly TcpClient m_Client = new TcpClient();
            private readonly Thread m_Reader;
            /// <summary>
            /// Every frame received, in arrival order, as signature and body. Await searches this
            /// queue and never removes from it.
            /// </summary>
            public readonly ConcurrentQueue<KeyValuePair<PacketSignature, byte[]>> Got = new ConcurrentQueue<KeyValuePair<PacketSignature, byte[]>>();

            public Peer()
            {
                // Connects in the constructor, so a Peer must be made only once the game is
                // listening, after PvPPrepare shows.
                m_Client.Connect("127.0.0.1", 6060);
                m_Reader = new Thread(Read) { IsBackground = true };
                m_Reader.Start();
            }

            private void Read()
            {
                // The loop only exits through an exception, such as the read failing after Dispose
                // closes the client. Catching it lets the thread end quietly, so Join returns.
                try
                {
                    BinaryReader rd = new BinaryReader(m_Client.GetStream());
                    while (true)
                    {
                        // Frame layout: an int32 signature, an int32 body length, then the body.
                        // Send writes the same layout.
                        int sign = rd.ReadInt32();
                        byte[] body = rd.ReadBytes(rd.ReadInt32());
                        Got.Enqueue(new KeyValuePair<PacketSignature, byte[]>((PacketSignature)sign, body));
                    }
                }
                catch (Exception)
                {
                }
            }

            public void Send(IPacketData packet)
            {
                // The body is encoded first so its length can be written before it.
                byte[] body = packet.Encode();
                BinaryWriter wr = new BinaryWriter(m_Client.GetStream());
                wr.Write((int)packet.Signature);
                wr.Write(body.Length);
                wr.Write(body);
                wr.Flush();
            }

            /// <summary>Frames until the game has sent a packet of this kind; its body.</summary>
            public byte[] Await(IPacketData kind)
            {
                // Got is never drained, so an older packet of this kind also satisfies the wait.
                // Last returns the newest. Only the signature of the passed instance is used.
                Assert.True(Game.WaitFor(() => Got.Any(m => m.Key == kind.Signature)), "no " + kind.Signature);
                return Got.Last(m => m.Key == kind.Signature).Value;
            }

            public void Dispose()
            {
                // Close comes first to break the blocking read; joining first would wait forever.
                m_Client.Close();
                m_Reader.Join();
            }
        }

        [Fact]
        public void TheHostPreparesWithThePeerAndTheirBattleCrossesTheLink()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
            // An empty pvp name makes Create ask for one in InputWindow.
            PlayerManager.Data.pvpInfo.name = string.Empty;
            Game.Home();
            Game.Tap("Login/PvP");
            Game.Tap("Continue/Saves/Save1");
            Game.Tap("Continue/Confirm");
            Assert.True(Game.Shows("PvP"));
            Game.Tap("PvP/Widgets/Create");
            Assert.True(Game.Shows("InputWindow"));
            Game.Tap("InputWindow/Widgets/Text");
            // Typing goes to the field tapped just before; two frames let the text land before
            // Confirm.
            PlayerLoop.Type("Host");
            Game.Frames(2);
            Game.Tap("InputWindow/Widgets/Confirm");
            Assert.True(Game.Shows("PvPPrepare"));

            using (Peer peer = new Peer())
            {
                // The host sends its name once the peer connects; the bodies are compared byte for
                // byte.
                Assert.Equal(new PvPPrepareName("Host").Encode(), peer.Await(new PvPPrepareName()));
                peer.Send(new PvPPrepareName("Guest"));
                Assert.True(Game.WaitFor(() => Game.Find("PvPPrepare/Widgets/OtherPlayerName").Text == "Guest"));

                Game.Tap("PvPPrepare/Widgets/NextMap");
                // The exact body of map index 1 is matched, since Got can hold other map packets.
                Assert.True(Game.WaitFor(() => peer.Got.Any(m => m.Key == PacketSignature.PvPPrepareMap && m.Value.SequenceEqual(new PvPPrepareMap(1).Encode()))));
                Assert.Equal("PvP2", Game.Find("PvPPrepare/Widgets/MapName").Text);
                Game.Tap("PvPPrepare/Confirm/Button");
                Assert.Equal(new PvPPrepareReady(true).Encode(), peer.Await(new PvPPrepareReady()));
                // Both sides ready starts the battle; the scene-loaded handshake then runs both
                // ways before the spawns.
                peer.Send(new PvPPrepareReady(true));

                peer.Await(new HandshakeOnArtSceneLoaded());
                peer.Send(new HandshakeOnArtSceneLoaded());
                peer.Await(new RemoteSpawnHeroAt());
                // The host's switch on the fork of the second map tells the peer its lane.
                byte[] lever = peer.Await(new PathSwitch());
                // The expected body is built from the game's own west path: its id and default
                // child.
                Assert.Equal(new PathSwitch(PathManagerEx.Instance["west"]._id, true, PathManagerEx.Instance["west"]._defaultChild).Encode(), lever);
                PathEx lane = PathManagerEx.Instance["east"];
                // The peer spawns hero 211002 on the east lane; the host shows it as the opponent,
                // Marshal, and keeps its own hero 211001.
                peer.Send(new RemoteSpawnHeroAt(211002, 0, 9, new List<SkillConfig>(), lane._id, 9, ERunDirection.Backward, EEntityTypeFlags.None));
                Assert.True(Game.WaitFor(() => PlayerManager.Instance.Opponent.Hero != null));
                Assert.Equal("Marshal", PlayerManager.Instance.Opponent.Hero._data.Name);
                Assert.Equal(211001u, PlayerManager.Instance.Main.Hero._data.ID);

                // The peer's hero stuns the host's: the stun lands on the host's hero.
                HeroEntity hero = PlayerManager.Instance.Main.Hero;
                peer.Send(new AddBuff(1, 9, 2, hero.NetSyncID, 401001));
                Assert.True(Game.WaitFor(() => (hero.StateFlag & EStateFlags.Stun) != 0));

                // The peer's result packet ends the battle with the host's win screen.
                peer.Send(new SyncBattleResult(-1));
                Assert.True(Game.WaitFor(() => Game.Shows("BattleEndWin1")));
            }
        }

        /// <summary>The Bluetooth connection's receive thread, read from the game's own fields.</summary>
        private static Thread PopThread()
        {
            // Reads the private mConnection of CANewConnector.Connection, asserts it is Bluetooth,
            // and returns its private mPopThread. Renaming either field breaks this lookup.
            object link = typeof(Communication).GetField("mConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CANewConnector.Connection);
            Assert.IsType<Bluetooth>(link);
            return (Thread)typeof(Bluetooth).GetField("mPopThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(link);
        }

        [Fact]
        public void BluetoothHostsThroughItsOwnCodeAndStopsCleanly()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
            Game.Home();
            Game.Tap("Login/PvP");
            Game.Tap("Continue/Confirm");
            Game.Tap("PvP/Widgets/Mode/Bluetooth");
            // Choosing Bluetooth already starts the receive thread, with no remote list yet.
            Thread pop = PopThread();
            Assert.True(pop.IsAlive);
            Assert.Null(CANewConnector.Connection.RemoteList);

            string log = Game.Log(() => Game.Tap("PvP/Widgets/Create"));
            Assert.Contains("Bluetooth::Start", log);
            Assert.True(Game.Shows("PvPPrepare"));
            Assert.False(CANewConnector.Connection.NetworkReady);
            // Read again after Create, since hosting may hold a different thread than the first
            // one read.
            Thread hosting = PopThread();

            Game.Tap("PvPPrepare/Close");
            Assert.True(Game.Shows("PvP"));
            // Each Join waits up to 2000 ms. Both threads must have ended, and the next Create
            // then logs the TCP service start.
            Assert.True(pop.Join(2000) && hosting.Join(2000));
            log = Game.Log(() => Game.Tap("PvP/Widgets/Create"));
            Assert.Contains("TcpService::Start", log);
        }
    }
}
