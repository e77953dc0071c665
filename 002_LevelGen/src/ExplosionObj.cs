using UnityEngine;

public class ExplosionObj : MonoBehaviour {
    public SpriteRenderer t1, t2;

    // Use this for initialization
    void Awake(){
        // Keeps the object active when it is created; Disable hides it again.
        gameObject.SetActive(true);
	}

    /// <summary>
    /// Shows the explosion where it was placed, its pieces thrown away from the floor on the
    /// player's side; it hides itself again after a second.
    /// </summary>
    public void Explode(bool isOnTheLeft) {
        gameObject.SetActive(true);
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Abs(s.x) * (isOnTheLeft ? -1f : 1f), s.y, s.z);
        t1.enabled = true;
        t2.enabled = true;
        if (animation != null) animation.Play();
        CancelInvoke("Disable");
        Invoke("Disable", 1f);
    }

    void Disable() {
        gameObject.SetActive(false);
    }
}
