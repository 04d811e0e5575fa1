/*
 * Accepts TCP connections on CommunicationSetting.CommunicationPort on all interfaces. The
 * blocking accept loop runs on its own thread, and each accepted TcpClient is reported through
 * OnEvent on a thread-pool task. Stop sets the stopping flag before stopping the listener, so the
 * exception from the blocked accept then ends the loop without an event. Any other failure raises
 * an Error event with null data and ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
namespace STAR.Net {
  class TcpService {
    public delegate void DelegateServiceEventMethod(CommunicationEventType eventType, object eventData);
    public event DelegateServiceEventMethod OnEvent;

    private TcpListener mListener = null;
    private Thread mThread = null;
    private bool mStoping = false;
    public void Start() {
      mStoping = false;
      try {
        // If binding or starting fails, the error is only logged and no accept thread is created.
        mListener = new TcpListener(new IPEndPoint(IPAddress.Any, CommunicationSetting.CommunicationPort));
        mListener.Start();
        mThread = new Thread(Work);
        mThread.Start();
        Debug.Log(string.Format("TcpService::Start, Listen started at {0}", mListener.LocalEndpoint)); 
      } catch (Exception ex) {
        Debug.Log("TcpService::Start, " + ex.Message);
      }
    }

    public void Stop() {
      mStoping = true;
      try {
        if (mListener != null) {
          mListener.Stop();
        }
        mListener = null;
        mThread = null;
      } catch (Exception ex) {
         Debug.Log("TcpService::Stop, " + ex.Message);
        }
      Debug.Log("TcpService::Stop, Listen stoped."); 
    }

    void Work() {
      try {
        while (true) {
          TcpClient socket = mListener.AcceptTcpClient();
          if (OnEvent != null) {
            // socket is declared inside the loop, so each lambda captures its own client.
            System.Threading.Tasks.Task.Run(() => OnEvent(CommunicationEventType.Accepted, socket));
          }
        }
      } catch (Exception ex) {
        // The flag separates a shutdown requested by Stop from a real failure.
        if (!mStoping) {
          if (OnEvent != null) {
            System.Threading.Tasks.Task.Run(() => OnEvent(CommunicationEventType.Error, null));
          }
          Debug.Log("TcpService::Work, " + ex.Message);
        }
      }
    }
  }
}
