/*
 * Component holding only a name string set in the inspector.
 */
using UnityEngine;

public class CASkillHitSelect : MonoBehaviour
{
	public string name;
}
