using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Mouse events whose target is the GameObject.
    /// </summary>
    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
    }
}
