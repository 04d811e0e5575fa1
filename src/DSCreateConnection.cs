/*
 * Test panel that opens a TCP connection to a local port on a button press. Connecting runs on a
 * worker thread while the Communication coroutine waits, then calls Receive each frame while the
 * connection reports itself ready.
 */
using UnityEngine;
using System;
using System.Collections;
using STAR.Battle;
using STAR.Entity;
using STAR.Net;
using System.Threading;

public class DSCreateConnection : MonoBehaviour
{
	private MyTCPConnection connection;
	private Thread _cc;
	/// <summary>
	/// Cleared by the worker thread once Start returns, success or not; the coroutine polls it each
	/// frame.
	/// </summary>
	bool _wait = true;

	bool toogle = true;

	IEnumerator Communication ()
	{
		while (_wait) {
			yield return 1;
		}

		Debug.Log ("wait:" + _wait);

		while (connection.NetworkReady) {
			connection.Receive ();
			yield return 1;
		}


		Console.WriteLine ("End of communication");
		yield return 0;
	}

	void OnDestroy ()
	{
		// Stopping the connection closes its socket, which also ends a connect still under way.
		if (connection != null) {
			connection.Stop ();
			Console.WriteLine ("DSCreateConnection OnDestroy()");
		}
	}

	void _WaitStart ()
	{
		Console.WriteLine ("Wait Connection Start");
		if (connection.Start ()) {
			Console.WriteLine ("Connect ok");
		} else {
			Console.WriteLine ("Connect fail");
		}
		_cc = null;
		_wait = false;

	}

	void OnGUI ()
	{
		if (toogle) {
			if (GUI.Button (new Rect (10, 300, 100, 50), "Start")) {
				connection = new MyTCPConnection (false, "127.0.0.1", 19090);
				// Set before the thread starts so the coroutine cannot pass its wait early.
				_wait = true;
				_cc = new Thread (_WaitStart);
				_cc.Start ();
				StartCoroutine (Communication ());
				toogle = !toogle;
			}
		} else {
			if (GUI.Button (new Rect (10, 300, 100, 50), "Stop")) {
				connection.Stop ();
				toogle = !toogle;
			}
		}

	}


	// Use this for initialization
	void Start ()
	{
	
	}


}
