using UnityEngine;

namespace EduUtils.Visual
{
	// Shows one of its children (the states it switches between) and hides the rest.
	public class ObjectSequence : MonoBehaviour
	{
		public GameObject[] children = new GameObject[0];
		public uint CurrentChildIndex;

		public GameObject CurrentChild { get { return children[CurrentChildIndex]; } }

		void Awake()
		{
			setCurrentChildIndex((int)CurrentChildIndex);
		}

		public void setCurrentChildIndex(int index)
		{
			CurrentChildIndex = (uint)index;
			for (int i = 0; i < children.Length; i++)
				children[i].SetActive(i == index);
		}
	}
}
