using UnityEngine;

public class ExplosionObj : MonoBehaviour {
    public SpriteRenderer t1, t2;

    // Use this for initialization
    void Awake(){
        // Keeps the object active when it is created; Disable hides it again.
        gameObject.SetActive(true);
	}

    void Disable() {
        gameObject.SetActive(false);
    }
}
