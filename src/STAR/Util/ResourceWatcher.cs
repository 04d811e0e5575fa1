/*
 * Base for resource watchers. It stores a necessity level, exposes progress and finished events,
 * and supplies virtual defaults that subclasses override: Check false, Name int.MaxValue, Priority
 * and Progress zero. Subclasses report through the protected Raise_ helpers.
 */
using UnityEngine;
using System;

namespace STAR.Util
{
    public class ResourceWatcher
    {
        private ResourceNecessity _neces;

        public enum ResourceNecessity
        {
            Optional,
            Obligatory,
            Replacable
        }

        public ResourceWatcher(ResourceNecessity nc)
        {
            _neces = nc;
        }

        public event EventHandler<ResourceEventArgs> EvtProgress;
        public event EventHandler<ResourceEventArgs> EvtFinished;

        public virtual bool Check() { return false; }
        protected void Raise_Finished(ResourceEventArgs args)
        {
            // With no subscribers the event is null and invoking it would throw, so raising is
            // skipped.
            if(EvtFinished != null) 
                EvtFinished(this, args);
        }
        protected void Raise_Progress(ResourceEventArgs args)
        {
            if(EvtProgress != null) 
                EvtProgress(this, args);
        }
        public ResourceNecessity Necessity { get { return _neces; } }
        /// <summary>
        /// The default is 2147483647, the largest int value cast to uint.
        /// </summary>
        public virtual uint Name { get { return (uint)int.MaxValue; } }
        public virtual int Priority { get { return 0; } }
        public virtual float Progress { get { return 0f; } }
    }
}
