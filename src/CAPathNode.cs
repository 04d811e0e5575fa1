using UnityEngine;
using STAR.Config;
using System.Collections.Generic;

public class CAPathNode : MonoBehaviour
{
	/// <summary>
	/// The int values are stated explicitly, so reordering the members does not change them.
	/// </summary>
	public enum PathNodeType:int
	{
		Normal=0,
		Portal=1,
		TopFront=2,
		TopBack=3
	}

	public PathNodeType pathNodeType=PathNodeType.Normal;
	public List<CAPathNode> parents;
	public List<CAPathNode> children;
	public bool isSlot;

	public int defaultParent;
	public int defaultChild;

	public static int _id = 0;


	public int nodeID = -1;



	void Start ()
	{
	}

	/// <summary>
	/// Forward cycles the chosen child and any other direction cycles the chosen parent, wrapping to 0
	/// at the end of the list.
	/// </summary>
	public void Switch(ERunDirection dir)
	{
		if (dir == ERunDirection.Forward) {
			if (++defaultChild == children.Count)
				defaultChild = 0;
		} else {
			if (++defaultParent == parents.Count)
				defaultParent = 0;
		}
	}

	/// <summary>
	/// Links each parent to this node's children so the path stays connected once the node is gone.
	/// </summary>
	void OnDestroy ()
	{
		if (parents == null || parents.Count == 0)
			return;
		foreach (CAPathNode node in parents) {
			node.children.Remove (this);
			node.children.AddRange (this.children);
		}
		foreach (CAPathNode node in children) {
			node.parents.Remove (this);
			node.parents.AddRange (this.parents);
		}
	}
}
