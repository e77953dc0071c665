using UnityEngine;

public class AutoDestroy : MonoBehaviour {
    float lifeTime = 5;

	// Update is called once per frame
	void Update () {
		// Checked before the decrement, so the object lives for at least one frame after five
		// seconds pass.
		if(lifeTime <= 0)
        {
            Destroy(gameObject);
        }

        lifeTime -= Time.deltaTime;
	}
}
