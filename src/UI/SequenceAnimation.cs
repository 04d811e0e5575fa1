/*
 * Plays a list of textures one after another as a flip-book, timed with Time.realtimeSinceStartup
 * so the game's time scale does not affect it. The constructor stores the frames and a start time
 * pushed back by the given delay. Each GUI pass, Draw runs the frame steps and calls DrawUI, which
 * waits for that start time, advances at most one texture once the interval has passed and draws
 * the current one. A non-looping animation hides itself and raises its event when it runs past its
 * last texture, and ReStart rewinds it and shows it again with the same delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 帧动作动画，一表列贴图连续播放成动画
    /// </summary>
    public class SequenceAnimation : Frame
    {
        #region Protected Methods

        /// <summary>
        /// 绘制图片
        /// </summary>
        protected override void DrawUI()
        {
            if (!Visible)
            {
                return;
            }

            // An empty list draws nothing, which also keeps the index lookup at the end of the
            // method from failing.
            if(m_lTextures.Count == 0)
            {
                return;
            }

            // Nothing is drawn until the delayed start time is reached.
            if (m_fStartTime > Time.realtimeSinceStartup)
            {
                return;
            }

            // Zero means not started yet: the first pass that gets this far stamps the time, so
            // the first texture stays up for a full interval.
            if (m_fLastDisplayTime == 0f)
            {
                m_fLastDisplayTime = Time.realtimeSinceStartup;
            }

            // At most one step per pass even when several intervals have elapsed; e.g. with a 0.1
            // s interval and a 0.35 s stall, the index moves by one.
            if (Time.realtimeSinceStartup - m_fLastDisplayTime >= m_fInterval)
            {
                m_iCurrentTextrueIndex++;

                // Past the last texture the index wraps to 0, and a looping animation simply
                // starts over.
                if (m_iCurrentTextrueIndex >= m_lTextures.Count)
                {
                    m_iCurrentTextrueIndex = 0;

                    // A one-shot animation hides itself and raises its event, yet the draw below
                    // still runs in this same pass and shows the wrapped first texture once.
                    if (!m_bInfinite)
                    {
                        Visible = false;
                        m_fLastDisplayTime = 0f;

                        //引发事件
                        if (m_eEvent != null)
                        {
                            m_eEvent.Invoke();
                        }
                    }
                }

                // Restamped on every step, including right after the one-shot branch set it to 0.
                m_fLastDisplayTime = Time.realtimeSinceStartup;
            }
            GUI.DrawTexture(new Rect(WorldPosition.x, WorldPosition.y, Size.x, Size.y), m_lTextures[m_iCurrentTextrueIndex]);
        }

        #endregion Protected Methods

        #region Private Members

        private int m_iCurrentTextrueIndex;     //当前显示的贴图
        private float m_fStartTime;             //动画开始时间
        private float m_fLastDisplayTime;       //上一次显示贴图时间
        private float m_fInterval;              //间隔时间
        /// <summary>
        /// Kept so ReStart can apply the same delay again.
        /// </summary>
        private float m_fStartDelay;            //开始等待时间
        private List<Texture2D> m_lTextures = new List<Texture2D>(); //动画的贴图资源
        private bool m_bInfinite = true;        //自身动画是否为无限循环

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strAnchor"></param>
        /// <param name="v2LocalPosition"></param>
        /// <param name="v2Size"></param>
        /// <param name="lTextures"></param>
        /// <param name="bInfinite"></param>
        /// <param name="fStartDelay"></param>
        /// <param name="fInterval"></param>
        /// <param name="strEffect"></param>
        public SequenceAnimation(string strName, string strAnchor, Vector2 v2LocalPosition, Vector2 v2Size, List<Texture2D> lTextures, bool bInfinite, float fStartDelay, float fInterval, string strEffect)
            : base(strName, strAnchor, v2LocalPosition, v2Size, string.Empty, strEffect)
        {
            m_lTextures = lTextures;
            m_bInfinite = bInfinite;
            m_fStartDelay = fStartDelay;
            // The start time is fixed at construction, so the delay counts from when the control
            // is created, not from its first draw.
            m_fStartTime = Time.realtimeSinceStartup + fStartDelay;
            m_fInterval = fInterval;
        }

        /// <summary>
        /// 绘制帧动画
        /// </summary>
        /// <param name="bNeedAlign"></param>
        public override void Draw(bool bNeedAlign)
        {
            if (!Visible)
            {
                return;
            }

            // Order: animator update, Align, this control's texture, then the children on top;
            // hidden children are not drawn but still get Align called.
            UpdateAnimator();

            Align();

            DrawUI();

            for (int i = 0; i < m_frmChildren.Count; i++)
            {
                if (m_frmChildren[i].Visible)
                {
                    m_frmChildren[i].Draw(true);
                }
                else
                {
                    m_frmChildren[i].Align();
                }
            }

            PauseAnimator();

            CheckMouseOver();
        }

        /// <summary>
        /// 重新开始播放
        /// </summary>
        public void ReStart()
        {
            // Resetting the display time to 0 makes DrawUI stamp a fresh time on its first pass
            // after the new delay.
            m_iCurrentTextrueIndex = 0;
            m_fLastDisplayTime = 0f;
            m_fStartTime = Time.realtimeSinceStartup + m_fStartDelay;
            Visible = true;
        }

        #endregion Public Methods
    }
}
