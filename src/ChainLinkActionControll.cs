/*
 * Holds a chain that catches the parrot and can be cut. A trigger contact with a "parrot"-tagged
 * collider parents the parrot to the last link, pins it with a hinge and can slide the chain
 * sideways. The DragCutController's WasCut event then releases the parrot, but only on the chain
 * whose chainCut flag the cut stroke set. Catched blocks a second catch until half a second after
 * the cut.
 */
using DG.Tweening;
using EduUtils.Events;

using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class ChainLinkActionControll : MonoBehaviour
{
    public DragCutController cutMain;

    public Transform Parrot;
    public Transform Link;
    public Transform lastChain;
    public float ChainMovetToX;
    public float moveDuration;
    public bool canMove;
    public bool chainCut;
    public bool canCatch = true;

    public bool Catched;

    private Rigidbody2D parrotRb;

    void Start()
    {
        cutMain.WasCut += DoCutAction;

        transform.gameObject.AddComponent<ColliderEventSystem>()
            .TriggerEntered += ParrotCatchEvent;

        parrotRb = Parrot.GetComponent<Rigidbody2D>();
    }

    void ParrotCatchEvent(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (!canCatch)
            return;

        if (other.tag == "parrot" && !Catched)
        {
            Catched = true;
            DoParrotCatch();
        }
    }

    void DoParrotCatch()
    {
        transform.GetChild(0).gameObject.SetActive(true);

        Rigidbody2D lastChainRb = lastChain.GetComponent<Rigidbody2D>();

        HingeJoint2D hj = Parrot.gameObject.AddComponent<HingeJoint2D>();

        parrotRb.angularVelocity = 0;
        Parrot.SetParent(lastChain);
        Parrot.transform.localPosition = Vector3.zero;
        // Switching simulation off lets the parrot follow the chain as a child instead of falling
        // under its own physics. The hinge is added now so the cut can destroy it later.
        parrotRb.simulated = false;
        hj.connectedBody = lastChainRb;

        Link.gameObject.SetActive(true);

        if (canMove)
        {
            transform.DOLocalMoveX(ChainMovetToX, moveDuration).SetDelay(0.5f).SetEase(Ease.Linear);
        }


    }

    void DoCutAction()
    {
        // WasCut reaches every subscribed chain, so this flag, set only on the chain the stroke
        // touched, decides which chain reacts.
        if (!chainCut)
            return;

        chainCut = false;

        if (lastChain.transform.childCount != 0)
        {
            Destroy(lastChain.transform.GetChild(0).GetComponent<HingeJoint2D>());

            Transform parrot = lastChain.transform.GetChild(0);

            // An object named "papagal" goes back to the scene root; any other first child stays
            // under this chain.
            if (parrot.name == "papagal")
            {
                parrot.SetParent(null);
            }
            else
            {
                parrot.SetParent(transform);
            }

            parrotRb.simulated = true;
            parrotRb.velocity = Vector3.zero;
        }

        // stop moving if we have chian cutted
        transform.DOKill();
        Link.gameObject.SetActive(false);
        StartCoroutine(IsCut());

    }
    IEnumerator IsCut()
    {
        yield return new WaitForSeconds(.5f);
        Catched = false;
    }
}
