using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Geometry helpers for 2D objects.
    /// </summary>
    public static class Geom
    {
        /// <summary>
        /// Puts obj at origin and sets its Rigidbody2D velocity to direction.normalized * velocity.
        /// </summary>
        public static void launchObj(GameObject obj, Vector3 origin, Vector3 direction, float velocity)
        {
            obj.transform.position = origin;
            obj.GetComponent<Rigidbody2D>().velocity = direction.normalized * velocity;
        }
    }
}
