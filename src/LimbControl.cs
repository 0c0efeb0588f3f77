using UnityEngine;


/**********
GENERAL NOTES

target tags on collision priority (highest to lowest): head, torso, limb, weapon, armor

**********/
public class LimbControl : MonoBehaviour,Target{
  private float cutCountMax = 0.08f;
  public GameObject player;
  public GameObject outline;
  public GameObject jointOutline;
  public SpringJoint2D springJL;
  public SpringJoint2D springJR;

  public GameObject connectedTarget;
  public int maxHealth;
  public int damage;
  public string material;

  Collider2D coll;
  Rigidbody2D rb;
  SpriteRenderer outlineSpRend;
  SpriteRenderer jointOutlineSpRend;

  PlayerControl _playerControl;
  SfxControl _sfxControl;

  int curHealth;

  bool wasCut;
  float cutCount;
  bool collReset;
  GameObject ignoreTarget;

  void Awake() {
  	//get necessary components
    coll = GetComponent<Collider2D>();
    curHealth = maxHealth;
    rb = GetComponent<Rigidbody2D>();
    outlineSpRend = outline.GetComponent<SpriteRenderer>();
    if (jointOutline != null) {
      jointOutlineSpRend = jointOutline.GetComponent<SpriteRenderer>();
    }

    _playerControl = transform.parent.gameObject.GetComponent<PlayerControl>();
    if (GameObject.Find("SfxController") != null) {
      _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
    }

    //initial ignoring of all collisions with player so no weird collisions happen
    toggleIgnoreCollisions(true);
  }

  void Update() {
    float dt = Time.deltaTime;
    if (!GameControl.paused) {
      //check if health is 0
      if (curHealth == 0 && !wasCut) {
      	//if so, wait a tad before cutting
      	//this guarantees certain collisions have been fully processed
        cutCount = cutCountMax;
        wasCut = true;
      }
      //cutting logic
      if (wasCut) {
      	//set ignore target (if not set already from hit)
        if (ignoreTarget == null) setIgnoreTarget();
        //part 1 - pause to make special state stick
        if (cutCount > 0f) {
          cutCount -= dt;
          //part 2 - cut the actual limb
          if (cutCount <= 0f) {
            _playerControl.cutLimb(rb);
          }
        }
        //part 3 - wait to re-enable collision until limb can accept it
        else if (!collReset) {
        	//find bounds of all sprites
          Bounds totalBounds = getBounds();;
          //find all transforms within bounds
          Collider2D[] inBounds = Physics2D.OverlapAreaAll(totalBounds.min,totalBounds.max);

          int collCount = 0;
          //count how many are sibling transforms
          for (int i = 0; i < inBounds.Length; i++) {
            if (inBounds[i].transform.parent != null && transform.parent == inBounds[i].transform.parent) {
              if (gameObject.name != inBounds[i].gameObject.name) {
                //ignore target is  ignored b/c of the weird joint thing, liek check to determine if limb should kill connected limb
                if (inBounds[i].gameObject.name != ignoreTarget.name) {
                  collCount++;
                }
              }
            }
          }
          //if none exist, dont ignore collisions again
          if (collCount == 0) {
            toggleIgnoreCollisions(false);
            collReset = true;
          }
        }
      }
    }
  }

