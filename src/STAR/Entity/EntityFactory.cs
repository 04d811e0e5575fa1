/*
 * Builds the game's prototype tables from three XML documents (entity prototypes, skills and
 * buffs) and then turns those prototypes into live entities and skills. The constructor parses all
 * three documents once, each with a forward-only XmlReader that is handed to recursive or nested
 * helpers; each helper consumes nodes up to its own closing tag and then returns control to the
 * caller's loop. The three lists filled this way are the only state the lookup and creation
 * methods read. The Create methods look up a prototype by id, build the entity, attach skills for
 * the requested level and, for NPCs, charge food and money and spawn a passenger.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using STAR.Config;
using STAR.Player;
using STAR.Util;

namespace STAR.Entity
{
	public class EntityFactory : Singleton<EntityFactory>
	{
		/// <summary>
		/// Fills all three tables during construction, so every Find and Create method can rely on
		/// them being present afterwards; a parse failure in any document throws out of this
		/// constructor.
		/// </summary>
		public EntityFactory()
		{
			_LoadEntityData();

			_LoadSkillData();

			_LoadBuffPrototype();
		}
		/// <summary>
		/// Reads the buff document and hands the reader to _ProcessBuffData when it reaches the
		/// root element; only top-level entries end up directly in _pbs.
		/// </summary>
		private void _LoadBuffPrototype()
		{
			using (StringReader document = new StringReader(
                Singleton<DownloadManager>.Instance._LoadXML(DataCenter.XML_BUFF)))
			{
				XmlReader xmlReader = XmlReader.Create(document);

				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element &&
						xmlReader.Name == "root")
					{
						// The root's count attribute is required and only sets the list's starting
						// capacity; the real number of entries comes from the elements that
						// follow.
						int children = int.Parse(xmlReader["count"]);

						_pbs = new List<IBuffData>(children);

						// The helper consumes nodes up to the closing root tag, so after it
						// returns the outer loop only drains the rest of the document.
						_ProcessBuffData(xmlReader, _pbs, "root", true);
					}
				}

				xmlReader.Close();
			}
		}

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so results lie in
		/// 0..2147483646; nothing here checks them against ids already used.
		/// </summary>
		private static uint _GenRandomID()
		{
			return (uint)Random.Range(0, int.MaxValue);
		}

		/// <summary>
		/// Parses buff elements into parent until the end tag named terminator, recursing for
		/// combined buffs so that they form a tree. needID is true only at the top level, where the
		/// id attribute is required; nested buffs keep their default id.
		/// </summary>
		private void _ProcessBuffData(XmlReader xml, List<IBuffData> parent, string terminator, bool needID)
		{
			while(xml.Read())
			{
				// A nested combined element is closed by its own recursive call before this level
				// can see a matching end tag, so nesting deeper than one level still stops at the
				// right place.
				if (xml.NodeType == XmlNodeType.EndElement &&
					xml.Name == terminator )
					break;

				if( xml.NodeType == XmlNodeType.Element )
				{
					switch (xml.Name)
					{
						case "combined":
						{
							CombinedBuff cb = new CombinedBuff();

							//Id only exists when it is root.
							if (needID)
							{
								cb.id = uint.Parse(xml["id"]);
							}

							// A missing tid is replaced by a random value, so the same document
							// can give different tids on different runs.
							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							if (xml["effect"] != null)
							{
								cb.activeEffect = uint.Parse(xml["effect"]);
							}

							if (xml["time"] != null)
							{
								cb.time = float.Parse(xml["time"], CultureInfo.InvariantCulture);
							}
							else
							{
								// When time is absent, a combined buff defaults to 10.0, unlike
								// stub buffs, which keep the type's default.
								cb.time = 10.0f;
							}

							// count is required here and only sizes the child list. The recursive
							// call reads the children up to this element's closing tag without
							// ids, so the parent is added only after its whole subtree has been
							// built.
							cb.children = new List<IBuffData>(int.Parse(xml["count"]));
							_ProcessBuffData(xml, cb.children, "combined", false);

							parent.Add(cb);
						}break;
						case "stub":
						{
							// Elements named stub produce a StunBuff; each of its attributes
							// except id at the top level is optional and keeps the type's default
							// when absent.
							StunBuff cb = new StunBuff();

							//Id only exists when it is root.
							if (needID)
							{
								cb.id = uint.Parse(xml["id"]);
							}

							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							if (xml["effect"] != null)
							{
								cb.activeEffect = uint.Parse(xml["effect"]);
							}

							if (xml["attr"] != null)
							{
								cb.attr = (EBuffAttr)int.Parse(xml["attr"]);
							}

							if (xml["time"] != null)
							{
								cb.time = float.Parse(xml["time"], CultureInfo.InvariantCulture);
							}

							parent.Add(cb);
						}break;
						case "feedback":
						{
							FeedbackBuff cb = new FeedbackBuff();

							//Id only exists when it is root.
							if (needID)
							{
								cb.id = uint.Parse(xml["id"]);
							}

							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							// For feedback buffs, effect, attr, time and power are required; a
							// missing one reaches a Parse call with null and throws.
							cb.activeEffect = uint.Parse(xml["effect"]);
							cb.attr = (EBuffAttr)int.Parse(xml["attr"]);
							cb.time = float.Parse(xml["time"], CultureInfo.InvariantCulture);
							cb.power = float.Parse(xml["power"], CultureInfo.InvariantCulture);
							// Only the exact text "true" enables stop mode; "True", "1" or a
							// missing attribute all give false.
							cb.enterStopMode = (xml["stop"] == "true") ? true : false;

							parent.Add(cb);
						}break;
						case "invincible":
						{
							InvincibleBuff cb = new InvincibleBuff();

							//Id only exists when it is root.
							if (needID)
							{
								cb.id = uint.Parse(xml["id"]);
							}

							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							cb.activeEffect = uint.Parse(xml["effect"]);
							cb.attr = (EBuffAttr)int.Parse(xml["attr"]);
							cb.time = float.Parse(xml["time"], CultureInfo.InvariantCulture);

							parent.Add(cb);
						}break;
						case "peroid":
						{
							// All constructor attributes are required; a nested periodic buff is
							// given id 0 because nested entries carry no id.
							PeroidBuff cb = new PeroidBuff(
													needID ? uint.Parse(xml["id"]) : 0,
													(EBuffAttr)int.Parse(xml["attr"]),
													bool.Parse(xml["startup"]),
													float.Parse(xml["interval"], CultureInfo.InvariantCulture),
													int.Parse(xml["count"]),
													uint.Parse(xml["effect"]),
													float.Parse(xml["hp"], CultureInfo.InvariantCulture),
													float.Parse(xml["mp"], CultureInfo.InvariantCulture));

							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							parent.Add(cb);
						}break;
						case "property":
						{
							PropertyBuff cb = new PropertyBuff();

							//Id only exists when it is root.
							if (needID)
							{
								cb.id = uint.Parse(xml["id"]);
							}

							if (xml["tid"] != null)
							{
								cb.tid = uint.Parse(xml["tid"]);
							}
							else
							{
								cb.tid = _GenRandomID();
							}

							cb.activeEffect = uint.Parse(xml["effect"]);
							cb.attr = (EBuffAttr)int.Parse(xml["attr"]);
							cb.time = float.Parse(xml["time"], CultureInfo.InvariantCulture);

							// Besides effect, attr and time, a property buff requires all seven
							// stat attributes; they are parsed with the invariant culture, so
							// "1.5" is read the same under any locale.
							cb.HPFull = float.Parse(xml["hp"], CultureInfo.InvariantCulture);
							cb.MPFull = float.Parse(xml["mp"], CultureInfo.InvariantCulture);
							cb.AtkLO = float.Parse(xml["atk-low"], CultureInfo.InvariantCulture);
							cb.AtkHI = float.Parse(xml["atk-hi"], CultureInfo.InvariantCulture);
							cb.Armor = float.Parse(xml["armor"], CultureInfo.InvariantCulture);
							cb.Resistance = float.Parse(xml["resistance"], CultureInfo.InvariantCulture);
							cb.MoveSpeed = float.Parse(xml["speed"], CultureInfo.InvariantCulture);

							parent.Add(cb);
						}break;
					}
				}
			}
		}

		/// <summary>
		/// Reads every npc element into an EntityData and uses _ProcessEntityLevelData to consume
		/// that npc's level children before moving on to the next one.
		/// </summary>
		private void _LoadEntityData()
		{
			using (StringReader document = new StringReader(
                Singleton<DownloadManager>.Instance._LoadXML(DataCenter.XML_PROTOTYPE)))
			{
				XmlReader xmlReader = XmlReader.Create(document);
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						if (xmlReader.Name == "root")
						{
							// The root's count only presizes the list; when no root element comes
							// before the first npc, the npc branch falls back to a capacity of 50.
							_pts = new List<EntityData>(int.Parse(xmlReader["count"]));
						}
						else
						if (xmlReader.Name == "npc")
						{
							if (_pts == null)
							{
								_pts = new List<EntityData>(50);
							}

							string name = xmlReader["name"];
							uint id = uint.Parse(xmlReader["id"]);

							EntityData proto = new EntityData();

							proto.Name = name;
							proto.ID = id;

							if (xmlReader["portrait"] != null)
							{
								proto.ResPortraitID = uint.Parse(xmlReader["portrait"]);
							}

							proto.ResModelID = uint.Parse(xmlReader["model"]);
							proto.ResModelLine = float.Parse(xmlReader["line"], CultureInfo.InvariantCulture);

							if(xmlReader["res-spawn"] != null)
							proto.ResSpawnEffect = uint.Parse(xmlReader["res-spawn"]);

							if(xmlReader["res-s1"]!=null)
							proto.ResSpecialEffect1 = uint.Parse(xmlReader["res-s1"]);

							if(xmlReader["res-fallen"]!=null)
							proto.ResFallenEffect = uint.Parse(xmlReader["res-fallen"]);

							proto.SpawnInterval = float.Parse(xmlReader["spawn-interval"], CultureInfo.InvariantCulture);
							proto.AtkType = (EAttackDamageType)int.Parse(xmlReader["atk-type"]);
							proto.ArmorType = (EArmorType)int.Parse(xmlReader["armor-type"]);

							if(xmlReader["path-sel"]!=null)
								proto.PathSelType = (EPathSelect)int.Parse(xmlReader["path-sel"]);

							// Defaults when an attribute is absent: each instance needs 1 food,
							// and int.MaxValue effectively means there is no instance limit.
							proto.RequiredFood = xmlReader["require-food"] != null ? int.Parse(xmlReader["require-food"]) : 1;
							proto.LimitedInstance = xmlReader["limit-inst"] != null ? int.Parse(xmlReader["limit-inst"]) : int.MaxValue;

							// levels must be present and must be at least the number of level
							// children, since it sizes the array that those children fill in
							// order.
							proto.levelData = _ProcessEntityLevelData(xmlReader, int.Parse(xmlReader["levels"]));

							_pts.Add(proto);
						}
					}
				}

				xmlReader.Close();
			}
		}

		/// <summary>
		/// Fills one entry per level element, in document order, until the reader reaches a node
		/// named npc, which is normally the current npc's closing tag. Declaring fewer levels than
		/// there are elements throws IndexOutOfRangeException; declaring more leaves the extra
		/// entries at default values.
		/// </summary>
		private EntityLevelData[] _ProcessEntityLevelData(XmlReader xml, int levels)
		{
			int index = 0;
			EntityLevelData[] levelDatas = new EntityLevelData[levels];

			while (xml.Read())
			{
				if (xml.Name == "npc")
					break;
				else
				if (xml.NodeType == XmlNodeType.Element && xml.Name == "level")
				{
					levelDatas[index].BuyPrice = int.Parse(xml["buy-price"]);

					if(xml["upg-price"]!=null)
					levelDatas[index].upgradePrice = int.Parse(xml["upg-price"]);

					// The skill attribute is required. "12:3,14" gives SkillSlot [12, 14] and
					// SkillLevels [3, 0], because an entry without a colon part gets level 0.
					string[] skill = xml["skill"].Split(',');

					// Splitting an empty string yields a single empty element, which is how an
					// empty skill list is recognised; both arrays are then left null, and callers
					// test SkillSlot for null before adding skills.
					if (skill.Length == 1 && skill[0] == string.Empty)
					{
						levelDatas[index].SkillSlot = null;
						levelDatas[index].SkillLevels = null;
					}
					else
					{
						levelDatas[index].SkillSlot = new uint[skill.Length];
						levelDatas[index].SkillLevels = new int[skill.Length];

						for (int i = 0; i < skill.Length; ++i)
						{
							string[] part = skill[i].Split(':');

							levelDatas[index].SkillSlot[i] = uint.Parse(part[0]);

							//默认技能SKILL是不带等级花括弧的
							if (part.Length == 2)
							{
								levelDatas[index].SkillLevels[i] = int.Parse(part[1]);
							}
							else
							{
								levelDatas[index].SkillLevels[i] = 0;
							}
						}
					}

					if(xml["subid"] != null)
					levelDatas[index].SubEntityID = uint.Parse(xml["subid"]);

					if(xml["sublv"]!=null)
					levelDatas[index].SubEntityLevel = int.Parse(xml["sublv"]);

					if(xml["prebuff"]!=null)
					levelDatas[index].preBuffID = uint.Parse(xml["prebuff"]);

					if(xml["sight"]!=null)
					levelDatas[index].sightField = float.Parse(xml["sight"], CultureInfo.InvariantCulture);

					levelDatas[index].property.HP = float.Parse(xml["hp"], CultureInfo.InvariantCulture);
					levelDatas[index].property.MP = float.Parse(xml["mp"], CultureInfo.InvariantCulture);

					// TryParse fails on a missing attribute, so HPFull falls back to HP.
					// AllowThousands means "1,200" is read as 1200.
					if (!float.TryParse(xml["hp-full"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out levelDatas[index].property.HPFull))
					{
						levelDatas[index].property.HPFull = levelDatas[index].property.HP;
					}

					if (!float.TryParse(xml["mp-full"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out levelDatas[index].property.MPFull))
					{
						levelDatas[index].property.MPFull = levelDatas[index].property.MP;
					}

					levelDatas[index].property.MR       = float.Parse(xml["mr"], CultureInfo.InvariantCulture);
					levelDatas[index].property.AP       = float.Parse(xml["ap"], CultureInfo.InvariantCulture);
					levelDatas[index].property.AtkLO    = float.Parse(xml["atk-low"], CultureInfo.InvariantCulture);
					levelDatas[index].property.AtkHI    = float.Parse(xml["atk-hi"], CultureInfo.InvariantCulture);
					levelDatas[index].property.Armor    = float.Parse(xml["armor"], CultureInfo.InvariantCulture);
					levelDatas[index].property.Resistance = float.Parse(xml["resistance"], CultureInfo.InvariantCulture);
					
					levelDatas[index].property.Stamina  = float.Parse(xml["stamina"], CultureInfo.InvariantCulture);
					levelDatas[index].property.Agility  = float.Parse(xml["agility"], CultureInfo.InvariantCulture);
					levelDatas[index].property.Intelligence = float.Parse(xml["intelligence"], CultureInfo.InvariantCulture);
					levelDatas[index].property.Recovery = float.Parse(xml["recovery"], CultureInfo.InvariantCulture);

					levelDatas[index].property.MoveSpeed = float.Parse(xml["move-speed"], CultureInfo.InvariantCulture);
					levelDatas[index].property.MoveSpeedMax = float.Parse(xml["move-speed-max"], CultureInfo.InvariantCulture);
					// Capacity and resource are parsed as integers, so a decimal value such as
					// "2.5" throws.
					levelDatas[index].property.Capacity = int.Parse(xml["capacity"]);
					levelDatas[index].property.Resource	= int.Parse(xml["resource"]);
					levelDatas[index].property.Scale	= float.Parse(xml["scale"], CultureInfo.InvariantCulture);

					++index;
				}
			}

			return levelDatas;
		}

		/// <summary>
		/// Reads each skill element into a CommonSkillData and lets _ProcessSkillLevelData consume
		/// its level children; all of this happens inside the root element's own loop.
		/// </summary>
		private void _LoadSkillData()
		{
			using (StringReader document = new StringReader(
                Singleton<DownloadManager>.Instance._LoadXML(DataCenter.XML_SKILLS)))
			{
				XmlReader xmlReader = XmlReader.Create(document);

				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						if (xmlReader.Name == "root")
						{
							_sds = new List<CommonSkillData>(int.Parse(xmlReader["count"]));

							// The inner loop ends at the closing root tag, after which the outer
							// loop only drains the remaining nodes.
							while (xmlReader.Read())
							{
								if(xmlReader.NodeType == XmlNodeType.EndElement &&
									xmlReader.Name == "root")
									break;

								// The test here checks only the node name, not the node type. It
								// still sees only opening skill tags, because
								// _ProcessSkillLevelData stops on the matching closing tag and
								// consumes it first.
								if (xmlReader.Name == "skill")
								{
									CommonSkillData data = new CommonSkillData();

									data.id = uint.Parse(xmlReader["id"]);
									data.name = xmlReader["name"];
									data.effect = (ESkillEffectType)int.Parse(xmlReader["effect"]);
									data.castType = (ESkillCastType)int.Parse(xmlReader["cast-type"]);
									data.damageType = (EDamageType)int.Parse(xmlReader["damage-type"]);

									data.rangeType = (ESkillRangeType)int.Parse(xmlReader["range-type"]);
									data.force = (ForceFlags)int.Parse(xmlReader["force"]);
									data.walkType = (EWalkFlags)int.Parse(xmlReader["walk-type"]);
									data.entityType = (EEntityTypeFlags)int.Parse(xmlReader["entity-type"]);
									data.stateType = (EStateFlags)int.Parse(xmlReader["state-type"]);

									if (xmlReader["sel-type"] != null)
										data.selType = (ESelectSingleType)int.Parse(xmlReader["sel-type"]);

									if (xmlReader["icon"] != null)
										data.resPortraitID = uint.Parse(xmlReader["icon"]);

									if (xmlReader["bu_traceable"] != null)
										data.bu_traceable = bool.Parse(xmlReader["bu_traceable"]);

									if (xmlReader["bu_speed"] != null)
										data.bu_speed = float.Parse(xmlReader["bu_speed"], CultureInfo.InvariantCulture);

									if (xmlReader["bu_height"] != null)
										data.bu_height = float.Parse(xmlReader["bu_height"], CultureInfo.InvariantCulture);

									if (xmlReader["bu_distance"] != null)
										data.bu_distance = float.Parse(xmlReader["bu_distance"], CultureInfo.InvariantCulture);

									data.hitArtObjectEffect = uint.Parse(xmlReader["a-h-effect"]);
									data.bu_ArtModel = uint.Parse(xmlReader["a-b-model"]);

									data.readyArtAnim = uint.Parse(xmlReader["a-r-anim"]);
									data.readyArtSound = uint.Parse(xmlReader["a-r-snd"]);
									data.readyArtEfect = uint.Parse(xmlReader["a-r-efx"]);
									data.readyArtObjectEffect = uint.Parse(xmlReader["a-r-o-efx"]);

									if (xmlReader["a-c-eh"] != null)
									{
										data.castArtEffectOnHit = uint.Parse(xmlReader["a-c-eh"]);
									}

									if (xmlReader["a-c-efx-once"] != null)
									{
										data.castArtEffectOnce = uint.Parse(xmlReader["a-c-efx-once"]);
									}

									data.castArtEffect = uint.Parse(xmlReader["a-c-efx"]);
									data.castArtObjectEffect = uint.Parse(xmlReader["a-c-o-efx"]);

									if (xmlReader["a-c-o-efxo"] != null)
									{
										data.castArtObjectEffectOnce = uint.Parse(xmlReader["a-c-o-efxo"]);
									}

									// The array must be allocated before the helper runs, because
									// the helper writes into data.levelData by index and never
									// resizes it.
									data.levelData = new SkillLevelData[int.Parse(xmlReader["levels"])];

									_ProcessSkillLevelData(xmlReader, data);

									_sds.Add(data);
								}
							}
						}
					}
				}

				xmlReader.Close();
			}
		}

		/// <summary>
		/// Fills data.levelData in document order until a node named skill appears, which is
		/// normally this skill's closing tag; more level elements than the declared levels
		/// attribute throws IndexOutOfRangeException.
		/// </summary>
		private void _ProcessSkillLevelData(XmlReader xml, CommonSkillData data)
		{
			int index = 0;

			while (xml.Read())
			{
				if (xml.Name == "skill")
					break;
				else
				if (xml.NodeType == XmlNodeType.Element && xml.Name == "level")
				{
					// Each level is created explicitly, so optional fields that are absent keep
					// SkillLevelData's defaults.
					data.levelData[index] = new SkillLevelData();

					data.levelData[index].coolDown = float.Parse(xml["cooldown"], CultureInfo.InvariantCulture);

					if(xml["mp"]!=null)
					data.levelData[index].mp = float.Parse(xml["mp"], CultureInfo.InvariantCulture);

					if(xml["upg-price"] != null)
					data.levelData[index].upgradePrice = int.Parse(xml["upg-price"]);

					if(xml["upg-lv"]!=null)
					data.levelData[index].upgradeHeroLevel = int.Parse(xml["upg-lv"]);

					data.levelData[index].spellPower = float.Parse(xml["spell-power"], CultureInfo.InvariantCulture);
					data.levelData[index].targetCount = int.Parse(xml["target-count"]);
					data.levelData[index].minObjectRange = float.Parse(xml["min-object-range"], CultureInfo.InvariantCulture);
					data.levelData[index].maxObjectRange = float.Parse(xml["max-object-range"], CultureInfo.InvariantCulture);
					data.levelData[index].readyTime  = float.Parse(xml["ready-time"], CultureInfo.InvariantCulture);
					data.levelData[index].activeCount = int.Parse(xml["active-count"]);
					data.levelData[index].activeDelay= float.Parse(xml["active-delay"], CultureInfo.InvariantCulture);
					data.levelData[index].activeEndWait= float.Parse(xml["active-end-wait"], CultureInfo.InvariantCulture);

					if(xml["active-idle"]!=null)
					data.levelData[index].activeIdle= float.Parse(xml["active-idle"], CultureInfo.InvariantCulture);

					data.levelData[index].range = float.Parse(xml["range"], CultureInfo.InvariantCulture);

					if(xml["param1"]!=null)
					data.levelData[index].floatParam1 = (float)uint.Parse(xml["param1"]);

					if (xml["link"] != null)
					{
						data.levelData[index].link = uint.Parse(xml["link"]);
					}
					if (xml["link-lv"] != null)
					{
						data.levelData[index].linkLevel = int.Parse(xml["link-lv"]);
					}
					if (xml["link-ch"] != null)
					{
						data.levelData[index].linkChance = float.Parse(xml["link-ch"], CultureInfo.InvariantCulture);
					}


					++index;
				}
			}
		}
		/// <summary>
		/// Searches top-level buffs only; children of combined buffs are not in _pbs and cannot be
		/// found by id here. The search returns the first match, or null if there is none.
		/// </summary>
		public IBuffData FindBuff(uint id)
		{
			for(int i=0;i<_pbs.Count;i++)
			{
				IBuffData d = _pbs[i];

				if (d.ID == id)
				{
					return d;
				}
			}

			return null;
		}
		/// <summary>
		/// A linear scan that returns the first skill with this id, or null, which CreateSkill does
		/// not check for.
		/// </summary>
		public CommonSkillData FindSkillData(uint id)
		{
			for (int i = 0; i < _sds.Count; ++i)
			{
				CommonSkillData d = _sds[i];

				if (d.id == id)
				{
					return d;
				}
			}

			return null;
		}

		public EntityData FindEntityData(uint id)
		{
			for (int i = 0; i < _pts.Count; ++i)
			{
				EntityData d = _pts[i];

				if (d.ID == id)
				{
					return d;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches names with ordinal, case-sensitive string equality; when names repeat, the first
		/// prototype in document order wins.
		/// </summary>
		public EntityData FindEntityData(string name)
		{
			for (int i = 0; i < _pts.Count; ++i)
			{
				EntityData d = _pts[i];

				if (d.Name == name)
				{
					return d;
				}
			}

			return null;
		}

		/// <summary>
		/// Mines are always built at level 0 and get no skills; the prototype is passed on without
		/// a null check.
		/// </summary>
		public MineEntity CreateMine(uint id, PlayerBase player)
		{
			EntityData proto = FindEntityData(id);
			MineEntity mine = new MineEntity(proto, player, 0);

			return mine;
		}

		/// <summary>
		/// The arsenal is constructed at level 0, but its skills come from the level argument, so
		/// level must be a valid index into levelData.
		/// </summary>
		public ArsenalEntity CreateArsenal(uint id, PlayerBase player, int level)
		{
			EntityData proto = FindEntityData(id);
			ArsenalEntity arsenal = new ArsenalEntity(proto, player, 0);
			
            if (proto.levelData[level].SkillSlot != null)
            {
                arsenal.AddSkills(proto.levelData[level].SkillSlot, proto.levelData[level].SkillLevels);
            }
            
			return arsenal;
		}

        /// <summary>
        /// Builds an NPC after the food and money checks. A failed check returns null before
        /// anything is charged, because food is consumed and money deducted only after both checks
        /// pass. Passengers are then created recursively.
        /// </summary>
        public NPCEntity CreateNPC(uint id, PlayerBase player, int level, bool ignoreMoney, bool ignoreFood)
		{
			EntityData proto = FindEntityData(id);

			if (!ignoreFood)
            {
				// The food check runs before the money check, so a player lacking both is turned
				// away without money being checked or taken.
				if( !player.CheckFood(id, proto))
				{
                    return null;
                }
			}
			
			//KILL when no money.
			if (!ignoreMoney)
			{
				int price = proto.levelData[level].BuyPrice;
			
				if(player.Money < price)
				{
					return null;
				}			
			
				// Money is deducted here, before construction; nothing later in this method
				// refunds it.
				player.SubMoney(price);
			}
			
			NPCEntity ne = new NPCEntity(proto, player, level);

			if (!ignoreFood)
            {
				// Food is charged only when it was checked. The FALLEN listener hands the food
				// back when the NPC falls, which keeps every consumption matched by a later
				// return.
				player.ConsumeInstanceFood(id, proto);

				ne.AddListener(EntityEventType.FALLEN, OnFallenNPCReuse);
			}
			
			if(proto.levelData[level].SkillSlot!=null)
			{				
				ne.AddSkills(proto.levelData[level].SkillSlot, proto.levelData[level].SkillLevels);
			}


			// This reads the sub-entity from the NPC's own Level rather than from the level
			// argument; an id of 0 means there is no passenger.
			uint passenger_id = proto.levelData[ne.Level].SubEntityID;
			if(passenger_id > 0)
			{

				int passenger_level = proto.levelData[ne.Level].SubEntityLevel;

				// Passengers skip money and food, so they cost nothing and get no FALLEN listener;
				// a passenger whose level has its own SubEntityID nests another passenger in turn.
				NPCEntity passenger = CreateNPC(passenger_id, player, passenger_level, true, true);
				if ( passenger!=null )
				{
					ne.AddPassenger(passenger);
				} 
			}
			

			return ne;
		}

		/// <summary>
		/// Assumes the sender is an NPCEntity, which holds because the listener is attached only in
		/// CreateNPC; it returns the instance food to the NPC's current owner.
		/// </summary>
		public void OnFallenNPCReuse(EntityBase e, EntityEventArgs args)
		{

			NPCEntity ne = (e as NPCEntity);

			ne.Owner.ReuseInstanceFood(ne._data.ID, ne._data);

		}
		
		/// <summary>
		/// Copies an existing entity rather than a prototype, passing weak to the NPCEntity
		/// constructor; skills follow the source entity's current level, and no food, money or
		/// listener is involved.
		/// </summary>
		public NPCEntity CloneNPC(Entity proto, PlayerBase player, float weak)
		{
			NPCEntity ne = new NPCEntity(proto, player, weak);
			
			if(proto._data.levelData[proto.Level].SkillSlot!=null)
			{				
				ne.AddSkills(proto._data.levelData[proto.Level].SkillSlot, proto._data.levelData[proto.Level].SkillLevels);
			}
			
			return ne;
		}
		
		public HomeEntity CreateHome(uint id, PlayerBase player)
		{
			EntityData proto = FindEntityData(id);
			HomeEntity unit = new HomeEntity(proto, player, 0);

			return unit;
		}
		
		/// <summary>
		/// Unlike the other Create methods, this returns null for an unknown id. The hero is built
		/// at level 0, while its skills come from the level argument.
		/// </summary>
		public HeroEntity CreateHero(uint id, PlayerBase player, int level = 0)
		{
			EntityData proto = FindEntityData(id);
			
			if (proto != null)
			{
				HeroEntity unit = new HeroEntity(proto, player, 0);
			
				if (proto.levelData[level].SkillSlot != null)
				{
					unit.AddSkills(proto.levelData[level].SkillSlot, proto.levelData[level].SkillLevels);
				}
			
				return unit;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Maps a skill's effect type to the Skill subclass that handles it. The id must be loaded,
		/// because a null result from FindSkillData makes reading data.effect throw.
		/// </summary>
		public Skill CreateSkill(uint skill, int level)
		{
			CommonSkillData data = FindSkillData(skill);
			
			switch (data.effect)
			{
				case ESkillEffectType.Damage:
					return new DamageSkill(data, level);
					
				case ESkillEffectType.SendBullet:
					return new BulletSkill(data, level);

				case ESkillEffectType.Mining:
					return new MiningSkill(data, level);

				case ESkillEffectType.DriveOff:
					return new DriveOffSkill(data, level);

				case ESkillEffectType.Pulled:
					return new PulledSkill(data, level);
				
				// Several effect types share one class; the retired DEL_ variants are routed to
				// the class that now handles them.
				case ESkillEffectType.Recycle:
				case ESkillEffectType.DEL_Sacrifice:
					return new RecycleSkill(data, level);
					
				case ESkillEffectType.Clone:
					return new CloneSkill(data, level);
					
				case ESkillEffectType.DEL_Feedback:
				case ESkillEffectType.DEL_Invincible:
				case ESkillEffectType.DEL_PropertyModify:
				case ESkillEffectType.BUFF:

                    return new BuffSkill(data, level);

                case ESkillEffectType.Rush:
                    return new RushSkill(data, level);

                case ESkillEffectType.Summon:
                    return new SummonSkill(data, level);

				default:
				break;
			}
			
			// Effect types with no case return null, so callers get no skill for them.
			return null;
		}

		public const int MAX_SKILL_BASE = 1000;

		private List<EntityData> _pts;
		private List<CommonSkillData> _sds;
		private List<IBuffData> _pbs;

		// 实例数量 KEY.
		private static Dictionary<string, int> bh;
	}
}
