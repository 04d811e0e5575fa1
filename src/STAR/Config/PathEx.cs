/*
 * Stores a lane made of world-space segments, links to neighbouring lanes by index through
 * PathManagerEx.Instance, and a list of the entities currently on it, kept sorted by AbsPathDist.
 * Distances along the lane convert to world positions through the segments' _base offsets, and
 * screen points convert back to a segment and a lane distance. AddDynamicEntity,
 * RemoveDynamicEntity and Sort keep the list ordered and the per-force counts current. The target
 * searches and area effects depend on that order: they walk outward from a node, stop once past
 * the range, and cross into the first or the two nearest linked lanes when this lane runs out.
 */
using System;
using STAR.Entity;
using System.Collections.Generic;
using UnityEngine;


namespace STAR.Config
{
	public class PathEx
	{
		public int _id;
		public string _name;
		/// <summary>
		/// Segments are laid end to end: each one's _base is its start as a distance along the
		/// lane, and the lookups below scan from the last segment back to find the one that holds a
		/// distance.
		/// </summary>
		public Segment[] _segments;
		/// <summary>
		/// Indices into PathManagerEx.Instance; _defaultParent and _defaultChild index into these
		/// arrays, not into the manager.
		/// </summary>
		public int[] _parents;
		public int[] _children;
		public int _defaultParent;
		public int _defaultChild;
		/// <summary>
		/// Total lane length, in the same units as AbsPathDist and the segments' _base.
		/// </summary>
		public float _distance;
		public float _flat;

		public PathEx()
		{
		}

		/// <summary>
		/// Screen-independent x extent of the lane, used by GetPosByFlat as a linear scale between
		/// the first front and the last back.
		/// </summary>
		public float Front
		{
			get
			{
				return _segments[0]._front.x;
			}
		}

		public float Back
		{
			get
			{
				return _segments[_segments.Length - 1]._back.x;
			}
		}
		
		public Vector3 front
		{
			get
			{
				return _segments[0]._front;
			}
		}

		public Vector3 back
		{
			get
			{
				return _segments[_segments.Length - 1]._back;
			}
		}
		
		/// <summary>
		/// Screen-space pick: only segments whose projected x span contains vScreen.x are tried,
		/// and the one whose two projected endpoints have the smallest summed distance to the point
		/// wins. If none matches, fake_dist stays float.MaxValue, distResult stays 0 and segment 0
		/// is returned.
		/// </summary>
		public Segment CollectSegment(Vector3 vScreen, out float fake_dist, out float distResult, out bool upline)
		{
			var min = float.MaxValue;
			var lerp = 0f;
			var index = 0;
			upline = false;
			distResult = 0;
			
			for (var i = 0; i < _segments.Length; ++i)
			{
				var seg = _segments[i];
				var _f = UnityEngine.Camera.main.WorldToScreenPoint(seg._front);
				var _b = UnityEngine.Camera.main.WorldToScreenPoint(seg._back);
				// Assumes the front projects to the left of the back; a segment drawn right to
				// left never passes this test.
				if (vScreen.x >= _f.x && vScreen.x <= _b.x)
				{
					var dist = (vScreen - _f).magnitude + (vScreen - _b).magnitude;
					if (dist < min)
					{
						lerp = (vScreen.x - _f.x)/(_b.x - _f.x);
						// The screen point on the projected segment keeps the lerped screen z, so
						// ScreenToWorldPoint lands back on the segment's depth rather than on the
						// near plane.
						var vPoint = UnityEngine.Camera.main.ScreenToWorldPoint(Vector3.Lerp(_f, _b, lerp));
						// The fraction is taken again in world x because perspective makes the
						// screen fraction differ from the world one.
						var _lerp = (vPoint.x - seg._front.x) / (seg._back.x - seg._front.x);
						var pos = seg._distance * _lerp;
						// Unity screen y grows upward, so this is true when the point is at or
						// above either projected end.
						upline = (vScreen.y >= _f.y || vScreen.y >= _b.y);
						distResult = pos + seg._base;
						min = dist;
						index = i;
					}
				}
			}
			fake_dist = min;
			return _segments[index];
		}
		
