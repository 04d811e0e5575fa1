/*
 * Moves a Frame by writing its LocalPosition. It either goes to absolute keyframe positions or,
 * when Related is set, adds keyframe offsets starting from the position the frame had when it was
 * assigned as Target. Assigning Target records that start position and rewrites the 0.01 marker
 * components in the keyframe list, so a target has to be assigned before the effect can run.
 * Update blends within the current segment, then steps past elapsed segments. It changes the frame
 * itself rather than global GUI state, so Pause has nothing to undo. It sets m_bEnd and invokes
 * the configured event when it finishes.
 */
using System.Collections.Generic;
using System.Reflection;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 提供在UI上面對平移的動態效果
    /// </summary>
    public class DisplacementAnimator : BaseAnimator
    {
        /// <summary>
        /// A keyframe component exactly equal to this value means "keep this axis"; the Target
        /// setter resolves it.
        /// </summary>
        private const float m_fSameWithOriginMark = 0.01f;

        //內部變數
        private int m_iSectionIndex = 0;                         //區段位置
        private Vector2 m_fStartPosition = Vector2.one;     //起始位置
        private Vector2 m_fCurrentPosition = Vector2.one;//目前位置
        private List<Vector2> m_lOriginalTargetPosition = new List<Vector2>(); //目標位置的最原始設定，用在Reset函式上面使用
        private List<Vector2> m_lTargetPosition = new List<Vector2>();    //目標位置
        private List<float> m_lTime = new List<float>();                       //時間，每一區段上面只能該區段的時間

        /// <summary>
        /// Constructor.
        /// </summary>
        public DisplacementAnimator(string strName, List<Vector2> lTargetPosition, List<float> lTime, float fStartDelay, bool bRelated, bool bInfinite, int iRepeatCount, bool bRemovable, MethodInfo miMethod = null, UISoundManager.UISoundType eUISoundType = UISoundManager.UISoundType.Count)
            : base(strName, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eUISoundType)
        {
            // A separate copy is kept because the Target setter rewrites marker entries of
            // m_lTargetPosition in place; Reset restores from this copy.
            m_lOriginalTargetPosition = new List<Vector2>(lTargetPosition);
            m_lTargetPosition = lTargetPosition;
            m_lTime = lTime;
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public override void Pause()
        {
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public override void Update()
        {
            if (!m_bStart)
            {
                return;
            }
            if (m_fStartTime > Time.time)
            {
                return;
            }
            // The effect finishes when repeats run out, no target is set, or the section index
            // falls outside either list. An empty keyframe list therefore finishes at the first
            // Update. The end event is invoked from this branch.
            if (m_iRepeatCount == 0 || m_frmTarget == null || m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetPosition.Count)
            {
                m_bEnd = true;
                if (m_eEvent != null)
                {
                    m_eEvent.Invoke();
                }
                return;
            }
            if (m_bRelated)
            {
                if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
                {
                    // With Related set, the keyframe is an offset from the segment start. For
                    // example, start (10,10), offset (20,0), duration 2 s and 1 s elapsed give
                    // (20,10).
                    m_fCurrentPosition = m_fStartPosition + ((Time.time - m_fStartTime) / m_lTime[m_iSectionIndex]) * (m_lTargetPosition[m_iSectionIndex]);
                }
                else
                {
                    m_fCurrentPosition = m_fStartPosition + (m_lTargetPosition[m_iSectionIndex]);
                }
            }
            else
            {
                if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
                {
                    // Without Related, the keyframe is an absolute position. For example, start
                    // (10,10), target (30,10) and half the duration elapsed give (20,10).
                    m_fCurrentPosition = m_fStartPosition + ((Time.time - m_fStartTime) / m_lTime[m_iSectionIndex]) * ((m_lTargetPosition[m_iSectionIndex]) - m_fStartPosition);
                }
                else
                {
                    m_fCurrentPosition = m_lTargetPosition[m_iSectionIndex];
                }
            }
            m_frmTarget.LocalPosition = m_fCurrentPosition;
            // Unlike the other animators, this loop stops at the end of each cycle, so one Update
            // passes at most one cycle.
            while (Time.time - m_fStartTime > m_lTime[m_iSectionIndex])
            {
                m_fStartTime += m_lTime[m_iSectionIndex];
                if (m_bRelated)
                {
                    // Offsets accumulate, so each related segment starts where the previous one
                    // ended and the frame does not jump back when a new cycle begins.
                    m_fStartPosition += m_lTargetPosition[m_iSectionIndex];
                }
                else
                {
                    m_fStartPosition = m_lTargetPosition[m_iSectionIndex];
                }
                m_fCurrentPosition = m_fStartPosition;
                m_frmTarget.LocalPosition = m_fCurrentPosition;
                m_iSectionIndex++;
                if (m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetPosition.Count)
                {
                    m_iSectionIndex = 0;
                    // Negative counts are not decremented, so they keep the effect cycling.
                    if (m_iRepeatCount > 0)
                    {
                        m_iRepeatCount--;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>複製一份新的實例</returns>
        public override BaseAnimator Clone()
        {
            List<Vector2> lPosition = new List<Vector2>();
            for (int i = 0; i < m_lTargetPosition.Count; i++)
            {
                lPosition.Add(new Vector2(m_lTargetPosition[i].x, m_lTargetPosition[i].y));
            }
            // Positions are copied into a new list, so the clone's target rewrites do not touch
            // the prototype's keyframes. The time list is still shared.
            return new DisplacementAnimator(m_strName, lPosition, m_lTime, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// 將目前效果設定回原始設定
        /// </summary>
        public override void Reset()
        {
            m_fStartPosition = Vector2.one;
            m_fCurrentPosition = Vector2.one;
            m_iSectionIndex = 0;
            // Restores the keyframes as configured, undoing marker rewrites made for the previous
            // target.
            m_lTargetPosition = new List<Vector2>(m_lOriginalTargetPosition);
            // This goes through the overridden setter, which returns early on null. A frame must
            // be assigned again after Reset; that assignment re-reads the start position and
            // re-applies the markers.
            Target = null;
            base.Reset();
        }

        /// <summary>
        /// 設定效果目標
        /// </summary>
        public override Frame Target
        {
            get { return m_frmTarget; }
            set
            {
                m_frmTarget = value;
                if (m_frmTarget == null)
                {
                    return;
                }
                // The start position is read once here, so moving the frame later does not change
                // where the path begins.
                m_fStartPosition = m_frmTarget.LocalPosition;
                for (int i = 0; i < m_lTargetPosition.Count; i++)
                {
                    if (m_bRelated)
                    {
                        // For offsets, a marker axis becomes 0. Because of the else-if, an entry
                        // whose x is the marker keeps its y unchanged.
                        if (m_lTargetPosition[i].x == m_fSameWithOriginMark)
                        {
                            m_lTargetPosition[i] = new Vector2(0, m_lTargetPosition[i].y);
                        }
                        else if (m_lTargetPosition[i].y == m_fSameWithOriginMark)
                        {
                            m_lTargetPosition[i] = new Vector2(m_lTargetPosition[i].x, 0);
                        }
                    }
                    else
                    {
                        if (m_lTargetPosition[i].x == m_fSameWithOriginMark)
                        {
                            // For absolute positions, a marker axis takes the frame's current
                            // coordinate. For example, (0.01, 200) on a frame at (40,60) becomes
                            // (40,200).
                            m_lTargetPosition[i] = new Vector2(m_frmTarget.LocalPosition.x, m_lTargetPosition[i].y);
                        }
                        else if (m_lTargetPosition[i].y == m_fSameWithOriginMark)
                        {
                            m_lTargetPosition[i] = new Vector2(m_lTargetPosition[i].x, m_frmTarget.LocalPosition.y);
                        }
                    }
                }
                if (m_miMethod != null)
                {
                    m_eEvent = new UIEvent(m_miMethod, m_frmTarget);
                }
            }
        }
    }
}
