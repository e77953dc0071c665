// Stand-in for the Unity engine: the members the runner calls beyond the core (the UnityEngine.Audio
// namespace that AudioClips imports, a 2D body's rotation).
namespace UnityEngine.Audio {
	public class AudioMixer : Object { }
}

namespace UnityEngine {
	public partial class Rigidbody2D {
		// The body's angle about z in degrees, as its object's rotation.
		public float rotation {
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
		}
		public void MoveRotation(float angle) { rotation = angle; }
	}
}
