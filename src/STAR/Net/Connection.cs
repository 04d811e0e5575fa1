/*
 * Declares the transport contract that Communication drives: Start and Stop for the lifecycle,
 * connecting to a remote device, sending framed bytes, and reporting state and discovered hosts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace STAR.Net
{
    public abstract class Connection
    {
        public abstract StateType State { get; }

        public abstract void Start(ModeType mode);

        public abstract void Stop();

        public abstract void Connect(string remoteDevice);

        public abstract List<ActiveHost> RemoteList { get; }

        public abstract void Send(byte[] sndData);
    }
}
