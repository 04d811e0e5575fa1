/*
 * Plain data holders: Slot places something by path index, distance and run direction, and Segment
 * stores two end points with distance, base and rotation values.
 */
using UnityEngine;

namespace STAR.Config
{
	public class Slot
	{
		public float distance;
		public int path;
		public ERunDirection dir;
		public Slot (int path = 0, float dist = 0f, ERunDirection dir = ERunDirection.Forward)
		{
			this.path = path;
			this.distance = dist;
			this.dir = dir;
		}
	}
	
	public class Segment
	{
		public Vector3 _front;
		public Vector3 _back;
		public float _distance;
		
		public float _base;
		public float _rotation;
	}
}
