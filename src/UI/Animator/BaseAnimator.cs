/*
 * Holds the settings and playback state that every UI animator shares: delay, repeat count,
 * infinite and removable flags, end callback and sound. Start records when the effect begins and
 * plays its sound. Derived classes override Update to apply their effect each frame and Pause to
 * undo what Update applied. Reset returns an instance to its unstarted state so it can be started
 * again. The base Update and Pause do nothing.
 */
using System.Reflection;
using STAR;
using STAR.Sound;
using UnityEngine;

namespace UI.Animator
{
    /// <summary>
    /// 該類別是實作效果的類別Base
    /// </summary>
    public class BaseAnimator
    {
        protected Frame m_frmTarget;                                        //效果目標
        protected bool m_bStart = false;                                    //是否開始
        protected bool m_bEnd = false;                                      //是否結束
        protected float m_fStartTime;                                       //開始計算時間
        protected float m_fStartDelay;                                      //延遲時間
        protected bool m_bRelated;                                          //相依性
        protected bool m_bInfinite;                                         //無限循環
        protected MethodInfo m_miMethod;                                    //效果結束時呼叫的方法
        protected UIEvent m_eEvent;                                         //實作效果
        protected bool m_bNeedPause;                                        //需要暫停
        protected string m_strName = string.Empty;
        protected int m_iRepeatCount = 1;                    //-1 is infinite, 0 is stop
        protected int m_iOriginalRepeatCount = 1;             //紀錄原先設定的重複次數，用在RESET中使用
        protected bool m_bRemovable = true;                        //結束時可刪除
        protected UISoundManager.UISoundType m_eSound = UISoundManager.UISoundType.Count;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strName">名稱</param>
        /// <param name="fStartDelay">延遲時間</param>
        /// <param name="bRelated">相依性</param>
        /// <param name="bInfinite">無限循環</param>
        /// <param name="iRepeatCount">重複次數</param>
        /// <param name="bRemovable">結束時可刪除</param>
        /// <param name="miMethod">效果結束時呼叫的方法</param>
        /// <param name="eUISoundType">音效</param>
        public BaseAnimator(
            string strName,
            float fStartDelay,
            bool bRelated,
            bool bInfinite,
            int iRepeatCount,
            bool bRemovable,
            MethodInfo miMethod,
            UISoundManager.UISoundType eUISoundType)
        {
            m_strName = strName;
            m_fStartDelay = fStartDelay;
            m_bRelated = bRelated;
            m_bInfinite = bInfinite;
            m_iRepeatCount = iRepeatCount;
            m_iOriginalRepeatCount = iRepeatCount;
            m_bRemovable = bRemovable;
            m_miMethod = miMethod;
            m_eSound = eUISoundType;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual void Start()
        {
            // The delay is added to the current time, and derived Update methods return early
            // until Time.time reaches it. For example, Start at 3.0 s with StartDelay 0.5 begins
            // animating at 3.5 s.
            m_fStartTime = Time.time + m_fStartDelay;
            m_bStart = true;
            // The sound plays when Start is called, not when the delay has elapsed.
            Singleton<UISoundManager>.Instance.PlaySound(m_eSound, false);
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public virtual void Pause()
        {

        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public virtual void Update()
        {

        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>複製一份新的實例</returns>
        public virtual BaseAnimator Clone()
        {
            // The clone receives m_iRepeatCount as it stands now and records that value as its own
            // original count for Reset.
            return new BaseAnimator(m_strName, m_fStartDelay, m_bRelated, m_bInfinite, m_iRepeatCount, m_bRemovable, m_miMethod, m_eSound);
        }

        /// <summary>
        /// 將目前效果設定回原始設定
        /// </summary>
        public virtual void Reset()
        {
            // Reset clears m_bStart, so Start must be called again before Update does anything.
            m_bStart = false;
            m_bEnd = false;
            m_fStartTime = Time.time + m_fStartDelay;
            m_iRepeatCount = m_iOriginalRepeatCount;
        }

        /// <summary>
        /// 取得或設定效果目標
        /// </summary>
        /// <value>效果目標</value>
        public virtual Frame Target
        {
            get { return m_frmTarget; }
            set
            {
                m_frmTarget = value;
                // The callback is built only when a method was configured. Each new assignment
                // rebuilds it for the newly assigned frame.
                if (m_miMethod != null)
                {
                    m_eEvent = new UIEvent(m_miMethod, m_frmTarget);
                }
            }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public bool IsRemovable
        {
            get { return m_bRemovable; }
            set { m_bRemovable = value; }
        }

        public bool IsEnd
        {
            get { return m_bEnd; }
            set { m_bEnd = value; }
        }
    }
}
