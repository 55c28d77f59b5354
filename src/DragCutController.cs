/*
 * Turns a mouse press and release into a cut stroke. The press and release points become a
 * short-lived line with an edge collider. Any trigger named "Chain" that the line touches gets its
 * chainCut flag set, and then WasCut is raised.
 */
using EduUtils.Events;

using UnityEngine;
using UnityEngine.Events;

public class DragCutController : MonoBehaviour
{
    public event UnityAction WasCut;

    [SerializeField] private GameObject cut;
    [SerializeField] private float cutDestroyTime;
    public bool dragging;

    Vector2 swipeStart;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragging = true;

            swipeStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        }
        else if (Input.GetMouseButtonUp(0) && dragging)
        {
            createCut();
        }
    }

    void createCut()
    {
        dragging = false;

        Vector2 swipeEnd = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        GameObject swipe = Instantiate(cut, swipeStart, Quaternion.identity);

        swipe.GetComponent<LineRenderer>().SetPosition(0, swipeStart);
        swipe.GetComponent<LineRenderer>().SetPosition(1, swipeEnd);

        Vector2[] edgePoints = new Vector2[2];

        edgePoints[0] = new Vector2(0, 0);
        // EdgeCollider2D points are local to the spawned object, which sits at swipeStart. So the
        // first point is the origin and the second is the offset; for example, a drag from (1,2)
        // to (4,6) gives (0,0) and (3,4).
        edgePoints[1] = swipeEnd - swipeStart;

        swipe.GetComponent<EdgeCollider2D>().points = edgePoints;
        Destroy(swipe.gameObject, cutDestroyTime);

        swipe.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += CutChain;

    }

    void CutChain(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (!other.isTrigger || other.name != "Chain")
        {
            return;

        }

        other.GetComponent<ChainLinkActionControll>().chainCut = true;


        if (WasCut != null)
        {
            WasCut();
        }
   
    }


}
