/*
 * Tracks each finger by fingerId in a list of TouchInfo records and turns Unity touch phases into
 * down, drag, click, double-click and up events carrying the finger id, with y flipped to a
 * top-left origin. Update walks the current frame's touches, adds a record the first time a finger
 * id appears, and then updates that record by phase. Records are removed only on a canceled phase.
 * An ended finger keeps its record, so a later touch with the same id reuses it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace STAR.Input {
    using Input = UnityEngine.Input;

    /// <summary>
    /// Per-finger state. Positions are already y-flipped, and -Vector2.one means unset.
    /// </summary>
    public class TouchInfo {
        public int FingerID;
        public Vector2 BeganPos;
        public Vector2 CurrentPos;
        public Vector2 EndedPos;
        public bool Dragging;
        public TouchInfo(int fingerID) {
            FingerID = fingerID;
            BeganPos = -Vector2.one;
            CurrentPos = -Vector2.one;
            EndedPos = -Vector2.one;
            Dragging = false;
        }
    }
    

    public class TouchInputManager : InputManager<TouchInputManager> {
        /// <summary>
        /// Grows by one for each new finger id and shrinks only when a touch is canceled.
        /// </summary>
        private List<TouchInfo> m_tTouchInfos = new List<TouchInfo>();
        public override void Update()
        {
            for(int i = 0; i< Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                bool touchExisted = false;
                // A linear search decides whether this finger already has a record.
                for(int j = 0; j<m_tTouchInfos.Count; j++)
                {
                    if(t.fingerId == m_tTouchInfos[j].FingerID)
                    {
                        touchExisted = true;
                        break;
                    }
                }
                if (!touchExisted)
                {
                    m_tTouchInfos.Add(new TouchInfo(t.fingerId));
                }
                for (int j = 0; j < m_tTouchInfos.Count; j++)
                {
                    if (t.fingerId == m_tTouchInfos[j].FingerID)
                    {
                        // Flips y so that events use a top-left origin, the same as the mouse
                        // manager.
                        Vector2 pos = new Vector2(t.position.x, Screen.height - t.position.y);
                        switch (t.phase)
                        {
                            // CurrentPos is set to the start position, so the drag threshold is
                            // measured from where the finger went down.
                            case TouchPhase.Began:
                                m_tTouchInfos[j].BeganPos = pos;
                                m_tTouchInfos[j].CurrentPos = pos;
                                MouseDown(pos, m_tTouchInfos[j].FingerID);
                                break;
                            case TouchPhase.Moved:
                                if (!m_tTouchInfos[j].Dragging)
                                {
                                    // A drag starts once the finger is more than 5 pixels from
                                    // CurrentPos. Example: from (100,100) to (104,104) is about
                                    // 5.66, so StartDrag fires. On that frame there is no
                                    // DragMove, because of the break.
                                    if((pos-m_tTouchInfos[j].CurrentPos).magnitude>5)
                                    {
                                        m_tTouchInfos[j].CurrentPos = pos;
                                        StartDrag(pos, m_tTouchInfos[j].FingerID);
                                        m_tTouchInfos[j].Dragging = true;
                                        break;
                                    }
                                }
                                DragMove(pos, m_tTouchInfos[j].FingerID);
                                break;
                            case TouchPhase.Stationary:
                                break;
                            // An ended drag sends EndDrag. Otherwise a tapCount of 2 sends
                            // DoubleClick. MouseUp follows in every case, and Dragging is reset so
                            // the record can be reused.
                            case TouchPhase.Ended:
                                if (m_tTouchInfos[j].Dragging)
                                {
                                    EndDrag(pos, m_tTouchInfos[j].FingerID);
                                    m_tTouchInfos[j].Dragging = false;
                                }
                                else if (t.tapCount == 2)
                                {
                                    DoubleClick(pos, m_tTouchInfos[j].FingerID);
                                }
                                else if (t.tapCount == 1 && i > 0)
                                {
                                    Click(pos, m_tTouchInfos[j].FingerID);
                                }
                                MouseUp(pos, m_tTouchInfos[j].FingerID);
                                break;
                            // A canceled touch drops its record and sends no event.
                            case TouchPhase.Canceled:
                                m_tTouchInfos.Remove(m_tTouchInfos[j]);
                                j--;
                                break;
                        }
                        // Each touch matches at most one record, so the search stops here.
                        break;
                    }
                }
            }
        }
        public Vector2 MousePosition
        {
            get
            {
                // A position is reported only while exactly one finger is down; otherwise it
                // returns (-1,-1).
                if (Input.touchCount == 1) {
                    return new Vector2(Input.GetTouch(0).position.x, Screen.height - Input.GetTouch(0).position.y);
                }
                return -Vector2.one;
            }
        }
    }
}