		/// <summary>
		/// Same pick as CollectSegment, but returns the world point on the segment instead of a
		/// lane distance.
		/// </summary>
		public Segment CollectSegmentQuick(Vector3 vScreen, out float fake_dist, out Vector3 targetPoint, out bool upline)
		{
			targetPoint = Vector3.zero;
			fake_dist = float.MaxValue;
			upline = false;
			int index = 0;
			for (int i = 0; i < _segments.Length; ++i)
			{
				Segment seg = _segments[i];
				var _f = UnityEngine.Camera.main.WorldToScreenPoint(seg._front);
				var _b = UnityEngine.Camera.main.WorldToScreenPoint(seg._back);
				if (vScreen.x >= _f.x && vScreen.x <= _b.x)
				{
					var dist = (vScreen - _f).magnitude + (vScreen - _b).magnitude;
					if (dist < fake_dist)
					{
						var lerp = (vScreen.x - _f.x) / (_b.x - _f.x);
						targetPoint = UnityEngine.Camera.main.ScreenToWorldPoint(Vector3.Lerp(_f, _b, lerp));
						var _lerp = (targetPoint.x - seg._front.x) / (seg._back.x - seg._front.x);
						float pos = seg._distance * _lerp;
						fake_dist = dist;
						index = i;
						upline = (vScreen.y >= _f.y || vScreen.y >= _b.y);
					}
				}
			}
			return _segments[index];
		}
		
		/// <summary>
		/// Maps an x coordinate linearly onto lane distance: with Front 0, Back 100 and _distance
		/// 120, flat 25 gives 30.
		/// </summary>
		public Vector3 GetPosByFlat(float flat)
		{
			float dist = _distance * (Front - flat)/(Front - Back);
			return CalcPosition(dist);
		}

		/// <summary>
		/// Example with segment bases 0, 10 and 25: distance 12 picks segment 1 with offset 2;
		/// exactly 10 is not above base 10, so it resolves to the end of segment 0; 0 or less
		/// returns the lane's first point.
		/// </summary>
		public Vector3 CalcPosition(float distance)
		{
			for (int i = _segments.Length - 1; i >= 0; --i)
			{
				if (_segments[i]._base < distance)
				{
					return GetPosByDist(i, distance - _segments[i]._base);
				}
			}
			return _segments[0]._front;
		}

		/// <summary>
		/// Kept in ascending AbsPathDist order; the searches below stop early on that assumption,
		/// so entities must enter through AddDynamicEntity and be moved with Sort.
		/// </summary>
		public LinkedList<Entity.Entity> _dynEnts = new LinkedList<Entity.Entity>();
		/// <summary>
		/// Entity count per ForceID, so ForceID must lie in 0 to 2.
		/// </summary>
		public int[] _dynStatistics = new int[3];

		/// <summary>
		/// Inserts before the first entity that lies strictly further along, so an equal distance
		/// goes after existing ones; this is a linear scan.
		/// </summary>
		public void AddDynamicEntity(Entity.Entity entity)
		{
			_dynStatistics[entity.ForceID]++;
			
			for (var node = _dynEnts.First; node != null; node = node.Next)
			{
				if (entity.AbsPathDist < node.Value.AbsPathDist)
				{
					_dynEnts.AddBefore(node, entity);
					return;
				}
			}
			_dynEnts.AddLast(entity);
		}
		
		public void RemoveDynamicEntity(Entity.Entity entity)
		{
			_dynStatistics[entity.ForceID]--;
			_dynEnts.Remove(entity);
		}

		/// <summary>
		/// Like CalcPosition but returns the segment index and offset; a distance at or before the
		/// first base gives segment 0 with offset 0.
		/// </summary>
		public void BindSegmentByDist(float dist, out int segment, out float distance)
		{
			for (int i = _segments.Length - 1; i >= 0; --i)
			{
				if (_segments[i]._base < dist)
				{
					segment	 = i;
					distance = dist - _segments[i]._base;
					return;
				}
			}
			segment = 0;
			distance = 0f;
		}

