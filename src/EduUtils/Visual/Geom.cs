using UnityEngine;

namespace EduUtils.Visual
{
	public static class Geom
	{
		// Pushes the object's Rigidbody2D with force along the direction from -> towards.
		public static void launchObj(GameObject obj, Vector3 from, Vector3 towards, float force)
		{
			obj.GetComponent<Rigidbody2D>().AddForce((towards - from).normalized * force);
		}
	}
}
