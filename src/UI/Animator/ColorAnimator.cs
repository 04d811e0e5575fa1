/*
 * Tints GUI drawing by setting the global GUI.color, blending linearly from white through a list
 * of keyframe colours, one segment at a time. Update computes the colour for the current segment,
 * applies it and sets m_bNeedPause. It then advances past every segment whose duration has
 * elapsed. Pause sets GUI.color back to white, so an Update followed by a Pause keeps the tint
 * from reaching later GUI drawing. Both lists need at least one entry, because Update indexes them
 * without a bounds check.
 */
using System.Collections.Generic;
using System.Reflection;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 提供在UI上面對顏色的動態效果
    /// </summary>
    public class ColorAnimator : BaseAnimator
    {
        private int m_iSectionIndex = 0;           //區段位置
        private Color m_fStartColor = Color.white;      //起始顏色
        private Color m_fCurrentColor = Color.white;    //目前顏色
        private List<Color> m_lTargetColor = new List<Color>();    //目標顏色
        private List<float> m_lTime = new List<float>();     //時間，每一區段上面只能該區段的時間

        /// <summary>
        /// Constructor.
        /// </summary>
        public ColorAnimator(string strName, List<Color> lTargetColor, List<float> lTime, float fStartDelay, bool bRelated, bool bInfinite, int iRepeatCount, bool bRemovable, MethodInfo miMethod = null, UISoundManager.UISoundType eUISoundType = UISoundManager.UISoundType.Count)
            : base(strName, fStartDelay, bRelated, bInfinite, iRepeatCount, bRemovable, miMethod, eUISoundType)
        {
            m_lTargetColor = lTargetColor;
            m_lTime = lTime;
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public override void Pause()
        {
            // Pause acts only if the last Update applied a colour. It resets to white, not to
            // whatever GUI.color held before.
            if (!m_bNeedPause)
            {
                return;
            }
            SetColor(Color.white);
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
            // Once repeats are used up, an infinite effect reapplies the last colour every frame
            // and stays pausable. A finite effect only sets m_bEnd.
            if (m_iRepeatCount == 0)
            {
                if (m_bInfinite)
                {
                    SetColor(m_fCurrentColor);
                    m_bNeedPause = true;
                }
                else
                {
                    m_bEnd = true;
                }
                return;
            }

            // The blend is linear within the segment. For example, start white, target (1,0,0,1),
            // duration 2 s and 0.5 s elapsed give a factor of 0.25 and the colour (1, 0.75, 0.75,
            // 1). Once the duration is reached, the target colour is used exactly.
            if (Time.time - m_fStartTime < m_lTime[m_iSectionIndex])
            {
                m_fCurrentColor = m_fStartColor + ((Time.time - m_fStartTime) / m_lTime[m_iSectionIndex]) * (m_lTargetColor[m_iSectionIndex] - m_fStartColor);
            }
            else
            {
                m_fCurrentColor = m_lTargetColor[m_iSectionIndex];
            }

            SetColor(m_fCurrentColor);
            m_bNeedPause = true;
            // This loop skips every stage that elapsed since the last frame, so a long frame may
            // pass several stages at once. A cycle that takes no time ends it.
            float fCycleStartTime = m_fStartTime;
            while (Time.time - m_fStartTime > m_lTime[m_iSectionIndex])
            {
                m_fStartTime += m_lTime[m_iSectionIndex];
                m_fStartColor = m_lTargetColor[m_iSectionIndex];
                m_fCurrentColor = m_fStartColor;
                m_iSectionIndex++;
                // The shorter of the two lists sets the cycle length.
                if (m_iSectionIndex >= m_lTime.Count || m_iSectionIndex >= m_lTargetColor.Count)
                {
                    m_iSectionIndex = 0;
                    // Repeats start from white, like a freshly reset animator.
                    m_fStartColor = Color.white;
                    // Negative counts are left as they are, so such an effect never reaches the
                    // finished branch.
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
            return new ColorAnimator(m_strName, m_lTargetColor, m_lTime, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// 將目前效果設定回原始設定
        /// </summary>
        public override void Reset()
        {
            // The colour state is cleared before base.Reset restores the timing and repeat count;
            // Start is still needed afterwards.
            m_fStartColor = Color.white;
            m_fCurrentColor = Color.white;
            m_iSectionIndex = 0;
            base.Reset();
        }

        private void SetColor(Color clrColor)
        {
            GUI.color = clrColor;
        }
    }
}
