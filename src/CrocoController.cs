/*
 * Controls the crocodile: it flaps its two wings in an endless coroutine, reports each trigger it
 * touches through hitAction, and plays a shock animation on clouds. The touched object's tag maps
 * to Type by its position in targetNames, and food objects are destroyed on contact.
 * ElectrocutedAnim sets stop while it plays, which pauses the wing loop.
 */
using EduUtils.Events;
using EduUtils.Visual;
using DG.Tweening;
using UnityEngine;
using EduUtils.Characters;
using UnityEngine.Events;
using System.Collections;

public class CrocoController : MonoBehaviour
{

    public Transform[] Arrows;
    public ArrowKeyMover Mover;
    public ObjectSequence CrocoHead;
    public Transform[] Body;
    public Transform ElectrocutedBody;
    public Transform[] Wings;
    public float wingsAnimDuration;
    public bool stop;
    public event UnityAction<Transform, Type> hitAction;
    // Use this for initialization
    void Start()
    {
        CrocoHead.setCurrentChildIndex(1);
        gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += CrocoHitEvent;
        StartCoroutine(CrocoWingsAnim());
    }

    void ArrowClickDelegate(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.PRESSED)
        {
            int arrowIndex = System.Array.IndexOf(Arrows, target.transform);

            if (arrowIndex == 0)
                Mover.moveLeft();
            else
                Mover.moveRight();
        }

    }

    /// <summary>
    /// Order must follow Type: bird, cloud and food give 0, 1 and 2; a tag not in the array gives
    /// -1, cast to a Type with no named member.
    /// </summary>
    string[] targetNames = { "bird", "cloud", "food" };
    public enum Type
    {
        BIRD, CLOUD, FOOD
    }

    void CrocoHitEvent(ColliderEventSystem eventTarget, Collider2D other)
    {


        Type colType = (Type)System.Array.IndexOf(targetNames, other.tag);
        if (hitAction != null)
        {
            hitAction(transform, colType);
        }

        if (colType == Type.CLOUD)
        {
            // Disabling the cloud's collider keeps it from starting the shock again.
            other.enabled = false;
            StartCoroutine(ElectrocutedAnim());
        }

        if (colType == Type.FOOD)
        {

            Destroy(other.gameObject);
        }


    }

    /// <summary>
    /// Each step tweens the wings to mirrored angles of plus or minus 20 degrees, swapping every
    /// wingsAnimDuration seconds; while stopped the loop keeps waiting but starts no tweens.
    /// </summary>
    IEnumerator CrocoWingsAnim()
    {
        float angle = 20.0f;
        int loop = 0;
        while (true)
        {
            if (!stop)
            {
                Wings[0].DORotate(new Vector3(0, 0, (loop % 2 == 0) ? angle : -angle), wingsAnimDuration).SetEase(Ease.Linear);
                Wings[1].DORotate(new Vector3(0, 0, (loop % 2 == 0) ? -angle : angle), wingsAnimDuration).SetEase(Ease.Linear);
                loop++;
            }

            yield return new WaitForSeconds(wingsAnimDuration);
        }
    }

    /// <summary>
    /// Wing tweens are killed and the wings zeroed so they hold still; five flashes of 0.15 s on
    /// and 0.15 s off plus a 0.1 s pause take about 1.6 s before stop clears.
    /// </summary>
    IEnumerator ElectrocutedAnim()
    {
        ElectrocutedBody.gameObject.SetActive(true);
        for (int i = 0; i < Wings.Length; i++)
        {
            Wings[i].DOKill();
            Wings[i].rotation = Quaternion.identity;
        }
        stop = true;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < Body.Length; j++)
            {
                Body[j].gameObject.SetActive(true);
            }
            CrocoHead.setCurrentChildIndex(3);
            yield return new WaitForSeconds(0.15f);
            CrocoHead.setCurrentChildIndex(4);
            for (int j = 0; j < Body.Length; j++)
            {
                Body[j].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.15f);
        }
        yield return new WaitForSeconds(0.1f);
        CrocoHead.setCurrentChildIndex(1);
        for (int j = 0; j < Body.Length; j++)
        {
            Body[j].gameObject.SetActive(false);
        }
        for (int i = 0; i < Wings.Length; i++)
        {
            Wings[i].DORewind();
        }

        stop = false;
        ElectrocutedBody.gameObject.SetActive(false);
    }

}
