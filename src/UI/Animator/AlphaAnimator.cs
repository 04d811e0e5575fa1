/*
 * Fades GUI alpha through a sequence of sections, each running for m_lTime[i] seconds toward
 * m_lTargetAlpha[i]. The result is written into the global GUI.color, so it affects the GUI
 * drawing that follows. Update advances sections by Time.time, wraps to the first section after
 * the last, spends one repeat and plays the configured sound per finished cycle. When repeats run
 * out, it either holds the current alpha or ends and invokes the event. Pause restores full
 * opacity after Update has changed it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using STAR;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 按Alpha渐变.
    /// </summary>
    public class AlphaAnimator : BaseAnimator
    {
        #region Private Vars
        private int m_iSectionIndex;                //区间的索引
        private float m_fStartAlpha = 1.0f;         //起始位置Alpha
        private float m_fCurrentAlpha = 1.0f;       //当前Alpha
        /// <summary>
        /// The constructor replaces these lists with the caller's, so they are shared with the
        /// caller and with clones rather than copied.
        /// </summary>
        private List<float> m_lTargetAlpha = new List<float>();     //目标位置Alpha
        private List<float> m_lTime = new List<float>();            //时间信息
        #endregion


        #region Construction
        /// <summary>
        /// 按Alpha渐变  构造函数.
        /// </summary>
        /// <param name="strName">动画的名称</param>
        /// <param name="lTargetAlpha">目标区域的Alpha</param>
        /// <param name="lTime">耗时</param>
        /// <param name="fStartDelay">延迟时间</param>
        /// <param name="bRelated">相关</param>
        /// <param name="bInfinite">是否无限循环</param>
        /// <param name="iRepeatCount">循环次数</param>
        /// <param name="bRemovable">播放完成后是否从轨道移除</param>
        /// <param name="miMethod">用于动态调用方法的方法信息</param>
        /// <param name="eUISoundType">动画的音效类型</param>
        public AlphaAnimator(string strName, List<float> lTargetAlpha, List<float> lTime, float fStartDelay, bool bRelated, bool bInfinite, int iRepeatCount, bool bRemovable, MethodInfo miMethod = null, UISoundManager.UISoundType eUISoundType = UISoundManager.UISoundType.Count)
            : base(strName, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eUISoundType)
        {
            m_lTargetAlpha = lTargetAlpha;
            m_lTime = lTime;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Acts only after an Update has set alpha; it restores opacity once and clears the flag,
        /// so repeated calls do nothing.
        /// </summary>
        public override void Pause()
        {
            if (!m_bNeedPause)
                return;
            SetAlpha(1.0f);
            m_bNeedPause = false;
        }
        public override void Update()
        {
            if (m_frmTarget == null)
                return;
            if (!m_bStart)
                return;
            if (m_fStartTime > Time.time) //动画开始的时间还未到，直接返回
                return;


            // With no repeats left, an infinite animator keeps reapplying its last alpha, while a
            // finite one marks itself ended and fires its event.
            if (m_iRepeatCount == 0)
            {
                if (m_bInfinite)
                {
                    SetAlpha(m_fCurrentAlpha);
                    m_bNeedPause = true;
                    return;
                }
                else
                {
                    m_bEnd = true;
                    if (m_eEvent != null)
                        m_eEvent.Invoke();
                    return;
                }

            }
            // Linear interpolation inside the current section: start 1.0, target 0.0, a 2 s
            // section and 0.5 s elapsed give 1.0 + 0.5 / 2 × (0.0 − 1.0) = 0.75.
            if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
            {
                m_fCurrentAlpha = m_fStartAlpha + (Time.time - m_fStartTime) /
                           m_lTime[m_iSectionIndex] * (m_lTargetAlpha[m_iSectionIndex] - m_fStartAlpha);
            }
            else
            {
                // Past the section's end, alpha holds at its target until the loop below moves on.
                m_fCurrentAlpha = m_lTargetAlpha[m_iSectionIndex];
            }

            SetAlpha(m_fCurrentAlpha);
            m_bNeedPause = true;
            float fCycleStartTime = m_fStartTime;
            // Consumes every section whose time has fully passed, so one long frame can skip
            // several sections; each next section starts from the previous target.
            while (Time.time - m_fStartTime > m_lTime[m_iSectionIndex])
            {
                m_fStartTime += m_lTime[m_iSectionIndex];
                m_fStartAlpha = m_lTargetAlpha[m_iSectionIndex];
                m_fCurrentAlpha = m_fStartAlpha;

                m_iSectionIndex++;

                // After the last section the cycle wraps to section 0 and restarts from alpha 0,
                // not from the 1.0 that Reset sets.
                if (m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetAlpha.Count)
                {
                    m_iSectionIndex = 0;
                    m_fStartAlpha = 0.0f;
                    //如果是有限循环，直接计算
                    if (m_iRepeatCount > 0)
                    {
                        // Each completed cycle spends one repeat and plays m_eSound; with the
                        // default Count, PlaySound does nothing.
                        m_iRepeatCount--;
                        UISoundManager.Instance.PlaySound(m_eSound);
                    }
                    // Breaks when a whole cycle added no time, as when every section lasts 0
                    // seconds; otherwise the loop would never end.
                    if (m_fStartTime == fCycleStartTime)
                        break;
                    fCycleStartTime = m_fStartTime;
                }
            }

        }
        /// <summary>
        /// The clone shares both lists and takes the current m_iRepeatCount, which Update may
        /// already have lowered.
        /// </summary>
        public override BaseAnimator Clone()
        {
            return new AlphaAnimator(m_strName, m_lTargetAlpha, m_lTime, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// Returns to section 0 at full opacity before the base reset runs.
        /// </summary>
        public override void Reset()
        {
            m_fStartAlpha = 1.0f;
            m_fCurrentAlpha = 1.0f;
            m_iSectionIndex = 0;
            base.Reset();
        }

        #endregion

		/// <summary>
		/// Changes only the alpha of GUI.color and keeps its RGB.
		/// </summary>
		private void SetAlpha(float fAlpha)
        {
            Color color = GUI.color;
            color.a = fAlpha;
            GUI.color = color;
        }

    }
}
