/*
 * Runs a battle scene. It registers itself as the current scene, wires up the secondary camera and
 * touch input, and stays disabled until StartAfterConfig places the path switch levers. After
 * that, LaunchUpdater advances the player manager every fixed step, and Update moves the skill
 * target selector under the pointer. Dragging scrolls the scene tracker, and a short tap raycasts
 * for path switches. Stop, restart and destroy tear down shared singletons, and restart hands the
 * stored config to a new _loader_ object.
 */
using STAR;
using STAR.AI;
using STAR.Camera;
using STAR.Config;
using STAR.Entity;
using STAR.Input;
using STAR.Player;
using STAR.Res;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("STAR Code/Manager/Program")]
public class scSceneProgram : MonoBehaviour, IDragListener
{
	/// <summary>
	/// CurrentScene is set in Start and cleared in OnDestroy; RestartGame reads CurrentConfig to
	/// reload the same level.
	/// </summary>
	public static scSceneProgram CurrentScene;

	public static string CurrentConfig;

	private PlayerManager pm;

	public Camera SceneCamera;

	private CameraManager _cameraMgr;

	public ScenePosScrollTracker _tracker;

	private GameObject _targetSelector;

	/// <summary>
	/// This is the requested state; Update can still deactivate the selector object while the
	/// pointer is near the top of the screen.
	/// </summary>
	private bool _targetSelectorVisible;

	public bool selectable;

	/// <summary>
	/// Drag anchors: _startPoint is the pointer's screen x and _startPos is the tracker position at
	/// touch-down; _dragAcc sums how far the tracker has moved.
	/// </summary>
	private float _startPoint;

	private float _startPos;

	private float _dragAcc;

	public bool IsPaused
	{
		get;
		private set;
	}

	private void Start()
	{
		CurrentScene = this;
		// Update stays off until StartAfterConfig enables the component, though touch callbacks
		// and coroutines are not affected.
		base.enabled = false;
		pm = Singleton<PlayerManager>.Instance;
		_cameraMgr = Singleton<CameraManager>.Instance;
		_cameraMgr.Secondary = new CameraInstance(SceneCamera);
		if (!PlayerManager.Exists(0))
		{
			PlayerManager.Create("ADR", 0);
		}
		Singleton<TouchInputManager>.Instance.SetListener(this, false);
	}

	private void Awake()
	{
		// Volume is the music setting divided by 10, so a MusicValue of 7 gives 0.7; with music
		// disabled it is 0.
		ResetAudioSourceVolume();
	}

	public void ResetAudioSourceVolume()
	{
		foreach (AudioSource audioSource in GetComponentsInChildren<AudioSource>())
		{
			if (SettingManager.SettingData.EnableMusic)
			{
				audioSource.volume = SettingManager.SettingData.MusicValue / 10f;
			}
			else
			{
				audioSource.volume = 0f;
			}
		}
	}

	public void SetAudioSourceVolume(float fVolume)
	{
		foreach (AudioSource audioSource in GetComponentsInChildren<AudioSource>())
		{
			audioSource.volume = fVolume;
		}
	}

	public void StartAfterConfig(bool isRestartGame)
	{
		base.enabled = true;
		if (isRestartGame)
		{
			// A restart only re-enables the scene; cutters and levers are not rebuilt.
			return;
		}
		foreach (SceneObjectCutter sceneObjectCutter in GetComponentsInChildren<SceneObjectCutter>())
		{
			sceneObjectCutter.DoCut();
		}
		// In single play or as network master, levers go at paths that branch into several
		// children, 2 units before the last segment's back point. Otherwise they go at paths
		// merging from several parents, 2 units past the first segment's front point.
		if (Singleton<PlayerManager>.Instance.Main is SinglePlayer || CANewConnector.Mode == STAR.Net.ModeType.MASTER)
		{
			for (int i = 0; i < Singleton<PathManagerEx>.Instance.Count; i++)
			{
				PathEx path = Singleton<PathManagerEx>.Instance[i];
				if (path._children != null && path._children.Length > 1)
				{
					GameObject lever = UnityEngine.Object.Instantiate(Resources.Load("SceneItem/switch")) as GameObject;
					CAPathSwitch pathSwitch = lever.GetComponent<CAPathSwitch>();
					lever.layer = Singleton<DataCenter>.Instance.LayerPathSelFW;
					pathSwitch.path = path;
					lever.transform.parent = base.transform;
					lever.transform.position = path._segments[path._segments.Length - 1]._back - new Vector3(2f, 0f);
					pathSwitch.leftPlayer = true;
					pathSwitch.BindHandler();
					pathSwitch.DoSwitch();
				}
			}
		}
		else
		{
			for (int i = 0; i < Singleton<PathManagerEx>.Instance.Count; i++)
			{
				PathEx path = Singleton<PathManagerEx>.Instance[i];
				if (path._parents != null && path._parents.Length > 1)
				{
					GameObject lever = UnityEngine.Object.Instantiate(Resources.Load("SceneItem/switch")) as GameObject;
					CAPathSwitch pathSwitch = lever.GetComponent<CAPathSwitch>();
					lever.layer = Singleton<DataCenter>.Instance.LayerPathSelFW;
					pathSwitch.path = path;
					lever.transform.parent = base.transform;
					lever.transform.position = path._segments[0]._front + new Vector3(2f, 0f);
					pathSwitch.leftPlayer = false;
					pathSwitch.BindHandler();
					pathSwitch.DoSwitch();
				}
			}
		}
	}

