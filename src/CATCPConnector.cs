/*
 * Opens a TCP connection on a worker thread when the component starts. A coroutine waits for that
 * thread to finish, sends one log packet, then calls Receive once per frame while the network is
 * ready, and stops the connection once it drops. The connection and master flag are static, so
 * every instance and the static Send use the same link.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using STAR.Entity;
using STAR.Net;
using STAR.Net.Packet;

public class CATCPConnector : MonoBehaviour
{
	public static bool master = true;
	
	public static IConnection connection = null;
	
	public bool IsWaiting = true;
	
	/// <summary>
	/// The endpoint is fixed; master picks the connection's role and the thread's name.
	/// </summary>
	public void StartImmediately()
	{	
		string address = "127.0.0.1";
		int port = 19090;
	    IsWaiting = true;
		
       	UnityEngine.Debug.Log( address + ":" + port );
		connection = new MyTCPConnection(master, address, port);
		
		ThreadStart job = new ThreadStart(_StartThread);
		Thread thread = new Thread(job);
		thread.Name = (master ? "_MASTER_CONNECTOR_" : "_CLIENT_CONNECTOR_");
		thread.Start();
	}
	
	private void _StartThread()
	{
	    Console.WriteLine("_StartThread.Wait for connection Start (invoke thread)");
		
	    // Start runs on the worker thread, so any blocking here does not stall the main thread.
	    // Success and failure both clear IsWaiting, so the coroutine goes on either way.
	    if (connection.Start())
            Console.WriteLine("_StartThread.connection success (invoke thread)");
	    else
	        Console.WriteLine("_StartThread.connection fail (invoke thread)");
		
	    IsWaiting = false;
		
		Console.WriteLine("Thread.Exit {0}", Thread.CurrentThread.Name);
	}

    public static void Send(IPacketData packet)
    {
        if (connection != null)
            connection.Send(packet);
    }

    IEnumerator Communication()
    {
        // Polls each frame until the worker thread clears the flag.
        while (IsWaiting)
            yield return 1;

        connection.Send(new Log("message from client"));

        // Ends once NetworkReady turns false, including right away when Start failed.
        while (connection.NetworkReady)
        {
            connection.Receive();
            yield return 1;
        }

        connection.Stop();
        ShowFPS.PrintString("网络连接已断开");
        yield return 0;
    }

    void OnApplicationQuit()
    {
        if (connection.NetworkReady)
        {
            connection.Stop();
            ShowFPS.PrintString("网络连接已断开");
        }
    }

    // This method disable the CATCPConnector.
    // Invoked by Destroy(gameObject) 
    void OnDestroy()
    {
        if (connection.NetworkReady)
        {
            connection.Stop();
            ShowFPS.PrintString("网络连接已断开");
        }
    }

    void Start()
    {
        StartImmediately();
        ShowFPS.PrintString("加载了TCP连接适配器");
        StartCoroutine(Communication());
    }
}
