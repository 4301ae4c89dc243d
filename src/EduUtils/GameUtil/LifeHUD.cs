using UnityEngine;

namespace EduUtils.GameUtil
{
	// The lives left, shown as hearts.
	public class LifeHUD : MonoBehaviour
	{
		public GameObject[] hearts;

		// Hides one heart and returns the lives left, never below 0.
		public int decreaseLifes()
		{
			int lifes = -1;
			for (int i = hearts.Length - 1; i >= 0; i--)
			{
				if (!hearts[i].activeSelf) continue;
				if (lifes < 0) hearts[i].SetActive(false);
				lifes++;
			}
			return lifes < 0 ? 0 : lifes;
		}
	}
}
