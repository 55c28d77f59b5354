/*
 * Turns a held left mouse button into freehand lines: each press spawns a LineRenderer from the
 * prefab, and each held frame appends the cursor's world position to it. mousePoints holds only
 * the current stroke's points, which LineCollider reads on release. Drawing happens only while
 * canDraw is set and gameStart is cleared, and SquirrelPuzzleManager toggles both flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    public LineRenderer lineRendererPrefab;

    [ReadOnly]
    public LineRenderer lineRenderer;

    [ReadOnly]
    public List<Vector3> mousePoints = new List<Vector3>();

    /// <summary>
    /// Every spawned line's GameObject; SquirrelPuzzleManager destroys these and clears the list
    /// between attempts.
    /// </summary>
    [ReadOnly]
    public List<GameObject> linesRendererList;

    public bool canDraw;
    public bool gameStart;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (canDraw == true && gameStart == false)
            {
                CreateLineRenderer();
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (canDraw == true && gameStart == false)
            {
                if (lineRenderer != null)
                {
                    Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Flattens the point to z = 0 so it sits on the 2D plane instead of at the
                    // camera's z.
                    mousePosition.z = 0;
                    // Skips a position already in the stroke, so a cursor held still adds no
                    // duplicate vertices; the check is a linear search over the whole stroke.
                    if (!mousePoints.Contains(mousePosition))
                    {
                        mousePoints.Add(mousePosition);
                        // positionCount grows to match and the new point is written at the last
                        // index, so the renderer mirrors mousePoints one-to-one.
                        lineRenderer.positionCount = mousePoints.Count;
                        lineRenderer.SetPosition(lineRenderer.positionCount - 1, mousePosition);
                    }
                }
            }
        }
    }

    public LineRenderer CreateLineRenderer()
    {
        Vector3 mousePositoin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePositoin.z = 0;

        // Clearing starts a new stroke; the previous line keeps the positions already copied into
        // its renderer.
        mousePoints.Clear();

        lineRenderer = Instantiate(lineRendererPrefab, mousePositoin, Quaternion.identity);
        linesRendererList.Add(lineRenderer.gameObject);

        return lineRenderer;
    }
}
