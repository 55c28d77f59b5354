/*
 * Makes this object a bomb. When a collider touches it and that collider is tagged "obstacle", it
 * plays the shared bomb sound, destroys both objects and spawns the explosion effect.
 */
using EduUtils.Events;

using UnityEngine;

public class BombActionDestroyer : MonoBehaviour
{
    private HappyParrotMainScript Main;

    void Start()
    {
        transform.gameObject.AddComponent<ColliderEventSystem>().ColliderEntered += Explode;
        Main = GameObject.Find("SCRIPT").GetComponent<HappyParrotMainScript>();
    }

    void Explode(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.tag == "obstacle")
        {
            Main.sManager.Play(Main.bombFXClip);
            Destroy(other.gameObject);
            Destroy(eventTarget.gameObject);
            // The other object's transform can still be read here because Destroy only takes
            // effect at the end of the frame.
            Instantiate(Main.explodeFX, other.transform.position, Quaternion.identity);

        }
    }
}
