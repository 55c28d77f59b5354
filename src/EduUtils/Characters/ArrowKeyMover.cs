using UnityEngine;

namespace EduUtils.Characters
{
    /// <summary>
    /// Moves its object left and right, with the arrow keys or A/D and through moveLeft/moveRight,
    /// at speed units a second.
    /// </summary>
    public class ArrowKeyMover : MonoBehaviour
    {
        public float speed = 5f;

        /// <summary>Moves left by one frame's worth of speed.</summary>
        public void moveLeft()
        {
            Move(-speed * Time.deltaTime);
        }

        /// <summary>Moves right by one frame's worth of speed.</summary>
        public void moveRight()
        {
            Move(speed * Time.deltaTime);
        }

        private void Update()
        {
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                moveLeft();
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                moveRight();
            }
        }

        private void Move(float dx)
        {
            transform.setX(transform.position.x + dx);
        }
    }
}
