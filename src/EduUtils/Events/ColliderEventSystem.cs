using System;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Forwards this GameObject's 2D collisions and trigger entries as events carrying the other
    /// collider.
    /// </summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event Action<ColliderEventSystem, Collider2D> ColliderEntered;

        public event Action<ColliderEventSystem, Collider2D> TriggerEntered;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            ColliderEntered?.Invoke(this, collision.collider);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }
    }
}
