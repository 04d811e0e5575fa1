/*
 * Keeps one linked list of handlers per event type and calls them in the order they were added. A
 * list is created on the first AddListener for its type; raising or removing on a type with no
 * list does nothing.
 */
using System;
using System.Collections.Generic;

namespace STAR.Entity
{
	public class EntityEventArgs
	{

	}
	
    public class EntityEventDispatcher
    {
        /// <summary>
        /// Indexed by the EntityEventType value cast to int, so only values 0 to 12 fit.
        /// </summary>
        public LinkedList<Action<EntityBase, EntityEventArgs>>[] entEvtListener = new LinkedList<Action<EntityBase, EntityEventArgs>>[13];

        public void ClearAllListeners()
        {
            for (int i = 0; i < entEvtListener.Length; i++)
            {
                if (entEvtListener[i] != null)
                {
                    entEvtListener[i].Clear();
                }
            }
        }

        public void RaiseEvent(EntityEventType evt, EntityBase sender, EntityEventArgs args = null)
        {
            LinkedList<Action<EntityBase, EntityEventArgs>> ll = entEvtListener[(int)evt];
            if (ll == null)
            {
                return;
            }
            var node = ll.First;
            while (node != null)
            {
                // Next is read before the call, so a handler can remove itself during dispatch
                // without breaking the walk.
                var next = node.Next;
                node.Value(sender, args);
                node = next;
            }
        }

        public void AddListener(EntityEventType evt, Action<EntityBase, EntityEventArgs> handler)
        {
            LinkedList<Action<EntityBase, EntityEventArgs>> ll = entEvtListener[(int)evt];
            if (ll == null)
            {
                ll = entEvtListener[(int)evt] = new LinkedList<Action<EntityBase, EntityEventArgs>>();
            }
            ll.AddLast(handler);
        }

        public void RemoveListener(EntityEventType evt, Action<EntityBase, EntityEventArgs> handler)
        {
            LinkedList<Action<EntityBase, EntityEventArgs>> ll = entEvtListener[(int)evt];
            if (ll == null)
            {
                return;
            }
            // Removes only the first equal delegate; a handler added twice stays once.
            ll.Remove(handler);
        }
    }
}
