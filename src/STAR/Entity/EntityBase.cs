/*
 * Places an entity's model in the scene and moves it along paths by distance, and also handles its
 * fade, effect attachment and animation. The constructor builds the model from the generator, or
 * an empty object if there is none, and parents it under a shared "_Entity" root. DoWalkByDistance
 * changes the travelled distance and asks the path selector for a next path when the entity runs
 * past either end of its path. It then assigns through AbsPathDistFW or AbsPathDistBW, which find
 * the segment starting from the cached _segment and place the transform. Direction and Scale both
 * rewrite rotation and the mirrored x scale.
 */
using UnityEngine;
using System;
using STAR.Config;
using STAR.Player;
namespace STAR.Entity
{
    public class EntityBase : EntityEventDispatcher , Res.IEffectContainer
	{
		/// <summary>
		/// Shared by all instances; the constructor increments it before reading it, so the first
		/// entity gets ID 1.
		/// </summary>
		protected static int _genID = 0;

        /// <summary>
        /// Subtracted from the z coordinate of every position taken from the path, so entities on
        /// the same path can sit at different depths.
        /// </summary>
        public float _line;
		
		public int ID { get; private set; }
        
        public uint NetSyncID { get; set; }
		
		public int Level { get { return _level; } }
				
		public GameObject Character { get { return _root; } }

        public virtual bool IsSubObject { get { return false; } }

        public EEntityTypeFlags EntityTypeFlags{ get; set;}
	
		public EntityBase(EntityData data, Res.IGenerator gen, int level, bool isHero = false)
		{
			ID = _genID = _genID + 1;

            _level = level;

			// An alpha of -1 differs from 0 by more than 0.01, so SetAlpha(0) at the end of the
			// constructor is not skipped by its closeness check.
			_color = new Color(0, 0, 0, -1);
			
			_PathSelector = PathEx.SelectPathRandom;

			_data = data;

            if (gen != null)
            {
                // A null result from GenerateFull is replaced by an empty placeholder object, so
                // _root is non-null once construction ends.
                modelHeight = gen.ModelHeight;
                _root = gen.GenerateFull();
                if (_root == null) _root = new GameObject("NO MODEL");
            }
            else
            {
                _root = new GameObject(data.Name);
                modelHeight = 1;
            }
			
			// DontSave keeps this runtime object from being saved with the scene.
			_root.hideFlags = HideFlags.DontSave;

            _root.transform.parent = EntityRoot;

            // Searches the whole model hierarchy for that bone; models without it use the root
            // transform as the hit point.
            _hitPoint = _Find(_root.transform, "Bip01Spine1");
			if (_hitPoint == null)
			{
				_hitPoint = _root.transform;
			}

			SetAlpha(0);
		}
		/// <summary>
		/// Writes into the level entry of _data, not only into this transform. x scale stays at 0.5
		/// and its sign mirrors the model, so Scale 2 while facing backward gives (-0.5, 2, 2).
		/// </summary>
		public virtual float Scale 
		{ 
			get 
			{ 
				return _data.levelData[_level].property.Scale; 
			} 
			set
			{
				_data.levelData[_level].property.Scale = value;

				if (_dir == ERunDirection.Forward)
				{
                    _root.transform.rotation = __fwdRot;
                    _root.transform.localScale = new Vector3(0.5f, value, value);
				}
				else
				{
                    _root.transform.rotation = __bwdRot;
					_root.transform.localScale = new Vector3(-0.5f, value, value);
				}
			}
		}

        public uint EffectContainerID { get { return _data.ID; } }

        private Transform _hitPoint;
		
		public float modelHeight = 0.0f;
        
        protected PathEx _path = null;

        protected ERunDirection _dir = ERunDirection.Forward;
		
		/// <summary>
		/// Requires Path to be set, because the setter ends by tilting about x by the current
		/// segment's full rotation, not the smoothed _tempRot.
		/// </summary>
		public virtual ERunDirection Direction
		{
			get
			{			
				return _dir;
			}
			set
			{
			    _dir = value;
				float scale = _data.levelData[_level].property.Scale;

				if (value == ERunDirection.Forward)
				{
                    _root.transform.rotation = __fwdRot;
                    _root.transform.localScale = new Vector3(0.5f, scale, scale);
				}
				else
				{
                    _root.transform.rotation = __bwdRot;
					_root.transform.localScale = new Vector3(-0.5f, scale, scale);
				}

				_root.transform.Rotate(Vector3.right, Path._segments[_segment]._rotation);
			}
		}
		
