/*
 * Controls a weapon that is a child of a player. At Start it moves to its spawn offset, hinges
 * itself to the player's arms and stops colliding with the player's own colliders. Update counts
 * the firing cooldown down on a reload circle. After a hand is cut, it waits a short delay and
 * then frees that hand's hinge, reporting attachment to PlayerControl. After kill, it waits until
 * it no longer overlaps its siblings before colliding with the player again. Collisions with enemy
 * parts or projectiles push the target and play effects, and fast wall hits spawn rubble.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/**
 * Attached to weapon object.
 * Responsible for any interaction with a weapon object, such as firing, cutting,
   checking collisions, etc.
 */
public class WeaponControl : MonoBehaviour, Target {
    // References to components and objects in weapon
    public GameObject outline;
    /// <summary>
    /// The hinges to arm_r and arm_l are connected in setupWeaponJoint, but only the wield hand's
    /// hinges are enabled. Each one is disabled separately after its cut delay.
    /// </summary>
    public HingeJoint2D weaponHjR;
    public HingeJoint2D weaponHjL;

    // Weapon variables
    public Vector2 spawnOffset;
    /// <summary>
    /// wieldHand picks the hinges that get enabled, the cut flags that start set, and how
    /// flipWeapon mirrors the anchors.
    /// </summary>
    public WieldHand wieldHand;
    public enum WieldHand {RightHand, LeftHand, TwoHand}
    public bool flippable;
    public bool rightHandOnly;
    public int damage;
    public float fireCooldown;
    public float fireRecoil;
    public GameObject fireEffect;
    public GameObject projectile;
    public GameObject projPos;
    public GameObject ReloadCircle;
    public string material;

    // Variables required to run the script.
    //  If changing fireCooldown during game, remember to change curCooldown too
    private float curCooldown;
    private float projSpeed;
    /// <summary>
    /// Delay in seconds between a hand being cut and its hinge being disabled.
    /// </summary>
    private float cutCountMax = 0.08f;
    private Collider2D coll;
    private Rigidbody2D rb;
    private SpriteRenderer outlineSpRend;
    private GameObject player;
    private PlayerControl _playerControl;
    private SfxControl _sfxControl;
    private bool weaponFlipped = false;
    /// <summary>
    /// Remaining cut delay for each hand. It only counts while positive.
    /// </summary>
    private float cutCountL;
    private float cutCountR;
    /// <summary>
    /// Whether each hand's hinge has been cut. Start sets the unused hand's flag, so one-handed
    /// weapons start with one flag already true.
    /// </summary>
    private bool wasCutL;
    private bool wasCutR;
    /// <summary>
    /// wasCut is set by kill. collReset turns true once collisions with the player are restored, so
    /// the overlap check in Update runs only until then.
    /// </summary>
    private bool wasCut;
    private bool collReset = false;
    private Transform reloadCanvas;
    private GameObject reload;
    

    /**
     * Sets up any variables on start (awake didn't work)
     */
    void Start() {
        // spawnOffset is scaled by lossyScale.x on both axes. For example, an offset of (0.5, 0.2)
        // at scale 2 moves the weapon by (1, 0.4).
        Vector3 tempV3 = transform.position;
        tempV3.x += spawnOffset.x * transform.lossyScale.x;
        tempV3.y += spawnOffset.y * transform.lossyScale.x;
        transform.position = tempV3;
        coll = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
        outlineSpRend = outline.GetComponent<SpriteRenderer>();
        // The parent must have a PlayerControl, and children named arm_r and arm_l, which
        // setupWeaponJoint uses.
        player = transform.parent.gameObject;
        _playerControl = player.GetComponent<PlayerControl>();
        if(GameObject.Find("SfxController") != null) {
            _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
        }

        // On the setup menu the weapon gets no collider, no trail and no reload circle. projSpeed
        // also stays unset there.
        if(_playerControl.onSetupMenu) {
            toggleCollider(false);
            if(transform.Find("weaponTrail") != null) {
                transform.Find("weaponTrail").gameObject.SetActive(false);
            }
        } else {
            // Only weapons with a ReloadCircle prefab read their projectile speed. They start with
            // a full cooldown and a circle parented to ReloadCanvas, scaled to 1.5 times the
            // weapon.
            if(ReloadCircle != null) {
                reloadCanvas = GameObject.Find("ReloadCanvas").transform;
                projSpeed = projectile.GetComponent<ProjectileControl>().speed;
                curCooldown = fireCooldown;
                reload = Instantiate(ReloadCircle, transform.position, Quaternion.identity) as GameObject;
                reload.transform.SetParent(reloadCanvas);
                reload.transform.localScale = transform.lossyScale * 1.5f;
            }
        }

        toggleIgnoreCollisions(true); // Done here to give the rest a chance to set up
        setupWeaponJoint();
        // With the unused hand marked as cut, cutting the wield hand alone makes both flags true.
        // TwoHand starts with both false.
        if(wieldHand == WieldHand.RightHand) {
            wasCutL = true;
        } else if (wieldHand == WieldHand.LeftHand) {
            wasCutR = true;
        }
        // A BattleSettings object must exist in the scene, or this lookup fails.
        if(!GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>().showWeaponTrails) {
            Transform weaponTrail = transform.Find("weaponTrail");
            if(weaponTrail != null) {
                weaponTrail.gameObject.SetActive(false);
            }
        }
    }

