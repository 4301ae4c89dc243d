using UnityEngine;

public static class EduExtensions
{
	public static T GetOrAddComponent<T>(this GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		return component != null ? component : obj.AddComponent<T>();
	}

	public static void LookAt2D(this Transform transform, Transform target)
	{
		transform.LookAt2D(target.position);
	}

	// Turns about z so that the transform's right (+x) axis points at the target.
	public static void LookAt2D(this Transform transform, Vector3 target)
	{
		Vector3 dir = target - transform.position;
		transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
	}
}
