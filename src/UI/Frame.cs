/*
 * Models a node in an immediate-mode GUI tree: each frame keeps a parent, ordered children, an
 * anchor-based position and a list of running animators. Once per GUI pass a root's Draw runs the
 * animators, realigns positions where needed, draws itself through the DrawUI hook and recurses
 * into visible children, then checks hover. Input arrives through Click, DoubleClick, the drag
 * trio and OnMouseUp, which descend the tree hit-testing against ViewPosition until a frame
 * handles them. Named effects are parsed by InitEffects from a "Type:anim,anim;..." string and
 * started by AddEffect on reset, start and hover changes, so InitEffects must run before any
 * effect can play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using UI.Animator;

namespace UI
{
    public class Frame
    {
        /// <summary>
        /// Names the drag handler slots; AddDragEvent stores handlers at these indexes, and Count
        /// is the number of slots it pads the list to.
        /// </summary>
        public enum DragEventType
        {
            DragMove = 0,
            DragEnd,
            Count,
        }

        /// <summary>
        /// Set only by AddChild; Align reads it to choose between screen-relative and
        /// parent-relative placement, and a frame with no parent is treated as a root.
        /// </summary>
        public Frame Parent;
        public string Name = string.Empty;
        /// <summary>
        /// Drawing coordinate set by Align; for children of a ScrollView or Window it starts from
        /// zero instead of the parent's WorldPosition.
        /// </summary>
        public Vector2 WorldPosition = new Vector2(0, 0);
        /// <summary>
        /// Screen-space coordinate set by Align and used by IsMouseRollover for hit testing; it
        /// accumulates every ancestor's ViewPosition and is shifted by a ScrollView parent's
        /// ScrollPosition.
        /// </summary>
        public Vector2 ViewPosition = new Vector2(0, 0);
        /// <summary>
        /// Offset added after the anchor position; Reset restores it from
        /// m_v2OriginalLocalPosition.
        /// </summary>
        public Vector2 LocalPosition = new Vector2(0, 0);
        /// <summary>
        /// A zero size at construction marks the frame for CalculateSize, which then grows it to
        /// fit children as they are added.
        /// </summary>
        public Vector2 Size = new Vector2(0, 0);
        public bool Visible = true;
        public bool Disabled = false;
        public GUIStyle Style = new GUIStyle();
        /// <summary>
        /// When true, AddChild hides this frame and the parent shows it only while the mouse is
        /// over the parent; Reset hides it again.
        /// </summary>
        public bool IsDisplayWhenMouseOver = false;

        protected List<Frame> m_frmChildren = new List<Frame>();
        protected List<BaseAnimator> m_aniAnimators = new List<BaseAnimator>();
        /// <summary>
        /// Maps an effect type such as Hover or Normal to its animator list, filled by InitEffects
        /// and read by AddEffect.
        /// </summary>
        protected Dictionary<string, List<BaseAnimator>> m_dAnimators = new Dictionary<string, List<BaseAnimator>>();
        protected UIEvent m_eEvent = null;
        protected UIEvent m_eDoubleClickEvent = null;
        /// <summary>
        /// Indexed by DragEventType and a slot may hold null; StartDrag and DragMove need index 0,
        /// and EndDrag reads index 1 once index 0 is set.
        /// </summary>
        protected List<UIEvent> m_eDragEvents = new List<UIEvent>(2);
        protected bool m_bBeingDragged = false;
        /// <summary>
        /// Anchor keyword matched by Align; any other value, including empty, aligns like upleft.
        /// </summary>
        protected string m_strAnchor = string.Empty;
        protected Rect m_rctPosition = new Rect();
        protected Vector2 m_v2OriginalLocalPosition = new Vector2(0, 0);
        protected string m_strContent = string.Empty;
        protected string m_strEffect = string.Empty;
        protected Vector2 m_v2LastDragPosition = Vector2.zero;
        protected Vector2 m_v2DragPosition = Vector2.zero;
        protected bool m_bNeedCalculateSize = false;
        protected bool m_bMouseOver = false;
        /// <summary>
        /// Set once any hover-only child is added, letting OnMouseOver and OnMouseOut skip the
        /// child scan otherwise.
        /// </summary>
        protected bool m_bMouseOverToDisplayChildren = false;
        protected GUIStyle m_gsEmptyStyle = new GUIStyle();

        public string Text
        {
            get
            {
                return m_strContent;
            }
            set
            {
                m_strContent = value;
            }
        }

        public int ChildrenCount
        {
            get { return m_frmChildren.Count; }
        }

        public Vector2 LastDragPosition
        {
            get { return m_v2LastDragPosition; }
        }

        public Vector2 DragPosition
        {
            get { return m_v2DragPosition; }
        }

        /// <summary>
        /// Stores the original local position for Reset and turns word wrap on for Style; the
        /// effect string is only stored here and InitEffects parses it later.
        /// </summary>
        public Frame(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size,
            string strContent, string strEffect)
        {
            Name = strName;
            m_strAnchor = strAnchor;
            LocalPosition = v2LocalPosition;
            m_v2OriginalLocalPosition = v2LocalPosition;
            Size = v2Size;
            if (Size == Vector2.zero)
            {
                m_bNeedCalculateSize = true;
            }
            m_strContent = strContent;
            m_strEffect = strEffect;
            Style.wordWrap = true;
        }

        protected virtual void DrawUI()
        {
        }

        /// <summary>
        /// Called once per GUI pass with bNeedAlign from the parent; once any ancestor needed
        /// alignment or this frame has animators, the whole subtree below realigns this pass.
        /// </summary>
        public virtual void Draw(bool bNeedAlign)
        {
            if (!Visible)
            {
                return;
            }

            bool bNeedChildAlign = false;
            if (bNeedAlign || m_aniAnimators.Count > 0)
            {
                bNeedChildAlign = true;
            }

            // Animators update before Align and DrawUI, so anything they change on this frame is
            // in place before positions are computed and drawn.
            UpdateAnimator();
            if (bNeedChildAlign)
            {
                Align();
            }

            DrawUI();
            // Hidden children are not drawn but still realign when needed, so their positions are
            // current when they become visible.
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible)
                {
                    m_frmChildren[i].Draw(bNeedChildAlign);
                }
                else if (bNeedChildAlign)
                {
                    m_frmChildren[i].Align();
                }
            }
            // Animators are paused after the whole subtree is drawn and updated again on the next
            // pass; ended ones are dropped here too.
            PauseAnimator();
            // Hover is checked last, after Align, so the hit test uses this pass's ViewPosition.
            CheckMouseOver();
        }

        /// <summary>
        /// Returns the subtree to its initial state: every animator is force-cleared recursively
        /// before the Normal effect starts, then the local position is restored and realigned.
        /// Clearing m_bMouseOver makes the next hover fire OnMouseOver again, and a hover-only
        /// frame is hidden until then.
        /// </summary>
        public void Reset()
        {
            ClearAllAnimators(true);
            AddEffect("Normal");
            LocalPosition = m_v2OriginalLocalPosition;
            Align();
            m_bMouseOver = false;
            if (IsDisplayWhenMouseOver)
            {
                Visible = false;
            }
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].Reset();
            }
        }

        /// <summary>
        /// Places the frame inside its parent's Size, or the screen for a root, by anchor. Example:
        /// parent Size (200,100), own Size (50,20) and middlecenter give an offset of (75,40); with
        /// LocalPosition (5,0) and parent WorldPosition (10,10), WorldPosition becomes (90,50).
        /// Align reads the parent's positions, so parents must align before children, as Draw does.
        /// </summary>
        public virtual void Align()
        {
            Vector2 v2View = new Vector2(0, 0);
            Vector2 v2LocalWorldPosition = new Vector2(0, 0);
            Vector2 v2LocalViewPosition = new Vector2(0, 0);
            Vector2 v2ParentAlignPosition = new Vector2(0, 0);
            if (Parent != null)
            {
                v2View = Parent.Size;
                // Children of a ScrollView or Window get world coordinates relative to the
                // parent's origin, while their view coordinates still accumulate the parent's
                // ViewPosition.
                if (Parent is ScrollView || Parent is Window)
                {
                    v2LocalWorldPosition = Vector2.zero;
                }
                else
                {
                    v2LocalWorldPosition = Parent.WorldPosition;
                }
                v2LocalViewPosition = Parent.ViewPosition;
            }
            else
            {
                v2View = new Vector2(Screen.width, Screen.height);
            }

            switch (m_strAnchor)
            {
                case "upleft":
                    v2ParentAlignPosition = new Vector2(0, 0);
                    break;
                case "upcenter":
                    v2ParentAlignPosition = new Vector2((v2View.x - Size.x) / 2, 0);
                    break;
                case "upright":
                    v2ParentAlignPosition = new Vector2(v2View.x - Size.x, 0);
                    break;
                case "middleleft":
                    v2ParentAlignPosition = new Vector2(0, (v2View.y - Size.y) / 2);
                    break;
                case "middlecenter":
                    v2ParentAlignPosition = new Vector2((v2View.x - Size.x) / 2, (v2View.y - Size.y) / 2);
                    break;
                case "middleright":
                    v2ParentAlignPosition = new Vector2(v2View.x - Size.x, (v2View.y - Size.y) / 2);
                    break;
                case "downleft":
                    v2ParentAlignPosition = new Vector2(0, v2View.y - Size.y);
                    break;
                case "downcenter":
                    v2ParentAlignPosition = new Vector2((v2View.x - Size.x) / 2, v2View.y - Size.y);
                    break;
                case "downright":
                    v2ParentAlignPosition = new Vector2(v2View.x - Size.x, v2View.y - Size.y);
                    break;
            }

            WorldPosition = v2LocalWorldPosition + v2ParentAlignPosition + LocalPosition;
            // Subtracting ScrollPosition moves the hit-test rectangle with scrolled content;
            // WorldPosition is left unscrolled.
            if (Parent is ScrollView)
            {
                ViewPosition = v2LocalViewPosition + v2ParentAlignPosition + LocalPosition
                    - (Parent as ScrollView).ScrollPosition;
            }
            else
            {
                ViewPosition = v2LocalViewPosition + v2ParentAlignPosition + LocalPosition;
            }
        }

        /// <summary>
        /// Ignores an animator whose Name matches one already active, so each name runs at most
        /// once per frame.
        /// </summary>
        public virtual void AddAnimator(BaseAnimator aniAnimator)
        {
            for (int i = 0; i < m_aniAnimators.Count; i++)
            {
                if (aniAnimator.Name == m_aniAnimators[i].Name)
                {
                    return;
                }
            }
            m_aniAnimators.Add(aniAnimator);
        }

        /// <summary>
        /// Removes animators whose exact runtime type equals tType, or any type when tType is null;
        /// non-removable ones stay unless bForce. Each removed animator is paused and reset first.
        /// The index advances only when nothing is removed, because removal shifts the next item
        /// into slot i.
        /// </summary>
        public virtual void ClearAnimators(bool bForce = false, Type tType = null)
        {
            if (m_aniAnimators.Count == 0)
            {
                return;
            }

            int i = 0;
            while (i < m_aniAnimators.Count)
            {
                if (tType != null && m_aniAnimators[i].GetType() != tType)
                {
                    ++i;
                    continue;
                }

                if (m_aniAnimators[i].IsRemovable || bForce)
                {
                    m_aniAnimators[i].Pause();
                    m_aniAnimators[i].Reset();
                    m_aniAnimators.Remove(m_aniAnimators[i]);
                }
                else
                {
                    ++i;
                }
            }
        }

        /// <summary>
        /// Clears children's animators depth-first before this frame's own, using the same force
        /// flag and type filter.
        /// </summary>
        public void ClearAllAnimators(bool bForce = false, Type tType = null)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].ClearAllAnimators(bForce, tType);
            }
            ClearAnimators(bForce, tType);
        }

        /// <summary>
        /// Resets and drops ended animators and updates the rest; as in ClearAnimators, i stays put
        /// after a removal.
        /// </summary>
        public void UpdateAnimator()
        {
            int i = 0;
            while (i < m_aniAnimators.Count)
            {
                if (m_aniAnimators[i].IsEnd)
                {
                    m_aniAnimators[i].Reset();
                    m_aniAnimators.Remove(m_aniAnimators[i]);
                }
                else
                {
                    m_aniAnimators[i].Update();
                    ++i;
                }
            }
        }

        /// <summary>
        /// Same sweep as UpdateAnimator but pauses the survivors; Draw calls it after the subtree
        /// has drawn.
        /// </summary>
        public void PauseAnimator()
        {
            int i = 0;
            while (i < m_aniAnimators.Count)
            {
                if (m_aniAnimators[i].IsEnd)
                {
                    m_aniAnimators[i].Reset();
                    m_aniAnimators.Remove(m_aniAnimators[i]);
                }
                else
                {
                    m_aniAnimators[i].Pause();
                    ++i;
                }
            }
        }

        /// <summary>
        /// Adopts only a frame without a parent; one that already has a parent stays where it is
        /// and a message is logged. Sizing runs before the hover check, so a hover-only child is
        /// measured by CalculateSize before it is hidden.
        /// </summary>
        public virtual void AddChild(Frame frmChild)
        {
            if (frmChild.Parent == null)
            {
                m_frmChildren.Add(frmChild);
                frmChild.Parent = this;
                if (m_bNeedCalculateSize)
                {
                    CalculateSize();
                }

                if (frmChild.IsDisplayWhenMouseOver)
                {
                    m_bMouseOverToDisplayChildren = true;
                    frmChild.Visible = false;
                }
            }
            else
            {
                Debug.Log("Already has a parent");
            }
        }

        /// <summary>
        /// Removes the first child whose Name equals strName exactly, which is case-sensitive
        /// unlike GetChild.
        /// </summary>
        public void RemoveChild(string strName)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Name == strName)
                {
                    m_frmChildren.Remove(m_frmChildren[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Matches by reference and removes only the first occurrence.
        /// </summary>
        public void RemoveChild(Frame frm)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i] == frm)
                {
                    m_frmChildren.Remove(m_frmChildren[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Empties the subtree bottom-up, clearing each child's normal, hover and active background
        /// textures before dropping it; i stays at 0 because each pass removes the front entry.
        /// </summary>
        public void RemoveAllChildren()
        {
            int i = 0;
            while (i < m_frmChildren.Count)
            {
                m_frmChildren[i].RemoveAllChildren();
                m_frmChildren[i].Style.normal.background = null;
                m_frmChildren[i].Style.hover.background = null;
                m_frmChildren[i].Style.active.background = null;
                m_frmChildren[i] = null;
                m_frmChildren.Remove(m_frmChildren[i]);
            }
        }

        /// <summary>
        /// Grows Size to the bounding box of visible children's local rectangles; anchor offsets
        /// are not included. Example: children at (10,5) size (30,20) and (50,0) size (20,10) give
        /// left 10, right 70, top 0, bottom 25, so Size becomes at least (60,25). Nothing happens
        /// without children or before the frame has a parent.
        /// </summary>
        protected void CalculateSize()
        {
            if (m_frmChildren.Count == 0 || Parent == null)
            {
                return;
            }

            float fLeft = Screen.width;
            float fRight = 0;
            float fTop = Screen.height;
            float fBottom = 0;
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (!m_frmChildren[i].Visible)
                {
                    continue;
                }
                if (m_frmChildren[i].LocalPosition.x < fLeft)
                {
                    fLeft = m_frmChildren[i].LocalPosition.x;
                }
                if (m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x > fRight)
                {
                    fRight = m_frmChildren[i].LocalPosition.x + m_frmChildren[i].Size.x;
                }
                if (m_frmChildren[i].LocalPosition.y < fTop)
                {
                    fTop = m_frmChildren[i].LocalPosition.y;
                }
                if (m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y > fBottom)
                {
                    fBottom = m_frmChildren[i].LocalPosition.y + m_frmChildren[i].Size.y;
                }
            }

            // Size only grows here, so hidden or removed children never shrink it.
            if (fRight - fLeft > Size.x)
            {
                Size.x = fRight - fLeft;
            }
            if (fBottom - fTop > Size.y)
            {
                Size.y = fBottom - fTop;
            }
        }

        /// <summary>
        /// Name lookup ignores case and returns the first match, or null when none matches.
        /// </summary>
        public Frame GetChild(string strName)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (string.Compare(m_frmChildren[i].Name, strName, true) == 0)
                {
                    return m_frmChildren[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Out-of-range indexes return null instead of throwing.
        /// </summary>
        public Frame GetChild(int iIndex)
        {
            if (iIndex < 0 || iIndex >= m_frmChildren.Count)
            {
                return null;
            }

            return m_frmChildren[iIndex];
        }

        /// <summary>
        /// Case-insensitive like GetChild(string); -1 means not found.
        /// </summary>
        public int GetChildIndex(string strName)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (string.Compare(m_frmChildren[i].Name, strName, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetChildIndex(Frame frame)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i] == frame)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Each call replaces the previous click handler; the UIEvent is given this frame along
        /// with the method.
        /// </summary>
        public void AddEvent(MethodInfo miMethod)
        {
            m_eEvent = new UIEvent(miMethod, this);
        }

        public void AddDoubleClickEvent(MethodInfo miMethod)
        {
            m_eDoubleClickEvent = new UIEvent(miMethod, this);
        }

        /// <summary>
        /// Lists longer than DragEventType.Count are ignored. Shorter lists and null methods leave
        /// null slots, and the list is padded to Count entries so EndDrag can read index 1.
        /// Example: a single move method gives [move handler, null].
        /// </summary>
        public void AddDragEvent(List<MethodInfo> miMethods)
        {
            if (miMethods.Count > (int)DragEventType.Count)
            {
                return;
            }

            int i = 0;
            for (; i < miMethods.Count; i++)
            {
                if (miMethods[i] == null)
                {
                    m_eDragEvents.Add(null);
                }
                else
                {
                    m_eDragEvents.Add(new UIEvent(miMethods[i], this));
                }
            }

            for (; i < (int)DragEventType.Count; i++)
            {
                m_eDragEvents.Add(null);
            }
        }

        /// <summary>
        /// Fires OnMouseOver and OnMouseOut only on transitions, using the pointer position from
        /// TouchInputManager rather than a position passed in by the caller.
        /// </summary>
        public void CheckMouseOver()
        {
            Vector2 v2MousePosition = STAR.Singleton<STAR.Input.TouchInputManager>.Instance.MousePosition;
            if (IsMouseRollover(v2MousePosition))
            {
                if (!m_bMouseOver)
                {
                    m_bMouseOver = true;
                    OnMouseOver();
                }
            }
            else
            {
                if (m_bMouseOver)
                {
                    m_bMouseOver = false;
                    OnMouseOut();
                }
            }
        }

        /// <summary>
        /// Plays the Start effect on this frame before its children, recursively.
        /// </summary>
        public void OnStart()
        {
            AddEffect("Start");

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].OnStart();
            }
        }

        /// <summary>
        /// The base frame only forwards to visible children and stops at the first that reports
        /// handling the release.
        /// </summary>
        public virtual bool OnMouseUp(Vector2 v2MousePosition)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible && m_frmChildren[i].OnMouseUp(v2MousePosition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removable animators are cleared before the Hover effect starts, so a running Normal
        /// effect is cut short unless its animators are not removable.
        /// </summary>
        public virtual void OnMouseOver()
        {
            ClearAnimators();
            AddEffect("Hover");

            if (!m_bMouseOverToDisplayChildren)
            {
                return;
            }

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].IsDisplayWhenMouseOver)
                {
                    m_frmChildren[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// Mirror of OnMouseOver: plays Normal and hides the hover-only children.
        /// </summary>
        public virtual void OnMouseOut()
        {
            ClearAnimators();
            AddEffect("Normal");

            if (!m_bMouseOverToDisplayChildren)
            {
                return;
            }

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].IsDisplayWhenMouseOver)
                {
                    m_frmChildren[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Parses the effect string into m_dAnimators. Example: "Hover:a,b;Normal:c" yields Hover
        /// mapped to the animators for a and b, and Normal mapped to the one for c, each fetched
        /// from AnimatorConfig.
        /// </summary>
        public void InitEffects()
        {
            string[] strEffect = m_strEffect.Split(';');
            if (strEffect.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < strEffect.Length; ++i)
            {
                // An entry without a colon, such as the empty piece after a trailing semicolon, is
                // skipped.
                string[] strEffectDes = strEffect[i].Split(':');
                if (strEffectDes.Length <= 1)
                {
                    continue;
                }

                string[] strEffectNames = strEffectDes[1].Split(',');
                if (strEffectDes.Length <= 0)
                {
                    continue;
                }
                // A repeated type replaces the earlier list.
                m_dAnimators[strEffectDes[0]] = new List<BaseAnimator>();
                for (int j = 0; j < strEffectNames.Length; ++j)
                {
                    m_dAnimators[strEffectDes[0]].Add(STAR.Singleton<AnimatorConfig>.Instance.GetAnimator(strEffectNames[j]));
                }
            }
        }

        /// <summary>
        /// Sets this frame as each animator's Target and starts it before AddAnimator, so Start
        /// runs even when AddAnimator then skips it because an animator with that Name is active.
        /// An empty effect string or an unknown type does nothing.
        /// </summary>
        public void AddEffect(string strType)
        {
            if (m_strEffect == string.Empty)
            {
                return;
            }

            if (!m_dAnimators.ContainsKey(strType))
            {
                return;
            }

            List<BaseAnimator> lstBaseAnimators = m_dAnimators[strType];
            for (int i = 0; i < lstBaseAnimators.Count; ++i)
            {
                lstBaseAnimators[i].Target = this;
                lstBaseAnimators[i].Start();
                AddAnimator(lstBaseAnimators[i]);
            }
        }

        private string GetEffectString(string strType)
        {
            int iTypeIndex = m_strEffect.IndexOf(strType + ":");
            if (iTypeIndex < 0)
            {
                return string.Empty;
            }

            int iBetweenIndex = m_strEffect.IndexOf(":", iTypeIndex);
            if (iBetweenIndex < 0)
            {
                return string.Empty;
            }

            int iEndIndex = m_strEffect.IndexOf(";", iTypeIndex);
            if (iEndIndex < 0)
            {
                return m_strEffect.Substring(iBetweenIndex + 1);
            }
            else
            {
                return m_strEffect.Substring(iBetweenIndex + 1, iEndIndex - iBetweenIndex - 1);
            }
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Shows only the first direct child whose Name matches exactly; grandchildren are not
        /// searched.
        /// </summary>
        public void DisplayUI(string strName)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Name == strName)
                {
                    m_frmChildren[i].Visible = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Hides the first exact-name match among direct children only.
        /// </summary>
        public void HideUI(string strName)
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Name == strName)
                {
                    m_frmChildren[i].Visible = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Hides direct children only; their own children keep their Visible flags.
        /// </summary>
        public void HideAllUIs()
        {
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                m_frmChildren[i].Visible = false;
            }
        }

        /// <summary>
        /// A frame with a move handler captures the drag itself and does not pass it to children.
        /// Otherwise every visible child is tried, not just the first, so several children may
        /// start dragging at once. A disabled frame refuses the drag and blocks its children.
        /// </summary>
        public virtual bool StartDrag(Vector2 v2MousePosition)
        {
            if (!IsMouseRollover(v2MousePosition))
            {
                return false;
            }

            if (Disabled)
            {
                return false;
            }

            if (m_eDragEvents.Count > 0 && m_eDragEvents[0] != null)
            {
                // Both positions start at the press point so the first move's step is measured
                // from it.
                m_v2LastDragPosition = v2MousePosition;
                m_v2DragPosition = v2MousePosition;
                m_bBeingDragged = true;
                return true;
            }

            bool bDragged = false;
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible)
                {
                    if (m_frmChildren[i].StartDrag(v2MousePosition))
                    {
                        bDragged = true;
                    }
                }
            }

            return bDragged;
        }

        /// <summary>
        /// While this frame holds the drag, the previous position shifts into LastDragPosition
        /// before the handler runs, so the handler can read the step as DragPosition minus
        /// LastDragPosition. Example: press at (10,10), then move to (14,9) gives a step of (4,-1).
        /// Otherwise the move goes to all visible children without hit testing.
        /// </summary>
        public virtual bool DragMove(Vector2 v2MousePosition)
        {
            if (m_bBeingDragged && m_eDragEvents.Count > 0 && m_eDragEvents[0] != null)
            {
                m_v2LastDragPosition = m_v2DragPosition;
                m_v2DragPosition = v2MousePosition;
                m_eDragEvents[0].Invoke();
                return true;
            }
            else
            {
                bool bDragged = false;
                for (int i = 0; i < m_frmChildren.Count; i++)
                {
                    if (m_frmChildren[i].Visible)
                    {
                        if (m_frmChildren[i].DragMove(v2MousePosition))
                        {
                            bDragged = true;
                        }
                    }
                }

                return bDragged;
            }
        }

        /// <summary>
        /// Ends the drag on any frame with a move handler, whether or not it started one, and
        /// without hit testing. Positions are zeroed before the DragEnd handler runs, so that
        /// handler sees zero for both.
        /// </summary>
        public virtual bool EndDrag(Vector2 v2MousePosition)
        {
            if (m_eDragEvents.Count > 0 && m_eDragEvents[0] != null)
            {
                m_v2DragPosition = Vector2.zero;
                m_v2LastDragPosition = Vector2.zero;
                m_bBeingDragged = false;
                if (m_eDragEvents[1] != null)
                {
                    m_eDragEvents[1].Invoke();
                }
                return true;
            }
            else
            {
                bool bDragged = false;
                for (int i = 0; i < m_frmChildren.Count; i++)
                {
                    if (m_frmChildren[i].Visible)
                    {
                        if (m_frmChildren[i].EndDrag(v2MousePosition))
                        {
                            bDragged = true;
                        }
                    }
                }

                return bDragged;
            }
        }

        protected virtual void RaiseEvent()
        {
        }

        /// <summary>
        /// Calls RaiseEvent on each hit frame on the way down, before its children are tried. The
        /// return value only reports whether some visible child handled the click, stopping at the
        /// first that did.
        /// </summary>
        public virtual bool Click(Vector2 v2MousePosition)
        {
            if (!IsMouseRollover(v2MousePosition))
            {
                return false;
            }

            RaiseEvent();
            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible && m_frmChildren[i].Click(v2MousePosition))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A frame's own double-click handler takes priority and stops the search; otherwise the
        /// first visible child that handles it wins.
        /// </summary>
        public virtual bool DoubleClick(Vector2 v2MousePosition)
        {
            if (!IsMouseRollover(v2MousePosition))
            {
                return false;
            }

            if (m_eDoubleClickEvent != null)
            {
                m_eDoubleClickEvent.Invoke();
                return true;
            }

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible && m_frmChildren[i].DoubleClick(v2MousePosition))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Strict comparisons exclude the edges: with ViewPosition (10,10) and Size (100,20), an x
        /// of 10 or 110 misses while 10.5 hits. ViewPosition is used rather than WorldPosition, so
        /// scrolled and nested frames are tested where they appear on screen.
        /// </summary>
        protected virtual bool IsMouseRollover(Vector2 v2MousePosition)
        {
            if (v2MousePosition.x > ViewPosition.x && v2MousePosition.x < ViewPosition.x + Size.x
             && v2MousePosition.y > ViewPosition.y && v2MousePosition.y < ViewPosition.y + Size.y)
            {
                return true;
            }
            return false;
        }
    }
}
