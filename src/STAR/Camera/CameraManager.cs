/*
 * Moves the active Unity camera each frame using a tracker and a list of affectors. A
 * CameraInstance keeps a base pose, which its tracker moves through ref parameters, and an
 * affected pose, which is what gets written to the transform. Affectors write the affected pose;
 * when there are none, it is copied from the base pose. CameraManager holds a primary and a
 * secondary instance and forwards Update to the current one. The trackers scroll between two
 * points, either easing toward a target fraction or accelerating in a direction, and
 * VibrationAffector shakes the camera with a shrinking random offset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using STAR.Entity;

namespace STAR.Camera
{
	public class CameraInstance
	{
		public Vector3 _AffectedPosition;
		public Quaternion _AffectedRotation;
		UnityEngine.Camera _cam;
		
		ITracker _tracker;
		LinkedList<IAffector> _affectors;
		
		Vector3 _fixedPos;
		Quaternion	_fixedRot;
		
		public CameraInstance(UnityEngine.Camera cam)
		{
			_cam = cam;
			// The wrapped camera starts inactive; CameraManager.SetCurrent activates it.
			cam.gameObject.active = false;
			_fixedPos = cam.transform.position;
			_fixedRot = cam.transform.rotation;
            _AffectedPosition = _fixedPos;
            _AffectedRotation = _fixedRot;
			_affectors = new LinkedList<IAffector>();
		}
		
		public Vector3 Position 
		{
			get { return _fixedPos; }
		}
		
		public Quaternion Rotation
		{
			get { return _fixedRot; }
		}	
		
		public UnityEngine.Camera Camera
		{
			get { return _cam; }
		}
		
		public ITracker Tracker
		{
			get { return _tracker; }
			set 
			{ 
				// A tracker whose Enter refuses this instance is not installed, and the previous
				// tracker stays.
				if (value.Enter(this))
				{
					_tracker = value;
				}
			}
		}
		
		public void Add(IAffector af)
		{
			// An affector is kept only if its Enter accepts this instance; affectors run in the
			// order they were added.
			if (af.Enter(this))
			{
				_affectors.AddLast(af);
			}
		}
		
		public void Update()
		{
			Transform transform = _cam.transform;
			
			// The tracker moves the base pose in place and is dropped the first time its Update
			// returns false.
			if (_tracker != null && !_tracker.Update(ref _fixedPos, ref _fixedRot))
			{
				_tracker = null;
			}

			LinkedListNode<IAffector> node = _affectors.First;
			if (node != null)
			{
                do
				{
					// The next node is saved before an expired affector is removed, so the walk
					// continues past it.
					if (node.Value.Update())
					{
						node = node.Next;
					}
					else
					{
						LinkedListNode<IAffector> tmp = node.Next;
						_affectors.Remove(node);
						node = tmp;
					}					
				} while(node != null);
			}
            else
            {
                // While affectors exist, the affected pose holds whatever they last wrote; after
                // the last one is removed, this copy takes over from the next frame.
                _AffectedPosition = _fixedPos;
                _AffectedRotation = _fixedRot;
            }
			
            transform.position = _AffectedPosition;
            transform.rotation = _AffectedRotation;
		}
	}
	
	public class CameraManager : Singleton<CameraManager>
	{
		CameraInstance _active;
		CameraInstance _cam1;
		CameraInstance _cam2;
		
		public CameraInstance Current
		{
			get { return _active; }
		}
		
		public CameraInstance Primary
		{
			get { return _cam1; }
			set 
			{ 
				_cam1 = value;
				// The first instance assigned through either setter becomes current, but its
				// camera stays inactive until SetCurrent.
				if (_active == null)
				{
					_active = value;
				}
			}
		}
		
		public CameraInstance Secondary
		{
			get { return _cam2; }
			set {
				_cam2 = value;
				if (_active == null)
				{
					_active = value;
				}
			}
		}
		
		public CameraInstance SetCurrent(bool primary)
		{
			if (primary)
			{
				_active = _cam1;
				if (_cam1 != null && _cam1.Camera != null)
				{
					_cam1.Camera.gameObject.active = true;
				}
				if (_cam2 != null)
				{
					_cam2.Camera.gameObject.active = false;
				}
			}
			else
			{
				_active = _cam2;
				if (_cam1 != null)
				{
					_cam1.Camera.gameObject.active = false;
				}
				if (_cam2 != null)
				{
					_cam2.Camera.gameObject.active = true;
				}
			}
			return _active;
		}
		
		public void Update()
		{
            // Needs a current instance, so Primary or Secondary must be set first.
            _active.Update();		
		}
	}

	public class ScenePosScrollTracker : ITracker
	{
		Vector3 _start;
		Vector3 _end;
		Quaternion _rotation;

		/// <summary>
		/// _pos is the current fraction along start to end, and _target is the fraction it eases
		/// toward.
		/// </summary>
		float _pos = 0.1f;
		float _target = 0.1f;
		float _distance;
		
		// 是否处于移动状态
		bool _moving;
		
		public ScenePosScrollTracker(Vector3 start, Vector3 end, Quaternion rotation)
		{
            _start = start;
            _end = end;
			_distance = (start - end).magnitude;
			_rotation = rotation;
		}
		
        bool ITracker.Enter(CameraInstance cameraInstance)
		{
			// nothing to do right now;
			return true;
		}
		
        bool ITracker.Update(ref Vector3 pos, ref Quaternion rot)
		{
			if (!_moving)
			{
				return true;
			}
			
			// Each frame closes one fifth of the remaining gap, so easing from 0.1 toward 0.6
			// gives 0.2, 0.28, 0.344 and so on, until the gap is within 0.002.
			float tmp = _target - _pos;
			float temp = Mathf.Abs(tmp);
			
			rot = _rotation;
			
			if (temp <= 0.002f)
			{
				pos = Vector3.Lerp(_start, _end, _pos);
				_moving = false;
				return true;
			}
			
			_pos += tmp / 5;
			pos = Vector3.Lerp(_start, _end, _pos);
			if (temp <= 0.002f)
			{
				_moving = false;
			}
			
			// The minimap receives the target fraction, not the current one.
			PhoneUIFunctions.Battle.SetMinimapViewPosition(_target);
			
			return true;
		}
		
		public Quaternion Rotation 
		{
			get { return _rotation; }
			set { _rotation = value; }
		}
		
		public Vector3 StartPoint
		{
			get { return _start; }
			set
			{
				// Keeps the camera where it is by setting _pos to its distance from the new start
				// over the new length: start 0, end 10 and _pos 0.5 put it at 5, so a new start of
				// -10 gives 15/20 = 0.75.
				_pos = Mathf.Sqrt((Vector3.Lerp(_start, _end, _pos) - value).sqrMagnitude / (value - _end).sqrMagnitude);
				_start = value;
				_distance = (_start - _end).magnitude;
				_moving = true;
			}
		}
		
		public Vector3 EndPoint
		{
			get { return _end; }
			set 
			{
				// Same for a new end, measured from the start: with start 0, end 10 and _pos 0.5,
				// a new end of 20 gives 5/20 = 0.25.
				_pos = Mathf.Sqrt((Vector3.Lerp(_start, _end, _pos) - _start).sqrMagnitude / (_start - value).sqrMagnitude);
				_end = value;
				_distance = (_start - _end).magnitude;
				_moving = true;
			}
		}
		
		public float Length
		{
			get { return _distance; }
		}
		
		public float CurrentPosition
		{
			// Sets current and target together, so the next Update places the camera there at once
			// and stops; unlike Position, the value is not clamped.
			set { _target =_pos = value; _moving = true; }
			get { return _pos; }
		}
		
		public float Position
		{
			get { return _target; }
			set
			{
				// Clamped to 0..1; the camera then eases there over the following frames.
				if (value < 0f)
				{
					value = 0f;
				}
				else if (value > 1f)
				{
					value = 1f;
				}
				_target = value;
				_moving = true;
			}
		}
		
		public void Stop()
		{
			_moving = false;
			// Freezes at the current fraction, so no motion resumes until a new target is set.
			_target = _pos;
		}
	}
	
	public class SceneScrollTracker : ITracker
	{
		public enum EScrollDirection
		{
			RIGHT,		// 右边移动
			LEFT,		// 左边移动
			STOP,		// 停止
		}

		// 移动起点
		Vector3 _start;
		// 移动终点
		Vector3 _end;
		// 移动速度
		float _moving;
		// 滚动方向
		EScrollDirection _dir = EScrollDirection.STOP;
		// 当前位置
		float _pos = 0.1f;
		
		public SceneScrollTracker(Vector3 start, Vector3 end)
		{
            _start = start;
            _end = end;
		}
		
		bool ITracker.Enter(CameraInstance cameraInstance)
		{
			// nothing to do right now;
			return true;
		}
		
		bool ITracker.Update(ref Vector3 pos, ref Quaternion rot)
		{
			switch (_dir)
			{
			case EScrollDirection.STOP:
				if (_pos < 0f || _pos > 1f)
				{
					return true;
				}
				
				// When stopped, the step shrinks by 10% each frame, so the scroll glides to a
				// halt; outside 0..1 the camera is left where it is.
				_moving *= 0.9f;
				break;
				
			case EScrollDirection.RIGHT:
				if (_pos >= 1f)
				{
					return true;
				}
				
				// Reversing cancels the opposite step first; the step then grows by 0.05 per
				// second of frame time until it is no longer below 0.1.
				if (_moving < 0f)
				{
					_moving = 0f;
				}
				else if (_moving < 0.1f)
				{
					_moving += UnityEngine.Time.deltaTime * 0.05f;
				}
				break;
				
			case EScrollDirection.LEFT:
				if (_pos <= 0f)
				{
					return true;
				}
				
				if (_moving > 0f)
				{
					_moving = 0f;
				}
				else if (_moving > -0.1f)
				{
					_moving -= UnityEngine.Time.deltaTime * 0.05f;
				}
				break;
				
			default:
				break;
			}
			
			// Vector3.Lerp clamps its fraction, so a _pos past 0 or 1 still leaves the camera at
			// an end point.
			pos = Vector3.Lerp(_start, _end, _pos += _moving);
			return true;
		}

		public EScrollDirection ScrollState
		{
			get { return _dir; }
			set { _dir = value; }
		}
	}
	
	public class SimpleShowTracker : ITracker
	{
		/// <summary>
		/// Ignores its target and never changes the pose, so installing it keeps the base pose
		/// where it is.
		/// </summary>
		public SimpleShowTracker(GameObject target)
		{
		}
		
		bool ITracker.Enter(CameraInstance cameraInstance)
		{
			// nothing to do right now;
			return true;
		}
		
        bool ITracker.Update(ref Vector3 pos, ref Quaternion rot)
		{
			return true;
		}	
	}
	
	public class VibrationAffector: IAffector
	{
		float _dura;
		float _pos;
		CameraInstance _cam;
		
		public VibrationAffector(float time, float size)
		{
			_dura = time;
			_pos = size;	
		}

		bool IAffector.Enter(CameraInstance ci)
		{
			_cam = ci;	
			return true;
		}
		
		bool IAffector.Update()
		{
			_dura -= UnityEngine.Time.deltaTime;
			
			// Offsets the base position by a random point in a sphere of radius size times
			// remaining time, so the shake fades linearly; rotation is not touched. When the time
			// runs out, that frame writes an unshifted position and the affector is then removed.
			_cam._AffectedPosition = _cam.Position + UnityEngine.Random.insideUnitSphere * _pos * (_dura > 0 ? _dura : 0);
			return _dura >= 0;
		}		
	}
}
