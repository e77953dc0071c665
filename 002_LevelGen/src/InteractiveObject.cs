/*
 * Trigger object that hands itself to a touching PlayerScript through EnteredTrigger, with its
 * behaviour picked by type. Doublers spin and remove themselves after 3 s, or shrink away when
 * touched. Coins report only if a ray from them reaches the player's collider first, and spikes
 * drop this component in Awake.
 */
using UnityEngine;
using System.Collections;

public class InteractiveObject : MonoBehaviour {

	//-------------------------------Public Vars-------------------------

	public SpriteRenderer spr; 

	public enum ObjectType{ Spike,Doubler,Coin,Bonus,Player,Wall,SecondFloorHole,Speeder }
	
	public ObjectType type;
	public float rotationVel = 60f;

	//-------------------------------Private Vars-----------------------------------------------
	private int spriteIndex;
	private Transform trans;

#region unity_calls


	void Awake(){
		trans = transform;
		
		if(type==ObjectType.Coin)
		{
			spr = GetComponentInChildren<SpriteRenderer>();
		}
		else if(type==ObjectType.Spike)
		{
			Destroy(this);
		}
	}

	void Start(){
		if(type==ObjectType.Doubler){
			StartCoroutine(Rotate());
			Destroy(gameObject,3f);
		}
	}

    public void DisableGameObject()
    {
        gameObject.SetActive(false);
    }

	void OnTriggerEnter2D(Collider2D info){

		PlayerScript player = info.gameObject.GetComponent<PlayerScript>();
		if(player!=null){
			if(type==ObjectType.Doubler) StartCoroutine(DestroyThis());

			// make sure we hit the player directly
			if(type==ObjectType.Coin){
				Vector3 start = trans.position;
				// The ray aims from the coin toward the touching collider; if anything else is hit
				// first, the touch is ignored.
				if (Physics2D.Raycast(start, info.transform.position - start).collider != info)
					return;
			}

			player.EnteredTrigger(this);
		}

	}

	IEnumerator Rotate(){
		while(true)
		{
			// Turns 60 degrees per second about z until the object is destroyed.
			trans.Rotate(0f, 0f, Time.deltaTime * rotationVel);
			yield return null;
		}
	}

	void StartTheAnimation(){
		animation.Play();
	}

	IEnumerator DestroyThis(){
		Vector3 initialScale = trans.localScale; float time = 0.5f;
		while(time>0f){
			time-=Time.deltaTime;
			// The lerp factor falls from 1 to 0 as time drops from 0.5, so 0.25 s in, the object
			// is at half scale.
			trans.localScale = Vector3.Lerp(Vector3.zero,initialScale,time*2f);
			yield return null;
		}
		Destroy(gameObject);
	}

	#endregion
}