    /**
     * Used for updating after collision checks and translations to avoid collision issues
     */
    void Update() {
        float deltaTime = Time.deltaTime;
        if(!GameControl.paused) {
            if(curCooldown > 0) {
                curCooldown -= deltaTime;
                if(reload != null) {
                    reload.transform.position = transform.position;
                    // The fill rises from 0 to 1 as the cooldown runs out. For example, with
                    // fireCooldown 2 and 0.5 left, the fill is 1 - 0.25 = 0.75.
                    reload.GetComponent<Image>().fillAmount = (1 - curCooldown/fireCooldown);
                }
                // Once the weapon is cut, the cooldown ends at once and the circle is removed.
                if(curCooldown <= 0 || wasCut) {
                    curCooldown = 0;
                    if(reload != null) {
                        Destroy(reload);
                    }
                }
            }
            // One-handed weapons start with one flag true, so for them this block runs every frame
            // from the start.
            if(wasCutR || wasCutL) {
                if(cutCountR > 0) {
                    cutCountR -= deltaTime;
                    // The hinge is disabled only when the timer reaches zero, so the break lags
                    // the cut by cutCountMax.
                    if(cutCountR <= 0) {
                        cutCountR = 0;
                        weaponHjR.enabled = false;
                    }
                }

                if(cutCountL > 0) {
                    cutCountL -= deltaTime;
                    if(cutCountL <= 0) {
                        cutCountL = 0;
                        weaponHjL.enabled = false;
                    }
                }

                // PlayerControl gets true only once both hands are cut, and false on every other
                // frame this block runs.
                if(wasCutR && wasCutL) {
                    _playerControl.checkWeaponAttached(true);
                } else {
                    _playerControl.checkWeaponAttached(false);
                }
            }

            // Counts colliders in the weapon's sprite bounds that share its parent and have a
            // different name. Collisions with the player come back only when that count is zero,
            // and only once.
            if(wasCut && !collReset) {
                Bounds bounds = getBounds();
                Collider2D[] overlaps = Physics2D.OverlapAreaAll(bounds.min, bounds.max);
                int collCount = 0;
                for(int i = 0; i < overlaps.Length; i++) {
                    if(overlaps[i].transform.parent != null) {
                        if(transform.parent == overlaps[i].transform.parent) {
                            if(gameObject.name != overlaps[i].gameObject.name) {
                                collCount++;
                            } 
                        }
                    }
                }
                if(collCount == 0) {
                    toggleIgnoreCollisions(false);
                    collReset = true;
                }
            }
        }
    }

