/*
 * Loads one level from an XML scene config inside a coroutine started by Start, moving a loading
 * bar through fixed bands as it goes. The root element names the art scene, the path config and an
 * element count. On first load the art scene is loaded additively, and in network games the loader
 * waits for a handshake. Every later element is then handled in turn: it may add a connector,
 * register a path slot, or be passed to _ProcessEveryItem, which builds camera trackers, spawns
 * prefabs, collects model ids and registers battle triggers. All parsing helpers share one
 * forward-only XmlReader, so each one reads up to its own closing tag and hands the reader back
 * there. Collected model ids are then instantiated once and destroyed as a preload pass, the scene
 * and battle UI are started, game-load triggers fire, and the loader destroys its own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using UnityEngine;

using STAR;
using STAR.AI;
using STAR.Battle;
using STAR.Camera;
using STAR.Config;
using STAR.Entity;
using STAR.Net;
using STAR.Player;
using STAR.Res;
using STAR.Util;

using Camera=UnityEngine.Camera;

/// <summary>
/// Sits on its own GameObject; the inspector fields pick the config and the mode, and UpdateLoading
/// destroys that object when it finishes.
/// </summary>
public class CALevelLoader : MonoBehaviour
{
	/// <summary>
	/// Passed to PlayerManager.Initialize; false turns on the art-scene handshake and skips force-0
	/// prefabs on peers that are not master.
	/// </summary>
	public bool SinglePlay = true;
	/// <summary>
	/// Appended to "Config/Scene/" to find the XML, and also published as
	/// scSceneProgram.CurrentConfig.
	/// </summary>
	public string LevelConfig = string.Empty;
	/// <summary>
	/// This class only reads the flag; a network load stalls at the art-scene handshake until it
	/// becomes true.
	/// </summary>
	public bool netSync_RemoteArtSceneLoaded = false;
	/// <summary>
	/// A restart skips the art-scene load, the loading screen, slot registration and the model
	/// preload, and calls Battle.Init instead of Battle.Show.
	/// </summary>
	public bool IsRestartGame = false;
	
	void Start()
	{
		Resources.UnloadUnusedAssets();
		// firstLoad is simply the inverse of IsRestartGame.
		StartCoroutine(UpdateLoading(!IsRestartGame));
	}

	private IEnumerator UpdateLoading(bool firstLoad)
	{
		// Each yield return 1 gives up one frame, so the parsing work is spread across frames and
		// the loading UI can redraw.
		yield return 1;
		if (firstLoad) PhoneUIFunctions.Loading.Show();
		// Players must exist before parsing, because prefab items look up
		// PlayerManager.Instance[forceid].
		PlayerManager.Instance.Initialize(SinglePlay);
		yield return 1;
		
		#region 读取配置文件，加载场景
		scSceneProgram.CurrentConfig = LevelConfig;
		
		Debug.Log("加载关卡配置：" + LevelConfig);
		
		StringReader ss = new StringReader(DownloadManager.Instance._LoadXML("Config/Scene/" + LevelConfig));
		XmlReader rd = XmlReader.Create(ss);
		yield return 1;
		
		while (rd.Read())
		{
			// Nothing happens until the root element is reached; the inner loop then reads to the
			// end of the document, so the outer loop finishes right after it.
			if (rd.NodeType == XmlNodeType.Element && rd.Name == "root")
			{
				string scene = rd["scene"];
				string pathCFG = rd["path"];
				// count only serves as the progress denominator; a missing attribute makes
				// float.Parse throw ArgumentNullException.
				float count = float.Parse(rd["count"], CultureInfo.InvariantCulture);
				float readcount = 0;
				
				if (firstLoad)
				{
					// Paths are loaded first, because slot and prefab elements look them up by
					// name in PathManagerEx.
					PathManagerEx.Instance.Load(pathCFG);
					// The additive load keeps the objects already in the scene, including this
					// loader, while the art scene is added.
					AsyncOperation op = Application.LoadLevelAdditiveAsync(scene);
					while( !op.isDone )
					{
						PhoneUIFunctions.Loading.SetProgress( op.priority * 0.3f );
						yield return 1;
					}
				}
				
				//同步美术场景加载
				if (!SinglePlay)
				{
					Debug.LogWarning("Send Sync ArtScene Packet");
					// Tells the peer this side's art scene is ready, then polls every 0.3 s for
					// the peer's reply, with no timeout.
					CANewConnector.Send(new STAR.Net.Packet.HandshakeOnArtSceneLoaded());
                    
                    while(!netSync_RemoteArtSceneLoaded)
                        yield return new WaitForSeconds(0.3f);
				}

				// Sees every element the helpers have not already consumed; names other than
				// connector, slot and item are only counted for progress.
				while (rd.Read())
				{
					if (rd.NodeType == XmlNodeType.Element)
					{
						switch (rd.Name)
						{
							case "connector":
								// The added CANewConnector starts its heartbeat coroutine in its
								// own Start.
								scSceneProgram.CurrentScene.gameObject.AddComponent<CANewConnector>();
								break;
							case "slot":
								// On a restart slot elements are still counted, but nothing is
								// registered.
								if (IsRestartGame) break;
							
								string name = rd["name"];
								string pathname = rd["path"];
								PathEx path = PathManagerEx.Instance[pathname];
								// Any dir value other than "forward", a missing one included,
								// means Backward.
								ERunDirection dir = (rd["dir"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
								// Backward positions are converted to path._distance minus
								// position; with _distance 100 and position 30 the slot is stored
								// at 70.
								float absDist = (dir == ERunDirection.Forward) ? 
									(float.Parse(rd["position"], CultureInfo.InvariantCulture)) :
									(path._distance - float.Parse(rd["position"], CultureInfo.InvariantCulture));
								PathManagerEx.Instance.AddSlot(name, path, absDist, dir);
								break;
							case "item":
								_ProcessEveryItem(rd);
								break;
						}	
						// Fills the 0.3–0.6 band; with count 10, the fifth element gives 5 * 0.3 /
						// 10 + 0.3 = 0.45. Elements consumed inside helpers are not counted.
						if (firstLoad) PhoneUIFunctions.Loading.SetProgress( (++readcount * 0.3f / count + 0.3f) );
						yield return 1;
					}
				}
			}
		}
		rd.Close(); ss.Close();
		#endregion
		#region 根据读取的配置进行预加载model

		// The ids were gathered by _ProcessUnitList during parsing.
		if (firstLoad && _readModel4Destroy != null)
		{
			List<GameObject> destroyList = new List<GameObject>(_readModel4Destroy.Count);
			
			// Each id that AvatarDB resolves is built in full and kept under the entity root. Ids
			// with no generator or no object still advance the bar.
			for (int i = 0; i < _readModel4Destroy.Count; i++)
			{
				IGenerator gen = AvatarDB.Instance.FindModel(_readModel4Destroy[i]);
				if (gen != null)
				{
					GameObject o = gen.GenerateFull();
					if (o != null)
					{
						destroyList.Add(o);
						o.transform.parent = STAR.Entity.EntityBase.EntityRoot;
						o.transform.position = new Vector3(0, 0, -15);
					}
				}
				// Fills the 0.6–0.8 band; with 4 ids the first step gives 0.65. An empty list
				// never enters the loop, so there is no division by zero.
				PhoneUIFunctions.Loading.SetProgress( (i+1) * 0.2f / _readModel4Destroy.Count + 0.6f );
				yield return 1;
			}

			// The second pass destroys what was built and fills the 0.8–1.0 band.
			for (int i = 0; i < destroyList.Count; i++)
			{
				Destroy(destroyList[i]);
				PhoneUIFunctions.Loading.SetProgress( (i+1) * 0.2f / destroyList.Count + 0.8f );
				yield return 1;
			}
		}
		#endregion
		
		CameraManager.Instance.SetCurrent(false);
		// This runs only after parsing and preloading, so the scene starts with every slot, entity
		// and trigger already registered.
		scSceneProgram.CurrentScene.StartAfterConfig(IsRestartGame);
		yield return 1;

		PhoneUIFunctions.Loading.Hide();
		// Help is shown only when the tips flag is on and the active save slot has map index 0 and
		// no completed levels; loading then waits each frame until it is closed.
		if (PlayerManager.Instance.Main.ShowHelpTips
            && (PlayerManager.Data.ActiveSlot.ProgressMapIndex == 0)
            && (PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount == 0))
		{
			PhoneUIFunctions.Help.Show();
		    while (PhoneUIFunctions.Help.HelpVisible)
		    {
		        yield return 1;
		    }
		}
        PhoneUIFunctions.Loading.ShowCountDown();
        if (firstLoad) PhoneUIFunctions.Battle.Show(true); else PhoneUIFunctions.Battle.Init();
		// The battle UI is set up, then there is a 4 s pause before game-load triggers fire.
		yield return new WaitForSeconds(4f);

		// Fires the triggers registered from "gameload" items.
		TriggerManager.RaiseGameLoad();
        
        yield return 1;
        
        UnityEngine.Object startFlash = Resources.Load("Effect/start");
		// The start effect is placed one unit in front of the main camera and removes itself after
		// 10 s.
		GameObject flashObj = Instantiate(startFlash) as GameObject;
		flashObj.AddComponent<CASelfDestroy>().WaitForDestroy(10.0f);
		flashObj.transform.position = Camera.main.transform.position + Camera.main.transform.forward;

		// Destroy only takes effect at the end of the frame, so LaunchUpdater still runs in this
		// step.
		Destroy(this.gameObject);
		scSceneProgram.CurrentScene.LaunchUpdater();
	}
	
	/// <summary>
	/// The distinct model ids to preload, filled only through _AddToPreloadList; 10 is just the
	/// starting capacity.
	/// </summary>
	private List<uint> _readModel4Destroy = new List<uint>(10);
	/// <summary>
	/// Reads attributes from the current item element. The maker, model and partial categories, and
	/// any unknown category, are ignored, and the outer loop carries on from there.
	/// </summary>
	private void _ProcessEveryItem(XmlReader rd)
	{
		switch (rd["category"])
		{
			// Each pair of labels accepts two spellings of the same category.
			case "触发器":
			case "battle-trigger":
				_ProcessSingleBattleTrigger(rd);
				break;

			case "unit-list":
				_ProcessUnitList(rd);
				break;

            case "camera":
			    {
			        ScenePosScrollTracker tracker = new ScenePosScrollTracker(
                        ConfigReader.ConvertStringToVector3(rd["start"]),
                        ConfigReader.ConvertStringToVector3(rd["end"]),
                        Quaternion.Euler(ConfigReader.ConvertStringToVector3(rd["rotation"]))
                        );
		
			        // When a scroll tracker is already set, its position carries over, so a later
			        // camera item keeps the view where the previous one left it.
			        if (CameraManager.Instance.Secondary.Tracker is ScenePosScrollTracker)
			            tracker.CurrentPosition = (CameraManager.Instance.Secondary.Tracker as ScenePosScrollTracker).CurrentPosition;
			
			        CameraManager.Instance.Secondary.Tracker = tracker;
			        // A PvP client always starts at position 1.0; every other case reads the
			        // "default" attribute.
			        if (PhoneUIFunctions.Battle.IsPvP && CANewConnector.Mode == ModeType.CLIENT)
			        {
			            tracker.Position = 1.0f;
			        }
			        else
			        {
			            tracker.Position = float.Parse(rd["default"], CultureInfo.InvariantCulture);
			        }
			
			        scSceneProgram.CurrentScene._tracker = tracker;
			    }
                break;

			case "maker":
				break;

			case "model":
				break;

			case "partial":
				break;

			case "prefab":
				// The force is parsed before the network check, so a missing attribute throws even
				// for prefabs that are skipped.
				int forceid = int.Parse(rd["force"]);
				PlayerBase p = PlayerManager.Instance[forceid];
				if (!SinglePlay && forceid == 0 && CANewConnector.Mode != ModeType.MASTER)
				{
					break;
				}
				switch (rd["type"])
				{
					case "arsenal":
						uint arsenalid = uint.Parse(rd["id"]);
						int arsenallevel = int.Parse(rd["level"]);
						PathEx arsenalpath = PathManagerEx.Instance[rd["path"]];
						// Prefabs use a "direction" attribute, while slot elements use "dir".
						ERunDirection arsenaldir = (rd["direction"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
						// Arsenal and mine positions go through unchanged, with no backward
						// conversion like npc, home and hero get.
						float arsenalpos = float.Parse(rd["position"], CultureInfo.InvariantCulture);
						ArsenalEntity arsenal = p.SpawnArsenal(arsenalid, arsenallevel, arsenalpath, arsenaldir, arsenalpos);
						arsenal.Show();
						break;
					
					case "npc":
						uint npcid = uint.Parse(rd["id"]);
						int npclevel = int.Parse(rd["level"]);
						PathEx npcpath = PathManagerEx.Instance[rd["path"]];
						ERunDirection npcdir = (rd["direction"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
						float npcdist = (npcdir == ERunDirection.Forward) ? 
							(float.Parse(rd["position"], CultureInfo.InvariantCulture)) :
							(npcpath._distance - float.Parse(rd["position"], CultureInfo.InvariantCulture));
						// The NPC is shown and then put to sleep straight away.
						NPCEntity npc = p.SpawnNPC(npcid, npclevel, true, true, npcpath, npcdir, npcdist, false);
						npc.Show();
						npc.EnterSleep();
						break;
					
					case "home":
						HomeEntity home = null;
						
						// With a path, the home is spawned and its spot is saved as LeftHome for
						// force 1 or RightHome otherwise; only the first such item sets each slot.
						if (rd["path"] != null)
						{
							PathEx homepath = PathManagerEx.Instance[rd["path"]];
							ERunDirection homedir = (rd["direction"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
							float homepos = (homedir == ERunDirection.Forward) ?
								(float.Parse(rd["position"], CultureInfo.InvariantCulture)) :
								(homepath._distance - float.Parse(rd["position"], CultureInfo.InvariantCulture));
							home = p.SpawnHome(uint.Parse(rd["id"]), homepath, homedir, homepos);

							if (p._ForceID == 1) { if (PathManagerEx.Instance.FindSlot("LeftHome") == null ) PathManagerEx.Instance.AddSlot("LeftHome", homepath, homepos, homedir); }
							else                 { if (PathManagerEx.Instance.FindSlot("RightHome") == null) PathManagerEx.Instance.AddSlot("RightHome", homepath, homepos, homedir); }
						}
						else
						{
							Slot slot;
							// Without a path, the spot comes from a slot saved earlier: LeftHome
							// on the master, RightHome otherwise.
							if (CANewConnector.Mode == ModeType.MASTER) slot = PathManagerEx.Instance.FindSlot("LeftHome");
							else slot = PathManagerEx.Instance.FindSlot("RightHome");
							// slot.path holds a path name, which is looked up again here.
							PathEx path = PathManagerEx.Instance[slot.path];
							home = p.SpawnHome(uint.Parse(rd["id"]), path, slot.dir, slot.distance);
						}
						home.Show();
						break;

					case "hero":
						uint heroid = 0;
                        // Computer players, or a save slot whose ID is 0, use the configured hero
                        // id; otherwise the player's own ID from the save slot is used.
                        if (p.IsComputer || PlayerManager.Data.ActiveSlot.ID == 0)
						    heroid = uint.Parse(rd["id"]);
						else
						    heroid = PlayerManager.Data.ActiveSlot.ID;
						HeroEntity hero = null;
						
						if (rd["path"] != null)
						{
							PathEx heropath = PathManagerEx.Instance[rd["path"]];
							ERunDirection herodir = (rd["direction"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
							float heropos = (herodir == ERunDirection.Forward) ?
								(float.Parse(rd["position"], CultureInfo.InvariantCulture)) :
								(heropath._distance - float.Parse(rd["position"], CultureInfo.InvariantCulture));
							hero = p.SpawnHero(heroid, heropath, herodir, heropos);

							// Same rule as for homes: force 1 fills LeftHero, any other force
							// fills RightHero, and only the first one counts.
							if (p._ForceID == 1) { if (PathManagerEx.Instance.FindSlot("LeftHero") == null ) PathManagerEx.Instance.AddSlot("LeftHero", heropath, heropos, herodir); }
							else                 { if (PathManagerEx.Instance.FindSlot("RightHero") == null) PathManagerEx.Instance.AddSlot("RightHero", heropath, heropos, herodir); }
						}
						else
						{
							Slot slot;
							if (CANewConnector.Mode == ModeType.MASTER) slot = PathManagerEx.Instance.FindSlot("LeftHero");
							else slot = PathManagerEx.Instance.FindSlot("RightHero");
							PathEx path = PathManagerEx.Instance[slot.path];
							hero = p.SpawnHero(heroid, path, slot.dir, slot.distance);
						}

                        // Sends the HP ratio to the battle UI, flagged by whether the hero belongs
                        // to the main player.
                        PhoneUIFunctions.Battle.SetHeroHP(hero._property.HP / hero._property.HPFull, hero.Owner == PlayerManager.Instance.Main);
                        Texture2D[] portraits = DataCenter.Instance.FindPortrait(hero._data.ResPortraitID);
                        Texture2D face = null;
                        // At least two portraits are needed: index 0 is for the main player's hero
                        // and index 1 for the opponent's.
                        if (portraits != null && portraits.Length > 1)
                        {
                            if (p == PlayerManager.Instance.Main)
                                face = portraits[0];
                            else
                                face = portraits[1];
                            PhoneUIFunctions.Battle.SetHero(face, p == PlayerManager.Instance.Main);
                        }
						
						// Reads the hero's children up to the closing item tag, so the outer loop
						// resumes after this item. Only heroes of players other than the main
						// player get skills from their skill children.
						while(rd.Read())
						{
							if (rd.Name == "item" && rd.NodeType == XmlNodeType.EndElement) break;
							
							if (p != PlayerManager.Instance.Main && rd.NodeType == XmlNodeType.Element)
							{
								switch (rd.Name)
								{
									case "part":
										break;
									
									case "skill":
										uint skillid = uint.Parse(rd["id"]);
										int skilllevel = int.Parse(rd["level"]);
										hero.AddSkill(skillid, skilllevel);
										break;
									
									default:
										break;
								}
							}
						}

						hero.Show();
						break;
					
					case "mine":
						uint mineid = uint.Parse(rd["id"]);
						PathEx minepath = PathManagerEx.Instance[rd["path"]];
						ERunDirection minedir = (rd["direction"] == "forward") ? ERunDirection.Forward : ERunDirection.Backward;
						float minepos = float.Parse(rd["position"], CultureInfo.InvariantCulture);
						MineEntity mine = p.SpawnMine(mineid, minepath, minedir, minepos);
						mine.Show();
						break;
					
					default:
						break;
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// 单个的战斗触发器
	/// </summary>
	private void _ProcessSingleBattleTrigger(XmlReader rd)
	{
		// bool.Parse accepts only "true" or "false", in any case; a missing enabled attribute
		// throws.
		string type = rd["type"];
		bool enabled = bool.Parse(rd["enabled"]);
		string name = rd["name"];
		
		switch (type)
		{
            case "money-change":
            case "金钱变化":
            {
                // The three event types build the same trigger and differ only in the
                // BattleTriggerType they are registered under.
                MultiActionTrigger trigger = new MultiActionTrigger(name, enabled);

                _ProcessActionsAndConditions(rd, trigger);

                TriggerManager.Instance.AddTrigger(BattleTriggerType.Money, trigger);
                break;
            }
            case "hero-die":
            case "英雄死亡":
            {
                MultiActionTrigger trigger = new MultiActionTrigger(name, enabled);

                _ProcessActionsAndConditions(rd, trigger);

                TriggerManager.Instance.AddTrigger(BattleTriggerType.HeroDie, trigger);
                break;
            }
            case "gameload":
            case "战斗初始化":
            {
                MultiActionTrigger trigger = new MultiActionTrigger(name, enabled);

                _ProcessActionsAndConditions(rd, trigger);

                TriggerManager.Instance.AddTrigger(BattleTriggerType.GameLoad, trigger);
                break;
            }
            case "timer":
            case "定时器":
            {
                // Timer triggers also need delay, interval and repeat, and are built as
                // MultiActionTimerTrigger.
                float delay = float.Parse(rd["delay"], CultureInfo.InvariantCulture);
                float interval = float.Parse(rd["interval"], CultureInfo.InvariantCulture);
                int repeat = int.Parse(rd["repeat"]);
                MultiActionTimerTrigger trigger = new MultiActionTimerTrigger(name, enabled, delay, interval, repeat);

                _ProcessActionsAndConditions(rd, trigger);

                TriggerManager.Instance.AddTrigger(BattleTriggerType.Timer, trigger);
                break;
            }
            default:
                break;
		}
	}
    
	/// <summary>
	/// A linear scan keeps the list free of duplicates, so each model is preloaded once.
	/// </summary>
	private void _AddToPreloadList(uint id)
	{
		for (int i = 0; i < _readModel4Destroy.Count; i++)
		{
			if (_readModel4Destroy[i] == id)
				return;
		}
		_readModel4Destroy.Add(id);
	}

	/// <summary>
	/// First adds the models of the player's own 7 unit slots, then reads neutral npc units from
	/// this item's children, up to its closing tag.
	/// </summary>
	private void _ProcessUnitList(XmlReader rd)
	{
		//加入自己国家的preload单位，下面的循环只是preload中立建筑
		for (int i = 0; i < 7; i++)
		{
			uint unitid = UnitManager.Instance.GetUnit(i).uiID;
			// A uiID of 0 marks an empty unit slot, which is skipped.
			if (unitid != 0)
			{
				EntityData data = EntityFactory.Instance.FindEntityData(unitid);
				// The model id from the entity data is added, not the unit id.
				_AddToPreloadList(data.ResModelID);//获取真正的blueprint并addTo进destroyPreload
			}
		}

		while (rd.Read())
		{
			if (rd.Name == "item" && rd.NodeType == XmlNodeType.EndElement) break;
			
			if (rd.Name == "unit" && rd.NodeType == XmlNodeType.Element)
			{
				switch (rd["type"])
				{
					case "npc":
						uint id = uint.Parse(rd["id"]);
						EntityData data = EntityFactory.Instance.FindEntityData(id);
						// Ids with no entity data are skipped.
						if (data != null)
							_AddToPreloadList(data.ResModelID);
						break;
					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// 从典型的多路分支中读取condition和action，他们可以互相反复嵌套
	/// </summary>
	private void _ProcessActionsAndConditions(XmlReader rd, MultiActionTrigger s)
	{
		// Reads up to the closing item tag. Conditions go into the trigger, and each actions block
		// is read up to its own closing tag by _ProcessActions.
		while (rd.Read())
		{
			if (rd.Name == "item" && rd.NodeType == XmlNodeType.EndElement) break;
			
			if (rd.NodeType == XmlNodeType.Element)
			{
				switch (rd.Name)
				{
					case "and":
						//多路逻辑判断和的关联
					{
						// A missing count defaults to 1 and is passed to SCAnd as is.
						int count = rd["count"] != null ? int.Parse(rd["count"]) : 1;
						SCAnd and = new SCAnd(count);
						_ProcessSubConditions(rd, and, "and");
						s.AddCondition(and);
					}
						break;
					
					case "or":
						//多路判断逻辑或的关联
					{
						int count = rd["count"] != null ? int.Parse(rd["count"]) : 1;
						SCOr or = new SCOr(count);
						_ProcessSubConditions(rd, or, "or");
						s.AddCondition(or);
					}
						break;
					
					case "case":
						_ProcessSingleCase(rd, s);
						break;
					
					case "true-actions":
						_ProcessActions(rd, s, "true-actions", true);
						break;
					
					case "false-actions":
						_ProcessActions(rd, s, "false-actions", false);
						break;

					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Collects action elements until the closing termToken tag; actionVer picks the true list or
	/// the false list.
	/// </summary>
	private void _ProcessActions(XmlReader rd, MultiActionTrigger s, string termToken, bool actionVer)
	{
		while (rd.Read())
		{
			if (rd.Name == termToken && rd.NodeType == XmlNodeType.EndElement) break;
			
			if (rd.Name == "action" && rd.NodeType == XmlNodeType.Element)
			{
				_ProcessSingleAction(rd, s, actionVer);
			}
		}
	}

	private void _ProcessSingleAction(XmlReader rd, MultiActionTrigger s, bool actionVer)
	{
		// Every action type adds to the list chosen by actionVer; unknown types are ignored.
		switch (rd["type"])
		{
			case "win":
				int winForce = int.Parse(rd["force"]);
				SAWin win = new SAWin(winForce);
				if (actionVer) s.AddTrueAction(win);
				else s.AddFalseAction(win);
				break;
			
			case "defeat":
				int defeatForce = int.Parse(rd["force"]);
				SADefeat defeat = new SADefeat(defeatForce);
				if (actionVer) s.AddTrueAction(defeat);
				else s.AddFalseAction(defeat);
				break;

			case "money":
				int moneyForce = int.Parse(rd["force"]);
				int amount = int.Parse(rd["amount"]);
				SAMoney money = new SAMoney(moneyForce, amount);
				if (actionVer) s.AddTrueAction(money);
				else s.AddFalseAction(money);
				break;

			case "switch":
				string trigName = rd["name"];
				bool enable = bool.Parse(rd["enable"]);
				SATriggerSwitch triggerSwitch = new SATriggerSwitch(trigName, enable);
				if (actionVer) s.AddTrueAction(triggerSwitch);
				else s.AddFalseAction(triggerSwitch);
				break;

			case "spawn-npc":
				int spawnForce = int.Parse(rd["force"]);
				uint npcID = uint.Parse(rd["id"]);
				int npcLevel = int.Parse(rd["level"]);
				uint npcSkillID = uint.Parse(rd["default-skill"]);
				int npcSkillLevel = int.Parse(rd["skill-level"]);
				SASpawn spawn = new SASpawn(npcID, spawnForce, npcLevel, npcSkillID, npcSkillLevel);
				if (actionVer) s.AddTrueAction(spawn);
				else s.AddFalseAction(spawn);
				break;
			
			case "AI施放":
			case "AI选目标施放":
				int skillIndex = int.Parse(rd["index"]);
				// A missing entity defaults to 1.
				int skillEntity = rd["entity"] == null ? 1 : int.Parse(rd["entity"]);
				SAComSelectSkill skill = new SAComSelectSkill(skillIndex, skillEntity);
				if (actionVer) s.AddTrueAction(skill);
				else s.AddFalseAction(skill);
				break;
			
			case "giveexp":
				int addExp = int.Parse(rd["exp"]);
				SAAddPlayerExp addexp = new SAAddPlayerExp(addExp);
				if (actionVer) s.AddTrueAction(addexp);
				else s.AddFalseAction(addexp);
				break;

			case "givemoney":
				int amountMin = int.Parse(rd["amountmin"]);
				int amountMax = int.Parse(rd["amountmax"]);
				SAAddPlayerMoney addMoney = new SAAddPlayerMoney(amountMin, amountMax);
				if (actionVer) s.AddTrueAction(addMoney);
				else s.AddFalseAction(addMoney);
				break;

			case "开启新兵种":
			case "givenew":
				uint newUnitID = uint.Parse(rd["id"]);
				// A missing level defaults to 0.
				int newUnitLevel = rd["level"] == null ? 0 : int.Parse(rd["level"]);
				SAOpenPlayerUnit newUnit = new SAOpenPlayerUnit(newUnitID, newUnitLevel);
				if (actionVer) s.AddTrueAction(newUnit);
				else s.AddFalseAction(newUnit);
				break;
			
			case "log":
				string msg = rd["log"];
				SADebugLog logSc = new SADebugLog(msg);
				if (actionVer) s.AddTrueAction(logSc);
				else s.AddFalseAction(logSc);
				break;
			
			case "countdown":
				int time = int.Parse(rd["amount"]);
				SACountDown countdown = new SACountDown(time);
				if (actionVer) s.AddTrueAction(countdown);
				else s.AddFalseAction(countdown);
				break;
			
			case "collectresource":
				int subType = int.Parse(rd["resourcetype"]);
				int resourceAmount = int.Parse(rd["amount"]);
				SACollectResource collect = new SACollectResource(subType, resourceAmount);
				if (actionVer) s.AddTrueAction(collect);
				else s.AddFalseAction(collect);
				break;
			
			default:
				break;
		}
	}
	
	/// <summary>
	/// 读取子条件直到遇到出去的标识符
	/// </summary>
	private void _ProcessSubConditions(XmlReader rd, ISimpleConditionContainer scc, string termToken)
	{
		// Nested and/or groups recurse with their own closing token. Each inner call consumes its
		// own closing tag, so the first matching end tag this loop sees belongs to its own group.
		while (rd.Read())
		{
			if (rd.Name == termToken && rd.NodeType == XmlNodeType.EndElement) break;
			switch (rd.Name)
			{
				case "and":
					//多路逻辑判断和的关联
				{
					int count = rd["count"] != null ? int.Parse(rd["count"]) : 1;
					SCAnd and = new SCAnd(count);
					_ProcessSubConditions(rd, and, "and");
					scc.AddCondition(and);
				}
					break;
				
				case "or":
					//多路判断逻辑或的关联
				{
					int count = rd["count"] != null ? int.Parse(rd["count"]) : 1;
					SCOr or = new SCOr(count);
					_ProcessSubConditions(rd, or, "or");
					scc.AddCondition(or);
				}
					break;
				
				case "case":
					_ProcessSingleCase(rd, scc);
					break;
				
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Adds one leaf condition to the container, ignoring unknown types.
	/// </summary>
	private void _ProcessSingleCase(XmlReader rd, ISimpleConditionContainer scc)
	{
		string caseType = rd["type"];
		switch (caseType)
		{
			case "Random":
				float theRate = float.Parse(rd["rate"], CultureInfo.InvariantCulture);
				scc.AddCondition(new SCRandom(theRate));
				break;

			case "MoneyRange":
				// Missing bounds are left open, becoming int.MinValue or int.MaxValue.
				int minMoney = rd["min"] == null ? int.MinValue : int.Parse(rd["min"]);
				int maxMoney = rd["max"] == null ? int.MaxValue : int.Parse(rd["max"]);
				scc.AddCondition(new SCMoneyRange(minMoney, maxMoney));
				break;
			
			case "UnitID":
				scc.AddCondition(new SCUnitID(uint.Parse(rd["id"])));
				break;

			case "PlayerForce":
				scc.AddCondition(new SCPlayerForce(int.Parse(rd["force"])));
				break;
			
			case "True":
				scc.AddCondition(new SCTrue());
				break;

			case "False":
				scc.AddCondition(new SCFalse());
				break;

			default:
				break;
		}
	}
}
