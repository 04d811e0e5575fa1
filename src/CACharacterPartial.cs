/*
 * Unity component tagging a character part with its slot, figure and bone names.
 */
using UnityEngine;
using System.Collections.Generic;

public class CACharacterPartial : MonoBehaviour {
	
	public enum PartType {
		Head,
		Body,
		Weapon,
	}
	
	public enum SexType {
		Male,
		Female,
	}
	
	public enum FigureType {
		Tiny,
		Normal,
		Strong,
		Fat,
	}
	
	public PartType partType;
	public FigureType figureType;
	/// <summary>
	/// The bone list is still serialized, only hidden in the Inspector.
	/// </summary>
	[HideInInspector]
	public List<string> bones = new List<string>();
}
