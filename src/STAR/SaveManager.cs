/*
 * Keeps player save slots as XML and owns the live players of a battle. SaveContainer holds the
 * slot entries, PvP info and news fields, and its slot counts are private values rebuilt by
 * RecalcCount after loads and slot writes. PlayerManager reads the file into a static cache on the
 * first access to Data, and Save writes that same instance back. For each battle, Initialize
 * creates the main, neutral and opponent players, Update ticks them and then runs queued late
 * actions and bullets, and the cleanup methods drop them again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

using STAR;
using STAR.Res;
using STAR.Entity;
using STAR.Battle;
using STAR.Config;

namespace STAR
{
    namespace Player
    {
        [XmlRoot]
        public class PvPInfo
        {
            /// <summary>
            /// Serialized as an XML attribute; the constructor's default means a fresh container
            /// always has a name.
            /// </summary>
            [XmlAttribute]
            public string name;
            public PvPInfo()
            {
                this.name = "Unnamed";
            }
        }

        public class SaveContainer
        {
            /// <summary>
            /// XmlSerializer skips private fields, so these hold their defaults after loading until
            /// RecalcCount runs. _active stays 0 until Active is called.
            /// </summary>
            private int _free = 3;
            private int _used;
            private int _active;

            /// <summary>
            /// Holds three entries once GenEmptySlots has filled an empty or missing list.
            /// </summary>
            [XmlArrayItem] public List<SimplePlayerData> players;
            [XmlElement] public PvPInfo pvpInfo = new PvPInfo();
            [XmlElement] public string news = "(local message) Pigod Online";
            [XmlElement] public long timeStamp;
            [XmlElement] public int newsPictureVer = 0;
            [XmlElement] public string setupState = "new";

            public int FreeCount { get { return _free; } }
            public int UsedCount { get { return _used; } }
            /// <summary>
            /// Throws if players has no entry at index _active.
            /// </summary>
            public SimplePlayerData ActiveSlot { get { return players[_active]; } }

            /// <summary>
            /// Slots outside 0 to 2 are ignored, and the previous active slot stays.
            /// </summary>
            public void Active(int slot)
            {
                if (slot >= 0 && slot < 3)
                {
                    _active = slot;
                }
            }

            /// <summary>
            /// Linear lookup in the active slot's entity configs; it throws rather than returning
            /// null when the id is absent.
            /// </summary>
            public EntityConfig FindEntityConfig(int id)
            {
                var db = ActiveSlot.entityConfig;
                for (var i = 0; i < db.Count; i++)
                {
                    if (db[i].id == id)
                    {
                        return db[i];
                    }
                }
                throw new Exception("entity id not found in active player save data.");
            }

            public void RecalcCount()
            {
                // A slot counts as used when it is non-null and has a non-empty Name; free is 3
                // minus that count.
                _used = 0;
                for (var i = 0; i < players.Count; i++)
                {
                    if (players[i] != null && players[i].Name != string.Empty)
                    {
                        _used++;
                    }
                }
                _free = 3 - _used;
            }

            public SaveContainer GenEmptySlots()
            {
                // Adds three empty entries only when the list is missing or empty; a list that
                // already has entries is left as is. Returns this so calls can be chained.
                if (players == null || players.Count == 0)
                {
                    players = players == null ? new List<SimplePlayerData>(3) : players;
                    players.Add(SimplePlayerData.Empty);
                    players.Add(SimplePlayerData.Empty);
                    players.Add(SimplePlayerData.Empty);
                }
                return this;
            }

            public bool Clear(int slot)
            {
                // Always returns true; an out-of-range slot throws from the list indexer.
                players[slot] = SimplePlayerData.Empty;
                RecalcCount();
                return true;
            }

            public SimplePlayerData this[int index]
            {
                get
                {
                    return players[index];
                }
                set
                {
                    // The setter recounts so UsedCount and FreeCount stay current.
                    players[index] = value;
                    RecalcCount();
                }
            }
        }

        public class PlayerManager : Singleton<PlayerManager>
        {
            // save data
            private static string _sf = null;
            private static string SAVEFILE
            {
                get
                {
                    // Built once from Application.persistentDataPath and cached in _sf.
                    if (_sf == null)
                    {
                        _sf = Application.persistentDataPath + "/savedata213.xml";
                    }
                    return _sf;
                }
            }
            public static bool Delete(int slot)
            {
                // Sends a statistic and clears the slot in memory only; the file changes only on
                // the next Save.
                MainEntry.instance.SendStatistics("delete_save");
                return PlayerManager.Data.Clear(slot);
            }
            public static bool Exists(int slot)
            {
                // Slots outside 0 to 2 report false; any non-null entry inside that range counts
                // as existing.
                if (slot < 0 || slot > 2) return false;
                return PlayerManager.Data[slot] != null;
            }
            /// <summary>
            /// Fills the slot in memory with progress 0 and the current time. The statistic sent
            /// depends on which of the three known names was chosen, and any other name is reported
            /// as unknown.
            /// </summary>
            public static bool Create(string name, int slot)
            {
                if (slot < 0 || slot > 2) return false;
                var v = new SimplePlayerData();
                v.Name = name;
                v.LastPlayTime = DateTime.Now;
                v.GameProgress = 0;
                Data[slot] = v;
                switch (name)
                {
                    case "灵明石猴":
                        MainEntry.instance.SendStatistics("new_monkey");
                        break;
                    case "天蓬元帅":
                        MainEntry.instance.SendStatistics("new_pig");
                        break;
                    case "卷帘大将":
                        MainEntry.instance.SendStatistics("new_sand");
                        break;
                    default:
                        MainEntry.instance.SendStatistics("new_unknown");
                        break;
                }
                return true;
            }
            private static SaveContainer _save;
            public static SaveContainer Data
            {
                get
                {
                    // Every read goes through Load, so the first access reads the file and later
                    // ones reuse the cache.
                    return Load();
                }
            }
            public static SaveContainer Load()
            {
                return _save == null ? _Load() : _save;
            }
            private static SaveContainer _Load()
            {
                // A missing file yields a new container.
                if (!File.Exists(SAVEFILE))
                {
                    _save = new SaveContainer();
                }
                else
                {
                    try
                    {
                        var s = new XmlSerializer(typeof(SaveContainer));
                        using (var fs = File.OpenRead(SAVEFILE))
                        {
                            // Rejects any DTD and resolves no external references while reading.
                            var settings = new XmlReaderSettings();
                            settings.ProhibitDtd = true;
                            settings.XmlResolver = null;
                            _save = s.Deserialize(XmlReader.Create(fs, settings)) as SaveContainer;
                        }
                    }
                    catch (Exception)
                    {
                        // Any read or format failure is logged and leaves _save null. The check
                        // below then replaces it with a new container, and the next Save
                        // overwrites the file.
                        Debug.Log("player save data format is too old. [over-write]");
                    }
                    if (_save == null)
                    {
                        _save = new SaveContainer();
                    }
                }
                // Runs on every load path, so the cached container always has filled slots and
                // current counts.
                _save.GenEmptySlots();
                _save.RecalcCount();
                return _save;
            }
            /// <summary>
            /// Each milestone statistic fires once: the LAST values hold the totals from the
            /// previous save. With IncMoneyLAST 9500 and IncMoney 10200 the statistic is sent and
            /// LAST becomes 10200, so later saves stay silent. File.CreateText replaces the whole
            /// file.
            /// </summary>
            public static void Save()
            {
                var sc = PlayerManager.Data;
                if (sc.ActiveSlot.IncMoneyLAST < 10000 && sc.ActiveSlot.IncMoney >= 10000)
                {
                    MainEntry.instance.SendStatistics("m_ten_thousand");
                }
                if (sc.ActiveSlot.DecMoneyLAST < 10000 && sc.ActiveSlot.DecMoney >= 10000)
                {
                    MainEntry.instance.SendStatistics("d_ten_thousand");
                }
                sc.ActiveSlot.IncMoneyLAST = sc.ActiveSlot.IncMoney;
                sc.ActiveSlot.DecMoneyLAST = sc.ActiveSlot.DecMoney;
                var s = new XmlSerializer(typeof(SaveContainer));
                var fs = File.CreateText(SAVEFILE);
                s.Serialize(fs, sc);
                fs.Close();
                fs.Dispose();
                Debug.Log("savefile @ " + SAVEFILE);
            }

            // player instances
            private PlayerBase _main;
            /// <summary>
            /// Players of the current battle; Cleanup and CleanupAfterBattle set them to null.
            /// </summary>
            private PlayerBase _opponent;
            private PlayerBase _neutral;
            private PlayerBase _winner;

            /// <summary>
            /// Actions queued by AddLateUpdate, run after every player has updated in the same
            /// frame.
            /// </summary>
            private Queue<Action> _applyEvt = new Queue<Action>(50);
            /// <summary>
            /// Bullets in flight, advanced after the late actions.
            /// </summary>
            private LinkedList<STAR.Entity.IBullet> _bullets = new LinkedList<STAR.Entity.IBullet>();

            // manager methods

            public PlayerBase this[int index]
            {
                get
                {
                    // The index matches _ForceID: 0 is neutral, 1 is main, 2 is opponent, and
                    // anything else returns null.
                    switch (index)
                    {
                        case 0:
                            return this._neutral;
                        case 1:
                            return this._main;
                        case 2:
                            return this._opponent;
                        default:
                            return null;
                    }
                }
            }

            public void Cleanup()
            {
                // Expects all three players to exist; CleanupAfterBattle is the variant that
                // checks each one for null.
                this._applyEvt.Clear();
                this._main.Cleanup();
                this._opponent.Cleanup();
                this._neutral.Cleanup();
                this._main = null;
                this._opponent = null;
                this._neutral = null;
            }

            public PlayerBase Main { get { return this._main; } }

            public PlayerBase Opponent { get { return this._opponent; } }

            public PlayerBase Neutral { get { return this._neutral; } }

            public void Initialize(bool single)
            {
                // Clearing _winner lets the new battle report a win. Single play creates main,
                // neutral and a computer opponent; otherwise it creates the local, neutral and
                // remote players.
                _winner = null;

                if (single)
                {
                    MainEntry.instance.SendStatistics("pve_enter");
                    this.InstantiateSinglePlayer();
                    this.InstantiateNeutralPlayer();
                    this.InstantiateComPlayer();
                }
                else
                {
                    MainEntry.instance.SendStatistics("pvp_enter");
                    this.InstantiateLocalPlayer();
                    this.InstantiateLocalNeutralPlayer();
                    this.InstantiateRemotePlayer();
                }
            }

            private void InstantiateRemotePlayer()
            {
                this._opponent = new RemotePlayer();
                // The opponent starts with 10000 money, while the main player starts with 0.
                this._opponent.Money = 10000;
                this._opponent._ForceID = 2;
                this._opponent.MyColor = new Color(0.52734375f, 0.0627451f, 0.0627451f, 1);
            }

            private void InstantiateLocalPlayer()
            {
                var lp = new LocalPlayer(false);
                lp.Money = 0;
                lp._ForceID = 1;
                lp.MyColor = new Color(0.40784314f, 0.12549020f, 0.72941178f, 1);
                this._main = lp;
                // The UI is synced once right away, and the listeners below keep it current.
                this._RefreshLocalMoney(lp);
                this._RefreshLocalFood(lp);
                lp.AddListener(PlayerEventType.MONEY_CHANGE, _RefreshLocalMoney);
                lp.AddListener(PlayerEventType.FOOD_CHANGE, _RefreshLocalFood);
                lp.AddListener(PlayerEventType.WIN, _BattleEndWin);
                lp.AddListener(PlayerEventType.DEFEATED, _BattleEndDefeated);
            }

            private void InstantiateSinglePlayer()
            {
                var lp = new SinglePlayer();
                lp.Money = 0;
                lp._ForceID = 1;
                lp.MyColor = new Color(0.40784314f, 0.12549020f, 0.72941178f, 1);
                this._main = lp;
                this._RefreshLocalMoney(lp);
                this._RefreshLocalFood(lp);
                lp.AddListener(PlayerEventType.MONEY_CHANGE, _RefreshLocalMoney);
                lp.AddListener(PlayerEventType.FOOD_CHANGE, _RefreshLocalFood);
                lp.AddListener(PlayerEventType.WIN, _BattleEndWin);
                lp.AddListener(PlayerEventType.DEFEATED, _BattleEndDefeated);
            }

            private void InstantiateComPlayer()
            {
                this._opponent = new ComputerPlayer();
                this._opponent.Money = 10000;
                this._opponent._ForceID = 2;
                this._opponent.MyColor = new Color(0.52734375f, 0.0627451f, 0.0627451f, 1);
            }

            private void InstantiateNeutralPlayer()
            {
                // An existing neutral is reset and reused. After CleanupAfterBattle it is null, so
                // a new one is built here.
                if (this._neutral != null)
                {
                    this._neutral.Reset();
                    return;
                }
                this._neutral = new ComputerPlayer();
                this._neutral.Money = 10000;
                this._neutral._ForceID = 0;
                this._neutral.MyColor = Color.gray;
            }

            private void InstantiateLocalNeutralPlayer()
            {
                if (this._neutral != null)
                {
                    this._neutral.Reset();
                    return;
                }

                // The neutral side is driven locally only on the host (MASTER). Otherwise it mirrors the
                // remote peer.
                if (CANewConnector.Mode == STAR.Net.ModeType.MASTER)
                {
                    this._neutral = new LocalPlayer(false);
                }
                else
                {
                    this._neutral = new RemotePlayer();
                }
                this._neutral.Money = 10000;
                this._neutral._ForceID = 0;
                this._neutral.MyColor = Color.gray;
            }

            public void CleanupAfterBattle()
            {
                // Null-checks each player before cleaning it up, unlike Cleanup.
                Debug.Log("清理战斗数据");

                this._applyEvt.Clear();

                if (this._main != null)
                {
                    this._main.Cleanup();
                    this._main = null;
                }

                if (this._neutral != null)
                {
                    this._neutral.Cleanup();
                    this._neutral = null;
                }

                if (this._opponent != null)
                {
                    this._opponent.Cleanup();
                    this._opponent = null;
                }
            }

            public void Update(float delta)
            {
                // Players update first, then the queue drains, then bullets advance. Count is
                // checked again on each pass, so actions queued while draining still run this
                // frame.
                this._main.Update(delta);
                this._opponent.Update(delta);
                this._neutral.Update(delta);

                while (this._applyEvt.Count > 0)
                {
                    this._applyEvt.Dequeue()();
                }

                for (var n = this._bullets.First; n != null; )
                {
                    var b = n.Value;
                    // The next node is captured before Update so a finished bullet can be removed
                    // mid-walk.
                    var next = n.Next;

                    // A bullet whose Update returns true is finished and is removed.
                    if (b.Update(delta))
                    {
                        this._bullets.Remove(n);
                    }
                    n = next;
                }
            }

            public void SendBullet(STAR.Entity.IBullet bullet)
            {
                this._bullets.AddLast(bullet);
            }

            public void AddLateUpdate(Action act)
            {
                this._applyEvt.Enqueue(act);
            }

            private void _RefreshLocalMoney(PlayerBase player)
            {
                // MONEY_CHANGE listener that rechecks which units the main player can afford.
                UnitManager.Instance.CheckIfUnitCanBeCreated(player.Money);
            }

            private void _RefreshLocalFood(PlayerBase player)
            {
                // Shows used food against the fixed cap.
                PhoneUIFunctions.Battle.SetFood(player.UsedFood, PlayerBase.MAX_FOOD);
            }
            private void _BattleEndWin(PlayerBase player)
            {
                // A repeated WIN for the same player is ignored until Initialize clears _winner.
                if (object.ReferenceEquals(player, this._winner))
                {
                    return;
                }

                PhoneUIFunctions.BattleEnd.Show(true);
                player.OnBattleWin();
                this._winner = player;
                scSceneProgram.CurrentScene.StopGame();
                Debug.Log(string.Format("玩家{0}胜利了", player._ForceID));
            }

            private void _BattleEndDefeated(PlayerBase player)
            {
                // Unlike the win handler, this one has no guard against repeated calls.
                PhoneUIFunctions.BattleEnd.Show(false);
                player.OnBattleDefeat();
                scSceneProgram.CurrentScene.StopGame();
                Debug.Log(string.Format("玩家{0}输掉了", player._ForceID));
            }
        }
    }
}
