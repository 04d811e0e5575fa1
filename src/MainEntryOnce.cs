/*
 * Runs one-time startup: loads player data, makes the assigned camera primary, applies the saved
 * sound-effect setting, then removes itself.
 */
using UnityEngine;

using STAR;
using STAR.Player;
using STAR.Camera;
using STAR.Sound;

public class MainEntryOnce : MonoBehaviour 
{
	public Camera globalCamera;
	
	void Start()
	{
        Debug.Log(Application.persistentDataPath);
		
		/// init
		PlayerManager.Load();
		CameraManager.Instance.Primary = new CameraInstance(globalCamera);
		CameraManager.Instance.SetCurrent(true);
		
		SettingData sd = SettingManager.Load();
		if (sd.EnableSoundEffect)
			UISoundManager.Instance.SetSoundEffectVolume(sd.SoundEffectValue /10.0f);
		else
			UISoundManager.Instance.SetSoundEffectVolume(0.0f);

        Destroy(this);
	}
}
