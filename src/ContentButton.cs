/*
 * Holds a chapter page index set on the component in the inspector.
 */
using UnityEngine;

public class ContentButton : MonoBehaviour
{
    public int chapterPageIndex;
}
