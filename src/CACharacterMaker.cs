/*
 * Builds a character by merging avatar part meshes onto one skinned mesh renderer. Generate looks
 * up every part id in the AvatarDB singleton and clones the template root when no root is given.
 * For each part it then gathers the submeshes, the bones (matched by name in the root hierarchy)
 * and the materials, and assigns them all to the root's renderer. The indexer and AllParts hold
 * the id list that GenerateFull uses, and Cleanup destroys the template.
 */
using STAR;
using STAR.Entity;
using STAR.Res;
using System.Collections.Generic;
using UnityEngine;

public class CACharacterMaker : IGenerator
{
	private string _path;

	private GameObject _root;

	private float _height;

	/// <summary>
	/// Part ids used by GenerateFull, sized by the constructor's count; the write-only indexer
	/// fills it and throws for an index outside 0 to count-1.
	/// </summary>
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

	/// <summary>
	/// Clones the template root without merging any parts onto it.
	/// </summary>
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
		int boneCount = 0;
		// This first pass checks every id and totals the bone counts before anything is
		// instantiated. If one id is unknown, oldRoot comes back unchanged, which is null when
		// called through GenerateNew.
		for (int i = 0; i < ids.Length; i++)
		{
			CACharacterPartial partial = Singleton<AvatarDB>.Instance.FindPartial(ids[i]);
			if (partial == null)
			{
				return oldRoot;
			}
			boneCount += partial.bones.Count;
		}
		if (oldRoot == null)
		{
			oldRoot = UnityEngine.Object.Instantiate(_root) as GameObject;
		}
		SkinnedMeshRenderer rootRenderer = oldRoot.GetComponent<SkinnedMeshRenderer>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>(boneCount);
		List<CombineInstance> combine = new List<CombineInstance>(1);
		for (int j = 0; j < ids.Length; j++)
		{
			CACharacterPartial partial = Singleton<AvatarDB>.Instance.FindPartial(ids[j]);
			Mesh sharedMesh = partial.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			// Each submesh becomes its own CombineInstance, added in part order, which is the same
			// order the materials are appended; parts with 2 and 1 submeshes give 3 entries.
			for (int k = 0; k < sharedMesh.subMeshCount; k++)
			{
				CombineInstance item = default(CombineInstance);
				item.mesh = sharedMesh;
				item.subMeshIndex = k;
				combine.Add(item);
			}
			GameObject partClone = UnityEngine.Object.Instantiate(partial.gameObject) as GameObject;
			Transform[] rootTransforms = oldRoot.GetComponentsInChildren<Transform>();
			// A bone name with no matching transform in the root is skipped, so the bones array
			// can be shorter than boneCount.
			foreach (string bone in partial.bones)
			{
				foreach (Transform transform in rootTransforms)
				{
					if (transform.name == bone)
					{
						bones.Add(transform);
						break;
					}
				}
			}
			SkinnedMeshRenderer partRenderer = partClone.GetComponent<SkinnedMeshRenderer>();
			for (int m = 0; m < partRenderer.materials.Length; m++)
			{
				// Materials are read from a temporary clone of the part and renamed to the clone's
				// name; the clone is destroyed once they are collected.
				partRenderer.materials[m].name = partClone.name;
			}
			materials.AddRange(partRenderer.materials);
			UnityEngine.Object.Destroy(partClone);
		}
		Mesh mesh = new Mesh();
		mesh.name = "instance";
		// With mergeSubMeshes false each entry stays a separate submesh; with useMatrices false no
		// transforms are applied to the part vertices.
		mesh.CombineMeshes(combine.ToArray(), false, false);
		rootRenderer.bones = bones.ToArray();
		rootRenderer.materials = materials.ToArray();
		rootRenderer.sharedMesh = mesh;
		rootRenderer.updateWhenOffscreen = false;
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
