/*
 * Drives the "Setting" screen for music and sound-effect options. Show loads the saved settings
 * and pushes them into the static fields and the widgets. The checkbox and arrow handlers change
 * the static fields and preview the result at once through SetSettings. The four static fields
 * hold pending values shared by every handler, and they reach storage only when Confirm copies
 * them into STAR.SettingManager.SettingData and saves. Close instead reloads the stored settings
 * and reapplies their volumes, so previewed changes are dropped. Both exits hide the screen, then
 * show Login when no scene is running, or the battle pause and battle screens otherwise.
 */
using UI;

using UnityEngine;

namespace PhoneUIFunctions
{
    public sealed class Setting
    {
        #region Properties

        /// <summary>
        /// Volume steps run from 0 to 10, and a step maps to step/10 when applied, so 10 is full
        /// volume and 0 is silence. The value bars store step minus one as SelectedIndex, so index
        /// -1 corresponds to step 0.
        /// </summary>
        public const int m_iMinMusic = 0;
        public const int m_iMaxMusic = 10;
        public const int m_iMinSoundEffect = 0;
        public const int m_iMaxSoundEffect = 10;

        /// <summary>
        /// These fields hold pending, unsaved state that the handlers edit and that SetSettings and
        /// Confirm read. Being static, they are kept between openings of the screen until Show
        /// overwrites them.
        /// </summary>
        private static bool m_bEnableMusic;
        private static int m_iMusicValue;
        private static bool m_bEnableSoundEffect;
        private static int m_iSoundEffectValue;

        #endregion

        #region Common

        /// <summary>
        /// Displays the screen before looking up its frame. When no frame is found, the widgets and
        /// static fields are left untouched. bInBattle only toggles the MaskLabel child. The four
        /// setters then copy the loaded values into the fields and widgets. They do not change the
        /// live volume, which stays as it was until a handler calls SetSettings.
        /// </summary>
        public static void Show(bool bInBattle = false)
        {
            STAR.Singleton<UIManager>.Instance.DisplayUI("Setting", true);

            Frame frmSetting = STAR.Singleton<UIManager>.Instance.GetFrame("Setting");
            if (frmSetting == null)
            {
                return;
            }

            Frame frmLabel = frmSetting.GetChild("MaskLabel");
            if (frmLabel != null)
            {
                frmLabel.Visible = bInBattle;
            }

            STAR.SettingData vData = STAR.SettingManager.Load();

            SetMusicEnable(vData.EnableMusic);
            SetMusicValue(vData.MusicValue);
            SetSoundEffectEnable(vData.EnableSoundEffect);
            SetSoundEffectValue(vData.SoundEffectValue);
        }

        public static void Hide()
        {
            STAR.Singleton<UIManager>.Instance.HideUI("Setting");
        }

        /// <summary>
        /// Cancels edits. Loads the stored settings and applies their volumes directly, undoing any
        /// preview made by SetSettings, without touching the static fields. Scene music is adjusted
        /// only when a scene exists, while the sound-effect volume is always set. For example,
        /// stored music step 7 enabled gives 0.7, and disabled gives 0.
        /// </summary>
        public static void Close(object sender)
        {
            STAR.SettingData vData = STAR.SettingManager.Load();

            if (scSceneProgram.CurrentScene != null)
            {
                if (vData.EnableMusic)
                {
                    scSceneProgram.CurrentScene.SetAudioSourceVolume((float)vData.MusicValue / 10f);
                }
                else
                {
                    scSceneProgram.CurrentScene.SetAudioSourceVolume(0f);
                }
            }

            if (vData.EnableSoundEffect)
            {
                STAR.Singleton<STAR.Sound.UISoundManager>.Instance.SetSoundEffectVolume((float)vData.SoundEffectValue / 10f);
            }
            else
            {
                STAR.Singleton<STAR.Sound.UISoundManager>.Instance.SetSoundEffectVolume(0f);
            }

            Hide();

            // With no current scene, control goes back to Login. Otherwise the battle pause and
            // battle screens are shown again.
            if (scSceneProgram.CurrentScene == null)
            {
                Login.Show();
            }
            else
            {
                BattlePause.Show();
                Battle.Show(false);
                Hide();
            }
        }

