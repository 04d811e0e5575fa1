/*
 * Rotates GUI drawing of a frame about its centre with GUIUtility.RotateAroundPivot, blending an
 * angle in degrees from 0 through the keyframe angles. While a segment is in progress, Update
 * applies the rotation and sets m_bNeedPause. Pause then applies the opposite angle about the same
 * pivot to undo it. Segments are advanced in the loop at the end of Update, and each new cycle
 * starts again from angle 0. Both lists need at least one entry, because Update indexes them
 * without a bounds check.
 */
using System.Collections.Generic;
using System.Reflection;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 提供在UI上面對旋轉的動態效果
    /// </summary>
    public class RotateAnimator : BaseAnimator
    {
        UnityEngine.Vector2 m_v2PivotPoint;                           //軸心
        float m_fStartAngle;                                     //起始角度
        float m_fCurrentAngle;                                   //目前角度
        int m_iSectionIndex = 0;                                //區段位置
        List<float> m_lTargetAngle = new List<float>();              //目標角度
        List<float> m_lTime = new List<float>();                     //時間，每一區段上面只能該區段的時間


        /// <summary>
        /// Constructor.
        /// </summary>
        public RotateAnimator(string strName, List<float> lTargetAngle, List<float> lTime, float fStartDelay, bool bRelated, bool bInfinite, int iRepeatCount, bool bRemovable, MethodInfo miMethod = null, UISoundManager.UISoundType eUISoundType = UISoundManager.UISoundType.Count)
            : base(strName, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eUISoundType)
        {
            m_lTargetAngle = lTargetAngle;
            m_lTime = lTime;

        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public override void Pause()
        {
            if (!m_bNeedPause)
            {
                return;
            }
            // Rotating by the negated angle about the same pivot cancels the rotation Update added
            // to the GUI matrix.
            GUIUtility.RotateAroundPivot(-m_fCurrentAngle, m_v2PivotPoint);
            m_bNeedPause = false;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public override void Update()
        {
            if (m_frmTarget == null)
            {
                return;
            }
            if (!m_bStart)
            {
                return;
            }
            if (m_fStartTime > Time.time)
            {
                return;
            }
            if (m_iRepeatCount == 0)
            {
                if (m_bInfinite)
                {
                    // The pivot used here is the one stored by the last in-progress Update; it is
                    // not recomputed from the frame.
                    GUIUtility.RotateAroundPivot(m_fCurrentAngle, m_v2PivotPoint);
                    m_bNeedPause = true;
                }
                else
                {
                    m_bEnd = true;
                }
                return;
            }

            // The rotation is applied only while the elapsed time is below the segment duration.
            // For example, start 0, target 90, duration 2 s and 1 s elapsed give 45 degrees.
            if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
            {
                m_fCurrentAngle = m_fStartAngle + ((Time.time - m_fStartTime) / m_lTime[m_iSectionIndex]) * (m_lTargetAngle[m_iSectionIndex] - m_fStartAngle);
                // The pivot is the frame's centre. For example, world position (100,50) with size
                // (40,20) gives (120,60).
                m_v2PivotPoint = new Vector2(m_frmTarget.WorldPosition.x + m_frmTarget.Size.x / 2, m_frmTarget.WorldPosition.y + m_frmTarget.Size.y / 2);
                GUIUtility.RotateAroundPivot(m_fCurrentAngle, m_v2PivotPoint);
                m_bNeedPause = true;
            }
            // Multiple elapsed stages are skipped in one frame. A cycle that takes no time ends
            // this loop.
            float fCycleStartTime = m_fStartTime;
            while (Time.time - m_fStartTime > m_lTime[m_iSectionIndex])
            {
                m_fStartTime += m_lTime[m_iSectionIndex];
                m_fStartAngle = m_lTargetAngle[m_iSectionIndex];
                m_fCurrentAngle = m_fStartAngle;
                m_iSectionIndex++;
                if (m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetAngle.Count)
                {
                    m_iSectionIndex = 0;
                    // Each new cycle blends from 0 degrees again, not from the last keyframe
                    // angle.
                    m_fStartAngle = 0f;
                    if (m_iRepeatCount > 0)
                    {
                        m_iRepeatCount--;
                    }
                    if (m_fStartTime == fCycleStartTime)
                        break;
                    fCycleStartTime = m_fStartTime;
                }
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>複製一份新的實例</returns>
        public override BaseAnimator Clone()
        {
            // The clone shares this instance's angle and time lists.
            return new RotateAnimator(m_strName, m_lTargetAngle, m_lTime, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// 將目前效果設定回原始設定
        /// </summary>
        public override void Reset()
        {
            m_fStartAngle = 0f;
            m_fCurrentAngle = 0f;
            m_iSectionIndex = 0;
            base.Reset();
        }

        /// <summary>
        /// 取得或設定Pivot的座標, 都設定成Frame的中心點
        /// </summary>
        /// <value>Pivot的座標</value>
        public UnityEngine.Vector2 PivotPoint
        {
            get { return m_v2PivotPoint; }
            // A value set here is overwritten by the next Update that is inside a segment.
            set { m_v2PivotPoint = value; }
        }
    }
}
