/*
 * Plays UI sounds through one AudioSource on a scene object named by a constant, taking the clip
 * for each sound type from the UISounds component on that object. It is reached through the
 * Singleton instance, so the object is looked up once, on first use; if it is missing then, every
 * call does nothing. A high-priority sound blocks normal ones until the source stops playing, and
 * each new sound cuts off the one before it.
 */
using System;
using STAR;
using UnityEngine;

namespace STAR.Sound
{
    public class UISoundManager : Singleton<UISoundManager>
    {
        #region Public Enum
        /// <summary>
        /// Count is not a sound: PlaySound ignores it, and AlphaAnimator takes it as its default,
        /// meaning no sound.
        /// </summary>
        public enum UISoundType
        {
            Hover,              //经过
            Press,             //按下
            PressDisable,       //按下灰掉的按钮
            MoveDown,           //下移
            MoveUp,             //上移
            MoveLeftAndRight,   //左右移动
            CountDown,          //倒计时
            Start,              //挑战开始
            Win,                //挑战成功
            Lose,               //挑战失败

            Upgrade, //升级成功

            Count               //个数
        }
        #endregion

        #region Private Vars
        private AudioSource m_asUIAudioPlayer;  //UI音效组件

        private UISounds m_usUISounds;      //UI音效
        /// <summary>
        /// Each PlaySound that starts a clip sets this to its priority flag; PlaySound clears it
        /// when it finds the source idle.
        /// </summary>
        private bool m_bPlayingbHighPioritySound;    //是否在播放高优先级的音乐
        #endregion

        #region Const Vars
        private const string mc_strSoundGameObjectName = "_UISound";        //音效GameObject的名字
        #endregion

        #region Construction
        public UISoundManager()
        {
            // Looked up only here. If the object is found, the AudioSource comes from its audio
            // property and the clip table from its UISounds component.
            GameObject SoundGameObject = GameObject.Find(mc_strSoundGameObjectName);
            if (SoundGameObject != null)
            {
                m_asUIAudioPlayer = SoundGameObject.audio;
                m_usUISounds = SoundGameObject.GetComponent<UISounds>();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 播放声音
        /// </summary>
        /// <param name="eSoundType">声音类型</param>
        public void PlaySound(UISoundType eSoundType, bool bHighPiority = false)
        {
            // Clears the priority lock once the previous clip has finished, so a finished
            // high-priority sound no longer blocks others.
            if (m_asUIAudioPlayer != null && !m_asUIAudioPlayer.isPlaying)
                m_bPlayingbHighPioritySound = false;

            // Returns when there is no source, when the type is Count, or when a high-priority
            // sound is still playing and this one is not. For example, Win played with
            // bHighPiority true blocks a later Hover until Win ends.
            if (m_asUIAudioPlayer == null || eSoundType == UISoundType.Count || (m_bPlayingbHighPioritySound && !bHighPiority))
                return;

            AudioClip acSound = null;
            // Maps each type to its UISounds field; an unassigned field yields null, and then
            // nothing plays.
            switch (eSoundType)
            {
                case UISoundType.Hover:
                    acSound = m_usUISounds.HoverButtonSound;
                    break;
                case UISoundType.Press:
                    acSound = m_usUISounds.PressButtonSound;
                    break;
                case UISoundType.PressDisable:
                    acSound = m_usUISounds.PressButtonDisableSound;
                    break;
                case UISoundType.MoveDown:
                    acSound = m_usUISounds.MoveDownSound;
                    break;
                case UISoundType.MoveUp:
                    acSound = m_usUISounds.MoveUpSound;
                    break;
                case UISoundType.MoveLeftAndRight:
                    acSound = m_usUISounds.MoveLeftAndRightSound;
                    break;
                case UISoundType.CountDown:
                    acSound = m_usUISounds.CountDownSound;
                    break;
                case UISoundType.Start:
                    acSound = m_usUISounds.BattleStartSound;
                    break;
                case UISoundType.Win:
                    acSound = m_usUISounds.WinSound;
                    break;
                case UISoundType.Lose:
                    acSound = m_usUISounds.LoseSound;
                    break;
                case UISoundType.Upgrade:
                    acSound = m_usUISounds.UpgradeSound;
                    break;
                default:
                    return;
            }

            if (acSound == null)
                return;
            
            // Stopping first means the new clip replaces whatever was playing instead of waiting
            // for it.
            m_asUIAudioPlayer.Stop();
            m_asUIAudioPlayer.clip = acSound;
            m_asUIAudioPlayer.Play();

            // Recorded only after Play, so the lock applies only to a clip that actually started.
            m_bPlayingbHighPioritySound = bHighPiority;

        }

        /// <summary>
        /// 停止音效
        /// </summary>
        public void StopSound()
        {
            // Leaves the priority flag as it is; the next PlaySound clears it because the source
            // is idle.
            if (m_asUIAudioPlayer == null)
                return;
            m_asUIAudioPlayer.Stop();
        }

        /// <summary>
        /// The volume is set on the one shared source, so it applies to every later UI sound.
        /// </summary>
        public void SetSoundEffectVolume(float fVolume)
        {
            if (m_asUIAudioPlayer == null)
                return;
            m_asUIAudioPlayer.volume = fVolume;
        }
        #endregion

    }
}
