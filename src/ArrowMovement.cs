using UnityEngine;

/// <summary>
/// Slides the arrow sideways with the mouse and keeps it aimed at centerPosition.
/// </summary>
public class ArrowMovement : MonoBehaviour
{
    public Vector3 centerPosition;
    public float speed = 5f; // Movement speed
    private bool _isLocked = true;
    Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        MoveArrowWithMouse();
    }

    public void UnlockArrow()
    {
        _isLocked = false;
    }

    /// <summary>
    /// Resets the pose and locks it, so Update leaves it there until UnlockArrow.
    /// </summary>
    public void LockArrow()
    {
        _isLocked = true;
        transform.position = startPosition;
        transform.rotation = Quaternion.identity;
    }
    
    void MoveArrowWithMouse()
    {
        if (_isLocked)
        {
            return;
        }
        // Get the mouse position in screen space and calculate horizontal movement
        float mouseX = Input.mousePosition.x;
        float screenWidth = Screen.width;

        // Map mouse position to a -1 to 1 range for horizontal movement
        float horizontalMovement = ((mouseX / screenWidth) * 2 - 1);

        // Apply the horizontal movement to the arrow's position
        Vector3 newPosition = new Vector3(horizontalMovement * speed + startPosition.x, transform.position.y, transform.position.z);
        transform.position = newPosition;

        var direction = centerPosition - transform.position;
        transform.up = direction.normalized;

        var rot = transform.eulerAngles;
        // Fixed 25° tilt after aiming.
        rot.z -= 25;
        transform.eulerAngles = rot;
    }
}
