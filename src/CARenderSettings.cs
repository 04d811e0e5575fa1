/*
 * Copies the inspector's fog and ambient light values into the global render settings at Start,
 * then removes the component while the settings remain.
 */
using UnityEngine;
using STAR.Player;

public class CARenderSettings : MonoBehaviour
{
	public bool fogEnable = true;
	public FogMode fogMode = FogMode.Exponential;
	public float fogDensity = 0.0001f;
	public Color fogColor = Color.gray;
	public Color ambientColor=Color.white;
	// Use this for initialization
	void Start ()
	{
		RenderSettings.fog = fogEnable;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogColor = fogColor;
		RenderSettings.ambientLight = ambientColor;
		Destroy(this);
	}
	
}
