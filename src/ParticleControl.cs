/*
 * Destroys its own game object once the particle system has stopped, checking only while the game
 * is unpaused.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {

  public ParticleSystem ps;

  void Start() {
  }

  void Update() {
    if (!GameControl.paused) {
      if (ps.isStopped) {
        Destroy(gameObject);
      }
    }

  }
}
