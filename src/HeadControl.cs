/*
 * Handles a player's head: it takes damage from enemy hits, tints its outline by remaining health,
 * blinks, and runs the head's death sequence. From Awake its collider ignores the rest of its own
 * player. After death, Update waits briefly, has PlayerControl cut the head loose, then restores
 * collisions with the body once no other part of that player overlaps it. PlayerControl holds the
 * hit flag and team, and this script calls it for kills, pushes, damage text and wall hits.
 */
using UnityEngine;

public class HeadControl : MonoBehaviour, Target
{
	public GameObject player;
	public GameObject outline;
	public GameObject eyesOpen;
	public GameObject eyesClosed;
	public SpringJoint2D springJL;
	public SpringJoint2D springJR;

	public int maxHealth;
	public int damage;
	public string material;

	private Collider2D coll;
	private Rigidbody2D rb;
	private SpriteRenderer outlineSpRend;
	private PlayerControl _playerControl;
	private GameControl _gameControl;
	private SfxControl _sfxControl;
	/// <summary>
	/// Kept between 0 and maxHealth; a value of exactly 0 drives the death sequence in Update.
	/// </summary>
	private int curHealth;
	private bool wasCut;
	private float cutCount;
	/// <summary>
	/// Seconds between the kill call and cutting the head off.
	/// </summary>
	private float cutCountMax = 0.08f;
	private bool collReset;
	private float blinkTimer;

    void Awake()
    {
		coll = GetComponent<Collider2D>();
		curHealth = maxHealth;
		rb = GetComponent<Rigidbody2D>();
		outlineSpRend = outline.GetComponent<SpriteRenderer>();
		_playerControl = transform.parent.gameObject.GetComponent<PlayerControl>();
		// GameControl and SfxControl are optional and stay null in scenes that lack those objects.
		if(GameObject.Find("GameController") != null) _gameControl = GameObject.Find("GameController").GetComponent<GameControl>();
		if(GameObject.Find("SfxController") != null) _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
		
		// The head starts out passing through its own body; the death sequence undoes this.
		toggleIgnoreCollisions(true);
    }

    void Update()
    {
		float dt = Time.deltaTime;

		if(!GameControl.paused)
		{
			// blinkTimer counts scaled time, so slow motion keeps the eyes shut longer in real
			// time.
			if(blinkTimer > 0f)
			{
				blinkTimer -= dt;
				if(blinkTimer <= 0f)
				{
					blinkTimer = 0f;
					blink(false);
				}
			}

			if(curHealth == 0)
			{
				// Three stages, at most one per frame: kill the player and arm cutCount, then
				// count down and cut the head loose, then poll until the body no longer overlaps.
				if(!wasCut)
				{
					cutCount = cutCountMax;
					_playerControl.killPlayer();
					wasCut = true;
				}
				else if(cutCount > 0f)
				{
					cutCount -= dt;
					if(cutCount <= 0f)
					{
						_playerControl.cutLimb(rb);
					}
				}
				else if(!collReset)
				{
					// Counts colliders inside the head's sprite bounds that share its parent but
					// have another name, which are other parts of the same player. At zero,
					// self-collisions come back, once.
					Bounds bounds = getBounds();
					Collider2D[] colliders = Physics2D.OverlapAreaAll(bounds.min, bounds.max);
					
					int collCount = 0;
					for(int i = 0; i < colliders.Length; i++)
					{
						if(colliders[i].transform.parent != null && transform.parent == colliders[i].transform.parent && gameObject.name != colliders[i].gameObject.name)
						{
							collCount++;
						}
					}

					if(collCount == 0)
					{
						toggleIgnoreCollisions(false);
						collReset = true;
					}
				}
			}
		}
    }

