/*
 * Generic singleton base that routes pointer input to two IDragListener objects. Down, up,
 * start-drag, click and double-click go to the primary listener first, and to the secondary only
 * if the primary declines. The listener that accepted is remembered per pointer ID. DragMove and
 * EndDrag go only to that remembered listener, so a drag keeps its owner until another routed
 * event for the same pointer replaces it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace STAR.Input
{
	public class InputManager<T> : Singleton<T>
	where T : new()
	{
	    protected IDragListener m_ilSecondaryListener = null;
	    protected IDragListener m_ilPrimaryListener = Singleton<UIManager>.Instance;
		
	    protected Dictionary<int, IDragListener> m_idActiveListener = new Dictionary<int, IDragListener> ();
		
		public InputManager()
		{
			
		}
		
		public virtual void Update()
		{
		}
		
		public void SetListener(IDragListener ilListener, bool bPrimary = false)
		{
			// The primary listener is called without a null check, so it must stay set; the
			// secondary may be null.
			if(bPrimary)
			{
				m_ilPrimaryListener = ilListener;
			}
			else
			{
				m_ilSecondaryListener = ilListener;
			}
		}
		
		public void MouseDown (Vector2 v2MousePosition, int iID = 0)
		{
		    // If the primary accepts, it wins; a null entry records that neither listener accepted
		    // this pointer.
		    if(m_ilPrimaryListener.OnMouseDown(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilPrimaryListener;
		    }
		    else if(m_ilSecondaryListener != null && m_ilSecondaryListener.OnMouseDown(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilSecondaryListener;
		    }
		    else
		    {
		        m_idActiveListener[iID] = null;
		    }
		}
		
		public void MouseUp (Vector2 v2MousePosition, int iID = 0)
		{
		    // A release is routed too: the pointer's entry then names whichever listener accepted
		    // the release, or null.
		    if(m_ilPrimaryListener.OnMouseUp(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilPrimaryListener;
		    }
		    else if(m_ilSecondaryListener != null && m_ilSecondaryListener.OnMouseUp(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilSecondaryListener;
		    }
		    else
		    {
		        m_idActiveListener[iID] = null;
		    }
		}
		
		public void StartDrag (Vector2 v2MousePosition, int iID = 0)
		{
		    if(m_ilPrimaryListener.OnStartDrag(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilPrimaryListener;
		    }
		    else if(m_ilSecondaryListener != null && m_ilSecondaryListener.OnStartDrag(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilSecondaryListener;
		    }
		    else
		    {
		        m_idActiveListener[iID] = null;
		    }
		}
		
		public void DragMove (Vector2 v2MousePosition, int iID = 0)
		{
		    // Pointers that were never routed, or were routed to no listener, are ignored.
		    if(!m_idActiveListener.ContainsKey(iID) || m_idActiveListener[iID] == null)
		    {
		        return;
		    }
		
		    m_idActiveListener[iID].OnDragMove(v2MousePosition);
		}
		
		public void EndDrag (Vector2 v2MousePosition, int iID = 0)
		{
		    if(!m_idActiveListener.ContainsKey(iID) || m_idActiveListener[iID] == null)
		    {
		        return;
		    }
		
		    m_idActiveListener[iID].OnEndDrag(v2MousePosition);
		}
		
		public void Click (Vector2 v2MousePosition, int iID = 0)
		{
		    if(m_ilPrimaryListener.OnClick(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilPrimaryListener;
		    }
		    else if(m_ilSecondaryListener != null && m_ilSecondaryListener.OnClick(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilSecondaryListener;
		    }
		    else
		    {
		        m_idActiveListener[iID] = null;
		    }
		}
		
		public void DoubleClick (Vector2 v2MousePosition, int iID = 0)
		{
		    if(m_ilPrimaryListener.OnDoubleClick(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilPrimaryListener;
		    }
		    else if(m_ilSecondaryListener != null && m_ilSecondaryListener.OnDoubleClick(v2MousePosition))
		    {
		        m_idActiveListener[iID] = m_ilSecondaryListener;
		    }
		    else
		    {
		        m_idActiveListener[iID] = null;
		    }
		}
	}
}