	public void LaunchUpdater()
	{
		StartCoroutine(_SceneUpdate());
	}

	private IEnumerator _SceneUpdate()
	{
		WaitForFixedUpdate step = new WaitForFixedUpdate();
		// Waits one frame first; after that the player manager advances one fixed step per physics
		// step.
		yield return 1;
		while (true)
		{
			pm.Update(Time.fixedDeltaTime);
			yield return step;
		}
	}

	public void OpenTargetSelector(Skill skill, bool isFriend)
	{
		_targetSelectorVisible = true;
		// Unity appends " (Instance)" to names of materials cloned through renderer.material, so
		// these keys match the selector's cloned materials.
		Dictionary<string, Color> tints = new Dictionary<string, Color>();
		if (_targetSelector == null)
		{
			UnityEngine.Object original = Resources.Load("Effect/skill");
			if (original != null)
			{
				_targetSelector = (UnityEngine.Object.Instantiate(original) as GameObject);
			}
		}
		// If the resource fails to load, only the flag is set, and targetSelectorVisible still
		// reports false.
		if (!(_targetSelector != null))
		{
			return;
		}
		if (!_targetSelector.active)
		{
			GameObjectEx.Active(_targetSelector, true);
		}
		if (skill != null)
		{
			// rangeType 0 uses a fixed scale of 2.35; otherwise the scale is range plus 1, so a
			// range of 4 gives 5 on x and z.
			if (skill.data.rangeType == 0)
			{
				_targetSelector.transform.localScale = new Vector3(2.35f, 1f, 2.35f);
			}
			else
			{
				float size = skill.LevelData.range + 1f;
				_targetSelector.transform.localScale = new Vector3(size, 1f, size);
			}
		}
		if (isFriend)
		{
			tints["1 (Instance)"] = new Color(0.5686275f, 0.44313726f, 0.30588236f, 0.5019608f);
			tints["2 (Instance)"] = new Color(0.89411765f, 0.8627451f, 0.30588236f, 0.5019608f);
			tints["3 (Instance)"] = new Color(1f, 0.7058824f, 0.16470589f, 0.5019608f);
			tints["4 (Instance)"] = new Color(1f, 0.5647059f, 0f, 0.30980393f);
		}
		else
		{
			tints["1 (Instance)"] = new Color(0.74509805f, 0.27450982f, 0.27450982f, 0.5019608f);
			tints["2 (Instance)"] = new Color(0.89411765f, 0.8627451f, 0.30588236f, 0.5019608f);
			tints["3 (Instance)"] = new Color(1f, 0.16470589f, 0.16470589f, 0.5019608f);
			tints["4 (Instance)"] = new Color(1f, 0f, 0f, 0.30980393f);
		}
		// A renderer whose material name is not a key keeps its own color.
		foreach (Renderer renderer in _targetSelector.GetComponentsInChildren<Renderer>())
		{
			if (renderer.material != null && tints.ContainsKey(renderer.material.name))
			{
				renderer.material.SetColor("_TintColor", tints[renderer.material.name]);
			}
		}
	}

	public bool targetSelectorVisible
	{
		get
		{
			return _targetSelector != null && _targetSelectorVisible;
		}
	}

	public void CloseTargetSelector()
	{
		_targetSelectorVisible = false;
		if (_targetSelector != null)
		{
			GameObjectEx.Active(_targetSelector, false);
		}
	}

	private void Update()
	{
		if (targetSelectorVisible)
		{
			// Mouse y counts up from the bottom of the screen, so within 160 px of the top the
			// selector is hidden. Elsewhere it snaps to the path point under the pointer, and
			// stays where it is if none is found.
			if (Input.mousePosition.y <= (float)(Screen.height - 160))
			{
				if (!_targetSelector.active)
				{
					GameObjectEx.Active(_targetSelector, true);
				}
				Vector3 outPoint;
				if (Singleton<PathManagerEx>.Instance.FindPathQuick(Input.mousePosition, out outPoint))
				{
					_targetSelector.transform.position = outPoint;
				}
			}
			else if (_targetSelector.active)
			{
				GameObjectEx.Active(_targetSelector, false);
			}
		}
		_cameraMgr.Update();
	}

