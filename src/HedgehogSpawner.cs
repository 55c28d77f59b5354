/*
 * Moves the object back and forth between x = −11 and x = 11 without end, starting on a random
 * side. Each crossing takes a random 10–16 s, while the physics body spins in the direction of
 * travel.
 */
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class HedgehogSpawner : MonoBehaviour
{
    public float revSpeed = 50f;

    private int startSide;
    private UnityAction Hit;

    public float moveDuration;

    private Vector3 moveTo = Vector3.zero;

    Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startSide = Random.Range(0, 2);
        transform.position = new Vector3(startSide == 0 ? -11 : 11, transform.position.y);
        StartMove();
    }

    void StartMove()
    {
        moveDuration = Random.Range(10f, 16f);
        moveTo = transform.position.x < 0
            ? new Vector3(11, transform.position.y)
            : new Vector3(-11, transform.position.y);
        transform.GetComponent<SpriteRenderer>().flipX = moveTo.x >= 0 ? true : false;

        // OnComplete calls StartMove again, which reads the edge just reached and heads for the
        // other one.
        transform.DOMove(moveTo, moveDuration).SetEase(Ease.Linear).OnComplete(StartMove);
    }

    void FixedUpdate()
    {
        // Moving left spins the body counterclockwise and moving right spins it clockwise, at
        // revSpeed degrees per second.
        if (moveTo.x <= -11)
        {
            rb.MoveRotation(rb.rotation + revSpeed * Time.deltaTime);
        }

        if (moveTo.x >= 11)
        {
            rb.MoveRotation(rb.rotation - revSpeed * Time.deltaTime);
        }
    }
}
