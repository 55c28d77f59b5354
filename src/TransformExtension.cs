using UnityEngine;

/// <summary>
/// 2D helpers for Transform.
/// </summary>
public static class TransformExtension
{
    /// <summary>Moves the transform to world x, keeping y and z.</summary>
    public static void setX(this Transform transform, float x)
    {
        Vector3 position = transform.position;
        position.x = x;
        transform.position = position;
    }

    /// <summary>
    /// Turns the transform about z only, so that its up axis points at the target (the axis
    /// ArrowMovement aims the arrow with).
    /// </summary>
    public static void LookAt2D(this Transform transform, Transform target)
    {
        Vector3 direction = target.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
