/*
 * Draws an on-screen frame-rate button that opens a debug menu of named actions. Awake keeps a
 * single instance through a static flag and registers the built-in actions in a static list that
 * AddSlot appends to; Update measures frames over one-second windows; OnGUI stacks buttons upward
 * from the bottom of the screen. A static message set by PrintString can be shown across the top,
 * and a static flag hides the whole overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using STAR;
using STAR.Player;

public class ShowFPS : MonoBehaviour 
{
	/// <summary>
	/// _last is the real time the current counting window began, and _frames counts frames since
	/// then.
	/// </summary>
	private float _last;
	private int _frames;
	private string _fps = string.Empty;
	private float _updateInterval = 1.0f;
	private struct FunctionSlot
	{
		public string name;
		public Action action;
		public FunctionSlot(string n, Action a) { name = n; action = a; }
	}
	/// <summary>
	/// Static, so every AddSlot caller shares one list; insertion order is the button order.
	/// </summary>
	private static LinkedList<FunctionSlot> _slots = new LinkedList<FunctionSlot>();
	private bool _showDebugMenu;
	/// <summary>
	/// Set once the Crack button is pressed and never cleared in this class; it swaps the menu for
	/// the short cracked view.
	/// </summary>
	private bool _cracked;
	/// <summary>
	/// Static and only ever set to true, so the first instance to wake keeps the component and any
	/// later one destroys its own.
	/// </summary>
	private static bool _unique;
	
	private UIBehaviour _uib;
	
	/// <summary>
	/// Reads and writes the same flag OnGUI uses to hide everything: true means nothing is drawn.
	/// </summary>
	public static bool IsDebugInfo { get { return _dontShowDebugInfo; } set { _dontShowDebugInfo = value; } }
	
	void Awake()
	{
		if (_unique)
		{
			Destroy(this);
			return;
		}
		_last = Time.realtimeSinceStartup;
		_unique = true;
		_uib = GetComponent<UIBehaviour>();
		
		//for all slots, you should invoke AddSlot
		AddSlot("MessageVisible", _Action_MessageVisible);
		AddSlot("Feedback", _Action_Feedback);
		AddSlot("LetMeWin", _Action_Win);
		AddSlot("Damage2Hero", _Action_DamageOpponentHero);
		AddSlot("AddRMB", _Action_AddRMB);
		AddSlot("Damage2All", _Action_DamageOpponentAll);
		AddSlot("Heal2All", _Action_HealOpponentAll);
		AddSlot("AddResource", _Action_AddResource);
		AddSlot("TrainX", _Action_TrainX);
		AddSlot("TrainXEnemy", _Action_TrainXEnemy);
	}
	
	/// <summary>
	/// Slots are only appended and drawn in that order; a slot with a null action draws a button
	/// that does nothing.
	/// </summary>
	public static void AddSlot(string name, Action func) { _slots.AddLast(new FunctionSlot(name, func)); }
	
	
	/// <summary>
	/// Call this function for debugging
	/// </summary>
	public static void PrintString(string msg) 
	{
		// Only the latest message is kept, and it is visible only while the message box is toggled
		// on.
		_message = msg;	
	}
	
	/// <summary>
	/// Communicate with java, and open feedback activity to send mail
	/// </summary>
	public static void _Action_Feedback()
	{
		// Calls openFeedback on the current Android activity through the Unity player class; each
		// failed lookup and any exception is reported through PrintString instead of being thrown.
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if (null == jc || jc.GetRawClass() == System.IntPtr.Zero)
			{
				ShowFPS.PrintString("fail to get UnityPlayer");
				return;
			}
			
			AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (null == act || act.GetRawClass() == System.IntPtr.Zero)
			{
				ShowFPS.PrintString("fail to get currentActivity");
				return;
			}			
			
			act.Call("openFeedback");
		} 
		catch (Exception ex)
		{
			ShowFPS.PrintString(ex.ToString());	
		}
		
	}
	
	/// <summary>
	/// Cheat module, toogle message visibility
	/// </summary>
	private static bool _messageVisible;
	private static string _message = "log here";
	public static void _Action_MessageVisible()
	{
		_messageVisible = !_messageVisible;
	}
	
	/// <summary>
	/// Cheat module, add 1000 rmb
	/// </summary>
	public static void _Action_AddRMB()
	{
		// Each cheat action wraps its body in an empty catch, so any exception is ignored and the
		// menu keeps running.
		try 
		{
			// The guard keeps the sum under int.MaxValue: the largest passing value, 2147482646,
			// becomes 2147483646.
			if(PlayerManager.Data.ActiveSlot.Money < 2147482647)
			{
				PlayerManager.Data.ActiveSlot.Money += 1000;
				PlayerManager.Data.ActiveSlot._RC_AddMoney(1000);
			}
		}
		catch(Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, spawn TrainX
	/// </summary>
	public static void _Action_TrainX()
	{
		try
		{
			PlayerManager.Instance.Main.SpawnNPC(223003, 0, true, true);//TrainX
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, spawn enemy TrainX
	/// </summary>
	public static void _Action_TrainXEnemy()
	{
		try
		{
			PlayerManager.Instance.Opponent.SpawnNPC(223003, 0, true, true);//TrainX
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, add 50 resource
	/// </summary>
	public static void _Action_AddResource()
	{
		try
		{
			// Adds 50 to the main player's money and, separately, 50 straight onto its hero's MP.
			PlayerManager.Instance.Main.AddMoney(50);	
			PlayerManager.Instance.Main.Hero._property.MP += 50;
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, let main player win
	/// </summary>
	public static void _Action_Win()	
	{
		try
		{
			// WIN is raised for the main player before DEFEATED for the opponent, each player
			// passed as its own event argument.
			PlayerManager.Instance.Main.RaiseEvent(PlayerEventType.WIN, PlayerManager.Instance.Main);
			PlayerManager.Instance.Opponent.RaiseEvent(PlayerEventType.DEFEATED, PlayerManager.Instance.Opponent);
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, damage to opponent hero
	/// </summary>
	public static void _Action_DamageOpponentHero()
	{
		try
		{
			// The opponent's hero is passed first and the main hero second; the all-units variant
			// below passes only the main hero.
			PlayerManager.Instance.Opponent.SyncAttackDamage(
				PlayerManager.Instance.Opponent.Hero,
				PlayerManager.Instance.Main.Hero);	
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, damage to opponent all units, include hero
	/// </summary>
	public static void _Action_DamageOpponentAll()
	{
		try
		{
			PlayerManager.Instance.Opponent.SyncAttackDamage(
				PlayerManager.Instance.Main.Hero);	
		}
		catch (Exception)
		{
			
		}
	}
	
	/// <summary>
	/// Cheat module, heal to opponent all units, include hero
	/// </summary>
	public static void _Action_HealOpponentAll()
	{
		try
		{
			PlayerManager.Instance.Opponent.SyncHeal(
				PlayerManager.Instance.Main.Hero);	
		}
		catch (Exception)
		{
			
		}
	}
	
	void Update()
	{
		// Real time is unscaled, so Time.timeScale does not skew the reading.
		float now = Time.realtimeSinceStartup;
		
		++_frames;
		
		if (now > _last + _updateInterval)
		{
			// Example: 45 frames over 1.02 seconds gives about 44.1.
			float fps = _frames / (now - _last);
			_fps = fps.ToString();
			_last = now;
			_frames = 0;
		}
	}
	
	private static bool _dontShowDebugInfo;
	public void toogleDebugInfo() { _dontShowDebugInfo = !_dontShowDebugInfo; }
	/// <summary>
	/// The UI component takes the old flag before it flips, so hiding the overlay also disables the
	/// UI and showing it enables the UI again.
	/// </summary>
	public void toogleVideoMode() { _uib.enabled = _dontShowDebugInfo; _dontShowDebugInfo = !_dontShowDebugInfo; }
	
	void OnGUI()
	{
		if (_dontShowDebugInfo)
			return;
		// h is the button height and g the step between stacked buttons; each top -= moves the
		// next button up from the bottom edge.
		const float h = 40.0f;
		const float g = h + 5;
		const float w = 300.0f;
		float top = Screen.height - 5.0f, left = 5.0f;

		if (_messageVisible)
		{
			GUI.Box(new Rect(5, 5, Screen.width-5, 30), _message);	
		}
		
		// Because of the else, the menu starts drawing the frame after the click, not in the click
		// frame.
		if (GUI.Button(new Rect(left, top -= h, 87, h), _fps))
		{
			_showDebugMenu = !_showDebugMenu;
		}
		else if (_showDebugMenu)
		{
			if (_cracked)
			{
				GUI.Box(new Rect(left, top -= g, w, h), "Cracked");
				if (_uib != null)
				{
					// This button uses a fixed rectangle rather than the stacked layout.
					if (GUI.Button(new Rect(210, 59, 200, 30), _uib.enabled ? "Disable UI" : "Enable UI"))
						_uib.enabled = !_uib.enabled;
				}
			}
			else if (GUI.Button(new Rect(left, top -= g, w, h), "Crack"))
			{
				// Activates slot 0, then sets level progress to 100, the map index to the last
				// scene, large XP and money, and replaces the entity list with a fixed set of ids,
				// each at 1.
				_cracked = true;
				PlayerManager.Data.Active(0);
				PlayerManager.Data.ActiveSlot.ProgressCompeleteLevelCount = 100;
				PlayerManager.Data.ActiveSlot.ProgressMapIndex = DataCenter.Instance.SceneCount - 1;
				PlayerManager.Data.ActiveSlot.XP = 99999;
				PlayerManager.Data.ActiveSlot.Money = 999999;
				
				PlayerManager.Data.ActiveSlot.entityConfig.Clear();
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(213001, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(223001, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(223002, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(223003, 1));//TrainX
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(223004, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(233001, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(233002, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(233003, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(233004, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(243001, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(243002, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(253001, 1));
                PlayerManager.Data.ActiveSlot.entityConfig.Add(new EntityConfig(253002, 1));
			}
			else
			{
				// A click on the UI toggle skips the slot buttons for that frame.
				if (_uib != null && GUI.Button(new Rect(left, top -= g, w, h), _uib.enabled ? "Disable UI" : "Enable UI"))
					_uib.enabled = !_uib.enabled;
				else
				{
					foreach (var slot in _slots)
					{
						// Once the next button would start above y 10, the column wraps to the
						// bottom and shifts right by w plus 5.
						if ((top -= g) < 10.0f)
						{
							top = Screen.height - 5.0f;
							left += w + 5.0f;
						}
						if (GUI.Button(new Rect(left, top, w, h), slot.name) && slot.action != null)
						{
							slot.action();
							// Breaking after one action stops the enumeration, so the list is not
							// walked after an action that may call AddSlot, which would throw; the
							// remaining buttons are skipped that frame.
							break;
						}
					}
				}
			}
		}
	}
}