		/// <summary>
		/// Within this lane the distance is returned unchanged. Past it, the length of each lane
		/// left behind is subtracted. At a two-way fork the branch whose GetStatistic is greater or
		/// equal is taken, so ties go to the first branch. Three or more links stop the walk.
		/// </summary>
		public PathEx SearchAfter(float dist, int force, ERunDirection dir, out float remainDist)
		{
			// The walk below also ends when a lane has no links in that direction or an empty
			// array, and then remainDist can still exceed the returned lane's length.
			if (dist <= _distance)
			{
				remainDist = dist;
				return this;
			}
			var retPath = this;
			if (dir == ERunDirection.Forward)
			{
				while (retPath._children != null)
				{
					if (retPath._children.Length == 1)
					{
						var ret1 = PathManagerEx.Instance[retPath._children[0]];
						dist -= retPath._distance;
						retPath = ret1;
						if (dist <= retPath._distance)
						{
							break;
						}
					}
					else if (retPath._children.Length == 2)
					{
						var ret1 = PathManagerEx.Instance[retPath._children[0]];
						var ret2 = PathManagerEx.Instance[retPath._children[1]];
						dist -= retPath._distance;
						retPath = ret1.GetStatistic(force) >= ret2.GetStatistic(force) ? ret1 : ret2;
						if (dist <= retPath._distance)
						{
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
			else
			{
				// Backward mirrors forward over _parents, so remainDist is still counted from the
				// start of each lane entered.
				while (retPath._parents != null)
				{
					if (retPath._parents.Length == 1)
					{
						var ret1 = PathManagerEx.Instance[retPath._parents[0]];
						dist -= retPath._distance;
						retPath = ret1;
						if (dist <= retPath._distance)
						{
							break;
						}
					}
					else if (retPath._parents.Length == 2)
					{
						var ret1 = PathManagerEx.Instance[retPath._parents[0]];
						var ret2 = PathManagerEx.Instance[retPath._parents[1]];
						dist -= retPath._distance;
						retPath = ret1.GetStatistic(force) >= ret2.GetStatistic(force) ? ret1 : ret2;
						if (dist <= retPath._distance)
						{
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
			remainDist = dist;
			return retPath;
		}
		
		public Vector3 GetPosByDist(float dist)
		{
			for (int i = _segments.Length - 1; i >= 0; --i)
			{
				if (_segments[i]._base < dist)
				{
					return GetPosByDist(i, dist - _segments[i]._base);
				}
			}
			return _segments[0]._front;
		}
		
		public Vector3 GetPosByDist(int segment, float dist)
		{
			var seg = _segments[segment];
			// Vector3.Lerp clamps its fraction, so an offset past the segment's length yields its
			// back point.
			return Vector3.Lerp(seg._front, seg._back, dist/seg._distance);
		}

		/// <summary>
		/// Follows the configured default parent, while NextChildPath picks any child at random.
		/// </summary>
		public PathEx NextParentPath()
		{
			if (_parents == null || _parents.Length == 0)
				return null;
			return PathManagerEx.Instance[_parents[_defaultParent]];
		}
		
		public PathEx NextChildPath()
		{
			if (_children == null || _children.Length == 0)
				return null;
			return PathManagerEx.Instance[_children[UnityEngine.Random.Range(0, _children.Length)]];
		}
		
		/// <summary>
		/// Picks the branch with fewer entities for the force as GetStatistic reports them; a tie
		/// goes to the second branch, and only the first two links are compared.
		/// </summary>
		public static PathEx SelectPathSparse(PathEx path, ERunDirection dir, int force)
		{
			var paths = dir == ERunDirection.Forward ? path._children : path._parents;
			if (paths == null)
			{
				return null;
			}
			if (paths.Length == 1)
			{
				return PathManagerEx.Instance[paths[0]];
			}
			var _path1 = PathManagerEx.Instance[paths[0]];
			var _path2 = PathManagerEx.Instance[paths[1]];
			return _path1.GetStatistic(force) < _path2.GetStatistic(force) ? _path1 : _path2;
		}
		
		/// <summary>
		/// Picks the busier branch; a tie again goes to the second branch.
		/// </summary>
		public static PathEx SelectPathCrowded(PathEx path, ERunDirection dir, int force)
		{
			var paths = dir == ERunDirection.Forward ? path._children : path._parents;
			if (paths == null)
			{
				return null;
			}
			if (paths.Length == 1)
			{
				return PathManagerEx.Instance[paths[0]];
			}
			var _path1 = PathManagerEx.Instance[paths[0]];
			var _path2 = PathManagerEx.Instance[paths[1]];
			return _path1.GetStatistic(force) > _path2.GetStatistic(force) ? _path1 : _path2;
		}
		
		public static PathEx SelectPathRandom(PathEx path, ERunDirection dir, int force)
		{
			var paths = dir == ERunDirection.Forward ? path._children : path._parents;
			if (paths == null)
			{
				return null;
			}
			if (paths.Length == 1)
			{
				return PathManagerEx.Instance[paths[0]];
			}
			var _path1 = PathManagerEx.Instance[paths[0]];
			var _path2 = PathManagerEx.Instance[paths[1]];
			// Each of the first two links has an even chance; force is not used.
			return UnityEngine.Random.value > 0.5f ? _path1 : _path2;
		}
		
		public static PathEx SelectPathManual(PathEx path, ERunDirection dir, int force)
		{
			int[] paths;
			int index;
			if (dir == ERunDirection.Forward)
			{
				paths = path._children;
				index = path._defaultChild;
			}
			else
			{
				paths = path._parents;
				index = path._defaultParent;
			}
			if (paths == null)
			{
				return null;
			}
			return PathManagerEx.Instance[paths[index]];
		}

		/// <summary>
		/// Force 0 reads its own count, while 1 and 2 read each other's: force 1 reads index 2 and
		/// force 2 reads index 1.
		/// </summary>
		public int GetStatistic(int force)
		{
			return _dynStatistics[force == 0 ? 0 : 3 - force];
		}

		/// <summary>
		/// The loop rereads First after each call, so it only ends if each OnDestroy removes that
		/// entity from this list.
		/// </summary>
		public void Cleanup()
		{
			var node = _dynEnts.First;
			while (node != null)
			{
				node.Value.OnDestroy();
				node = _dynEnts.First;
			}
		}
		
		/// <summary>
		/// Moves an entity whose AbsPathDist has changed back into order, looking only in the given
		/// direction; it must already be in the list.
		/// </summary>
		public void Sort(Entity.Entity entity, bool forward)
		{
			var node = _dynEnts.Find(entity);
			if (forward)
			{
				var next = node.Next;
				if (next == null) return ;
				// Already in order relative to the next entity, so nothing moves.
				if (next.Value.AbsPathDist >= entity.AbsPathDist) return ;
				_dynEnts.Remove(node);
				for (; next != null; next = next.Next)
				{
					if (entity.AbsPathDist < next.Value.AbsPathDist)
					{
						_dynEnts.AddBefore(next, entity);
						return;
					}
				}
				_dynEnts.AddLast(entity);
			}
			else
			{
				var prev = node.Previous;
				if (prev == null) return ;
				// Backward case: an entity that has moved toward the start is reinserted after the
				// last one with a smaller distance, or at the front.
				if (prev.Value.AbsPathDist <= entity.AbsPathDist) return ;
				_dynEnts.Remove(node);
				for (; prev != null; prev = prev.Previous)
				{
					if (entity.AbsPathDist > prev.Value.AbsPathDist)
					{
						_dynEnts.AddAfter(prev, entity);
						return;
					}
				}
				_dynEnts.AddFirst(entity);
			}
		}

		/// <summary>
		/// Returns the first entity in the sender's running direction that lies between minRange
		/// and maxRange and passes ValidateState. When this lane runs out it looks one lane
		/// further, and with two links keeps the nearer hit.
		/// </summary>
		public Entity.Entity FindEntityLinear(Entity.Entity sender, Entity.Skill skill)
		{
			var data = skill.data;
			var minRange = skill.LevelData.minObjectRange;
			var maxRange = skill.LevelData.maxObjectRange;
			var node = _dynEnts.Find(sender);
			var dir = sender.Direction;
			var accDist = 0f;
			if (dir == ERunDirection.Forward)
			{
				node = node.Next;
				while (node != null)
				{
					var ent = node.Value;
					// The list is sorted, so entities closer than minRange are skipped and the
					// first one past maxRange ends the search.
					var dist = ent.AbsPathDist - sender.AbsPathDist; 
					if (dist < minRange)
					{
						node = node.Next;
						continue;
					}
					if (dist > maxRange)
					{
						//too far
						return null;
					}
					if (EntityBase.ValidateState(sender, ent, data))
					{
						return ent;
					}
					node = node.Next;
				}

				// Distance from the sender to this lane's end. With _distance 50 and the sender at
				// 42 it is 8, so a child entity at 5 counts as 13.
				accDist = _distance - sender.AbsPathDist;
				if (_children != null)
				{
					if (_children.Length == 1)
					{
						float deep;
						return FindFirstInPath(PathManagerEx.Instance[_children[0]], sender, data, accDist, minRange, maxRange, out deep);
					}
					else
					{
						var entA = FindFirstInPath(PathManagerEx.Instance[_children[0]], sender, data, accDist, minRange, maxRange, out var deepA);
						var entB = FindFirstInPath(PathManagerEx.Instance[_children[1]], sender, data, accDist, minRange, maxRange, out var deepB);
						// An empty branch reports deep as float.MaxValue, so the branch that did
						// find one wins; if neither found one, entB is null.
						return deepA < deepB ? entA : entB;
					}
				}
			}
			else
			{
				node = node.Previous;
				while (node != null)
				{
					var ent = node.Value;
					var dist = sender.AbsPathDist - ent.AbsPathDist; 
					if (dist < minRange)
					{
						node = node.Previous;
						continue;
					}
					if (dist > maxRange)
					{
						//too far
						return null;
					}
					if (EntityBase.ValidateState(sender, ent, data))
					{
						return ent;
					}
					node = node.Previous;
				}
				// Walking backward, the distance to this lane's start is the sender's own
				// AbsPathDist.
				accDist = sender.AbsPathDist;
				if (_parents != null)
				{
					if (_parents.Length == 1)
					{
						return FindLastInPath(PathManagerEx.Instance[_parents[0]], sender, data, accDist, minRange,	maxRange, out var deep);
					}
					else
					{
						var entA = FindLastInPath(PathManagerEx.Instance[_parents[0]], sender, data, accDist, minRange, maxRange, out var deepA);
						var entB = FindLastInPath(PathManagerEx.Instance[_parents[1]], sender, data, accDist, minRange, maxRange, out var deepB);
						return deepA < deepB ? entA : entB;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans another lane from its start; accDist is the distance already covered up to that
		/// lane's start, and deep gets the distance of the hit.
		/// </summary>
		public Entity.Entity FindFirstInPath(PathEx path, Entity.Entity sender, Entity.CommonSkillData data, float accDist, float minRange, float maxRange, out float deep)
		{
			var node = path._dynEnts.First;
			deep = float.MaxValue;
			while (node != null)
			{
				var ent = node.Value;
				var dist = accDist + ent.AbsPathDist; 
				if (dist < minRange)
				{
					node = node.Next;
					continue;
				}
				if (dist > maxRange)
				{
					//too far
					return null;
				}
				if (EntityBase.ValidateState(sender, ent, data))
				{
					deep = dist;
					return ent;
				}
				node = node.Next;
			}

			return null;
		}
		
		/// <summary>
		/// Scans another lane from its end; an entity's distance is accDist plus how far it sits
		/// before that lane's end.
		/// </summary>
		public Entity.Entity FindLastInPath(PathEx path, Entity.Entity sender, Entity.CommonSkillData data, float accDist, float minRange, float maxRange, out float deep)
		{
			var node = path._dynEnts.Last;
			deep = float.MaxValue;
			while (node != null)
			{
				var ent = node.Value;
				var dist = accDist + (path._distance - ent.AbsPathDist); 
				if (dist < minRange)
				{
					node = node.Previous;
					continue;
				}
				if (dist > maxRange)
				{
					//too far
					return null;
				}
				if (EntityBase.ValidateState(sender, ent, data))
				{
					deep = dist;
					return ent;
				}
				node = node.Previous;
			}

			return null;
		}
		
		/// <summary>
		/// Like FindFirstInPath, but matches any living entity whose ForceID is non-zero and
		/// differs from the sender's, with no ValidateState.
		/// </summary>
		public Entity.Entity FindFirstEnemyInPath(PathEx path, Entity.Entity sender, float accDist, float minRange, float maxRange, out float deep)
		{
			var node = path._dynEnts.First;
			deep = float.MaxValue;
			while (node != null)
			{
				var ent = node.Value;
				var dist = accDist + ent.AbsPathDist; 
				if (dist < minRange)
				{
					node = node.Next;
					continue;
				}
				if (dist > maxRange)
				{
					//too far
					return null;
				}
				if (ent.ForceID != 0 && ent.ForceID != sender.ForceID && ent.Alive)
				{
					deep = dist;
					return ent;
				}
				node = node.Next;
			}

			return null;
		}
		
		/// <summary>
		/// Enemy-only counterpart of FindLastInPath, with the same distance measure.
		/// </summary>
		public Entity.Entity FindLastInPath(PathEx path, Entity.Entity sender, float accDist, float minRange, float maxRange, out float deep)
		{
			var node = path._dynEnts.Last;
			deep = float.MaxValue;
			while (node != null)
			{
				var ent = node.Value;
				var dist = accDist + (path._distance - ent.AbsPathDist); 
				if (dist < minRange)
				{
					node = node.Previous;
					continue;
				}
				if (dist > maxRange)
				{
					//too far
					return null;
				}
				if (ent.ForceID != 0 && ent.ForceID != sender.ForceID && ent.Alive)
				{
					deep = dist;
					return ent;
				}
				node = node.Previous;
			}

			return null;
		}

		/// <summary>
		/// Nearest enemy in the sender's running direction within maxRange, with no lower limit,
		/// continuing one linked lane further as FindEntityLinear does.
		/// </summary>
		public Entity.Entity FindNearEnemyOf(Entity.Entity sender, float maxRange)
		{
			var node = _dynEnts.Find(sender);
			var dir = sender.Direction;
			var accDist = 0f;
			if (dir == ERunDirection.Forward)
			{
				node = node.Next;
				while (node != null)
				{
					var ent = node.Value;
					var dist = ent.AbsPathDist - sender.AbsPathDist;
					if (dist > maxRange)
					{
						//too far
						return null;
					}
					if (ent.ForceID != 0 && ent.ForceID != sender.ForceID && ent.Alive)
					{
						return ent;
					}
					node = node.Next;
				}

				accDist = _distance - sender.AbsPathDist;
				if (_children != null)
				{
					if (_children.Length == 1)
					{
						float deep;
						return FindFirstEnemyInPath(PathManagerEx.Instance[_children[0]], sender, accDist, 0, maxRange, out deep);
					}
					else
					{
						var entA = FindFirstEnemyInPath(PathManagerEx.Instance[_children[0]], sender, accDist, 0, maxRange, out var deepA);
						var entB = FindFirstEnemyInPath(PathManagerEx.Instance[_children[1]], sender, accDist, 0, maxRange, out var deepB);
						return deepA < deepB ? entA : entB;
					}
				}
			}
			else
			{
				node = node.Previous;
				while (node != null)
				{
					var ent = node.Value;
					var dist = sender.AbsPathDist - ent.AbsPathDist;
					if (dist > maxRange)
					{
						//too far
						return null;
					}
					if (ent.ForceID != 0 && ent.ForceID != sender.ForceID && ent.Alive)
					{
						return ent;
					}
					node = node.Previous;
				}

				accDist = sender.AbsPathDist;
				if (_parents != null)
				{
					if (_parents.Length == 1)
					{
						return FindLastInPath(PathManagerEx.Instance[_parents[0]], sender, accDist, 0, maxRange,	out var deep);
					}
					else
					{
						var entA = FindLastInPath(PathManagerEx.Instance[_parents[0]], sender, accDist, 0, maxRange, out var deepA);
						var entB = FindLastInPath(PathManagerEx.Instance[_parents[1]], sender, accDist, 0, maxRange, out var deepB);
						return deepA < deepB ? entA : entB;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Applies the skill's area effect around a lane distance, using the first entity at or
		/// after it as the anchor. If this lane has none, it tries first children and then first
		/// parents.
		/// </summary>
		public void BC_SplInRangeAfter(float distance, Entity.Entity sender, Entity.Skill skill)
		{
			var node = _dynEnts.First;
			for (; node != null; node = node.Next)
			{
				if (node.Value.AbsPathDist >= distance)
				{
					BC_SplInRange(sender, node, distance, skill);
					return ;
				}
			}
			var startDistance = distance;
			var path = this;
			while (path._children != null)
			{
				// Makes distance relative to the child's start; it goes negative when the point
				// lay before this lane's end. Lane 30 and distance 20 give -10, so a child entity
				// at 5 is 15 away.
				distance -= path._distance;
				path = PathManagerEx.Instance[path._children[0]];
				node = path._dynEnts.First;
				// Empty lanes are passed without a range check, so the walk goes on until a lane
				// has entities or has no children.
				if (node == null) continue;
				if (node.Value.AbsPathDist - distance > skill.LevelData.range) break;
				path.BC_SplInRange(sender, node, distance, skill);
				return;
			}
			// Reached only when the forward walk found nothing in range, so it restarts from the
			// original point.
			distance = startDistance;
			path = this;
			while (path._parents != null)
			{
				path = PathManagerEx.Instance[path._parents[0]];
				node = path._dynEnts.Last;
				if (node == null)
				{
					// An empty parent adds its whole length to the gap between the point and
					// whatever lies before it.
					distance += path._distance;
					continue;
				}
				if (path._distance - node.Value.AbsPathDist + distance > skill.LevelData.range) break;
				// The anchor distance is given in the parent's own coordinates, which put the
				// point that far beyond the parent's end.
				path.BC_SplInRange(sender, node, path._distance + distance, skill);
				return;
			}
		}
		
		public void BC_SplInRange(Entity.Entity sender, Entity.Entity baseEnt, float baseDistance, Entity.Skill skill)
		{
			BC_SplInRange(sender, _dynEnts.Find(baseEnt), baseDistance, skill);
		}

		/// <summary>
		/// Applies the effect to every valid entity within viewRange of baseDistance, starting from
		/// the anchor node. It scans forward along first children and backward along first parents;
		/// other branches of a fork are not visited.
		/// </summary>
		private void BC_SplInRange(Entity.Entity sender, LinkedListNode<Entity.Entity> baseNode, float baseDistance, Entity.Skill skill)
		{
			var data = skill.data;
			var viewRange = skill.LevelData.range;
			var startNode = baseNode;
			var movingDistance = 0f;
			for (; baseNode != null; baseNode = baseNode.Next)
			{
				var ent = baseNode.Value ;
				var dist = ent.AbsPathDist - baseDistance;
				if (dist > viewRange) break;
				if (EntityBase.ValidateState(sender, ent, data))
				{
					skill.ApplyActiveEffect(ent);
				}
			}
			// Gap from the base point to this lane's end. With base 45 on a 50-long lane it is 5,
			// so a child entity at 3 is 8 away and one at 6 is 11.
			movingDistance = (_distance - baseDistance);
			var path = this;
			while (path._children != null)
			{
				path = PathManagerEx.Instance[path._children[0]];
				baseNode = path._dynEnts.First;
				for (; baseNode != null; baseNode = baseNode.Next)
				{
					var ent = baseNode.Value ;
					var dist = movingDistance + ent.AbsPathDist;
					if (dist > viewRange) break;
					if (EntityBase.ValidateState(sender, ent, data))
					{
						skill.ApplyActiveEffect(ent);
					}
				}
				movingDistance += path._distance;
				if (movingDistance > viewRange) break;
			}

			movingDistance = 0f;
			// The anchor was handled in the forward pass, so the backward pass starts at the node
			// before it.
			baseNode = startNode.Previous;
			for (; baseNode != null; baseNode = baseNode.Previous)
			{
				var ent = baseNode.Value ;
				var dist = baseDistance - ent.AbsPathDist;
				if (dist > viewRange) break;
				if (EntityBase.ValidateState(sender, ent, data))
				{
					skill.ApplyActiveEffect(ent);
				}
			}
			movingDistance = baseDistance;
			path = this;
			while (path._parents != null)
			{
				path = PathManagerEx.Instance[path._parents[0]];
				baseNode = path._dynEnts.Last;
				for (; baseNode != null; baseNode = baseNode.Previous)
				{
					var ent = baseNode.Value ;
					var dist = movingDistance + (path._distance - ent.AbsPathDist);
					if (dist > viewRange) break;
					if (EntityBase.ValidateState(sender, ent, data))
					{
						skill.ApplyActiveEffect(ent);
					}
				}
				movingDistance += path._distance;
				if (movingDistance > viewRange) break;
			}
		}

		/// <summary>
		/// Gathers valid entities within 8 units of absDist on this lane only. LowHP keeps those
		/// with HP not above HPFull and takes the lowest HP to HPFull ratio; HighHP takes the
		/// highest, with the earlier entity winning ties; other types pick one at random.
		/// </summary>
		public Entity.Entity SelectSingle(float absDist, Entity.Skill skill)
		{
			var node = _dynEnts.First;
			var arr = new List<Entity.Entity>(_dynEnts.Count);
			for (; node != null; node = node.Next)
			{
				var ent = node.Value;
				if (Mathf.Abs(absDist - ent.AbsPathDist) < 8)
				{
					if (Entity.EntityBase.ValidateState(skill.who, ent, skill.data))
					{
						if (skill.data.selType != Entity.ESelectSingleType.LowHP || ent._property.HP - ent._property.HPFull <= 0)
						{
							arr.Add(ent);
						}
					}
				}
			}

			if (arr.Count == 0) return null;
			switch (skill.data.selType)
			{
				case Entity.ESelectSingleType.LowHP:
				{
					var ind = 0;
					var hp = arr[0]._property.HP / arr[0]._property.HPFull;
					for (int i = 1; i < arr.Count; i++)
					{
						if (arr[i]._property.HP / arr[i]._property.HPFull < hp)
						{
							ind = i;
							hp = arr[ind]._property.HP / arr[ind]._property.HPFull;
						}
					}
					return arr[ind];
				}
				case Entity.ESelectSingleType.HighHP:
				{
					var ind = 0;
					var hp = arr[0]._property.HP / arr[0]._property.HPFull;
					for (int i = 1; i < arr.Count; i++)
					{
						if (arr[i]._property.HP / arr[i]._property.HPFull > hp)
						{
							ind = i;
							hp = arr[ind]._property.HP / arr[ind]._property.HPFull;
						}
					}
					return arr[ind];
				}
				default:
					return arr[UnityEngine.Random.Range(0, arr.Count)];
			}
		}
		
		/// <summary>
		/// Variant without ValidateState. For LowHP an entity must be more than 1 below HPFull, and
		/// a single candidate is returned directly.
		/// </summary>
		public Entity.Entity SelectSingle(float absDist, Entity.ESelectSingleType selType)
		{
			var node = _dynEnts.First;
			var arr = new List<Entity.Entity>(_dynEnts.Count);
			for (; node != null; node = node.Next)
			{
				var ent = node.Value;
				if (Mathf.Abs(absDist - ent.AbsPathDist) < 8)
				{
					if (selType != Entity.ESelectSingleType.LowHP || ent._property.HP - ent._property.HPFull < -1)
					{
						arr.Add(ent);
						Debug.Log("found :" + ent.ID);
						Debug.Log(ent._property.HP - ent._property.HPFull);
					}
				}
			}

			if (arr.Count == 0) return null;
			if (arr.Count == 1) return arr[0];
			switch (selType)
			{
				case Entity.ESelectSingleType.LowHP:
				{
					var ind = 0;
					var hp = arr[0]._property.HP / arr[0]._property.HPFull;
					for (int i = 1; i < arr.Count; i++)
					{
						if (arr[i]._property.HP / arr[i]._property.HPFull < hp)
						{
							ind = i;
							hp = arr[ind]._property.HP / arr[ind]._property.HPFull;
						}
					}
					return arr[ind];
				}
				case Entity.ESelectSingleType.HighHP:
				{
					var ind = 0;
					var hp = arr[0]._property.HP / arr[0]._property.HPFull;
					for (int i = 1; i < arr.Count; i++)
					{
						if (arr[i]._property.HP / arr[i]._property.HPFull > hp)
						{
							ind = i;
							hp = arr[ind]._property.HP / arr[ind]._property.HPFull;
						}
					}
					return arr[ind];
				}
				default:
					return arr[UnityEngine.Random.Range(0, arr.Count)];
			}
		}
	}
}
