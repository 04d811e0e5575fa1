/*
 * Scales GUI drawing of a frame about its centre with GUIUtility.ScaleAroundPivot, blending a
 * scale vector from (1,1) through the keyframe sizes. Update saves GUI.matrix before scaling and
 * sets m_bNeedPause, and Pause puts the saved matrix back. Each Update therefore needs a matching
 * Pause before unrelated GUI drawing. Elapsed segments are stepped through at the end of Update,
 * and each new cycle starts again from (1,1). Both lists need at least one entry, because Update
 * indexes them without a bounds check.
 */
using System.Collections.Generic;
using System.Reflection;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 提供在UI上面對大小的動態效果
    /// </summary>
    public class SizeAnimator : BaseAnimator
    {

        //內部變數
        private UnityEngine.Vector2 m_v2PivotPoint;                             //軸心
        private int m_iSectionIndex = 0;                   //區段位置
        private UnityEngine.Vector2 m_fStartSize = UnityEngine.Vector2.one;     //起始大小
        private UnityEngine.Vector2 m_fCurrentSize = UnityEngine.Vector2.one;   //目前大小
        private List<UnityEngine.Vector2> m_lTargetSize = new List<UnityEngine.Vector2>();    //目標大小
        private List<float> m_lTime = new List<float>();                        //時間，每一區段上面只能該區段的時間
        private Matrix4x4 m_mPrevMatrix = Matrix4x4.identity;                    //縮放前的GUI矩陣

        /// <summary>
        /// Constructor.
        /// </summary>
        public SizeAnimator(string strName, List<Vector2> lTargetSize, List<float> lTime, float fStartDelay, bool bRelated, bool bInfinite, int iRepeatCount, bool bRemovable, MethodInfo miMethod = null, UISoundManager.UISoundType eUISoundType = UISoundManager.UISoundType.Count)
            : base(strName, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eUISoundType)
        {
            m_lTargetSize = lTargetSize;
            m_lTime = lTime;
            // This start time is replaced by Start and by Reset, and Update does nothing until
            // Start sets m_bStart.
            m_fStartTime = Time.time + m_fStartDelay;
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
            // Restoring the matrix saved before this frame's scale undoes it, including a scale
            // with a zero size component.
            GUI.matrix = m_mPrevMatrix;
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
                    // With repeats used up, an infinite effect keeps applying the last scale every
                    // frame, recomputing the pivot from the frame's current position.
                    m_v2PivotPoint = new Vector2(m_frmTarget.WorldPosition.x + m_frmTarget.Size.x / 2, m_frmTarget.WorldPosition.y + m_frmTarget.Size.y / 2);
                    m_mPrevMatrix = GUI.matrix;
                    GUIUtility.ScaleAroundPivot(m_fCurrentSize, m_v2PivotPoint);
                    m_bNeedPause = true;
                }
                else
                {
                    m_bEnd = true;
                }
                return;
            }

            if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
            {
                // The blend is linear within the segment. For example, start (1,1), target (2,2),
                // duration 1 s and 0.5 s elapsed give (1.5,1.5).
                m_fCurrentSize = m_fStartSize + ((Time.time - m_fStartTime) / m_lTime[m_iSectionIndex]) * (m_lTargetSize[m_iSectionIndex] - m_fStartSize);
            }
            else
            {
                m_fCurrentSize = m_lTargetSize[m_iSectionIndex];
            }
            m_v2PivotPoint = new Vector2(m_frmTarget.WorldPosition.x + m_frmTarget.Size.x / 2, m_frmTarget.WorldPosition.y + m_frmTarget.Size.y / 2);
            // The matrix is saved right before scaling so that Pause restores exactly the state
            // before the scale.
            m_mPrevMatrix = GUI.matrix;
            GUIUtility.ScaleAroundPivot(m_fCurrentSize, m_v2PivotPoint);
            m_bNeedPause = true;
            float fCycleStartTime = m_fStartTime;
            while (Time.time - m_fStartTime > m_lTime[m_iSectionIndex])
            {
                m_fStartTime += m_lTime[m_iSectionIndex];
                m_fStartSize = m_lTargetSize[m_iSectionIndex];
                m_fCurrentSize = m_fStartSize;
                m_iSectionIndex++;
                if (m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetSize.Count)
                {
                    m_iSectionIndex = 0;
                    // Each new cycle scales from (1,1) again, not from the last keyframe size.
                    m_fStartSize = UnityEngine.Vector2.one;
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
            // The clone shares this instance's size and time lists.
            return new SizeAnimator(m_strName, m_lTargetSize, m_lTime, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// 將目前效果設定回原始設定
        /// </summary>
        public override void Reset()
        {
            m_fStartSize = UnityEngine.Vector2.one;
            m_fCurrentSize = UnityEngine.Vector2.one;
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
            set { m_v2PivotPoint = value; }
        }
    }
}
