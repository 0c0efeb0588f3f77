/*
 * Handles the player's torso part as a hit target: it takes damage from enemy body parts and
 * projectiles, tints its outline from white toward red as health falls, and tells the owning
 * PlayerControl to kill the player once health hits zero. Collisions also drive wall feedback,
 * reporting wall and prop bumps to the AI and spawning rubble on hard wall impacts. Awake makes
 * this collider ignore the player's other colliders, and the Target members let other parts read
 * its damage and material.
 */
using System;
using UnityEngine;

public class TorsoControl : MonoBehaviour, Target {

    public GameObject player;
    public GameObject outline;
    public int maxHealth;
    public int damage;
    public string material;

    private Collider2D coll;
    private Rigidbody2D rb;
    private SpriteRenderer outlineSpRend;
    private PlayerControl _playerControl;
    private SfxControl _sfxControl;
    private int curHealth;
    /// <summary>
    /// Set once the kill has been requested, so killPlayer runs only once per death.
    /// </summary>
    private bool wasCut;

    private void Awake() {
        coll = GetComponent<Collider2D>();
        curHealth = maxHealth;
        rb = GetComponent<Rigidbody2D>();

        outlineSpRend = outline.GetComponent<SpriteRenderer>();

        // Requires this object's parent to carry PlayerControl.
        _playerControl = transform.parent.gameObject.GetComponent<PlayerControl>();

        // The sound controller is optional; hit sounds are skipped when it is missing.
        if (GameObject.Find("SfxController") != null) {
            _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
        }

        toggleIgnoreCollisions(true);
    }

