// Stands in for the Spine runtime types (outside code) that the game names only as parameter and property types.
using UnityEngine;

namespace Spine
{
	public class AtlasPage { }

	public class Skeleton { }

	public class Event { }

	public class ExposedList<T> { }
}

public class SkeletonRenderer : MonoBehaviour { }