		public virtual float FlatPosition
		{
			get
			{
				return _root.transform.position.x;
			}
		}

        private static Transform _EntityRoot = null;

        /// <summary>
        /// Looks up or creates the top-level "_Entity" object once and caches it; Unity's null
        /// check makes a destroyed root be looked up again.
        /// </summary>
        public static Transform EntityRoot
        {
            get
            {
                if (_EntityRoot == null)
                {
                    GameObject entity = GameObject.Find("/_Entity");
                    if (entity == null) entity = new GameObject("_Entity");
                    _EntityRoot = entity.transform;
                }

                return _EntityRoot;
            }
        }

        /// <summary>
        /// Facing rotations about y, 180 degrees apart for the two run directions.
        /// </summary>
        private static Quaternion __fwdRot = Quaternion.AngleAxis(270, Vector3.up);
        private static Quaternion __bwdRot = Quaternion.AngleAxis(90, Vector3.up);


		/// <summary>
		/// The FW and BW setters search from this index rather than from 0, so it must belong to
		/// the current path; DoWalkByDistance resets it on every path change.
		/// </summary>
		protected int _segment = 0;
	    private float _segDist = 0.0f;
	    /// <summary>
	    /// Distance from the start of the current path; after a FW or BW set it equals the
	    /// segment's _base plus _segDist.
	    /// </summary>
	    protected float _tPathDistRO = 0.0f;
	    public virtual float AbsPathDist { get {return _tPathDistRO;} }
	    /// <summary>
	    /// Measured in the direction of travel: on a path of length 100 at 30, a backward entity
	    /// reports 70.
	    /// </summary>
	    public float RelPathDist
	    {
	        get { return (Direction == ERunDirection.Forward ? _tPathDistRO : _path._distance - _tPathDistRO); }
	    }
		/// <summary>
		/// Places the entity by the path's own segment lookup and leaves rotation untouched.
		/// </summary>
		public virtual void SetAbsPathDist(float dist)
        {
            _tPathDistRO = dist;		
            _path.BindSegmentByDist(dist, out _segment, out _segDist); 
			_root.transform.position = _path.GetPosByDist(_segment, _segDist) - new Vector3(0, 0, _line);
        }
		/// <summary>
		/// Beyond the path length the entity is clamped to the end of the last segment. Otherwise
		/// it searches only upward from _segment: with segments (base 0, length 10) and (base 10,
		/// length 15), a value of 18 moves to segment 1 with _segDist 8.
		/// </summary>
		public virtual float AbsPathDistFW
		{ 
            set
            {
				if (value > _path._distance)
				{
					_segment = _path._segments.Length - 1;
					_segDist = _path._segments[_segment]._distance;
				}
				else
				{
                    Segment s = _path._segments[_segment];
					float dist = s._base;
                    float max = dist + s._distance;
					while (value > max)
					{
						if (_segment == _path._segments.Length - 1)
						{
							break;
						}
						_segment++;
						s = _path._segments[_segment];
						dist = _path._segments[_segment]._base;
                        max = dist + _path._segments[_segment]._distance;
					}
					_segDist = value - dist;
				}
				// Rebuilt from the segment base rather than from value, so the clamped case yields
				// the path end.
				_tPathDistRO = _path._segments[_segment]._base + _segDist;
                if (_root != null)
                {
				if(_dir == ERunDirection.Forward)
				{
					_root.transform.rotation = __fwdRot;
				}
				else 
				{
					_root.transform.rotation = __bwdRot;
				}
				// Moves the tilt 10% of the way toward the segment's rotation on each set, easing
				// it across boundaries: from 0 toward 20 it goes 2, then 3.8.
				_tempRot = Mathf.Lerp(_tempRot, Path._segments[_segment]._rotation, 0.1f);
				_root.transform.Rotate(Vector3.right, _tempRot);
				_root.transform.position = _path.GetPosByDist(_segment, _segDist) - new Vector3(0, 0, _line);
                }
            }
		}
		private float _tempRot = 0.0f;
		/// <summary>
		/// Mirrors the forward setter but searches downward while value is below the segment base,
		/// and tilts about Vector3.left.
		/// </summary>
		public virtual float AbsPathDistBW
		{ 
            set
            {
				if (value > _path._distance)
				{
					_segment = _path._segments.Length - 1;
					_segDist = _path._segments[_segment]._distance;
				}
				else
				{
					Segment s = _path._segments[_segment];
					float dist = s._base;
				
					// The backward search moves only toward lower segments. A negative value left
					// over after no new path is found is clamped to the start of segment 0.
					if (value < 0) value = 0;
					while (value < dist)
					{
						if (_segment == 0)
						{
                            break;
						}
						
					    _segment--;
						s = _path._segments[_segment];
						dist = _path._segments[_segment]._base;
					}
					
					_segDist = value - dist;
				}
				_tPathDistRO = _path._segments[_segment]._base + _segDist;
				if(_dir == ERunDirection.Forward)
				{
					_root.transform.rotation = __fwdRot;
				}
				else 
				{
					_root.transform.rotation = __bwdRot;
				}
				_tempRot = Mathf.Lerp(_tempRot, Path._segments[_segment]._rotation, 0.1f);
				_root.transform.Rotate(Vector3.left, _tempRot);
				_root.transform.position = _path.GetPosByDist(_segment, _segDist) - new Vector3(0, 0, _line);
            }
		}

