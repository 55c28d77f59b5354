/*
 * Destroys its object each frame it is at or past x ±12 or y ±7.
 */
using UnityEngine;

public class BulletEventSystem : MonoBehaviour {
	void Update () {
        if (transform.position.y >= 7 || transform.position.y <= -7 || transform.position.x >= 12 || transform.position.x <= - 12) {
            Destroy(this.gameObject);
        }
	}
}
