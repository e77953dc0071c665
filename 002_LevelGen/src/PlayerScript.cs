/*
 * Hands the player's collisions and triggers to SceneScript, and turns the player's visibility on
 * or off through Activate. It counts current contacts: IsOnGround uses that count together with
 * near-zero horizontal speed.
 */
using UnityEngine;

public class PlayerScript : ObjBaked {

	public int colliders = 0;
	public SceneScript scene;
	public int playerNum;

    SpriteRenderer sprite;
    ParticleSystem particles;

    protected override void Awake()
    {
        base.Awake();
        sprite = GetComponent<SpriteRenderer>();
        particles = gameObject.GetComponentInChildren<ParticleSystem>();
    }

    void Start()
    {
        Activate(true);
    }


    public void Activate(bool active)
    {
        // The GameObject is only switched on, never off, so an inactive player keeps its object
        // alive but hidden and without collisions.
        if (!gameObject.activeSelf && active)
        {
            gameObject.SetActive(true);
        }

        collider2D.enabled = active;
        sprite.enabled = active;
        // Particles need both the player to be active and the global DevGui switch.
        particles.enableEmission = active && DevGui.enableParticles;
    }

	public void EnteredTrigger(InteractiveObject obj)
	{
		scene.PlayerEnteredCollision(this,obj);
	}
    public void PlayDeadEffect(bool isOnTheLeft = false)
    {
        Activate(false);
    }

	void OnCollisionEnter2D(Collision2D Info)
	{
		if (Info.gameObject.tag.Equals("Spike"))
		{
			scene.PlayerTouchedSpike(this);
		}
		else
		{
			// A non-spike object without an InteractiveObject component is passed on as null.
			scene.PlayerEnteredCollision(this,Info.gameObject.GetComponent<InteractiveObject>());
		}

		// Every contact, spikes included, raises the count, so spikes also count as ground.
		colliders++;
	}

	void OnCollisionExit2D(Collision2D Info)
	{
		// The guard stops exits that were never counted from pushing the count below zero.
		if (colliders>0)
			colliders--;
	}

	public bool IsOnGround()
	{
		// The player counts as grounded only when touching something and moving sideways slower
		// than 0.2.
		return (colliders>0 && Mathf.Abs(rb2d.velocity.x)<0.2f);
	}
}
