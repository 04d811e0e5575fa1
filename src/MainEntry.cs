/*
 * Acts as the app's entry component. Start registers the static instance, looks up the Android
 * activity used for event reports, resets the data center, creates the limiter and sends launch
 * events. Update then drives the limiter and the scheduler every frame.
 */
using STAR;
using STAR.Player;
using STAR.Time;
using UnityEngine;
using System;

public class MainEntry : MonoBehaviour
{
	private static MainEntry _single;

	private Scheduler _scheduler;

	private AndroidJavaObject _theActivity;

	public string AppSourceTag = "360市场";

	public static MainEntry instance
	{
		get
		{
			return _single;
		}
	}

	public NamedItemLimiter limiter { get; private set; }

	private void __Fetch_JavaObjects()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (androidJavaClass == null || androidJavaClass.GetRawClass() == IntPtr.Zero)
		{
			ShowFPS.PrintString("fail to get UnityPlayer");
			return;
		}
		_theActivity = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		// A raw class of IntPtr.Zero means there is no Java object behind the reference;
		// _theActivity then stays null and SendStatistics does nothing.
		if (_theActivity == null || _theActivity.GetRawClass() == IntPtr.Zero)
		{
			_theActivity = null;
			ShowFPS.PrintString("fail to get currentActivity");
		}
	}

	public void SendStatistics(string eventid)
	{
		if (eventid == null)
		{
			return;
		}
		if (_theActivity != null)
		{
			_theActivity.Call("sendEventCat", eventid, AppSourceTag);
		}
	}

	private void Start()
	{
		_single = this;
		__Fetch_JavaObjects();
		StopWatch stopWatch = new StopWatch();
		Singleton<DataCenter>.Instance.Cleanup();
		Debug.Log("MainEntry Start " + stopWatch.Stop());
		_scheduler = Singleton<Scheduler>.Instance;
		limiter = new NamedItemLimiter();
		SendStatistics("ver2_0");
		SendStatistics("game_launch");
		// setupState is saved, so game_setup is sent only until a save has recorded "setup".
		if (PlayerManager.Data.setupState != "setup")
		{
			SendStatistics("game_setup");
			PlayerManager.Data.setupState = "setup";
			PlayerManager.Save();
		}
	}

	private void Update()
	{
		limiter.Update();
		_scheduler.Update();
	}

	private void OnApplicationPause()
	{
	}
}
