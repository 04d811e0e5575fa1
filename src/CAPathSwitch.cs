/*
 * Cycles a path's default branch on each DoSwitch and sends the new index over the network.
 * BindHandler must run first, since it finds the Bone02 transform that DoSwitch rotates; the
 * left-player side steps the child index and the other side steps the parent index.
 */
using UnityEngine;

using STAR;
using STAR.Net;
using STAR.Net.Packet;
using STAR.Util;

public class CAPathSwitch : MonoBehaviour 
{
	public STAR.Config.PathEx path;
	public bool leftPlayer;
	public Transform handler;
	
	public void BindHandler()
	{
		handler = Functions.FindTransform(transform, "Bone02");
		
		if (!leftPlayer)
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
	
	public void DoSwitch()
	{
		if (leftPlayer)
		{
			++path._defaultChild;
			// Wrapping back to index 0 gives the 330-degree tilt; every other index gets 30.
			if (path._defaultChild >= path._children.Length)
			{
				path._defaultChild = 0;
				handler.rotation = Quaternion.Euler(0, 0, 330);
			}
			else
				handler.rotation = Quaternion.Euler(0, 0, 30);
			
			CANewConnector.Send(new PathSwitch(path._id, leftPlayer, path._defaultChild));
		}
		else
		{
			++path._defaultParent;
			if (path._defaultParent >= path._parents.Length)
			{
				path._defaultParent = 0;
				handler.rotation = Quaternion.Euler(0, 0, 330);
			}
			else
				handler.rotation = Quaternion.Euler(0, 0, 30);
			
			CANewConnector.Send(new PathSwitch(path._id, leftPlayer, path._defaultParent));	
		}
	}
}