		/// <summary>
		/// Keeps the paths' dynamic-entity lists in step by unregistering from the old path and
		/// registering with the new one. Reassigning the same path does nothing, so the entity is
		/// never registered twice. The cast needs this object to be an Entity.
		/// </summary>
		public virtual PathEx Path 
		{ 
			get 
			{
				return _path;
			} 
			set 
			{ 
                if (_path == value) return;
                if (_path != null)
                {
                    _path.RemoveDynamicEntity((Entity)this);
                }
                if (value != null)
                {
                    value.AddDynamicEntity((Entity)this);
                }
                _path = value;
			} 
		}
		
		protected Color _color;

        protected int _level = 0;
		
		protected GameObject _root = null;
		
		public EntityData _data;
		
		/// <summary>
		/// Takes the current path, direction and force, and returns the next path or null when none
		/// is left.
		/// </summary>
		protected Func<PathEx, ERunDirection, int, PathEx> _PathSelector;
		public Func<PathEx, ERunDirection, int, PathEx> PathSelector
		{
			get
			{
				return _PathSelector;
			}
		}
		
		/// <summary>
		/// Players pick paths manually; other entities use their data's PathSelType, and any value
		/// other than Sparse or Crowded selects randomly.
		/// </summary>
		public void SetPathSelector(bool player)
		{
			if (player)
			{
				_PathSelector = PathEx.SelectPathManual;
			}
			else
			{
				switch(_data.PathSelType)
				{
				    case EPathSelect.Sparse:
					    _PathSelector = PathEx.SelectPathSparse;
					    break;
				    case EPathSelect.Crowded:
					    _PathSelector = PathEx.SelectPathCrowded;
					    break;
				    default: 
					    _PathSelector = PathEx.SelectPathRandom;
					    break;
				}
			}
		}
		
        protected virtual void _NoMorePath()
        {
            Debug.LogWarning(String.Format("NO MORE PATH (Net:{0} Name:{1})", NetSyncID, _data.Name));
        }

		/// <summary>
		/// Forward: 90 on a 100-long path plus 25 gives 115; the old length is subtracted before
		/// switching, leaving 15 on the new path from segment 0. Backward: 5 minus 12 gives -7; the
		/// new path is assigned first and its length added, so a 50-long path gives 43 from its
		/// last segment. With no next path the loop stops and the setter clamps.
		/// </summary>
		public virtual void DoWalkByDistance(float distance, int force, ERunDirection dir)
		{
			if (dir == ERunDirection.Forward)
			{
                float dist = _tPathDistRO + distance;
                while (Path._distance < dist)
                {
                    PathEx newPath = _PathSelector(Path, dir, force);
                    if (newPath == null)
                    {
                        _NoMorePath();
                        break;
                    }
                    dist -= Path._distance;
                    Path = newPath;
                    _segment = 0;
                }
                AbsPathDistFW = dist;
			}
			else
			{
                float dist = _tPathDistRO - distance;
                while (dist < 0)
                {
                    PathEx newPath = _PathSelector(Path, dir, force);
                    if (newPath == null)
                    {
                        _NoMorePath();
                        break;
                    }
                    Path = newPath;
                    _segment = newPath._segments.Length - 1;
                    dist += Path._distance;
                }
                AbsPathDistBW = dist;
			}
		}
				
		/// <summary>
		/// Depth-first search that checks each child before its subtree and returns the first
		/// match; t itself is never matched, and null means no match.
		/// </summary>
		protected Transform _Find(Transform t,string name)
		{
			for(int i = 0;i < t.childCount;++i)
			{
				Transform sonT = t.GetChild(i);
				if(sonT.name == name)
					return sonT;
				
				Transform found = _Find(sonT,name);
				
				if(found != null)
					return found;
			}
			
			return null;
		}
		
