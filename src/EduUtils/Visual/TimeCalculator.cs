using UnityEngine;

namespace EduUtils.Visual
{
	// Fixes a speed (a distance covered in a time) and tells how long a way takes at it.
	public class TimeCalculator
	{
		float speed;

		public TimeCalculator(float distance, float time)
		{
			speed = distance / time;
		}

		public TimeCalculator(Vector3 from, Vector3 to, float time) : this(Vector3.Distance(from, to), time)
		{
		}

		public float calcTime(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b) / speed;
		}
	}
}
