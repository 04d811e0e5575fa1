/*
 * Loads the game's resource table from one XML document at construction and serves lookups for
 * scenes, PvP battles, effects, strings, portraits and hero presets. The constructor caches layer
 * indices, bit masks, shaders, fonts and digit textures, then streams the XML once: each known
 * section element goes to a processor that reads forward through its own end tag, so the outer
 * loop resumes at the next section. Maker and model entries are handed to AvatarDB rather than
 * kept here. Portrait textures load lazily on lookup, and Cleanup releases textures, effect state
 * and the effect root object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using UnityEngine;
using STAR.Res;
using STAR.Entity;
using STAR.Util;

namespace STAR
{
	/// <summary>
	/// Built once through Singleton; every field below is set in the constructor or during the XML
	/// pass it starts, so lookups are valid only after construction completes.
	/// </summary>
	public class DataCenter : Singleton< DataCenter >
		
	{
        /// <summary>
        /// Resource paths for DownloadManager; of these, this class reads only XML_RES.
        /// </summary>
        public const string XML_SKILLS = "Config/skills";
        public const string XML_PROTOTYPE = "Config/npc";
		public const string XML_RES = "Config/resource";
        public const string XML_BUFF = "Config/buff";

        public const float SELECT_SINGLE_RANGE = 8.0f;
        public const float FLATTEN_SCALE = 0.5f;
        public const int FORCE_NEUTRAL = 0;
        public const int FORCE_GROUP1 = 1;
        public const int FORCE_GROUP2 = 2;

        /// <summary>
        /// Layer indices from LayerMask.NameToLayer; readonly, so they can be assigned only in the
        /// constructor.
        /// </summary>
        public readonly int LayerCharacter;
        public readonly int LayerHiddenCharacter;
        public readonly int LayerFog;
        public readonly int LayerFogEraser;
        public readonly int LayerPathSelFW;
        public readonly int LayerSkillHit;

        /// <summary>
        /// Bit masks for the layers above, one bit per layer, for physics queries and culling
        /// masks; e.g. layer 9 gives 1 &lt;&lt; 9 = 512.
        /// </summary>
        public readonly int PLCharacter;
        public readonly int PLHiddenCharacter;
        public readonly int PLFog;
        public readonly int PLFogEraser;
        public readonly int PLPathSelFW;
        public readonly int PLSkillHit;

        public const string TAG_NULL = "Untagged";
        public const string TAG_CLOUD = "Cloud";
        public const string TAG_LEFTCAMERA = "LeftCamera";
        public const string TAG_RIGHTCAMERA = "RightCamera";
        public const string TAG_GFX= "GFX";

        public readonly Shader CCFadeHint;
        public readonly Shader CCHint;

        public readonly Font UIFont;
        public readonly Font UIFontDescription;
        public readonly Font UIFontRoll;
		/// <summary>
		/// Digit textures indexed by the digit they show, 0 to 9, filled by the constructor loop.
		/// </summary>
		public readonly Texture2D[] UIMoneyNumbers = new Texture2D[10];

        /// <summary>
        /// Effects keyed by the id attribute of top-level effect-set entries; a duplicate id
        /// overwrites the earlier entry, and nested child effects are not stored here.
        /// </summary>
        public Dictionary<uint, IEffect> _effects = new Dictionary<uint, IEffect>();

        private List<Scene> _scenes= new List<Scene>(10);
		private Dictionary<uint, string> _strings = new Dictionary<uint, string>();
		/// <summary>
		/// Portrait groups keyed by group id; each group's textures stay null until FindPortrait
		/// first loads them.
		/// </summary>
		private Dictionary<uint, PortraitGroup> _portraits = new Dictionary<uint, PortraitGroup>();
        private List<Res.Battle> _pvpBattles = new List<Res.Battle>(5);

		/// <summary>
		/// Parallel arrays: texture[i] is loaded from path[i], and texture is null until first
		/// requested.
		/// </summary>
		public class PortraitGroup
		{
			public string[] path;
			public Texture2D[] texture;
		}
		
		public DataCenter()
		{
            LayerCharacter = LayerMask.NameToLayer("Character");
            LayerHiddenCharacter = LayerMask.NameToLayer("HiddenCharacter");
            LayerFog = LayerMask.NameToLayer("FoW");
            LayerFogEraser = LayerMask.NameToLayer("FoWEraser");
            LayerPathSelFW = LayerMask.NameToLayer("PathSwitcherFW");
            LayerSkillHit = LayerMask.NameToLayer("SkillHit");

            // NameToLayer returns -1 for an unknown name, and C# uses only the low five bits of an
            // int shift count, so such a layer yields 1 << 31.
            PLCharacter = 1<< LayerCharacter;
            PLHiddenCharacter = 1<< LayerHiddenCharacter;
            PLFog = 1<< LayerFog;
            PLFogEraser = 1<< LayerFogEraser;
            PLPathSelFW = 1<< LayerPathSelFW;
            PLSkillHit = 1<< LayerSkillHit;

            // Shader.Find returns null when the shader is absent from the build.
            CCHint = Shader.Find("CoA/Character/SimpleHint");
            CCFadeHint = Shader.Find("CoA/Character/SimpleFadeHint");

            // Resources.Load returns null for a missing asset and the as cast keeps it null, so
            // these fonts can be null.
            UIFont = Resources.Load("Font/quti", typeof(Font)) as Font;
            UIFontDescription = Resources.Load("Font/yahei", typeof(Font)) as Font;
            UIFontRoll = Resources.Load("Font/老虎机", typeof(Font)) as Font;
            
			// Loads Texture2D/Number/0 through Texture2D/Number/9 so the array index equals the
			// digit.
			for (int i=0; i<10; i++)
			{
				UIMoneyNumbers[i] = Resources.Load("Texture2D/Number/" + i, typeof(Texture2D)) as Texture2D;
			}

			// Runs last, after all readonly fields are set; the XML pass also fills AvatarDB, so
			// that singleton is used during this constructor.
			_LoadResourceTable();
		}

        /// <summary>
        /// Fetches the resource XML as text through DownloadManager and walks it forward-only.
        /// Unknown elements are ignored, but their children are still read by this loop and
        /// dispatched if they carry a section name.
        /// </summary>
        private void _LoadResourceTable()
        {
            TextReader tr = new StringReader(DownloadManager.Instance._LoadXML(XML_RES));
            XmlReader rd = XmlReader.Create(tr);
            
            // Times the parse; the elapsed value from Stop is logged after the loop.
            STAR.Time.StopWatch sw = new STAR.Time.StopWatch();
            
            while (rd.Read())
            {
                if (rd.NodeType == XmlNodeType.Element)
                {
                    switch (rd.Name)
                    {
                        case "scene-set":
                            _ProcessSceneSet(rd);
                            break;
                        case "effect-set":
                            _ProcessEffectSet(rd);
                            break;
                        case "maker-set":
                            _ProcessMakerSet(rd);
                            break;
					
                        case "portrait-set":
                            _ProcessPortraitSet(rd);
                            break;
					
                        case "model-set":
                            _ProcessModelSet(rd);
                            break;
					
                        case "string-set":
                            _ProcessStringSet(rd);
                            break;
                        case "preset-skills":
                            _ProcessPresetSkills(rd);
                            break;
                        case "preset-units":
                            _ProcessPresetUnits(rd);
                            break;
                        case "pvp-battle-set":
                            _ProcessPVPBattleSet(rd);
                            break;
                        default:
                            break;
                    }
                }
            }

            Debug.Log("_LoadResourceTable: " + sw.Stop());

            // Closes the XmlReader before the StringReader it wraps.
            rd.Close();
            tr.Close();
        }

        /// <summary>
        /// Appends one Res.Battle per battle element in document order, so the list index
        /// FindPVPBattle uses follows the XML order. The three middle constructor arguments are
        /// left empty and the picture attribute goes last.
        /// </summary>
        private void _ProcessPVPBattleSet(XmlReader rd)
        {
            while (rd.Read())
            {
                if (rd.NodeType == XmlNodeType.EndElement)
                {
                    if (rd.Name == "pvp-battle-set") { break; }
                }
                else if(rd.Name == "battle")
                {
                    string name  = rd["name"];
                    string config = rd["config"];
                    string icon = rd["picture"];

                    Res.Battle b = new Res.Battle(name, config, string.Empty, string.Empty, string.Empty, icon);

                    _pvpBattles.Add(b);
                }
            }
        }

        /// <summary>
        /// Filled by _ProcessPresetSkills; null until a preset-skills section has been read.
        /// </summary>
        public HeroPresetSkills[] _presetSkills;
        private HeroPresetUnits[] _presetUnits;
        /// <summary>
        /// Found or created lazily by EffectRoot and destroyed by Cleanup.
        /// </summary>
        private Transform _EffectRoot;
        /// <summary>
        /// Allocates exactly count entries from the section's count attribute and fills them in
        /// document order with each item's id and skill list. Each item's own count sizes its skill
        /// array, so every count must be at least the number of child item or skill elements or the
        /// array write throws IndexOutOfRangeException; fewer children leave trailing entries at
        /// default values.
        /// </summary>
        private void _ProcessPresetSkills(XmlReader rd)
        {
            int count = int.Parse(rd["count"]);
            int index = 0;
            _presetSkills= new HeroPresetSkills[count];

            while (rd.Read())
            {
                if (rd.NodeType == XmlNodeType.EndElement)
                {
                    if (rd.Name == "preset-skills") { break; }
                }
                else if (rd.NodeType == XmlNodeType.Element)
                {
                    if (rd.Name == "item")
                    {
                        uint id = uint.Parse(rd["id"]);
                        int skcount = int.Parse(rd["count"]);
                        _presetSkills[index].id = id;
                        _presetSkills[index].skills = new Player.SkillConfig[skcount];

                        int skindex = 0;



                        // Consumes the item through its end tag so the outer loop continues at the
                        // next sibling.
                        while (rd.Read())
                        {
                            if (rd.NodeType == XmlNodeType.EndElement)
                            {
                                if (rd.Name == "item") { break; }
                            }
                            else if (rd.NodeType == XmlNodeType.Element)
                            {
                                if (rd.Name == "skill")
                                {
                                    uint skid = uint.Parse(rd["id"]);
                                    int sklevel = int.Parse(rd["level"]);

                                    _presetSkills[index].skills[skindex].id = skid;
                                    _presetSkills[index].skills[skindex].level = sklevel;

                                    skindex++;
                                }
                            }
                        }

                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Same layout and count rules as _ProcessPresetSkills, but each item holds unit entries
        /// with id and level.
        /// </summary>
        private void _ProcessPresetUnits(XmlReader rd)
        {
            int count = int.Parse(rd["count"]);
            int index = 0;
            _presetUnits = new HeroPresetUnits[count];

            while (rd.Read())
            {
                if (rd.NodeType == XmlNodeType.EndElement)
                {
                    if (rd.Name == "preset-units") { break; }
                }
                else if (rd.NodeType == XmlNodeType.Element)
                {
                    if (rd.Name == "item")
                    {
                        uint id = uint.Parse(rd["id"]);
                        int skcount = int.Parse(rd["count"]);
                        _presetUnits[index].id = id;
                        _presetUnits[index].units = new Player.EntityConfig[skcount];

                        int skindex = 0;

                        while (rd.Read())
                        {
                            if (rd.NodeType == XmlNodeType.EndElement)
                            {
                                if (rd.Name == "item") { break; }
                            }
                            else if (rd.NodeType == XmlNodeType.Element)
                            {
                                if (rd.Name == "unit")
                                {
                                    uint skid = uint.Parse(rd["id"]);
                                    int sklevel = int.Parse(rd["level"]);

                                    _presetUnits[index].units[skindex].id = skid;
                                    _presetUnits[index].units[skindex].level = sklevel;

                                    skindex++;
                                }
                            }
                        }

                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates one Scene per scene element, sizing its battles array from count before
        /// _ProcessScene fills it; scenes are appended in document order, which is the index
        /// FindScene uses.
        /// </summary>
        private void _ProcessSceneSet(XmlReader rd)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "scene-set") { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "scene")
					{
						Scene scene = new Scene();
						scene.name = rd["name"];
                        scene.battles = new Res.Battle[int.Parse(rd["count"])];

                        // The reader sits on the scene start tag here; _ProcessScene consumes
                        // through the matching end tag.
                        _ProcessScene(rd, ref scene);

						_scenes.Add(scene);
					}
				}
			}
		}
		
        /// <summary>
        /// Writes each battle element's attributes into the next slot of the preallocated battles
        /// array; more battle elements than the scene's count throws, fewer leave later slots
        /// unset. A missing attribute reads as null from the XmlReader indexer.
        /// </summary>
        private void _ProcessScene(XmlReader rd, ref Scene scene)
		{
            int battleIndex = 0;

			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "scene") { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "battle")
					{
                        scene.battles[battleIndex].name  = rd["name"];
                        scene.battles[battleIndex].config = rd["config"];
                        scene.battles[battleIndex].taskName = rd["task-name"];
                        scene.battles[battleIndex].suggestion = rd["suggestion"];
					    scene.battles[battleIndex].award = rd["award"];

                        battleIndex++;
					}
				}
			}
		}
		
		/// <summary>
		/// Registers each group with AvatarDB as a CACharacterMaker built from path, parts and
		/// height, then reads its part children into it. Height is parsed with InvariantCulture so
		/// a value like 1.75 reads the same under any device locale.
		/// </summary>
		private void _ProcessMakerSet(XmlReader rd)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "maker-set") { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "group")
					{
						uint makerID = uint.Parse(rd["id"]);
						string path = rd["path"];
						int parts = int.Parse(rd["parts"]);
						float height = float.Parse(rd["height"], CultureInfo.InvariantCulture);
						
						// AddMaker stores the maker and returns it, so the same instance is filled
						// by _ProcessMakerGroup.
						_ProcessMakerGroup(rd, AvatarDB.Instance.AddMaker(makerID, new CACharacterMaker(path, parts, height)));
					}
				}
			}
		}
		
		/// <summary>
		/// Assigns part ids to the maker's slots 0, 1, 2 and so on in document order, and also
		/// registers each part in AvatarDB with height 0; a group with three part children fills
		/// slots 0 to 2.
		/// </summary>
		private void _ProcessMakerGroup(XmlReader rd, CACharacterMaker cm)
		{
			int index = 0;
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "group") { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "part")
					{
						uint partID = uint.Parse(rd["id"]);
						string path = rd["path"];
						
						cm[index] = partID;
						AvatarDB.Instance.AddPartial(partID, new AvatarPart(path, 0.0f));
						index++;
					}
				}
			}
		}
		
		/// <summary>
		/// Parses top-level effect definitions into _effects by id. Composite kinds (random,
		/// combine, filter) recurse through _ProcessChildEffect, which returns after the
		/// composite's end tag, so nested children never reach this loop; leaf kinds read only
		/// attributes, and unknown names are ignored.
		/// </summary>
		private void _ProcessEffectSet(XmlReader rd)
		{
            while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "effect-set") { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					switch (rd.Name) {
				    case "random":
					    {
                            uint id = uint.Parse(rd["id"]);
                            // count is only a capacity hint for the child list; when absent,
                            // capacity 3 is used and the list still grows as needed.
                            List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
						    _ProcessChildEffect(rd, list, "random");
                            _effects[id] = new RandomEffect(list);
						    break;
					    }
				    case "combine":
					    {
                            uint id = uint.Parse(rd["id"]);
                            List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
						    _ProcessChildEffect(rd, list, "combine");
                            _effects[id] = new CombinedEffect(list);
						    break;
					    }
				    case "filter":
					    {
                            uint id = uint.Parse(rd["id"]);
                            uint filterID = uint.Parse(rd["filterID"]);
                            // The XML holds the numeric enum value, cast directly to
                            // EEntityTypeFlags; mode attributes below are handled the same way for
                            // WrapMode.
                            EEntityTypeFlags filterType = (EEntityTypeFlags)int.Parse(rd["filterType"]);
                            // chance defaults to 1.0 when the attribute is absent.
                            float chance = rd["chance"] == null ? 1.0f : float.Parse(rd["chance"], CultureInfo.InvariantCulture);
						    List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
						    _ProcessChildEffect(rd, list, "filter");
                            _effects[id] = new EffectFilterEffect(chance, filterID, filterType, list);
						    break;
					    }
				    case "vibration":
                        {
                            uint id = uint.Parse(rd["id"]);
						    float length = float.Parse(rd["length"], CultureInfo.InvariantCulture);
						    float factor = float.Parse(rd["factor"], CultureInfo.InvariantCulture);
                            _effects[id] = new VibrationEffect(length, factor);
						    break;
					    }
				    case "optional-anim":
					    {
                            uint id = uint.Parse(rd["id"]);
						    string clip = rd["clip"];
						    string optional = rd["optional"];
						    WrapMode mode = (WrapMode)int.Parse(rd["mode"]);
                            _effects[id] =new OptionalAnimEffect(clip, optional, mode);
						    break;
					    }
				    case "animation":
					    {
                            uint id = uint.Parse(rd["id"]);
						    string clip = rd["clip"];
						    WrapMode mode = (WrapMode)int.Parse(rd["mode"]);
                            _effects[id] = new AnimationEffect(clip, mode);
						    break;
					    }
				    case "effect":
					    {
                            uint id = uint.Parse(rd["id"]);
						    string path = rd["path"];
						    string boneName = rd["bind"];
						    float length = float.Parse(rd["length"], CultureInfo.InvariantCulture);
                            _effects[id] = new GfxEffect(path, boneName, length);
						    break;
					    }
				    case "sound":
					    {
                            uint id = uint.Parse(rd["id"]);
						    string path = rd["path"];
                            _effects[id] = new SoundEffect(path);
						    break;
					    }
				    default:
					    break;
					}
				}
			}
		}

        /// <summary>
        /// Reads the child effects of a composite into effects until the end tag named breakPoint.
        /// A nested composite recurses with its own tag name and returns only after consuming its
        /// own end tag, so a random inside a random does not end the outer one early. Children
        /// carry no id and live only inside their parent; the cases otherwise mirror
        /// _ProcessEffectSet.
        /// </summary>
        private void _ProcessChildEffect(XmlReader rd, List<IEffect> effects, string breakPoint)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == breakPoint) { break; }
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					switch (rd.Name) {
					case "random":
						{
						    List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
						    _ProcessChildEffect(rd, list, "random");
						    effects.Add(new RandomEffect(list));
						    break;
						}
					case "combine":
						{
							List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
							_ProcessChildEffect(rd, list, "combine");
							effects.Add(new CombinedEffect(list));
							break;
						}
					case "filter":
						{
                            uint  filterID = uint.Parse(rd["filterID"]);
							EEntityTypeFlags filterType = (EEntityTypeFlags)int.Parse(rd["filterType"]);
							float chance = rd["chance"] == null ? 1.0f : float.Parse(rd["chance"], CultureInfo.InvariantCulture);
							List<IEffect> list = new List<IEffect>(rd["count"] == null ? 3 : int.Parse(rd["count"]));
							_ProcessChildEffect(rd, list, "filter");
							effects.Add(new EffectFilterEffect(chance, filterID, filterType, list));
							break;
						}
					case "vibration":
						{
							float length = float.Parse(rd["length"], CultureInfo.InvariantCulture);
							float factor = float.Parse(rd["factor"], CultureInfo.InvariantCulture);
							effects.Add(new VibrationEffect(length, factor));
							break;
						}
					case "optional-anim":
						{
							string clip = rd["clip"];
							string optional = rd["optional"];
							WrapMode mode = (WrapMode)int.Parse(rd["mode"]);
							effects.Add(new OptionalAnimEffect(clip, optional, mode));
							break;
						}
					case "animation":
						{
							string clip = rd["clip"];
							WrapMode mode = (WrapMode)int.Parse(rd["mode"]);
							effects.Add(new AnimationEffect(clip, mode));
							break;
						}
					case "effect":
						{
							string path = rd["path"];
							string boneName = rd["bind"];
							float length = float.Parse(rd["length"], CultureInfo.InvariantCulture);
							effects.Add(new GfxEffect(path, boneName, length));
							break;
						}
					case "sound":
						{
							string path = rd["path"];
							effects.Add(new SoundEffect(path));
							break;
						}
					default:
						break;
					}
				}
			}
		}

		/// <summary>
		/// Maps each item id to the text of its first CDATA node. The inner loop stops at that
		/// CDATA node or at any node named item, which includes the item's end tag, so an item
		/// without CDATA adds nothing; a later duplicate id overwrites the earlier text.
		/// </summary>
		private void _ProcessStringSet(XmlReader rd)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "string-set")
					{
						break;
					}
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "item")
					{
						uint id = uint.Parse(rd["id"]);
						while (rd.Read())
						{
							if (rd.Name == "item")
							{
								break;
							}

							if (rd.NodeType == XmlNodeType.CDATA)
							{
								_strings[id] = rd.Value;
								break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Registers each item as an AvatarPart with its height in AvatarDB. The loop stops at any
		/// node named model-set, which is the section's end tag since the start tag was consumed
		/// before this call.
		/// </summary>
		private void _ProcessModelSet(XmlReader rd)
		{
			while (rd.Read())
			{
				if (rd.Name == "model-set")
				{
					break;
				}
				if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "item")
					{
                        uint id = uint.Parse(rd["id"]);
						string path = rd["path"];
						float height = float.Parse(rd["height"], CultureInfo.InvariantCulture);
						
						AvatarDB.Instance.AddPartial(id, new AvatarPart(path, height));
					}
				}
			}
		}

		/// <summary>
		/// Collects each group's item paths, in document order, into a PortraitGroup keyed by id;
		/// no texture is loaded here, and a duplicate id replaces the earlier group.
		/// </summary>
		private void _ProcessPortraitSet(XmlReader rd)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "portrait-set")
					{
						break;
					}
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "group")
					{
                        uint id = uint.Parse(rd["id"]);

						// Capacity 5 is only a hint; a group may hold any number of items.
						List<string> str = new List<string>(5);
						_ProcessPortraitGroup(rd, str);
						
						PortraitGroup pg = new PortraitGroup();
						_portraits[id] = pg;
						pg.path = str.ToArray();
					}
				}
			}
		}
		
		private void _ProcessPortraitGroup(XmlReader rd, List<string> path)
		{
			while (rd.Read())
			{
				if (rd.NodeType == XmlNodeType.EndElement)
				{
					if (rd.Name == "group")
					{
						break;
					}
				}
				else if (rd.NodeType == XmlNodeType.Element)
				{
					if (rd.Name == "item")
					{
						path.Add(rd["path"]);
					}
				}
			}
		}

        public int PVPBattleCount
        {
            get { return _pvpBattles.Count; }
        }

        public int SceneCount
		{
			get {
				return _scenes.Count;
			}
		}

		/// <summary>
		/// Releases runtime state while keeping the parsed tables: portrait textures are dropped so
		/// FindPortrait reloads them, each effect's Cleanup runs, and the effect root is destroyed.
		/// Resources.UnloadUnusedAssets comes last, after those references are cleared, so the
		/// dropped assets can be unloaded.
		/// </summary>
		public void Cleanup()
		{
		    foreach (KeyValuePair<uint, PortraitGroup> kv in _portraits)
			{
				kv.Value.texture = null;
			}
			
			foreach (KeyValuePair<uint, IEffect> kv in _effects)
			{
				kv.Value.Cleanup();
			}

			if (_EffectRoot != null)
			{
                UnityEngine.Object.Destroy(_EffectRoot.gameObject);
                _EffectRoot = null;
            }

            Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Returns null for an unknown id. On the first call after loading or after Cleanup, loads
		/// every path through Resources.Load into an array of the same length; a path that fails to
		/// load, or loads as a non-texture, leaves a null entry. Later calls return the cached
		/// array.
		/// </summary>
		public Texture2D[] FindPortrait(uint id)
		{
			if (!_portraits.ContainsKey(id)) { return null; }
			PortraitGroup pg = _portraits[id];
			if (pg.texture == null)
			{
				pg.texture = new Texture2D[pg.path.Length];
				for (int i = 0; i < pg.path.Length; i++)
				{
					UnityEngine.Object so = Resources.Load(pg.path[i]);
					if (so != null)
					{
						pg.texture[i] = so as Texture2D;
					}
				}
			}
			return pg.texture;
		}

        public IEffect FindEffect(uint id)
		{
			// Returns null for an unknown id.
			return (_effects == null || !_effects.ContainsKey(id)) ? null : _effects[id];
		}

		/// <summary>
		/// Resolves the parent for spawned effects lazily: reuses a scene-root object named
		/// _EffectRoot, since the leading slash limits GameObject.Find to roots, or creates one.
		/// Unity's null check also treats a destroyed object as null, so a destroyed root is looked
		/// up again.
		/// </summary>
		public Transform EffectRoot
		{
            get {
                if (_EffectRoot == null)
                {
                    GameObject go = GameObject.Find("/_EffectRoot");
                    if (go == null)
                    {
                        go = new GameObject("_EffectRoot");
                    }
                    _EffectRoot = go.transform;
                }
                return _EffectRoot;
            }
		}

        public string FindString(uint id)
		{
			// Unknown ids return the placeholder NO STR rather than null.
			return (_strings == null || !_strings.ContainsKey(id)) ? "NO STR" : _strings[id];
		}

        /// <summary>
        /// An out-of-range index falls back to the first battle, e.g. -1 or PVPBattleCount both
        /// return index 0; with no battles loaded that access throws ArgumentOutOfRangeException.
        /// </summary>
        public Res.Battle FindPVPBattle(int index)
        { 
            if (index < 0 || index >= _pvpBattles.Count) 
            { return _pvpBattles[0]; }

            return _pvpBattles[index];
        }

		/// <summary>
		/// Same fallback as FindPVPBattle: any index outside 0 to SceneCount - 1 returns the first
		/// scene.
		/// </summary>
		public Scene FindScene(int index)
		{
			if (index < 0 || index >= _scenes.Count) { return _scenes[0]; }
			return _scenes[index];
		}

        /// <summary>
        /// Linear search by id in XML order; the first match wins and an unknown id throws
        /// KeyNotFoundException instead of returning a default.
        /// </summary>
        public HeroPresetSkills FindPresetSkills(uint id)
        {
            for (int i = 0; i < _presetSkills.Length; ++i)
            {
                if (_presetSkills[i].id == id)
                {
                    return _presetSkills[i];
                }
            }

            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Same search and failure rule as FindPresetSkills, over the preset units.
        /// </summary>
        public HeroPresetUnits FindPresetUnits(uint id)
        {
            for (int i = 0; i < _presetUnits.Length; ++i)
            {
                if (_presetUnits[i].id == id)
                {
                    return _presetUnits[i];
                }
            }

            throw new KeyNotFoundException();
        }
    }
}
