using UnityEngine;
/// <summary>
/// Marks a field to be drawn as read-only in the inspector.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
