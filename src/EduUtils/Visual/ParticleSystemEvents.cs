using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Visual
{
	public class ParticleSystemEvent : MonoBehaviour
	{
		public event UnityAction<ParticleSystemEvent> ParticleSystemDone;

		protected void raiseDone()
		{
			if (ParticleSystemDone != null) ParticleSystemDone(this);
		}
	}

	// Lives maxLifeTime seconds from its creation, then raises ParticleSystemDone and destroys its GameObject.
	public class ParticleSystemCleaner : ParticleSystemEvent
	{
		public float maxLifeTime = 1f;
		float endTime;

		void Awake()
		{
			endTime = Time.time + maxLifeTime;
		}

		void Update()
		{
			if (Time.time < endTime) return;
			Destroy(gameObject);
			raiseDone();
		}
	}
}
