/*
 * Loads a set of paths and their segments from an XML config, keeps them in an array indexed by
 * each path's id, and answers spatial queries over them. Load must run before the getters and
 * finders, which read the array directly. FindPath and FindPathQuick ask every path for its
 * nearest candidate to a screen point and pick one, preferring candidates flagged as up.
 * FindFirstAsRightAI scans the entities on all paths for the one with the smallest FlatPosition
 * that passes a skill filter. Named slots record a position on a path, and the two home slots set
 * the static flat bounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using STAR.Player;
using STAR.Entity;
using STAR.Util;

namespace STAR.Config
{
	public class PathManagerEx : Singleton<PathManagerEx>
	{
		/// <summary>
		/// Indexed by path id: _ProcessPathSet sets each path's _id to its position in this array,
		/// and Slot stores that id.
		/// </summary>
		private PathEx[]						_paths;
		/// <summary>
		/// Keyed by slot name; stays null until a slot-set with a positive count is loaded or
		/// AddSlot is first called.
		/// </summary>
		private Dictionary<string, Slot>		_slots;

		#region Getter
		/// <summary>
		/// Count, First and Last read the array without checks, so Load must first have produced a
		/// non-empty path-set.
		/// </summary>
		public int Count
		{ get { return _paths.Length; } }

		public PathEx First
		{ get { return _paths[0]; } }

		public PathEx Last
		{ get { return _paths[_paths.Length - 1]; } }

		public PathEx this[int p]
		{ get { return _paths[p]; } }

		public PathEx this[string name]
		{
			get
			{
				// Linear search that returns the first path whose name matches, or null; if names
				// repeat, the later paths with that name are never returned.
				for (int i = 0; i < _paths.Length; i++)
				{
					PathEx p = _paths[i];
					if (p._name == name)
						return p;
				}
				return null;
			}
		}

		public static float FlatLeft
		{ get; private set; }

		public static float FlatRight
		{ get; private set; }

		/// <summary>
		/// Negative after Cleanup until both home slots are added, because FlatLeft starts at
		/// float.MaxValue and FlatRight at float.MinValue.
		/// </summary>
		public static float AccFlatDistance
		{ get { return FlatRight - FlatLeft; } }
		#endregion

		public PathManagerEx()
		{
		}

		/// <summary>
		/// Resets each path's own state but keeps the path array, the slots and the flat bounds,
		/// unlike Cleanup, which discards all of them.
		/// </summary>
		public void Cleanup4GameRestart()
		{
			if ( _paths != null )
			{
				for ( int i = 0; i < _paths.Length; i++ )
				{
					_paths[i].Cleanup();
				}
			}
		}

		public void Cleanup()
		{
			FlatLeft = float.MaxValue;
			FlatRight = float.MinValue;

			if (_slots != null)
			{
				_slots.Clear();
				_slots = null;
			}

			// cleanup path information
			if (_paths != null)
			{
                for ( int i = 0 ; i < _paths.Length ; i++ )
                {
                    _paths[i].Cleanup();
                }

				_paths = null;
			}
		}

		public void Load(string cfgName)
		{
			// The XML text is fetched through DownloadManager under Config/Path/. The reader then
			// scans forward for path-set and slot-set elements, and each handler consumes that
			// element's children before this loop continues.
			StringReader sr = new StringReader(DownloadManager.Instance._LoadXML("Config/Path/" + cfgName));
			XmlReader root = XmlReader.Create(sr);

			while (root.Read())
			{
				if (root.NodeType == XmlNodeType.Element)
				{
					switch (root.Name)
					{
					case "path-set":
						{
							// A count of zero or less leaves no paths. Otherwise the array is
							// sized to count, which must be at least the number of path elements
							// or the index in _ProcessPathSet runs past it.
							int count = int.Parse(root["count"]);
							if (count > 0)
							{
								_paths = new PathEx[count];
								_ProcessPathSet(root);
							}
							else
							{
								_paths = null;
							}
						}
						break;
					case "slot-set":
						{
							int count = int.Parse(root["count"]);
							if (count > 0)
							{
								_slots = new Dictionary<string, Slot>();
								_ProcessSlotSet(root);
							}
							else
							{
								_slots = null;
							}
						}
						break;
					}
				}
			}

			root.Close();
			root = null;
			sr.Close();
			sr = null;
		}

		private void _ProcessSlotSet(XmlReader xml)
		{
			while (xml.Read())
			{
				if (xml.Name == "slot-set")
					break;

				if (xml.NodeType == XmlNodeType.Element && xml.Name == "slot")
				{
				}
			}
		}

		private void _ProcessPathSet(XmlReader xml)
		{
			int index = 0;
			while (xml.Read())
			{
				// Stops at the next node named path-set, normally the set's end tag, so Load's
				// loop resumes after it.
				if (xml.Name == "path-set")
					break;

                if ( xml.NodeType == XmlNodeType.Element && xml.Name == "path" )
				{
					PathEx path = new PathEx();
					_paths[index] = path;
					// The id equals the array position in document order, so this[id] returns the
					// same path.
					path._id = index;
					++index;
					path._name = xml[ "name" ];

					string parents = xml[ "parents" ];
					string children = xml[ "children" ];
					// Floats are parsed with the invariant culture, so a dot is the decimal
					// separator. The segments value sizes the array and must cover every segment
					// element that follows.
					path._distance = float.Parse( xml[ "distance" ], CultureInfo.InvariantCulture );
					path._segments = new Segment[ int.Parse( xml[ "segments" ] ) ];
					path._flat = float.Parse( xml[ "flat" ], CultureInfo.InvariantCulture );

					// An empty attribute means no links and stores null; otherwise a comma list
					// such as "1,3" becomes {1, 3}.
					if (parents == string.Empty)
					{
						path._parents = null;
					}
					else
					{
						string[] splited = parents.Split(new char[] { ',' });
						path._parents = new int[splited.Length];
						for (int i = 0; i < splited.Length; ++i)
							path._parents[i] = int.Parse(splited[i]);
					}

					if (children == string.Empty)
					{
						path._children = null;
					}
					else
					{
						string[] splited = children.Split(new char[] { ',' });
						path._children = new int[splited.Length];
						for (int i = 0; i < splited.Length; ++i)
							path._children[i] = int.Parse(splited[i]);
					}

                    // Consumes this path's segment children and returns on the node named path,
                    // normally this element's end tag, leaving the outer loop to find the next
                    // path.
                    _ProcessSegment( xml, path );
				}
			}
		}

        private void _ProcessSegment( XmlReader xml, PathEx path )
        {
            int index = 0;
            while ( xml.Read() )
            {
                if ( xml.Name == "path" )
                    break;

                if ( xml.NodeType == XmlNodeType.Element && xml.Name == "segment" )
                {
                    Segment seg = new Segment();
                    // Segments fill the array in document order.
                    path._segments[ index++ ] = seg;

                    seg._front = ConfigReader.ConvertStringToVector3( xml[ "front" ] );
                    seg._back = ConfigReader.ConvertStringToVector3( xml[ "back" ] );
                    seg._distance = float.Parse( xml[ "distance" ], CultureInfo.InvariantCulture );
                    seg._base = float.Parse( xml[ "base" ], CultureInfo.InvariantCulture );
                    seg._rotation = float.Parse( xml[ "rotation" ], CultureInfo.InvariantCulture );
                }
            }
        }

		/// <summary>
		/// One candidate per path from CollectSegmentQuick: the nearest world point, its ranking
		/// distance, and whether the path reported it as up.
		/// </summary>
		public struct FindPathInfoQuick
		{
			public Vector3	target;
			public float	fake_distance;
			public bool		upline;

			public FindPathInfoQuick(Vector3 t, float f, bool u)
			{
				target = t;
				fake_distance = f;
				upline = u;
			}
		}

		/// <summary>
		/// Like FindPathInfoQuick, but it keeps the path, its segment and the distance along it.
		/// The constructor takes distance before fake_distance.
		/// </summary>
		public struct FindPathInfo
		{
			public PathEx	path;
			public Segment	segment;
			public float	fake_distance;
			public float	distance;
			public bool		upline;

			public FindPathInfo(PathEx p, Segment s, float d, float f, bool u)
			{
				path = p;
				segment = s;
				distance = d;
				fake_distance = f;
				upline = u;
			}
		}

		/// <summary>
		/// Every path contributes one candidate, so the list length equals the path count. Zero
		/// paths returns false with worldPoint at zero, and one path returns its point directly.
		/// </summary>
		public bool FindPathQuick(Vector3 vScreen, out Vector3 worldPoint)
		{
			float minLensq = 0f;
			List<FindPathInfoQuick> collec = new List<FindPathInfoQuick>(2);
			int upCount = 0;
			bool up = true;
			worldPoint = Vector3.zero;
			foreach (PathEx path in _paths)
			{
				path.CollectSegmentQuick(vScreen, out minLensq, out worldPoint, out up);
				if (up)
					++upCount;

				collec.Add(new FindPathInfoQuick(worldPoint, minLensq, up));
			}

			if (collec.Count == 0)
				return false;
			else if (collec.Count == 1)
			{
				worldPoint = collec[0].target;
				return true;
			}

			// Here, we have two paths.
			minLensq = float.MaxValue;
			int target = 0;
			// If any candidate is flagged up, only up candidates compete; otherwise all do. The
			// smallest fake_distance wins, and on a tie the earlier path is kept. Example: (4, not
			// up), (9, up), (6, up) picks index 2, although 4 is smaller.
			if (upCount > 0)
			{
				for (int i = 0; i < collec.Count; ++i)
				{
					if (collec[i].upline)
					{
						if (collec[i].fake_distance < minLensq)
						{
							minLensq = collec[i].fake_distance;
							target = i;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < collec.Count; ++i)
				{
					if (collec[i].fake_distance < minLensq)
					{
						minLensq = collec[i].fake_distance;
						target = i;;
					}
				}
			}

			worldPoint = collec[target].target;
			return true;
		}

		/// <summary>
		/// Uses the same selection as FindPathQuick but returns the chosen path and the distance
		/// along it that CollectSegment reported.
		/// </summary>
		public bool FindPath(Vector3 vScreen, out PathEx pathResult, out float distResult)
		{
			float minLensq = 0f;
			float dist = 0f;
			bool up = true;
			int upCount = 0;
			List<FindPathInfo> collec = new List<FindPathInfo>(2);
			pathResult = null;
			distResult = 0f;

			foreach (PathEx path in _paths)
			{
				Segment seg = path.CollectSegment(vScreen, out minLensq, out dist, out up);
				if (up)
					++upCount;

				collec.Add(new FindPathInfo(path, seg, dist, minLensq, up));
			}

			
			if (collec.Count == 0)
				return false;
			else if (collec.Count == 1)
			{
				pathResult = collec[0].path;
				distResult = collec[0].distance;
				return true;
			}

			// Here, we have two paths.
			minLensq = float.MaxValue;
			int target = 0;
			if (upCount > 0)
			{
				for (int i = 0; i < collec.Count; ++i)
				{
					if (collec[i].upline)
					{
						if (collec[i].fake_distance < minLensq)
						{
							minLensq = collec[i].fake_distance;
							target = i;
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < collec.Count; ++i)
				{
					if (collec[i].fake_distance < minLensq)
					{
						minLensq = collec[i].fake_distance;
						target = i;
					}
				}
			}

			pathResult = collec[target].path;
			distResult = collec[target].distance;
			return true;
		}
		
		/// <summary>
		/// For one vertical coordinate, there can be two paths exist; so we have to return a list
		/// Watch out! There are minor differences between databased coordinates and render-based coordinates!
		/// </summary>
		public List<PathEx> FindAfter(float xCoord)
		{
			// The bounds are strict, so a path whose Back or Front equals xCoord is excluded; the
			// list may be empty.
			List<PathEx> paths = new List<PathEx>(2);
			for (int i = 0; i < _paths.Length; ++i)
			{
				PathEx path = _paths[i];
				if (path.Back < xCoord &&
					path.Front > xCoord)
				{
					paths.Add(path);
				}
			}

			return paths;
		}

		public Slot FindSlot(string id)
		{
			// Returns null when no slots exist yet or the id is unknown.
			return (_slots == null || !_slots.ContainsKey(id)) ? null : _slots[id];
		}

		public void AddSlot(string name, PathEx path, float dist, ERunDirection dir)
		{
			if (_slots == null)
				_slots = new Dictionary<string, Slot>();

			// A slot with an existing name replaces the old one. Only LeftHome and RightHome also
			// update the flat bounds, using the x of the path position at dist.
			Slot slot = new Slot(path._id, dist, dir);
			_slots[name] = slot;
			if (name == "LeftHome")
				FlatLeft = path.GetPosByDist(dist).x;
			else if (name == "RightHome")
				FlatRight = path.GetPosByDist(dist).x;
		}

		private bool _Filter(int myForce, Entity.Entity val, CommonSkillData skillData)
		{
			// ForceID 0 counts as neutral even when myForce is 0; a matching id is friend, and any
			// other id is enemy. The entity passes only if each of the four flag masks shares at
			// least one bit with the skill's mask.
			ForceFlags flags = val.ForceID == 0 ? ForceFlags.Neutral : val.ForceID == myForce ? ForceFlags.Friend : ForceFlags.Enemy;

			if ( ( flags & skillData.force ) == 0 ||
				( val.EntityTypeFlags & skillData.entityType ) == 0 ||
				( val.WalkFlag & skillData.walkType ) == 0 ||
				( val.StateFlag & skillData.stateType ) == 0)
				return false;

			return true;
		}

		public Entity.Entity FindFirstAsRightAI(int index, CommonSkillData skillData, int myForce)
		{
			/// Block or not, not the main consideration. Main consideration: to find nearest one, from left to right.
			List<Entity.Entity> rtn = new List<Entity.Entity>(index);
			// rtn stays sorted by ascending FlatPosition and holds at most index entities. With
			// index 0, nothing is ever added and null is returned.
			for (int i = 0; i < _paths.Length; ++i)
			{
				PathEx path = _paths[i];
				for (LinkedListNode<Entity.Entity> node = path._dynEnts.Last; node != null; node = node.Previous)
				{
					Entity.Entity mood = node.Value;
					bool ok = _Filter(myForce, mood, skillData);
					// if good, sort them.
					if (ok)
					{
						// An entity goes before the first entry with a larger FlatPosition, or at
						// the end while fewer than index are held; on equal positions the earlier
						// entry stays first. Example with index 2 and positions 5, 3, 8: [5], then
						// [3, 5], then 8 finds no place and is dropped.
						for (int j = 0; j < index; ++j)
						{
							if (j >= rtn.Count)
							{
								rtn.Add(mood);
								break;
							}

							if (mood.FlatPosition < rtn[j].FlatPosition)
							{
								rtn.Insert(j, mood);
								break;
							}
						}

						// Removes the entry pushed past the limit by an insertion.
						if (rtn.Count > index)
							rtn.RemoveRange(index, rtn.Count - index);
					}
				}
			}

			// The result is the passing entity with the smallest FlatPosition, so index only
			// bounds the size of the working list.
			return rtn.Count > 0 ? rtn[0] : null;
		}
	}
}
