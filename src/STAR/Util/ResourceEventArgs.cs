/*
 * Event data carrying a Resource and a failure flag. The flag is false unless the constructor's
 * second argument is true.
 */
using UnityEngine;
using System;

namespace STAR.Util
{
    public class ResourceEventArgs : EventArgs
    {
        private Resource _obj;
        private bool _failed;

        public ResourceEventArgs(Resource obj, bool fail = false)
        {
            _obj = obj;
            _failed = fail;
        }

        public bool Failed { get { return _failed; } }
        public Resource Resource { get { return _obj; } }
    }
}
