// Stand-in for the Spine runtime (Spine and Spine.Unity types the game names). Nothing is drawn:
// a skeleton only holds its bones and slots (none unless code adds them).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[0];
		public int Count;
		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class BoneData { public string name; }
	public class Bone
	{
		public BoneData data = new BoneData();
		public ExposedList<Bone> children = new ExposedList<Bone>();
	}
	public class Slot
	{
		public Bone Bone;
		public Attachment attachment;
	}
	public class Attachment { }
	public class Skeleton
	{
		public ExposedList<Bone> bones = new ExposedList<Bone>();
		public ExposedList<Slot> slots = new ExposedList<Slot>();
		public Bone FindBone(string boneName)
		{
			foreach (Bone b in bones) if (b.data.name == boneName) return b;
			return null;
		}
	}
	public class Event { }
	public class AtlasPage { }
}

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour { public Skeleton skeleton = new Skeleton(); }
	public class SkeletonAnimator : SkeletonRenderer
	{
		// Would pose the skeleton from the Animator's clips; nothing to pose here.
		public void UpdateScript(float deltaTime) { }
	}
	public class SkeletonUtility : MonoBehaviour { }
}

namespace Spine.Unity.MeshGeneration
{
	public class SubmeshInstruction { }
	public class SubmeshedMeshInstruction { }
	public class MeshAndMaterials { }
}
