using STAR;
using STAR.Entity;
using STAR.Res;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one skinned mesh from avatar parts, sharing the bones of a root skeleton.
/// </summary>
public class CACharacterMaker : IGenerator
{
	private string _path;

	private GameObject _root;

	private float _height;

	private uint[] _allParts;

	public uint this[int index]
	{
		set
		{
			_allParts[index] = value;
		}
	}

	public string Path
	{
		get
		{
			return _path;
		}
	}

	public GameObject CharacterContainer
	{
		get
		{
			return _root;
		}
		set
		{
			_root = value;
		}
	}

	public float ModelHeight
	{
		get
		{
			return _height;
		}
	}

	public CACharacterMaker(string path, int count, float height)
	{
		_height = height;
		_path = path;
		_allParts = new uint[count];
	}

	public void Cleanup()
	{
		if (_root != null)
		{
			UnityEngine.Object.Destroy(_root);
			_root = null;
		}
	}

	public GameObject GenerateNone()
	{
		return UnityEngine.Object.Instantiate(_root) as GameObject;
	}

	public GameObject GenerateFull()
	{
		return GenerateNew(_allParts);
	}

	public GameObject Generate(GameObject oldRoot, uint[] ids)
	{
		// First pass checks that every id resolves and totals the bone count. If any part is
		// missing, oldRoot is returned unchanged, which may be null.
		int num = 0;
		for (int i = 0; i < ids.Length; i++)
		{
			CACharacterPartial cACharacterPartial = Singleton<AvatarDB>.Instance.FindPartial(ids[i]);
			if (cACharacterPartial == null)
			{
				return oldRoot;
			}
			num += cACharacterPartial.bones.Count;
		}
		if (oldRoot == null)
		{
			oldRoot = UnityEngine.Object.Instantiate(_root) as GameObject;
		}
		SkinnedMeshRenderer component = oldRoot.GetComponent<SkinnedMeshRenderer>();
		List<Material> list = new List<Material>();
		List<Transform> list2 = new List<Transform>(num);
		List<CombineInstance> list3 = new List<CombineInstance>(1);
		for (int j = 0; j < ids.Length; j++)
		{
			CACharacterPartial cACharacterPartial2 = Singleton<AvatarDB>.Instance.FindPartial(ids[j]);
			Mesh sharedMesh = cACharacterPartial2.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			// Each submesh becomes its own CombineInstance. Combining with mergeSubMeshes false
			// keeps one material per submesh, matching the order of the material list.
			for (int k = 0; k < sharedMesh.subMeshCount; k++)
			{
				CombineInstance item = default(CombineInstance);
				item.mesh = sharedMesh;
				item.subMeshIndex = k;
				list3.Add(item);
			}
			GameObject gameObject = (UnityEngine.Object.Instantiate(cACharacterPartial2.gameObject) as GameObject);
			Transform[] componentsInChildren = oldRoot.GetComponentsInChildren<Transform>();
			foreach (string bone in cACharacterPartial2.bones)
			{
				Transform[] array = componentsInChildren;
				foreach (Transform transform in array)
				{
					// Bones are matched by name against the root's hierarchy. A bone with no match
					// is skipped, which shifts the indices of later bones.
					if (transform.name == bone)
					{
						list2.Add(transform);
						break;
					}
				}
			}
			SkinnedMeshRenderer component2 = gameObject.GetComponent<SkinnedMeshRenderer>();
			for (int m = 0; m < component2.materials.Length; m++)
			{
				// Materials are renamed after the temporary part clone before it is destroyed.
				component2.materials[m].name = gameObject.name;
			}
			list.AddRange(component2.materials);
			UnityEngine.Object.Destroy(gameObject);
		}
		Mesh mesh = new Mesh();
		mesh.name = "instance";
		mesh.CombineMeshes(list3.ToArray(), false, false);
		component.bones = list2.ToArray();
		component.materials = list.ToArray();
		component.sharedMesh = mesh;
		// updateWhenOffscreen is turned off, so offscreen characters skip skinned-bounds updates.
		component.updateWhenOffscreen = false;
		return oldRoot;
	}

	public GameObject GenerateNew(uint[] ids)
	{
		return Generate(null, ids);
	}

	public uint[] AllParts
	{
		get
		{
			return _allParts;
		}
	}
}
