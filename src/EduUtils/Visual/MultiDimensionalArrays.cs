using System;
using UnityEngine;

namespace EduUtils.Visual
{
	// One row of a two-dimensional array that the inspector can show.
	[Serializable]
	public class MultiDimensionalSpriteArray
	{
		public ObjectSequence[] elements;

		public ObjectSequence this[int index] { get { return elements[index]; } }
	}

	[Serializable]
	public class MultiDimensionalGameObjectArray
	{
		public GameObject[] elements;

		public GameObject this[int index] { get { return elements[index]; } }
	}
}
