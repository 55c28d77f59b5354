/*
 * Returns the GameObject's existing component of type T, adding one only when none is found.
 */
using UnityEngine;
public static class GameObjectExtension
{
    public static T GetOrAddComponent<T>(this GameObject target) where T: Component
    {
        T component = target.GetComponent<T>();
        if (component != null)
        {
            return component;
        }
        return target.AddComponent<T>();
    }
}
