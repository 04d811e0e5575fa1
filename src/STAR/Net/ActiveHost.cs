/*
 * Describes one remote host found by discovery: its address, user and version, a display name
 * rebuilt from user and version whenever either changes, and the time it was last heard from.
 * Active refreshes that time, and Dead compares the elapsed time against
 * CommunicationSetting.DeadInterval.
 */
using System;

namespace STAR.Net
{
    public class ActiveHost
    {
        /// <summary>
        /// Set at construction and by Active. Uses the local clock, so a change to the system clock
        /// shifts when the host counts as dead.
        /// </summary>
        public DateTime ActiveTime;

        private string _Address;
        private string _Version;
        private string _User;
        private string _ExprName;

        public ActiveHost(string user, string version, string address)
        {
            User = user;
            Version = version;
            Address = address;
            ActiveTime = DateTime.Now;
        }

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// In the constructor User is set while _Version is still null, so ExprName is briefly "A
        /// (VER:)" for user "A". It becomes "A (VER:1)" once Version "1" is set.
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
                ExprName = string.Format("{0} (VER:{1})", _User, _Version);
            }
        }

        public string User
        {
            get { return _User; }
            set
            {
                _User = value;
                ExprName = string.Format("{0} (VER:{1})", _User, _Version);
            }
        }

        public string ExprName
        {
            get { return _ExprName; }
            private set { _ExprName = value; }
        }

        public void Active()
        {
            ActiveTime = DateTime.Now;
        }

        /// <summary>
        /// True once more than DeadInterval milliseconds have passed since the last Active; 1200000
        /// ms is 20 minutes.
        /// </summary>
        public bool Dead
        {
            get
            {
                if ((DateTime.Now - ActiveTime).TotalMilliseconds > CommunicationSetting.DeadInterval)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the address with the shared communication port, in the form "address:6060".
        /// </summary>
        public override string ToString()
        {
            return Address + ":" + CommunicationSetting.CommunicationPort;
        }
    }
}
