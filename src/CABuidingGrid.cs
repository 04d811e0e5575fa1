/*
 * Allocates a 10 by 10 integer grid in Start and sets cell [0,1] to 1.
 */
using UnityEngine;
using STAR;

public class CABuidingGrid : MonoBehaviour
{
	public Vector3 offset;
	public float gridSize;

	public int[,] gridState;
	// Use this for initialization
	void Start ()
	{
		gridState = new int[10,10];
		gridState[0,1]=1;
	}
}
