/*
 * Caches a pooled object's transform, physics, animation and render components once in Awake,
 * falling back to children for the renderer and collider. Subclasses that override Awake must call
 * base.Awake() to keep the cache.
 */
using UnityEngine;

public class ObjBaked : MonoBehaviour {

	public Rigidbody2D rb2d;
	public Collider2D coll2D;
	public Transform trans;

	public Animation anim; public Renderer rend;

	protected virtual void Awake(){
		rb2d = rigidbody2D;
		trans = transform;
		anim = animation; rend = renderer;
		if(rend == null) rend = GetComponentInChildren<Renderer>();
		coll2D = collider2D;
		if(coll2D==null) coll2D = GetComponentInChildren<Collider2D>();
	}

}