		/// <summary>
		/// DESTROY is raised first so listeners still see a live entity; then it leaves its path,
		/// destroys the model and drops all listeners.
		/// </summary>
		public virtual void OnDestroy()
		{
            RaiseEvent(EntityEventType.DESTROY, this);
			Path = null;
			GameObject.Destroy(_root);
			_root = null;
            ClearAllListeners();
		}

        public static bool ValidateState(Entity who, Entity recv, CommonSkillData data)
		{
			// The receiver is classed as Neutral, as Friend when it is on the sender's force, or Enemy
			// otherwise. Each of its flag groups must overlap the skill's mask.
			ForceFlags senderFlag = (recv.ForceID == DataCenter.FORCE_NEUTRAL ? ForceFlags.Neutral : (recv.ForceID == who.ForceID ? ForceFlags.Friend : ForceFlags.Enemy));

			// Any shared bit passes; a mask of Friend and Enemy accepts both kinds of receiver.
			// The same overlap rule holds for the three checks below.
			if ((senderFlag & data.force) == 0)
			{
				return false;
			}
			
			if ((recv.EntityTypeFlags & data.entityType) == 0)
			{
				return false;
			}
			
			if ((recv.WalkFlag & data.walkType) == 0)
			{
				return false;
			}
			
			if ((recv.StateFlag & data.stateType) == 0)
			{
				return false;
			}

            return true;
		}

        /// <summary>
        /// Stores only red, green and blue; alpha stays under SetAlpha's control.
        /// </summary>
        public virtual void SetColor(Color color)
        {
            _color.r = color.r;
            _color.b = color.b;
            _color.g = color.g;

            if (Character == null)
            {
                return;
            }
        }

        public float GetAlpha()
        {
            return _color.a;
        }

        public virtual void SetAlpha(float alpha)
        {
            // Changes under 0.01 are ignored, so repeated calls skip the shader and material work.
            if (Mathf.Abs(_color.a - alpha) < 0.01f)
            {
                return;
            }

            _color.a = alpha;

            if (Character == null)
            {
                return;
            }
            // Only a SkinnedMeshRenderer on the root object itself is used. Above 0.95 alpha the
            // hint shader is set, otherwise the fade shader, and each material gets the hint
            // colour including alpha.
            SkinnedMeshRenderer render = Character.GetComponent<SkinnedMeshRenderer>();
            Shader s;
            if (render != null)
            {
                
                if (alpha > 0.95f)
                {
                    s = Singleton<DataCenter>.Instance.CCHint;
                }
                else
                {
                    s = Singleton<DataCenter>.Instance.CCFadeHint;
                }
                
                for(int i = 0, max = render.materials.Length; i < max; i ++)
                {
                    Material m = render.materials[i];
                    if (m.shader != s)
                    {
                        m.shader = s;
                    }

                    m.SetColor("_HintColor", _color);
                }
            }
        }

        public Transform EffectContainer
        {
            get { return _root.transform; }
        }

        /// <summary>
        /// An empty bind or "0" means the root, and unknown bone names also fall back to it. When
        /// the model is mirrored by a negative x scale, the effect is turned 180 degrees about y.
        /// </summary>
        public void AttachEffect(Transform effect, string bind)
        {
            Transform container = (bind == string.Empty || bind == "0") ? _root.transform : _Find(_root.transform, bind);
            if(container == null)
            {
                container = _root.transform;
            }
	
            effect.parent = container;
            effect.position = container.position;
            if (Character.transform.localScale.x < 0)
            {
                effect.transform.Rotate(Vector3.up, 180);
            }
        }

        /// <summary>
        /// Restarts the clip from 0 and logs a warning with name, ID and clip when the clip is
        /// missing. For timed non-loop playback the speed fits the clip into time plus 0.05 s:
        /// length 1.0 and time 0.45 give speed 2.0.
        /// </summary>
        public virtual void CrossAnimation(string name, WrapMode mode, float time)
        {
            if (_root == null || _root.animation == null)
            {
                return;
            }

            AnimationState state = _root.animation[name];
            if (state == null)
            {
                Debug.LogWarning(string.Format("{0}({1}) 没有动作 {2}", 
                                 _data.Name, 
                                 ID, 
                                 name));
                return;
            }
            state.time = 0;
            if (mode == WrapMode.Loop || time == 0.0f)
            {
                state.speed = 1;
            }
            else
            {
                state.speed = state.length / (time + 0.05f);
            }
            state.wrapMode = mode;
            _root.animation.CrossFade(name);
        }
	}
}
