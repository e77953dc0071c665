using UnityEngine;

namespace Anims {
	/// <summary>
	/// Moves its object onto a target over a given time, then removes itself.
	/// </summary>
	public class FollowTarget : MonoBehaviour {

		Transform target;
		float time, elapsed;
		Vector3 from;

		public void SetUp(Transform target, float time) {
			this.target = target;
			this.time = time;
			from = transform.position;
		}

		void Update() {
			elapsed += Time.deltaTime;
			if (target == null || elapsed >= time) {
				if (target != null) transform.position = target.position;
				Destroy(this);
				return;
			}
			transform.position = Vector3.Lerp(from, target.position, elapsed / time);
		}
	}
}
