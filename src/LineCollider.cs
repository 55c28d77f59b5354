/*
 * On mouse release, copies the stroke just drawn by the DrawLine on the same GameObject into an
 * EdgeCollider2D on a fresh instance of the collider prefab, so drawn lines become physics
 * surfaces. canPutCollider gates creation, and spawned colliders accumulate in linesColliderList
 * until the manager destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineCollider : MonoBehaviour
{
    public GameObject lineColliderPrefab;
    private EdgeCollider2D edgeCollider2D;

    private DrawLine line;
    /// <summary>
    /// Scratch buffer, filled per release and cleared after it is copied into the collider.
    /// </summary>
    private List<Vector2> colliderPoints = new List<Vector2>();

    public bool canPutCollider;

    public List<GameObject> linesColliderList = new List<GameObject>();

    private void Start()
    {
        line = gameObject.GetComponent<DrawLine>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Needs at least two points because an edge collider is built from segments; a click
            // without dragging records one point and yields no collider.
            if (canPutCollider && line.mousePoints.Count > 1)
            {
                // Spawned at the origin with no rotation, so the world-space stroke points serve
                // directly as the collider's local points.
                GameObject linieCol = Instantiate(lineColliderPrefab, Vector3.zero, Quaternion.identity);
                for (int i = 0; i < line.mousePoints.Count; i++)
                {
                    Vector2 verticePoz = new Vector2(line.mousePoints[i].x, line.mousePoints[i].y);
                    colliderPoints.Add(verticePoz);
                }
                edgeCollider2D = linieCol.AddComponent<EdgeCollider2D>();
                edgeCollider2D.points = colliderPoints.ToArray();
                linesColliderList.Add(linieCol);
                colliderPoints.Clear();
            }
        }
    }
}