  void OnCollisionEnter2D(Collision2D target) {
    int damageTaken = 0;
    bool hitByBodyPart = false;
    //ignore collisions if player was hit already (to prevent weird stuff from happening)
    //also ignore collisions from effect and debris layers
    //also ignore collisions if health is already 0
    if (!_playerControl.getWasHit() && gameObject.layer != LayerMask.NameToLayer("Debris") && target.gameObject.layer != LayerMask.NameToLayer("Effect") && target.gameObject.layer != LayerMask.NameToLayer("Debris")  && curHealth > 0) {
      if (target.gameObject.GetComponent<Target>() is Target || target.gameObject.tag == "projectile") {
  	    //find team num
        int teamNum = 0;
        if (target.gameObject.tag == "projectile") {
          // A projectile's team comes from its owner. Other targets are expected to sit directly
          // under a PlayerControl parent.
          teamNum = target.transform.GetComponent<ProjectileControl>().getPlayerControl().getTeamNum();
          // The projectile moves to Debris, so any further contacts fail the layer checks in this
          // method.
          target.gameObject.layer = LayerMask.NameToLayer("Debris");
        }
        else teamNum = target.transform.parent.GetComponent<PlayerControl>().getTeamNum();

        //don't hit your team!
        if (_playerControl.getTeamNum() != teamNum) {

          //only take damage once at a time
          _playerControl.setWasHit(true);

          //handle knockback and damage based on source
          //heavy priority pushes
          if (target.gameObject.tag.Equals("head") || target.gameObject.tag.Equals("torso")) {
            _playerControl.pushRigidbody(rb,target.rigidbody,target.contacts[0].point,target.contacts[0].normal, "none");
            // Head, torso and limb hits only push, and damage stays 0. The flag skips the generic
            // knockback below.
            hitByBodyPart = true;
          }
          //weak impact pushes
          else if (target.gameObject.tag.Equals("limb")) {
            _playerControl.pushRigidbody(rb,target.rigidbody,target.contacts[0].point,target.contacts[0].normal, "block");
            hitByBodyPart = true;
          }

          //projectile damage
          else if (target.gameObject.tag == "projectile") {
            ProjectileControl p = target.gameObject.GetComponent<ProjectileControl>();
            damageTaken = p.getDamage();
            curHealth -= damageTaken;
          }
          //weapon or armor damage
          else if (target.gameObject.tag.Equals("weapon") || target.gameObject.tag.Equals("armor")) {
            Target hitTarget = target.gameObject.GetComponent<Target>();
            damageTaken = hitTarget.getDamage();
            curHealth -= damageTaken;
          }

          //teleport/knockback from weapon or projectile
          if (!hitByBodyPart) {
            // A weapon that deals 0 damage gets the "block" push, and anything that deals damage
            // gets "blood".
            if (damageTaken == 0) _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "block");
            else _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "blood");
          }

          //cap and kill limb at 0 health
          if (curHealth <= 0) {
            // Health is clamped at 0 so the exact `== 0` test in Update triggers the delayed cut.
            curHealth = 0;
            killConnected();

            //when arm/shoulder is cut, all weapons in hand or on back CAN fall
            GameObject limb = gameObject;
            if (limb.name.Equals("shoulder_l") || limb.name.Equals("arm_l")) {
              // Losing an arm or shoulder frees the held weapon on that side. The 'o' and 'm'
              // arguments differ per side and are passed through unchanged.
              if (_playerControl.weaponHjL != null) _playerControl.weaponHjL.GetComponent<WeaponControl>().cutJoint('o');
            }
            if (limb.name.Equals("shoulder_r") || limb.name.Equals("arm_r")) {
              if (_playerControl.weaponHjR != null) _playerControl.weaponHjR.GetComponent<WeaponControl>().cutJoint('m');
            }
          }

          //red outline color
          setOutlineColor();

          if (_sfxControl != null) _sfxControl.playHitSfx(rb,target.rigidbody);
          _playerControl.createDamageText(rb,target.rigidbody,damageTaken);
        }
      }
    }
    //wall collision
    if (target.gameObject.layer == LayerMask.NameToLayer("Wall")) {
      if (curHealth > 0) _playerControl.setWallHitAI();

      //check which wall and spawn rubble if velocity is high enough
      if (target.gameObject.name == "WallTop") {
        // Rubble needs more than 15 units/s of relative velocity along the wall's axis. The sign
        // of that velocity differs for each wall.
        if (target.relativeVelocity.y > 15f) GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x, false);
      }
      else if (target.gameObject.name == "WallBottom") {
        if (target.relativeVelocity.y < -15f) GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x, false);
      }
      else if (target.gameObject.name == "WallLeft") {
        if (target.relativeVelocity.x < -15f) GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x, false);
      }
      else if (target.gameObject.name == "WallRight") {
        if (target.relativeVelocity.x > 15f) GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target,transform.lossyScale.x, false);
      }
    }
    //prop collision
    else if (target.gameObject.tag == "prop" && curHealth > 0) {
      _playerControl.setWallHitAI();
    }
  }

  void toggleIgnoreCollisions(bool ignore) {
    Collider2D[] playerColliders = player.GetComponentsInChildren<Collider2D>();
    for (int i = 0; i < playerColliders.Length; i++) {
      // The limb never calls IgnoreCollision on its own collider. The ignore target's pair is
      // always set to ignored, even when `ignore` is false.
      if (!coll.Equals(playerColliders[i])) {
        Physics2D.IgnoreCollision(coll, playerColliders[i], ignore);
      }
      if (playerColliders[i].gameObject == ignoreTarget) {
        Physics2D.IgnoreCollision(coll, playerColliders[i]);
      }
    }
  }

  Bounds getBounds() {
  	//get bounds of sprite of object itself
    Bounds totalBounds = GetComponent<SpriteRenderer>().bounds;
    //find possible sprites in object's respective transforms
    Transform front = transform.Find("front");
    Transform back = transform.Find("back");

    //add to bounds
    if (front != null) totalBounds.Encapsulate(front.GetComponent<SpriteRenderer>().bounds);
    if (back != null) totalBounds.Encapsulate(back.GetComponent<SpriteRenderer>().bounds);

    return totalBounds;
  }
  
  void setOutlineColor(bool kill = false) {
    float greenValue;
    if (kill) greenValue = 0f;
    else greenValue = (curHealth*1f)/(maxHealth*1f);

    outlineSpRend.color = new Color(1, greenValue, greenValue);
    if (jointOutline != null) jointOutlineSpRend.color = new Color(1, greenValue, greenValue);

    if (gameObject.name.Equals("arm_r")) {
      Transform thumbOutline = transform.Find("thumb_r").Find("outline");
      thumbOutline.GetComponent<SpriteRenderer>().color = new Color(1, greenValue, greenValue);
    }
    else if (gameObject.name.Equals("arm_l")) {
      Transform thumbOutline = transform.Find("thumb_l").Find("outline");
      thumbOutline.GetComponent<SpriteRenderer>().color = new Color(1, greenValue, greenValue);
    }
  }

  void setIgnoreTarget() {
    GameObject limb = gameObject;
    //these limbs are normally connected to head/torso, but the connection only happens if the head/torso's joint is active
    if (limb.name == "shoulder_l" || limb.name == "shoulder_r" || limb.name == "thigh_l" || limb.name == "thigh_r") {
      //if joint is enabled, ignore target is limb being cut
      if (connectedTarget.GetComponent<HingeJoint2D>().enabled) {
        ignoreTarget = connectedTarget;
        //head/torso's joints sometimes connect to arms/legs, like in DropToTable or placed in parts, so check if joint is enabled on that, and if so, set it as ignore target
        GameObject nextTarget = ignoreTarget.GetComponent<LimbControl>().connectedTarget; //from head/torso
        // If the connected part also has a connectedTarget, that part must have a FixedJoint2D.
        if (nextTarget != null && nextTarget.GetComponent<FixedJoint2D>().enabled) ignoreTarget = nextTarget;
      }
    }
    else {
      //if joint is enabled, ignore target is connected limb
      if (GetComponent<HingeJoint2D>().enabled) ignoreTarget = GetComponent<HingeJoint2D>().connectedBody.gameObject;
    }
    //if still null, set it as yourself
    if (ignoreTarget == null) ignoreTarget = gameObject;
  }

  //for when killed by head, turn outline red, disable spring joints, make debris for correct physics interaction, and possibly kill connected limb
  public void kill(bool undoColl = true) {
    setOutlineColor(true);
    wasCut = true;
    //dont ignore collisions if killed by player, because i want the clothing on dead teammates to be moved out of the way (although apparnetly dead people can set new people off. so be careful i guess)
    //for some reason, if killed by player, it doesnt ignore collisions with debris, only with player, which is what the if statement checks for
    //which means if undoColl == true, aka killed by player, this if statement is skipped, which means it then goes to the if statement below
    //which checks if getKilledByPlayer is null, and if so, collisions are ignored
    if (!undoColl || gameObject.layer != LayerMask.NameToLayer("Player")) {
      if (_playerControl.getKilledByPlayer() == null) {
        collReset = true;
        coll.enabled = false;
      }
    }
    disableSpringJoints();
    // Moving to Debris makes OnCollisionEnter2D ignore this part from now on.
    gameObject.layer = LayerMask.NameToLayer("Debris");
    // The kill cascades down the chain of connectedTarget parts, each killed with undoColl true.
    if (connectedTarget != null) {
      //can only turn off armor coll if limb is parent, because we dont want weird weapon interactions, so that's in the kill method
      if (connectedTarget.tag == "armor") connectedTarget.GetComponent<ArmorControl>().kill(true);
      else connectedTarget.GetComponent<LimbControl>().kill(true);
    }
  }

  //also called by kill method to determine if connected target should be killed, since disconnected limbs shouldnt stay operational
  public void killConnected() {
    setOutlineColor(true);
    disableSpringJoints();
    if (connectedTarget != null ) {
      if (connectedTarget.tag == "armor") connectedTarget.GetComponent<ArmorControl>().kill(true);
      else connectedTarget.GetComponent<LimbControl>().kill(true);
    }
  }

  public void stopVelocity() {
    rb.velocity = new Vector2(0,0);
    rb.angularVelocity = 0;
  }

  public void toggleCollider(bool newState) {
    coll.enabled = newState;
  }

  public void disableSpringJoints() {
    springJL.enabled = false;
    springJR.enabled = false;
  }

  public Collider2D getColl() {
    return coll;
  }

  /// <summary>
  /// This returns maxHealth, not current health.
  /// </summary>
  public int getHealth() {
    return maxHealth;
  }
  /// <summary>
  /// Setting health also restores the part to full health.
  /// </summary>
  public void setHealth(int newHealth) {
    maxHealth = newHealth;
    curHealth = maxHealth;
  }

  public int getDamage() {
    return damage;
  }

  public string getMaterial() {
    return material;
  }
}
