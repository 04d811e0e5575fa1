using System.Collections;
using UnityEngine;

using STAR.Entity;
using STAR.Net;
using STAR.Net.Packet;

public class CANewConnector : MonoBehaviour
{
    /// <summary>
    /// One shared connection for the whole process. Start and Stop are driven through the static
    /// methods and the component's lifecycle.
    /// </summary>
    private static Communication connection = new Communication();

    public static Communication Connection
    {
        get
        {
            return connection;
        }
    }

    private static ModeType _mode;

    public static ModeType Mode
    {
        get
        {
            return _mode;
        }
    }

    public static CANewConnector Instance
    {
        get; 
        private set;
    }

	public static void Initialize(ModeType mode, LayerType layer)
	{
	    // Only one connector object is ever created. Later calls restart the connection but reuse
	    // the same component.
	    if (go == null)
	    {
	        go = new GameObject("Connector");
	        Instance = go.AddComponent<CANewConnector>();
	    }

        connection.Start(mode, layer);
		_mode = mode;
	}
	
	public static void Shutdown()
	{
	    if (go == null)
	        return;

	    Destroy(go);
        go = null;
	}

    static GameObject go;

    void Start()
    {
        StartCoroutine(_HeartBeat());
    }

    /// <summary>
    /// Sends a keep-alive every 5 seconds while the network is ready.
    /// </summary>
    IEnumerator _HeartBeat()
    {
        WaitForSeconds step = new WaitForSeconds(5f);
        while (true)
        {
            if (connection.NetworkReady)
                Send(new SyncNetState());
            yield return step;
        }
    }

    void Update()
    {
        // Packets that came in before the link dropped are still run, such as the battle result
        // that the peer sends as it leaves.
        connection.Process();
    }

    // This method disable the CANewConnector.
    // Invoked by Destroy(gameObject) 
    void OnDestroy()
    {
        // Destroying the component also stops the shared connection.
        connection.Stop();
        Instance = null;
    }

    public static void Send(IPacketData packet)
    {
        connection.Send(packet);
    }

    void OnApplicationQuit()
    {
        connection.Stop();
        Instance = null;
    }
}
