/*
 * Turns the left mouse button, polled once per frame, into click, double-click, drag and button-up
 * events, and exposes the last click, double-click and drag-start positions. Update must run every
 * frame because it compares this frame's button state and pointer position against positions and
 * times stored on earlier frames. Stored positions use -Vector3.one to mean "none", and any
 * pointer movement clears the down, up, click and double-click positions, so a click or
 * double-click needs the pointer to stay on one pixel. Events go to the inherited Click,
 * DoubleClick, StartDrag, DragMove, EndDrag and MouseUp with index 0 and y flipped to a top-left
 * origin.
 */
using UnityEngine;

namespace STAR.Input {
    using Input = UnityEngine.Input;

    public class MouseInputManager : InputManager<MouseInputManager> {
        /// <summary>
        /// Time.time of the latest press; a release counts as a click only if it comes less than
        /// m_fMouseDownUpInterval seconds after this.
        /// </summary>
        private float m_fLastMouseDownTime;
        private float m_fLastMouseUpTime;
        /// <summary>
        /// Time.time of the latest click; a release at the same pixel less than m_fClickInterval
        /// seconds later becomes a double-click.
        /// </summary>
        private float m_fLastClickTime;
        private const float m_fMouseDownUpInterval = 0.5f;
        private const float m_fClickInterval = 0.5f;

        /// <summary>
        /// Input.mousePosition has z = 0, so no real pointer position can equal the -Vector3.one
        /// sentinel.
        /// </summary>
        private Vector3 m_v3LastMousePosition = -Vector3.one;
        private Vector3 m_v3StartDragPosition = -Vector3.one;
        private Vector3 m_v3LastMouseDownPosition = -Vector3.one;
        private Vector3 m_v3LastMouseUpPosition = -Vector3.one;
        private Vector3 m_v3LastClickPosition = -Vector3.one;
        private Vector3 m_v3DoubleClickPosition = -Vector3.one;
        /// <summary>
        /// True from the StartDrag call until the matching EndDrag, so each drag gets exactly one
        /// start and one end.
        /// </summary>
        private bool m_bDragging = false;
        public override void Update()
        {
            // On the first frame this always fires, because the field starts at the sentinel. A
            // move clears the press position, so for a press at (100,200), a move to (101,200) and
            // a move back, a release at (100,200) gives no click.
            if(m_v3LastMousePosition != Input.mousePosition)
            {
                m_v3LastMousePosition = Input.mousePosition;
                if(m_v3LastMouseDownPosition!=-Vector3.one)
                {
                    m_v3LastMouseDownPosition = -Vector3.one;
                }
                if(m_v3LastMouseUpPosition!=-Vector3.one)
                {
                    m_v3LastMouseUpPosition = -Vector3.one;
                }
                if(m_v3LastClickPosition!=-Vector3.one)
                {
                    m_v3LastClickPosition = -Vector3.one;
                }
                if(m_v3DoubleClickPosition!=-Vector3.one)
                {
                    m_v3DoubleClickPosition = -Vector3.one;
                }
            }

            // The press frame only records where and when; drag handling starts on the next frame
            // the button is still held.
            if(Input.GetMouseButtonDown(0))
            {
                m_v3LastMouseDownPosition = Input.mousePosition;
                m_fLastMouseDownTime = UnityEngine.Time.time;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // A release that ends a drag sends EndDrag before the click tests and MouseUp. A
                // press held without moving still starts a drag, so a release at the press pixel
                // within 0.5 s also yields a Click after EndDrag.
                if(m_bDragging)
                {
                    m_v3StartDragPosition = -Vector3.one;
                    EndDrag(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
                    m_bDragging = false;
                }
                m_v3LastMouseUpPosition = Input.mousePosition;
                m_fLastMouseUpTime = UnityEngine.Time.time;
                // The double-click test runs first. Example: a click at t = 1.0 at (100,200) and a
                // release there at t = 1.3 gives 0.3 < 0.5, so DoubleClick. The click time is not
                // updated on a double-click, so a further release at t = 1.45 at the same pixel
                // gives another DoubleClick.
                if (!(m_v3LastClickPosition == m_v3LastMouseUpPosition &&
                    m_fLastMouseUpTime - m_fLastClickTime > 0 &&
                    m_fLastMouseUpTime - m_fLastClickTime < m_fClickInterval))
                {
                    if (m_v3LastMouseUpPosition == m_v3LastMouseDownPosition &&
                        m_fLastMouseUpTime - m_fLastMouseDownTime > 0 &&
                        m_fLastMouseUpTime - m_fLastMouseDownTime < m_fMouseDownUpInterval)
                    {
                        // Stores the click so the next release can be tested against it for a
                        // double-click.
                        m_v3LastClickPosition = m_v3LastMouseUpPosition;
                        m_fLastClickTime = UnityEngine.Time.time;
                        Click(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
                    }
                }
                else
                {
                    // This position lasts until the pointer next moves.
                    m_v3DoubleClickPosition = m_v3LastClickPosition;
                    DoubleClick(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
                }
                // MouseUp is sent on every release, after any EndDrag, Click or DoubleClick from
                // the same frame.
                MouseUp(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
            }
            else if(Input.GetMouseButton(0))
            {
                // The first held frame after the press starts the drag at once, with no distance
                // threshold, at the current pointer position. Later held frames send DragMove.
                if(m_v3StartDragPosition == -Vector3.one && !m_bDragging)
                {
                    m_v3StartDragPosition = Input.mousePosition;
                    StartDrag(new Vector2(m_v3StartDragPosition.x, Screen.height - m_v3StartDragPosition.y), 0);
                    m_bDragging = true;
                }
                else if(m_bDragging)
                {
                    DragMove(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
                }
            }
            else
            {
                // Closes a drag that is still open when the button is found up on a frame without
                // a release.
                if(m_bDragging)
                {
                    m_v3StartDragPosition = -Vector3.one;
                    EndDrag(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), 0);
                    m_bDragging = false;
                }
            }
        }

        /// <summary>
        /// Reads the live button state. It is false on the press frame because the drag start is
        /// recorded only on the next held frame.
        /// </summary>
        public bool Drag
        {
            get
            {
                if (Input.GetMouseButton(0) &&
                    m_v3StartDragPosition != -Vector3.one)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Flips y to a top-left origin: with Screen.height 1080, a click at y = 80 returns y =
        /// 1000. With no click stored it returns (-1,-1) unflipped, through the implicit
        /// Vector3-to-Vector2 conversion.
        /// </summary>
        public Vector2 ClickPosition
        {
            get
            {
                if (m_v3LastClickPosition != -Vector3.one)
                {
                    return new Vector2(m_v3LastClickPosition.x, Screen.height - m_v3LastClickPosition.y);
                }
                return -Vector3.one;
            }
        }

        public Vector2 DoubleClickPosition
        {
            get
            {
                if (m_v3DoubleClickPosition != -Vector3.one)
                {
                    return new Vector2(m_v3DoubleClickPosition.x, Screen.height - m_v3DoubleClickPosition.y);
                }
                return -Vector3.one;
            }
        }

        public Vector2 StartDragPosition
        {
            get
            {
                if (m_v3StartDragPosition != -Vector3.one)
                {
                    return new Vector2(m_v3StartDragPosition.x, Screen.height - m_v3StartDragPosition.y);
                }
                return -Vector3.one;
            }
        }

        /// <summary>
        /// Unlike the other positions, this one is always live and never the sentinel.
        /// </summary>
        public Vector2 MousePosition
        {
            get
            {
                return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            }
        }
    }
}
