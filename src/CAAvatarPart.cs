/*
 * Unity component labelling an avatar part with its slot and figure, plus the names of the bones
 * it uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAAvatarPart : MonoBehaviour
{
	public enum PartType{
		Default0,		
		Head1,		
		Body2,
		Back3,
		Foot4,
		Unknown5,
		Unknown6,
		Part0 = Default0,
		Part1 = Head1,
		Part2 = Body2,
		Part3 = Back3,
		Part4 = Foot4,
		Part5 = Unknown5,
		Part6 = Unknown6,
	}
	public enum SexType{
		Unknown,
		Male,
		Female,
		General = 99
	}
	
	public enum FigureType{
		Unknown,
		Tiny,		
		Normal,		
		Strong,		
		Fat,
		FT0 = Unknown,
		FT1 = Tiny,
		FT2 = Normal,
		FT3 = Strong,
		FT4 = Fat,
		/// <summary>
		/// FT5 follows FT4, so it equals 5, a value no named figure shares.
		/// </summary>
		FT5,
	}

	public PartType partType;
	public FigureType figureType;
	public List<string> bones = new List<string>();
}