        #endregion

        #region Music

        /// <summary>
        /// The checkbox is checked when the sound is off, so the enabled flag is the inverse of
        /// IsSelected as read when the handler runs. The new state is previewed immediately.
        /// </summary>
        public static void EnableMusic(object sender)
        {
            CheckBox chkMusic = sender as CheckBox;
            if (chkMusic != null)
            {
                m_bEnableMusic = !chkMusic.IsSelected;
                SetSettings();
            }
        }

        /// <summary>
        /// Lowers the music step by one. The guard still admits index 0, so the lowest reachable
        /// index is -1, which is step 0. For example, index 3 (step 4) becomes index 2 (step 3).
        /// The step is re-derived from the bar, so the field and widget stay in line.
        /// </summary>
        public static void MusicDown(object sender)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrMusic = frmParent.GetChild("MusicValueBar") as ValueBar;
            if (vbrMusic != null && vbrMusic.SelectedIndex > -1)
            {
                vbrMusic.SelectedIndex--;
                m_iMusicValue = vbrMusic.SelectedIndex + 1;
                SetSettings();
            }
        }

        /// <summary>
        /// Raises the step by one, up to index 9, which is step 10 as m_iMaxMusic allows. At index
        /// 9 nothing changes.
        /// </summary>
        public static void MusicUp(object sender)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrMusic = frmParent.GetChild("MusicValueBar") as ValueBar;
            if (vbrMusic != null && vbrMusic.SelectedIndex < 9)
            {
                vbrMusic.SelectedIndex++;
                m_iMusicValue = vbrMusic.SelectedIndex + 1;
                SetSettings();
            }
        }

        #endregion

        #region SoundEffect

        /// <summary>
        /// Same inversion as EnableMusic, applied to the sound-effect checkbox.
        /// </summary>
        public static void EnableSoundEffect(object sender)
        {
            CheckBox chkSoundEffect = sender as CheckBox;
            if (chkSoundEffect != null)
            {
                m_bEnableSoundEffect = !chkSoundEffect.IsSelected;
                SetSettings();
            }
        }

        /// <summary>
        /// Same range as MusicDown: index can fall to -1, giving step 0.
        /// </summary>
        public static void SoundEffectDown(object sender)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrSoundEffect = frmParent.GetChild("SoundEffectValueBar") as ValueBar;
            if (vbrSoundEffect != null && vbrSoundEffect.SelectedIndex > -1)
            {
                vbrSoundEffect.SelectedIndex--;
                m_iSoundEffectValue = vbrSoundEffect.SelectedIndex + 1;
                SetSettings();
            }
        }

        /// <summary>
        /// Same range as MusicUp: stops at index 9, giving step 10.
        /// </summary>
        public static void SoundEffectUp(object sender)
        {
            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrSoundEffect = frmParent.GetChild("SoundEffectValueBar") as ValueBar;
            if (vbrSoundEffect != null && vbrSoundEffect.SelectedIndex < 9)
            {
                vbrSoundEffect.SelectedIndex++;
                m_iSoundEffectValue = vbrSoundEffect.SelectedIndex + 1;
                SetSettings();
            }
        }

        #endregion

        #region Confirm

        /// <summary>
        /// Commits the pending fields to the shared settings object and saves them. It then applies
        /// the same values, so the live volumes match what was stored. Finally it leaves the screen
        /// the same way Close does.
        /// </summary>
        public static void Confirm(object sender)
        {
            STAR.SettingManager.SettingData.EnableMusic = m_bEnableMusic;
            STAR.SettingManager.SettingData.MusicValue = m_iMusicValue;
            STAR.SettingManager.SettingData.EnableSoundEffect = m_bEnableSoundEffect;
            STAR.SettingManager.SettingData.SoundEffectValue = m_iSoundEffectValue;

            STAR.SettingManager.Save();

            SetSettings();

            Hide();

            if (scSceneProgram.CurrentScene == null)
            {
                Login.Show();
            }
            else
            {
                BattlePause.Show();
                Battle.Show(false);
                Hide();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the "Widgets" child that holds the controls, or null when the screen frame is
        /// not found. Every widget lookup goes through this, so a null makes the handlers do
        /// nothing.
        /// </summary>
        private static Frame GetParentFrame()
        {
            Frame frmSetting = STAR.Singleton<UIManager>.Instance.GetFrame("Setting");

            if (frmSetting == null)
            {
                return null;
            }

            Frame frmParent = frmSetting.GetChild("Widgets");

            return frmParent;
        }

        /// <summary>
        /// Stores the flag and mirrors it in the checkbox, inverted because a checked box means
        /// disabled. The field is set before the frame lookup, so it changes even when the screen
        /// is not loaded.
        /// </summary>
        public static void SetMusicEnable(bool bEnable)
        {
            m_bEnableMusic = bEnable;

            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            CheckBox chkMusic = frmParent.GetChild("EnableMusic") as CheckBox;
            if (chkMusic != null)
            {
                chkMusic.IsSelected = !bEnable;
            }
        }

        /// <summary>
        /// Converts a step to a bar index by subtracting one. For example, step 5 selects index 4
        /// and step 0 selects -1.
        /// </summary>
        public static void SetMusicValue(int iValue)
        {
            m_iMusicValue = iValue;

            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrMusic = frmParent.GetChild("MusicValueBar") as ValueBar;
            if (vbrMusic != null)
            {
                vbrMusic.SelectedIndex = iValue - 1;
            }
        }

        /// <summary>
        /// Same as SetMusicEnable, for the sound-effect checkbox.
        /// </summary>
        public static void SetSoundEffectEnable(bool bEnable)
        {
            m_bEnableSoundEffect = bEnable;

            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            CheckBox chkSoundEffect = frmParent.GetChild("EnableSoundEffect") as CheckBox;
            if (chkSoundEffect != null)
            {
                chkSoundEffect.IsSelected = !bEnable;
            }
        }

        /// <summary>
        /// Same conversion as SetMusicValue, for the sound-effect bar.
        /// </summary>
        public static void SetSoundEffectValue(int iValue)
        {
            m_iSoundEffectValue = iValue;

            Frame frmParent = GetParentFrame();

            if (frmParent == null)
            {
                return;
            }

            ValueBar vbrSoundEffect = frmParent.GetChild("SoundEffectValueBar") as ValueBar;
            if (vbrSoundEffect != null)
            {
                vbrSoundEffect.SelectedIndex = iValue - 1;
            }
        }

        /// <summary>
        /// Applies the pending values without saving. Music volume goes to the current scene's
        /// audio source only when a scene exists, and sound-effect volume goes to the UI sound
        /// manager. A disabled channel is set to 0 regardless of its step. For example, enabled
        /// step 3 gives 0.3.
        /// </summary>
        private static void SetSettings()
        {
            if (scSceneProgram.CurrentScene != null)
            {
                if (m_bEnableMusic)
                {
                    scSceneProgram.CurrentScene.SetAudioSourceVolume((float)m_iMusicValue / 10f);
                }
                else
                {
                    scSceneProgram.CurrentScene.SetAudioSourceVolume(0f);
                }
            }

            if (m_bEnableSoundEffect)
            {
                STAR.Singleton<STAR.Sound.UISoundManager>.Instance.SetSoundEffectVolume((float)m_iSoundEffectValue / 10f);
            }
            else
            {
                STAR.Singleton<STAR.Sound.UISoundManager>.Instance.SetSoundEffectVolume(0f);
            }
        }

        #endregion
    }
}
