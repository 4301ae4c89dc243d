/*
 * Forwards this object's 2D physics contacts as C# events carrying itself and the other collider:
 * trigger overlaps go to TriggerEntered, solid collisions to ColliderEntered.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Events
{
	public class ColliderEventSystem : MonoBehaviour
	{
		public event UnityAction<ColliderEventSystem, Collider2D> TriggerEntered;
		public event UnityAction<ColliderEventSystem, Collider2D> ColliderEntered;

		void OnTriggerEnter2D(Collider2D other)
		{
			if (TriggerEntered != null) TriggerEntered(this, other);
		}

		void OnCollisionEnter2D(Collision2D collision)
		{
			if (ColliderEntered != null) ColliderEntered(this, collision.collider);
		}
	}
}
