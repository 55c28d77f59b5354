using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Hops the object moveDistance to the right along a sine arc that peaks at curveHeight halfway and
/// ends back at ground height.
/// </summary>
public class CoconutMover : MonoBehaviour
{
    public float moveDistance = 2f; // The distance the coconut will move
    public float moveSpeed = 5f; // The speed at which the coconut will move
    public float curveHeight = 0.5f; // The height of the curve during movement

    private Vector3 startPosition;
    private Vector3 targetPosition;
    private bool shouldMove;
    private float movementProgress;

    private void Start()
    {
        startPosition = transform.position;
        targetPosition = startPosition;
    }

    private void Update()
    {
        if (shouldMove)
        {
            // Progress climbs by moveSpeed/moveDistance per second; with the defaults 5/2 a hop
            // takes 0.4 s.
            movementProgress += moveSpeed * Time.deltaTime / moveDistance;

            var newX = Mathf.Lerp(startPosition.x, targetPosition.x, movementProgress);
            var curveOffset = Mathf.Sin(movementProgress * Mathf.PI) * curveHeight;

            var newY = Mathf.Lerp(startPosition.y, targetPosition.y, movementProgress) + curveOffset;

            transform.position = new Vector3(newX, newY, startPosition.z);

            // The last frame can overshoot progress past 1, so the object is put on the target.
            if (movementProgress >= 1f)
            {
                transform.position = targetPosition;
                shouldMove = false;
                movementProgress = 0f;
            }
        }
    }

    public void MoveRight()
    {
        // Starts from the current position, so a call during a hop begins a new hop from mid-arc
        // that comes down to the height the running hop was heading for.
        float groundY = shouldMove ? targetPosition.y : transform.position.y;
        startPosition = transform.position;
        targetPosition = new Vector3(transform.position.x + moveDistance, groundY, transform.position.z);
        movementProgress = 0f;
        shouldMove = true;
    }
}