	void OnCollisionEnter2D(Collision2D target)
	{
		int damageTaken = 0;

		// Skipped while the player is already marked hit, when either side is on the Debris layer,
		// when the other object is an Effect, or when the head is dead.
		if(!_playerControl.getWasHit() && gameObject.layer != LayerMask.NameToLayer("Debris") && target.gameObject.layer != LayerMask.NameToLayer("Debris") && target.gameObject.layer != LayerMask.NameToLayer("Effect") && curHealth > 0)
		{
			if(target.gameObject.GetComponent<Target>() is Target || target.gameObject.tag == "projectile") //, player, body parts, etc.
			{
				//check if same team
				int targetTeamNum = 0;
				if(target.gameObject.tag == "projectile")
				{
					targetTeamNum = target.transform.GetComponent<ProjectileControl>().getPlayerControl().getTeamNum();
					// A projectile that reaches the head moves to Debris, so the check above stops
					// it from hitting again.
					target.gameObject.layer = LayerMask.NameToLayer("Debris");
				}
				else
				{
					targetTeamNum = target.transform.parent.GetComponent<PlayerControl>().getTeamNum();
				}

				// Hits from the same team change nothing beyond the projectile's layer.
				if(_playerControl.getTeamNum() != targetTeamNum)
				{
					_playerControl.setWasHit(true);

					if(target.gameObject.tag == "projectile")
					{
						ProjectileControl _projControl = target.gameObject.GetComponent<ProjectileControl>();
						damageTaken = _projControl.getDamage();
						curHealth -= damageTaken;
					}
					else
					{
						Target _target = target.gameObject.GetComponent<Target>();
						damageTaken = _target.getDamage();
						curHealth -= damageTaken;
					}

					// Zero damage counts as a block and anything else as blood for PlayerControl's
					// push.
					if(damageTaken == 0)
					{
						_playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "block");
					}
					else
					{
						_playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "blood");
					}
					// Health is clamped to 0 because Update's death check tests for exactly 0.
					if(curHealth <= 0)
					{
						curHealth = 0;
						disableSpringJoints();
						_playerControl.setKilledByPlayer(target.gameObject.transform.parent.gameObject);
					}
					setOutlineColor();
					if(_sfxControl != null) _sfxControl.playHitSfx(rb, target.rigidbody);

					_playerControl.createDamageText(rb, target.rigidbody, damageTaken);
				}
			}
		}

		// Wall contacts are handled even when the damage checks fail, but only a living head
		// reports them to the AI.
		if(target.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			//call helper function in playercontrol
			if(curHealth > 0)
			{
				_playerControl.setWallHitAI();
			}

			if(target.gameObject.name == "WallTop")
			{
				// Rubble needs a relative speed above 15 along each wall's own axis, with the sign
				// set per wall, and is scaled by the head's x scale.
				if(target.relativeVelocity.y > 15f)
				{
					GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
				}
			}
			else if(target.gameObject.name == "WallBottom")
			{
				if(target.relativeVelocity.y < -15f)
				{
					GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
				}
			}
			else if(target.gameObject.name == "WallLeft")
			{
				if(target.relativeVelocity.x < -15f)
				{
					GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
				}
			}
			else if(target.gameObject.name == "WallRight")
			{
				if(target.relativeVelocity.x > 15f)
				{
					GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
				}
			}
		}
		else if(target.gameObject.tag == "prop")
		{
			if(curHealth > 0)
			{
				_playerControl.setWallHitAI();
			}
		}
	}

	/// <summary>
	/// Applies to every collider under player except the head's own; true makes them pass through
	/// each other.
	/// </summary>
	private void toggleIgnoreCollisions(bool ignore)
	{
		Collider2D[] colliders = player.GetComponentsInChildren<Collider2D>();
		for(int i = 0; i < colliders.Length; i++)
		{
			if(!coll.Equals(colliders[i]))
			{
				Physics2D.IgnoreCollision(coll, colliders[i], ignore);
			}
		}
	}

	/// <summary>
	/// Returns the head sprite's bounds, grown to include the optional front and back child
	/// sprites.
	/// </summary>
	private Bounds getBounds()
	{
		Bounds totalBounds = GetComponent<SpriteRenderer>().bounds;
		Transform front = transform.Find("front");
		Transform back = transform.Find("back");
		if(front != null) totalBounds.Encapsulate(front.GetComponent<SpriteRenderer>().bounds);
		if(back != null) totalBounds.Encapsulate(back.GetComponent<SpriteRenderer>().bounds);

		return totalBounds;
	}

	/// <summary>
	/// The tint goes from white toward red as health drops: 25 of 100 health gives (1, 0.25, 0.25),
	/// and kill forces pure red. Children tagged hair or beard get the same tint.
	/// </summary>
	private void setOutlineColor(bool kill = false)
	{
		float colorStrength;
		if(kill)
		{
			colorStrength = 0f;
		}
		else
		{
			colorStrength = ((float)curHealth)/((float)maxHealth);
		}

		outlineSpRend.color = new Color(1f, colorStrength, colorStrength);

		foreach(Transform child in transform)
		{
			if(child.tag == "hair")
			{
				child.Find("hair/outline").GetComponent<SpriteRenderer>().color = new Color(1f, colorStrength, colorStrength);
			}
			else if(child.tag == "beard")
			{
				child.Find("beard/outline").GetComponent<SpriteRenderer>().color = new Color(1f, colorStrength, colorStrength);
			}
		}
	}

	/// <summary>
	/// Closing the eyes starts a timer of the current slow motion length, after which Update opens
	/// them again.
	/// </summary>
	public void blink(bool close)
	{
		eyesOpen.SetActive(!close);
		eyesClosed.SetActive(close);

		if(close)
		{
			blinkTimer = _gameControl.getSlowMoLength();
		}
	}

	//called from playerControl when player is killed
	public void kill(bool undoColl = true)
	{
		setOutlineColor(true);
		disableSpringJoints();

		eyesOpen.SetActive(false);
		eyesClosed.SetActive(true);
		// Clearing the timer keeps the eyes closed for good.
		blinkTimer = 0f;
	}

	public void stopVelocity()
	{
		rb.velocity = new Vector2(0f, 0f);
		rb.angularVelocity = 0f;
	}

	public void toggleCollider(bool newState)
	{
		coll.enabled = newState;
	}

	public void disableSpringJoints()
	{
		springJL.enabled = false;
		springJR.enabled = false;
	}

    public int getHealth()
    {
        return maxHealth;
    }

    /// <summary>
    /// Sets both the maximum and the current health, so it also heals fully.
    /// </summary>
    public void setHealth(int newHealth)
    {
    	maxHealth = newHealth;
    	curHealth = maxHealth;
    }
    
    public int getDamage()
    {
        return damage;
    }

    public string getMaterial()
    {
    	return material;
    }
}
