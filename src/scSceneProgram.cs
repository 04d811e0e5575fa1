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
	public static scSceneProgram CurrentScene;

	public static string CurrentConfig;

	private PlayerManager pm;

	public Camera SceneCamera;

	private CameraManager _cameraMgr;

	public ScenePosScrollTracker _tracker;

	private GameObject _targetSelector;

	private bool _targetSelectorVisible;

	public bool selectable;

	private float _startPoint;

	private float _startPos;

	private float _dragAcc;

	public bool IsPaused
	{
		get;
		private set;
	}

	/// <summary>
	/// Stays disabled, so Update does not run until StartAfterConfig turns it back on.
	/// </summary>
	private void Start()
	{
		CurrentScene = this;
		base.enabled = false;
		pm = Singleton<PlayerManager>.Instance;
		_cameraMgr = Singleton<CameraManager>.Instance;
		_cameraMgr.Secondary = new CameraInstance(SceneCamera);
		if (!PlayerManager.Exists(0))
		{
			// Makes sure player slot 0 exists before any battle code reads it.
			PlayerManager.Create("ADR", 0);
		}
		Singleton<TouchInputManager>.Instance.SetListener(this, false);
	}

	private void Awake()
	{
		ResetAudioSourceVolume();
	}

	public void ResetAudioSourceVolume()
	{
		AudioSource[] componentsInChildren = this.GetComponentsInChildren<AudioSource>();
		AudioSource[] array = componentsInChildren;
		foreach (AudioSource audioSource in array)
		{
			if (SettingManager.SettingData.EnableMusic)
			{
				audioSource.volume = (float)SettingManager.SettingData.MusicValue / 10f;
			}
			else
			{
				audioSource.volume = 0f;
			}
		}
	}

	public void SetAudioSourceVolume(float fVolume)
	{
		AudioSource[] componentsInChildren = this.GetComponentsInChildren<AudioSource>();
		AudioSource[] array = componentsInChildren;
		foreach (AudioSource audioSource in array)
		{
			audioSource.volume = fVolume;
		}
	}

	public void StartAfterConfig(bool isRestartGame)
	{
		// A restart only re-enables the component. The cutters and path switches from the first
		// start are not built again.
		base.enabled = true;
		if (isRestartGame)
		{
			return;
		}
		SceneObjectCutter[] componentsInChildren = GetComponentsInChildren<SceneObjectCutter>();
		SceneObjectCutter[] array = componentsInChildren;
		foreach (SceneObjectCutter sceneObjectCutter in array)
		{
			sceneObjectCutter.DoCut();
		}
		// In single-player or non-networked play, switches go on paths with more than one child, 2
		// units left of the last segment's back end. Otherwise they go on paths with more than one
		// parent, 2 units right of the first segment's front.
		if (Singleton<PlayerManager>.Instance.Main is SinglePlayer || CANewConnector.Mode == STAR.Net.ModeType.MASTER)
		{
			for (int k = 0; k < Singleton<PathManagerEx>.Instance.Count; k++)
			{
				PathEx pathEx = Singleton<PathManagerEx>.Instance[k];
				if (pathEx._children != null && pathEx._children.Length > 1)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("SceneItem/switch")) as GameObject;
					CAPathSwitch component = gameObject.GetComponent<CAPathSwitch>();
					gameObject.layer = Singleton<DataCenter>.Instance.LayerPathSelFW;
					component.path = pathEx;
					gameObject.transform.parent = base.transform;
					gameObject.transform.position = pathEx._segments[pathEx._segments.Length - 1]._back - new Vector3(2f, 0f);
					component.leftPlayer = true;
					component.BindHandler();
					// BindHandler must come before DoSwitch so the first switch goes through the
					// bound handler.
					component.DoSwitch();
				}
			}
		}
		else
		{
			for (int j = 0; j < Singleton<PathManagerEx>.Instance.Count; j++)
			{
				PathEx pathEx2 = Singleton<PathManagerEx>.Instance[j];
				if (pathEx2._parents != null && pathEx2._parents.Length > 1)
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load("SceneItem/switch")) as GameObject;
					CAPathSwitch component2 = gameObject2.GetComponent<CAPathSwitch>();
					gameObject2.layer = Singleton<DataCenter>.Instance.LayerPathSelFW;
					component2.path = pathEx2;
					gameObject2.transform.parent = base.transform;
					gameObject2.transform.position = pathEx2._segments[0]._front + new Vector3(2f, 0f);
					component2.leftPlayer = false;
					component2.BindHandler();
					component2.DoSwitch();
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
		// Waits one frame before the first tick, then advances players once per physics step by
		// fixedDeltaTime.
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
		Dictionary<string, Color> dictionary = new Dictionary<string, Color>();
		if (_targetSelector == null)
		{
			UnityEngine.Object original = Resources.Load("Effect/skill");
			if (original != null)
			{
				_targetSelector = (UnityEngine.Object.Instantiate(original) as GameObject);
			}
		}
		// If the "Effect/skill" resource cannot be loaded, nothing else is set up and the selector
		// stays invisible to callers.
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
			// A rangeType of 0 uses a fixed 2.35 scale. Otherwise the scale is range+1, so a range
			// of 3 gives a 4x4 footprint.
			if (skill.data.rangeType == 0)
			{
				_targetSelector.transform.localScale = new Vector3(2.35f, 1f, 2.35f);
			}
			else
			{
				float num = skill.LevelData.range + 1f;
				_targetSelector.transform.localScale = new Vector3(num, 1f, num);
			}
		}
		if (isFriend)
		{
			dictionary["1 (Instance)"] = new Color(0.5686275f, 0.44313726f, 0.30588236f, 0.5019608f);
			dictionary["2 (Instance)"] = new Color(0.89411765f, 0.8627451f, 0.30588236f, 0.5019608f);
			dictionary["3 (Instance)"] = new Color(1f, 0.7058824f, 0.16470589f, 0.5019608f);
			dictionary["4 (Instance)"] = new Color(1f, 0.5647059f, 0f, 0.30980393f);
		}
		else
		{
			dictionary["1 (Instance)"] = new Color(0.74509805f, 0.27450982f, 0.27450982f, 0.5019608f);
			dictionary["2 (Instance)"] = new Color(0.89411765f, 0.8627451f, 0.30588236f, 0.5019608f);
			dictionary["3 (Instance)"] = new Color(1f, 0.16470589f, 0.16470589f, 0.5019608f);
			dictionary["4 (Instance)"] = new Color(1f, 0f, 0f, 0.30980393f);
		}
		Renderer[] componentsInChildren = _targetSelector.GetComponentsInChildren<Renderer>();
		Renderer[] array = componentsInChildren;
		foreach (Renderer renderer in array)
		{
			// Colors are matched by material instance name, so only materials named "1"–"4" with
			// Unity's " (Instance)" suffix get tinted.
			if (renderer.material != null && dictionary.ContainsKey(renderer.material.name))
			{
				renderer.material.SetColor("_TintColor", dictionary[renderer.material.name]);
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
			// While the pointer is in the top 160 pixels of the screen, the marker is hidden
			// instead of following it.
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
		// float.Epsilon is used instead of 0, so time still technically advances and coroutines
		// keyed to time do not stall permanently.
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
		StopAllCoroutines();
		RenderSettings.ambientLight = Color.white;
		RenderSettings.fog = false;
		Singleton<TriggerManager>.Instance.StopBattleTriggers();
		Singleton<DataCenter>.Instance.Cleanup();
		GC.Collect();
	}

	public void RestartGame()
	{
		// StopGame already stops triggers; clearing them and the players and paths has to follow.
		// The "_loader_" object then reloads CurrentConfig with IsRestartGame set.
		StopGame();
		Singleton<TriggerManager>.Instance.StopBattleTriggers();
		Singleton<TriggerManager>.Instance.ClearBattleTriggers();
		Singleton<PlayerManager>.Instance.CleanupAfterBattle();
		Singleton<PathManagerEx>.Instance.Cleanup4GameRestart();
		GameObject gameObject = new GameObject("_loader_");
		CALevelLoader cALevelLoader = gameObject.AddComponent<CALevelLoader>();
		cALevelLoader.LevelConfig = CurrentConfig;
		cALevelLoader.SinglePlay = true;
		cALevelLoader.IsRestartGame = true;
	}

	private void OnDestroy()
	{
		StopGame();
		Singleton<TriggerManager>.Instance.ClearBattleTriggers();
		Singleton<PathManagerEx>.Instance.Cleanup();
		Singleton<PlayerManager>.Instance.CleanupAfterBattle();
		// Detaches the scene camera and switches back to the primary one before this scene goes
		// away.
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
		// With no horizontal movement since the anchor, the position stays unchanged.
		if (v2Position.x == _startPoint)
		{
			return true;
		}
		float position = _tracker.Position;
		// The drag maps pixels to track position through Length*14. On a track of length 10, a
		// 140px drag moves it by 1.0.
		float num = _startPos + (_startPoint - v2Position.x) / (_tracker.Length * 14f);
		_tracker.Position = num;
		_dragAcc += Mathf.Abs(position - num);
		// Re-anchors only on sub-pixel moves. After that, offsets are measured from the new point
		// against the old _startPos.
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
		// A release more than 5px from the press point counts as a drag, not a tap on a switch.
		if (Mathf.Abs(v2Position.x - _startPoint) > 5f)
		{
			return false;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f, Singleton<DataCenter>.Instance.PLPathSelFW))
		{
			CAPathSwitch component = hitInfo.collider.GetComponent<CAPathSwitch>();
			if (component != null)
			{
				component.DoSwitch();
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
