/*
 * Sets one color on a SpriteRenderer and on every SpriteRenderer beneath it, inactive ones
 * included.
 */
using UnityEngine;
public static class SpriteRendererExtension
{
    public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c)
    {
        foreach (SpriteRenderer sr in sRenderer.GetComponentsInChildren<SpriteRenderer>(true))
        {
            sr.color = c;
        }
    }
}
