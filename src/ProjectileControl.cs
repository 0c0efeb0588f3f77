using UnityEngine;

/// <summary>
/// A projectile, parented under the fighter that fired it. The body part it hits handles the hit;
/// on a wall it breaks.
/// </summary>
public class ProjectileControl : MonoBehaviour {
	public int damage; // Damage dealt to the body part it hits.
	public float speed; // Launch speed, read by WeaponControl.

	public int getDamage() {
		return damage;
	}

	// Looked up when asked: WeaponControl parents the projectile only after Instantiate.
	public PlayerControl getPlayerControl() {
		return transform.parent.GetComponent<PlayerControl>();
	}

	void OnCollisionEnter2D(Collision2D target) {
		if (target.gameObject.layer == LayerMask.NameToLayer("Wall")) {
			// isProjectile keeps the wall sound off
			GameObject.Find("WallController").GetComponent<WallControl>().spawnRubble(target, transform.lossyScale.x, true);
			Destroy(gameObject);
		}
	}
}
