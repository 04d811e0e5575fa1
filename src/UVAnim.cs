/*
 * Animates a sprite sheet by stepping the material's main texture offset through grid cells at
 * fps. Start scales the texture to one cell, then either plays totalCells frames repeat times
 * before zeroing the scale and removing itself, or loops forever when repeat is zero or less.
 */
using UnityEngine;
using System.Collections;

class UVAnim : MonoBehaviour {
	public int colCount = 4;
	public int rowCount = 4;
	public int rowNumber;
	public int colNumber;
	public int totalCells = 4;
	public float fps = 24;
	public int repeat;
				
	private float sizeX;
	private float sizeY;
	// Use this for initialization
	void Start () {
		sizeX = 1f / colCount;
		sizeY = 1f / rowCount;
		
		renderer.material.SetTextureScale("_MainTex",new Vector2(sizeX,sizeY));
		
		if(repeat > 0)
			StartCoroutine(_DoAnim());
		else
			StartCoroutine(_DoAnimNoStop());
	}
	
	IEnumerator _DoAnim()
	{
		WaitForSeconds step = new WaitForSeconds(1.0f/fps);
		int index = 0;
		
		while(repeat > 0)
		{
			SetSpriteAnimation(index);
			index ++;
			if(index == totalCells)
			{
				index = 0;
				repeat --;
			}
			yield return step;
		}
		renderer.material.SetTextureScale("_MainTex", Vector2.zero);
		Destroy(this);
	}
	
	IEnumerator _DoAnimNoStop()
	{
		WaitForSeconds step = new WaitForSeconds(1.0f/fps);
		int index = 0;
		
		while(true)
		{
			++index;
			index %= totalCells;
			SetSpriteAnimation(index);
			yield return step;
		}	
	}
	void SetSpriteAnimation(int index)
	{
		int u = index % colCount;
		int v = index / colCount;
		// Example: in a 4x4 grid with no base row or column, index 5 gives u=1, v=1 and offset
		// (0.25, 0.5); V is measured down from the top.
		Vector2 offset = new Vector2((u + colNumber) * sizeX, 1 - sizeY - (v + rowNumber) * sizeY);
		renderer.material.SetTextureOffset("_MainTex", offset);
	}
}