    /**
     * Activated when colliding with a Target object or a projectile of another team,
       pushing the target and playing hit effects; hitting walls may spawn rubble
     */
    void OnCollisionEnter2D(Collision2D target) {
        // Hit handling is skipped while the player is already marked as hit, when either object is
        // debris, or when the target is an effect.
        if(!_playerControl.getWasHit() && gameObject.layer != LayerMask.NameToLayer("Debris") && target.gameObject.layer != LayerMask.NameToLayer("Debris") && target.gameObject.layer != LayerMask.NameToLayer("Effect")) {
            // The `is Target` test is true only when a Target component is present.
            if(target.gameObject.GetComponent<Target>() is Target || target.gameObject.tag == "projectile") {
                int targetTeamNum;
                if(target.gameObject.tag == "projectile") {
                    targetTeamNum = target.transform.GetComponent<ProjectileControl>().getPlayerControl().getTeamNum();
                    // Moving the projectile to Debris makes later contacts with it fail the guard
                    // above, so it registers only once.
                    target.gameObject.layer = LayerMask.NameToLayer("Debris");
                } else {
                    // For non-projectile targets, the team comes from the target's parent
                    // PlayerControl, so such targets must have a parent that has one.
                    targetTeamNum = target.transform.parent.GetComponent<PlayerControl>().getTeamNum();
                }
                if(_playerControl.getTeamNum() != targetTeamNum) {
                    _playerControl.setWasHit(true);
                    if(target.gameObject.tag == "projectile") {
                        // Projectiles, weapons and armor are pushed as "block", and body parts as
                        // "none". Other Target tags push nothing but still get the sound and the
                        // damage text with 0.
                        _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "block");
                    } else if (target.gameObject.tag.Equals("head") || target.gameObject.tag.Equals("torso") || target.gameObject.tag.Equals("limb")) {
                        _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "none");
                    } else if(target.gameObject.tag.Equals("weapon") || target.gameObject.tag.Equals("armor")) {
                        _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "block");
                    }
                    if(_sfxControl != null) {
                        _sfxControl.playHitSfx(rb, target.rigidbody);
                    }
                    _playerControl.createDamageText(rb, target.rigidbody, 0);
                }
            }
        }
        // Wall checks run even when the hit guard above failed.
        if(target.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            // The AI hears about wall hits only while the weapon is still uncut.
            if(!wasCut) {
                _playerControl.setWallHitAI();
            }
            if(target.gameObject.name == "WallTop") {
                // Rubble needs a relative speed above 15 in the direction of that wall. WallTop,
                // for example, needs relativeVelocity.y > 15, and WallBottom needs y < -15.
                if(target.relativeVelocity.y > 15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallBottom") {
                if(target.relativeVelocity.y < -15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallLeft") {
                if(target.relativeVelocity.x < -15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallRight") {
                if(target.relativeVelocity.x > 15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            }

        } else if(target.gameObject.tag == "prop") {
            if(!wasCut) {
                _playerControl.setWallHitAI();
            }
        }
    }

    /**
     * Flips the weapon horizontally
     */
    public void flipWeapon(bool playerFlipped) {
        Vector3 thePos = transform.localPosition;
        HingeJoint2D weaponJoint;
        // TwoHand weapons use the right hinge as weaponJoint, and only for its anchor y.
        if(wieldHand == WieldHand.RightHand) {
            weaponJoint = weaponHjR;
        } else if (wieldHand == WieldHand.LeftHand) {
            weaponJoint = weaponHjL;
        } else {
            weaponJoint = weaponHjR;
        }
        if(wieldHand == WieldHand.RightHand || wieldHand == WieldHand.LeftHand) {
            // For one-handed weapons the weapon turns 180° about Y, its anchor x is negated, and
            // it moves by twice the new anchor x. For example, an anchor at 0.3 becomes -0.3. The
            // weapon then moves -0.6 when the player is flipped outside the Setup scene, and +0.6
            // otherwise.
            transform.localEulerAngles = new Vector3(0, 180, 0);
            // Flip the hand hinge anchor to the opposite side of the character
            weaponJoint.anchor = new Vector2(weaponJoint.anchor.x * -1, weaponJoint.anchor.y);
            //Flips the position of the weapon in the opposite direction
            if(playerFlipped && SceneManager.GetActiveScene().name != "Setup") {
                thePos.x += weaponJoint.anchor.x * 2;
            } else {
                thePos.x -= weaponJoint.anchor.x * 2;
            }
        } else {
            // Flip weapon rotation so that it is facing the opposite direction
            transform.localEulerAngles = new Vector3(0, 180, 0);
            // Flip the hand hinge anchor to the opposite side of the character
            float tempX = weaponHjR.anchor.x;
            // tempX keeps the old right anchor x. Each hinge then takes the other's negated x, and
            // both keep the right hinge's y.
            weaponHjR.anchor = new Vector2(weaponHjL.anchor.x * -1, weaponJoint.anchor.y);
            weaponHjL.anchor = new Vector2(tempX * -1, weaponJoint.anchor.y);
            //Flips the position of the weapon in the opposite direction
            if(playerFlipped && SceneManager.GetActiveScene().name != "Setup") {
                // TwoHand weapons move by twice |spawnOffset.x| rather than by an anchor.
                thePos.x += Mathf.Abs(spawnOffset.x) * 2;
            } else {
                thePos.x -= Mathf.Abs(spawnOffset.x) * 2;
            }
        }
        transform.localPosition = thePos;
        // weaponFlipped is never set back to false here. It reverses the projectile direction in
        // calculateProjVel.
        weaponFlipped = true;
    }

    /**
     * Toggles if this script's gameObject collides with any other gameObject on its team
     */
    private void toggleIgnoreCollisions(bool ignore) {
        // Covers every collider under the player, including the other weapon and armor pieces, but
        // not this weapon's own collider.
        Collider2D[] pieceColliders = player.GetComponentsInChildren<Collider2D>();
        for(int i = 0; i < pieceColliders.Length; i++) {
            if (!coll.Equals(pieceColliders[i])) {
                Physics2D.IgnoreCollision(coll, pieceColliders[i], ignore);
            }
        }
    }

    /**
     * Sets up the wieldHand's hinge joint to player's arm of that hand
     */
    private void setupWeaponJoint() {
        weaponHjR.connectedBody = player.transform.Find("arm_r").gameObject.GetComponent<Rigidbody2D>();
        weaponHjL.connectedBody = player.transform.Find("arm_l").gameObject.GetComponent<Rigidbody2D>();

        if(wieldHand == WieldHand.RightHand) {
            _playerControl.weaponHjR = weaponHjR;
            weaponHjR.enabled = true;
        } else if (wieldHand == WieldHand.LeftHand) {
            _playerControl.weaponHjL = weaponHjL;
            weaponHjL.enabled = true;
        } else if (wieldHand == WieldHand.TwoHand) {
            // These sorting orders draw the left thumb, and the thumb of the arm's connected
            // target, above the two-handed weapon.
            player.transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 51;
            if(player.transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null && player.transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
                player.transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 52;
            }
            _playerControl.weaponHjR = weaponHjR;
            _playerControl.weaponHjL = weaponHjL;
            weaponHjR.enabled = true;
            weaponHjL.enabled = true;
        }
        // Outside the setup menu, a flipped player mirrors the weapon's local x.
        if(_playerControl.getFlipped() && !(_playerControl.onSetupMenu)) {
            Vector3 transThing = transform.localPosition;
            transThing.x *= -1;
            transform.localPosition = transThing;
        }
    }

    /**
     * Gets the bounds of this weapon based on its sprite and its front and back sprites
     */
    private Bounds getBounds() {
        // The weapon, and its front and back children if present, must each have a SpriteRenderer.
        Bounds boundThing = GetComponent<SpriteRenderer>().bounds;
        Transform frontBit = transform.Find("front");
        Transform backBit = transform.Find("back");
        if(frontBit != null) {
            boundThing.Encapsulate(frontBit.GetComponent<SpriteRenderer>().bounds);
        }
        if(backBit != null) {
            boundThing.Encapsulate(backBit.GetComponent<SpriteRenderer>().bounds);
        }
        return boundThing;
    }

    /**
     * Sets outline color to red
     */
    private void setOutlineColor() {
        float redAmount = 0.0f;
        // Gives the opaque color (1, 0, 0, 1), which is pure red.
        outlineSpRend.color = new Color(1, redAmount, redAmount, 1);
    }

    /**
     * Fires extra projectiles (if the type of weapon has extra projectiles)
     */
    private void fireExtraProjectiles() {
        GameObject currentProjectile;
        // Spawn the projectile prefab + give it a velocity
        float angleOffset = 30;
        
        currentProjectile = Instantiate(projectile, projPos.transform.position, transform.rotation) as GameObject;
        currentProjectile.transform.SetParent(transform.parent);
        currentProjectile.transform.localScale = Vector3.one;
        // This is set up the same way as the main shot, but rotated by +30° and then by -30°.
        Vector2 thisProjVel = calculateProjVel(currentProjectile, angleOffset);
        currentProjectile.GetComponent<Rigidbody2D>().velocity = thisProjVel * projSpeed;
        currentProjectile.transform.right = currentProjectile.GetComponent<Rigidbody2D>().velocity;

        currentProjectile = Instantiate(projectile, projPos.transform.position, transform.rotation) as GameObject;
        currentProjectile.transform.SetParent(transform.parent);
        currentProjectile.transform.localScale = Vector3.one;
        thisProjVel = calculateProjVel(currentProjectile, -angleOffset);
        currentProjectile.GetComponent<Rigidbody2D>().velocity = thisProjVel * projSpeed;
        currentProjectile.transform.right = currentProjectile.GetComponent<Rigidbody2D>().velocity;
    }

    /**
     * Moves the weapon in the opposite direction of the projectile velocity
     * (because momentum!)
     */
    private void weaponRecoil(Vector2 projVel) {
        // Pushes against the unit fire direction, scaled by fireRecoil. The force is applied at
        // projPos, so it also adds spin.
        rb.AddForceAtPosition(projVel * -1 * fireRecoil, projPos.transform.position);
    }

    /**
     * Calculates the velocity for the projectile to fire
     */
    private Vector2 calculateProjVel(GameObject theProj, float angleOffset = 0) {
        // Rotates the unit right vector by the body's rotation plus the offset, in degrees about
        // Z. For example, 90° gives (0, 1). Each flip, player or weapon, negates it, so both
        // together cancel.
        Vector2 newDir = (Vector2)(Quaternion.AngleAxis(rb.rotation + angleOffset, Vector3.forward) * Vector3.right);
        newDir = newDir.normalized;

        if(_playerControl.getFlipped()) {
            newDir *= -1;
        }
        if(weaponFlipped) {
            newDir *= -1;
        }
        return newDir;
    }

    /**
     * Spawns a new projectile and gives it a velocity
     */
    public void fireProjectile() {
        GameObject currentFireEffect = null;
        // Each shot makes a new reload circle, which Update fills and destroys when the cooldown
        // ends.
        reload = Instantiate(ReloadCircle, transform.position, Quaternion.identity) as GameObject;
        reload.transform.SetParent(reloadCanvas);
        reload.transform.localScale = transform.lossyScale * 1.5f;
        if(fireEffect != null) {
            currentFireEffect = Instantiate(fireEffect, projPos.transform.position, transform.rotation) as GameObject;
            // The muzzle particle size scales with the player's size.
            currentFireEffect.GetComponent<ParticleSystem>().startSize *= _playerControl.getSizeNum();
        }
        GameObject currentProjectile;
        // Spawn the projectile prefab + give it a velocity
        currentProjectile = Instantiate(projectile, projPos.transform.position, transform.rotation) as GameObject;
        
        currentProjectile.transform.SetParent(transform.parent);
        currentProjectile.transform.localScale = Vector3.one;
        Vector2 thisProjVel = calculateProjVel(currentProjectile);
        currentProjectile.GetComponent<Rigidbody2D>().velocity = thisProjVel * projSpeed;
        currentProjectile.transform.right = currentProjectile.GetComponent<Rigidbody2D>().velocity;
        // Weapons whose name contains Wizard_Staff fire three projectiles. Recoil still follows
        // the centre one only.
        if(gameObject.name.Contains("Wizard_Staff")) {
            fireExtraProjectiles();
        }
        weaponRecoil(thisProjVel);
        // Restarting the cooldown is the last step, so a shot always leaves a full cooldown
        // behind.
        curCooldown = fireCooldown;
    }

    /**
     * Cuts the correct joints (if applicable) on the player
     */
    public void cutJoint(char hand) {
        // 'm' cuts the right hinge, 'o' the left and 'b' both. A hand already cut keeps its
        // running timer.
        if(hand == 'm') {
            if (!wasCutR) {
                cutCountR = cutCountMax;
                wasCutR = true;
            }
        } else if (hand == 'o') {
            if(!wasCutL) {
                cutCountL = cutCountMax;
                wasCutL = true;
            }
        } else if (hand == 'b') {
            if (!wasCutR) {
                cutCountR = cutCountMax;
                wasCutR = true;
            }
            if(!wasCutL) {
                cutCountL = cutCountMax;
                wasCutL = true;
            }
        }

        // The outline turns red only once both hands are cut. For one-handed weapons, cutting the
        // wield hand is enough.
        if(wasCutR && wasCutL) {
            setOutlineColor();
        }
    }
    /**
     * Kills this weapon by marking it as cut (wasCut is true)
     */
    public void kill(bool undoColl = true) {
        // Setting wasCut ends the cooldown in Update and starts the overlap check that restores
        // collisions with the player.
        setOutlineColor();
        wasCut = true;
    }

    /**
     * Stops this object's linear and angular velocity
     */
    public void stopVelocity() {
        rb.velocity = new Vector2(0, 0);
        rb.angularVelocity = 0;
    }

    /**
     * Toggles the weapon's collider based on the given value
     */
    public void toggleCollider(bool newState) {
        // Start calls this with false on the setup menu.
        coll.enabled = newState;
    }

    // Getters and setters ahead.
    public int getHealth() {
        // Weapons keep no health here, so this returns 0.
        return 0;
    }

    public void setHealth(int newHealth) {
    }

    public int getDamage() {
        return damage;
    }

    /// <summary>
    /// Returns the remaining cooldown in seconds. Once it has finished counting down it is 0.
    /// </summary>
    public float getCooldown() {
        return curCooldown;
    }

    public bool getWasCut() {
        return wasCut;
    }
    public string getMaterial() {
        return material;
    }
    public bool getWeaponFlipped() {
        return weaponFlipped;
    }
}
