/*
 * Holds a prefab in value and hands out copies of it. Every Generate variant instantiates value,
 * or returns a new empty GameObject when value is unset, and ignores old and ids. Cleanup destroys
 * the held object and clears it, so later generation yields empty objects. ModelHeight returns the
 * constructor's height.
 */
using UnityEngine;

namespace STAR.Res
{
    public class AvatarPart : IGenerator 
	{
		public string path;
		public float height;
		public GameObject value;
        public AvatarPart(string path, float height)
		{
			this.path = path;
            this.height = height;
		}
		
		public void Cleanup()
		{
			if (value != null)
			{
				GameObject.Destroy(value);
				value = null;
			}
		}

        public float ModelHeight
        {
            get { return height; }
        }
        

        public GameObject GenerateNone()
		{
			if (value == null)
				return new GameObject();
			return Object.Instantiate(value) as GameObject;
		}
		
		public GameObject GenerateFull()
		{
			if (value == null)
				return new GameObject();	
			return Object.Instantiate(value) as GameObject;
		}
		
		public GameObject Generate(GameObject old, uint[] ids)
		{
			if (value == null)
                return new GameObject();

			GameObject go = Object.Instantiate(value) as GameObject;
			return go;
		}
		
		public GameObject GenerateNew(uint[] ids)
		{
			if (value == null)
				return new GameObject();
			return Object.Instantiate(value) as GameObject;
		}
	}
}
