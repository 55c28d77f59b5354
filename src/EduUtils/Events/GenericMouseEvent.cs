using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises MouseEvent when the mouse acts on a 2D collider of this GameObject. The target is the
    /// GameObject itself when T is GameObject, else the T component on it.
    /// </summary>
    public class GenericMouseEvent<T> : MonoBehaviour where T : UnityEngine.Object
    {
        public delegate void MouseDelegate(T target, MouseEventType type);

        public event MouseDelegate MouseEvent;

        private void Awake()
        {
            MouseEventProccessor.Instance.Register(this, Raise);
        }

        private void Raise(MouseEventType type)
        {
            if (MouseEvent != null)
            {
                T target = typeof(T) == typeof(GameObject) ? (T)(object)gameObject : GetComponent<T>();
                MouseEvent(target, type);
            }
        }
    }
}