	public void PauseGame(bool remoteCall = false)
	{
		Debug.Log("Pause Game");
		IsPaused = true;
		// The smallest positive float nearly stops scaled time without setting it to zero.
		Time.timeScale = float.Epsilon;
	}

	public void ResumeGame(bool remoteCall = false)
	{
		Debug.Log("Resume Game");
		IsPaused = false;
		Time.timeScale = 1f;
	}

	public void StopGame(bool remoteCall = false)
	{
		// Stopping the coroutines ends the _SceneUpdate loop, so the player manager stops
		// advancing.
		StopAllCoroutines();
		RenderSettings.ambientLight = Color.white;
		RenderSettings.fog = false;
		Singleton<TriggerManager>.Instance.StopBattleTriggers();
		Singleton<DataCenter>.Instance.Cleanup();
		GC.Collect();
	}

	public void RestartGame()
	{
		StopGame();
		Singleton<TriggerManager>.Instance.StopBattleTriggers();
		Singleton<TriggerManager>.Instance.ClearBattleTriggers();
		Singleton<PlayerManager>.Instance.CleanupAfterBattle();
		Singleton<PathManagerEx>.Instance.Cleanup4GameRestart();
		// CALoaderSeeker polls for an object named _loader_; this one reloads CurrentConfig as
		// single play, flagged as a restart.
		CALevelLoader loader = new GameObject("_loader_").AddComponent<CALevelLoader>();
		loader.LevelConfig = CurrentConfig;
		loader.SinglePlay = true;
		loader.IsRestartGame = true;
	}

	private void OnDestroy()
	{
		StopGame();
		Singleton<TriggerManager>.Instance.ClearBattleTriggers();
		Singleton<PathManagerEx>.Instance.Cleanup();
		Singleton<PlayerManager>.Instance.CleanupAfterBattle();
		_cameraMgr.Secondary = null;
		_cameraMgr.SetCurrent(true);
		if (_targetSelector != null)
		{
			UnityEngine.Object.Destroy(_targetSelector);
			_targetSelector = null;
		}
		CurrentScene = null;
		Debug.Log("scene destroy");
		UnityEngine.Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// While the target selector is shown, drag handlers leave the tracker and the anchors
	/// untouched.
	/// </summary>
	public bool OnStartDrag(Vector2 v2Position)
	{
		if (targetSelectorVisible)
		{
			return true;
		}
		_startPos = _tracker.Position;
		_startPoint = v2Position.x;
		_dragAcc = 0f;
		return true;
	}

	public bool OnDragMove(Vector2 v2Position)
	{
		if (targetSelectorVisible)
		{
			return true;
		}
		if (v2Position.x == _startPoint)
		{
			return true;
		}
		float position = _tracker.Position;
		// Drag distance in screen x is divided by 14 times the tracker length, so dragging 140 px
		// left with a length of 10 raises Position by 1.
		float newPosition = _startPos + (_startPoint - v2Position.x) / (_tracker.Length * 14f);
		_tracker.Position = newPosition;
		_dragAcc += Mathf.Abs(position - newPosition);
		if (Mathf.Abs(v2Position.x - _startPoint) < 1f)
		{
			_startPoint = v2Position.x;
		}
		return true;
	}

	public bool OnEndDrag(Vector2 v2Position)
	{
		return true;
	}

	public bool OnMouseDown(Vector2 v2Position)
	{
		if (targetSelectorVisible)
		{
			return false;
		}
		_startPos = _tracker.Position;
		_startPoint = v2Position.x;
		_dragAcc = 0f;
		return false;
	}

	public bool OnMouseUp(Vector2 v2Position)
	{
		if (targetSelectorVisible)
		{
			return false;
		}
		// More than 5 px of horizontal movement since touch-down counts as a drag, not a tap.
		if (Mathf.Abs(v2Position.x - _startPoint) > 5f)
		{
			return false;
		}
		// The ray comes from Input.mousePosition, not v2Position, and is tested against the
		// path-switch layer mask within 1000 units.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f, Singleton<DataCenter>.Instance.PLPathSelFW))
		{
			CAPathSwitch pathSwitch = hitInfo.collider.GetComponent<CAPathSwitch>();
			if (pathSwitch != null)
			{
				pathSwitch.DoSwitch();
			}
			return false;
		}
		return false;
	}

	public bool OnClick(Vector2 v2MousePosition)
	{
		return false;
	}

	public bool OnDoubleClick(Vector2 v2MousePosition)
	{
		return false;
	}
}
