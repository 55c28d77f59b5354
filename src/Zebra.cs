/*
 * Sets IsTriggered once any zebra-tagged collider touches it; SquirrelPuzzleLevel needs every
 * Zebra in a level triggered, and this class never clears the flag.
 */
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;

public class Zebra : MonoBehaviour
{
    public bool IsTriggered { get; private set; }

    void Start()
    {
       gameObject.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += OnCollission;
    }

    private void OnCollission(ColliderEventSystem eventtarget, Collider2D other)
    {
        if (other.CompareTag("zebra"))
        {
            IsTriggered = true;
        }
    }
}