    private void Update() {
        if (!GameControl.paused) {
            // Checked in Update rather than on the hit, so while the game is paused a fatal hit
            // waits before killing.
            if (curHealth == 0 && !wasCut) {
                _playerControl.killPlayer();
                wasCut = true;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D target) {

        int damageTaken = 0;

        // check for hits from other players
        if (!_playerControl.getWasHit()) {
            // Only one hit is taken while the player's wasHit flag is set, and debris on either
            // side and effects never deal damage.
            if (gameObject.layer != LayerMask.NameToLayer("Debris")) {
                if (target.gameObject.layer != LayerMask.NameToLayer("Debris")) {
                    if (target.gameObject.layer != LayerMask.NameToLayer("Effect")) {
                        if (target.gameObject.GetComponent<Target>() is Target || target.gameObject.tag == "projectile") {

                            int targetTeam;
                            // A projectile's team comes from its owner, and it is moved to the
                            // Debris layer before the team check, so it passes this gate only
                            // once, even against a teammate.
                            if (target.gameObject.tag == "projectile") {
                                targetTeam = target.transform.GetComponent<ProjectileControl>().getPlayerControl().getTeamNum();
                                target.gameObject.layer = LayerMask.NameToLayer("Debris");
                            } else {
                                // Other body parts are read through their parent's PlayerControl.
                                targetTeam = target.transform.parent.GetComponent<PlayerControl>().getTeamNum();
                            }

                            if (_playerControl.getTeamNum() != targetTeam) {
                                _playerControl.setWasHit(true);

                                if (target.gameObject.tag == "projectile") {
                                    ProjectileControl projectile = target.gameObject.GetComponent<ProjectileControl>();
                                    damageTaken = projectile.getDamage();
                                    curHealth -= damageTaken;
                                } else {
                                    Target t = target.gameObject.GetComponent<Target>();
                                    damageTaken = t.getDamage();
                                    curHealth -= damageTaken;
                                }

                                // Zero damage pushes with the "block" effect, anything else with
                                // "blood".
                                if (damageTaken == 0) {
                                    _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "block");
                                } else {
                                    _playerControl.pushRigidbody(rb, target.rigidbody, target.contacts[0].point, target.contacts[0].normal, "blood");
                                }

                                // Health is clamped at zero and the killer is recorded as the
                                // colliding object's parent.
                                if (curHealth <= 0) {
                                    curHealth = 0;
                                    _playerControl.setKilledByPlayer(target.gameObject.transform.parent.gameObject);
                                }

                                setOutlineColor();

                                if (_sfxControl != null) {
                                    _sfxControl.playHitSfx(rb, target.rigidbody);
                                }

                                _playerControl.createDamageText(rb, target.rigidbody, damageTaken);
                            }
                        }
                    }
                }
            }
        }


        // check for hits from walls
        if (target.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            // These wall checks run for every collision, whatever the hit checks above decided; a
            // dead torso stops reporting wall and prop bumps to the AI.
            if (curHealth > 0) {
                _playerControl.setWallHitAI();
            }

            if (target.gameObject.name == "WallTop") {
                // Rubble needs a relative speed above 15 toward the wall: for WallTop a
                // relativeVelocity.y of 18 qualifies while 12 does not, and the torso's world x
                // scale is passed for sizing.
                if (target.relativeVelocity.y > 15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallBottom") {
                if (target.relativeVelocity.y < -15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallLeft") {
                if (target.relativeVelocity.x < -15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            } else if (target.gameObject.name == "WallRight") {
                if (target.relativeVelocity.x > 15) {
                    GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, false);
                }
            }
        } else if (target.gameObject.tag == "prop") {
            if (curHealth > 0) {
                _playerControl.setWallHitAI();
            }
        }
    }
    

    /// <summary>
    /// Collects every Collider2D under the player object, skips this one, and sets whether this
    /// collider ignores each.
    /// </summary>
    private void toggleIgnoreCollisions(bool ignore) {
        Collider2D[] colliders = player.GetComponentsInChildren<Collider2D>();

        for (int i=0; i<colliders.Length; i++) {
            if (!coll.Equals(colliders[i])) {
                Physics2D.IgnoreCollision(coll, colliders[i], ignore);
            }
        }
    }

    /// <summary>
    /// Grows the sprite bounds to cover the optional front and back child sprites.
    /// </summary>
    private Bounds getBounds() {
        Bounds bounds = GetComponent<SpriteRenderer>().bounds;
        
        Transform frontTransform = transform.Find("front");
        Transform backTransform = transform.Find("back");

        if (frontTransform != null) {
            bounds.Encapsulate(frontTransform.GetComponent<SpriteRenderer>().bounds);
        }

        if (backTransform != null) {
            bounds.Encapsulate(backTransform.GetComponent<SpriteRenderer>().bounds);
        }

        return bounds;
    }

    private void setOutlineColor(bool kill = false) {
        float g;

        if (kill) {
            g = 0f;
        } else {
            // Multiplying by 1f forces float division: 30 of 100 gives 0.3 and a color of (1, 0.3,
            // 0.3), redder as health drops, while a kill uses 0 for pure red.
            g = curHealth/(maxHealth*1f);
        }

        outlineSpRend.color = new Color(1f, g, g);

        // set pants color
        foreach(Transform child in transform) {
            // Each child tagged pants must contain a pants/outline sprite, which gets the same
            // tint.
            if (child.tag == "pants") {
                child.Find("pants/outline").GetComponent<SpriteRenderer>().color = new Color(1f, g, g);
            }
        }
    }

    /*
        these are all methods overridden from Target interface; not all are used
        here, but necessary for compatibility
    */
    public void kill(bool undoColl = true) {
        setOutlineColor(true);
    }

    public void stopVelocity() {
        rb.velocity = new Vector2(0, 0);
        rb.angularVelocity = 0;
    }

    public void toggleCollider(bool newState) {
        coll.enabled = newState;
    }

    /// <summary>
    /// Returns the maximum, not the current, health.
    /// </summary>
    public int getHealth() {
        return maxHealth;
    }

    /// <summary>
    /// Resets current health to the new maximum, undoing any damage taken.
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
