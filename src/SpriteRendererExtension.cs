using UnityEngine;
public static class SpriteRendererExtension
{
    public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c)
    {
        GameObject go = sRenderer.gameObject;
        // Passing true includes inactive children, and the renderer itself is also recolored.
        SpriteRenderer[] sRdrs = go.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer sr in sRdrs)
        {
            sr.color = c;
        }
    }
}
