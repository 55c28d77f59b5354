/*
 * Moves the parrot and reacts to what it touches. Boards bounce it upward, and star triggers are
 * collected. Reset triggers move the respawn point, and the finish trigger ends the level through
 * EndGameEvent. Obstacles kill it, raise OnDie and rebuild the level once the explosion finishes.
 * ShowLevel then raises DoResset, and ParrotResset puts the parrot back at the last respawn point.
 */
using UnityEngine;
using EduUtils.Events;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Visual;

public class ParrotEventController : MonoBehaviour
{
    public HappyParrotMainScript main;
    public ParticleSystemCleaner starsFX;
    private Vector3 parrotStartPosition;
    private Rigidbody2D parrotRb;
    public float thrustForce;
    public bool isKilled;

    public event UnityAction EndGameEvent;
    public event UnityAction OnDie;

    // Start is called before the first frame update
    void Start()
    {
        // AddComponent runs twice, so two separate ColliderEventSystem components exist: one used
        // for solid collisions and one for triggers.
        gameObject.AddComponent<ColliderEventSystem>().ColliderEntered += ColliderEnterAction;
        gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += StarCollectEvent;
        parrotStartPosition = transform.position;
        parrotRb = GetComponent<Rigidbody2D>();
        // Each ShowLevel call on main raises DoResset, so every rebuild of the level also resets
        // the parrot.
        main.DoResset += ParrotResset;
    }

    void StarCollectEvent(ColliderEventSystem eventTarget, Collider2D other)
    {
        // After a death, triggers are ignored until ParrotResset clears isKilled.
        if (isKilled) return;
        if (other.CompareTag("star"))
        {
            Instantiate(starsFX, other.transform.position, Quaternion.identity);
            main.sManager.Play(main.starFXClip);
            // The star's parent is destroyed, so the collectible object the trigger sits under
            // goes away with it.
            Destroy(other.transform.parent.gameObject);
        }

        if (other.CompareTag("reset"))
        {
            // Later deaths respawn the parrot at this position instead of where it started.
            parrotStartPosition = other.transform.position;
        }

        if (other.CompareTag("Finish"))
        {
            Destroy(other.gameObject);
            main.sManager.Play(main.starFXClip);
            // EndGameEvent fires only when the finish particles end, so the effect plays out
            // before die(GOOD_GAME).
            Instantiate(starsFX, other.transform.position, Quaternion.identity).ParticleSystemDone += GameDone;
            DOTween.KillAll();
            // Blocks the reload button so the level can't be rebuilt while the finish effect
            // plays.
            main.canClick = false;

        }
    }

    /// <summary>
    /// Runs when the explosion particles finish, and rebuilds the level from the original.
    /// </summary>
    void TakeLifeEvent(ParticleSystemEvent target)
    {
        main.ShowLevel();
    }

    void GameDone(ParticleSystemEvent target)
    {
        EndGameEvent?.Invoke();
    }

    void ParrotResset()
    {
        transform.SetParent(null);
        Destroy(GetComponent<HingeJoint2D>());
        transform.position = parrotStartPosition;
        transform.GetComponent<Rigidbody2D>().simulated = true;
        parrotRb.velocity = Vector3.zero;
        parrotRb.angularVelocity = 0;
        transform.rotation = Quaternion.identity;
        GetComponent<SpriteRenderer>().color = Color.white;
        isKilled = false;
    }

    void ColliderEnterAction(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (isKilled) return;

        if (other.tag == "board")
        {
            main.sManager.Play(main.boardFXClip);
            Transform sBoard = other.transform.GetChild(0);
            sBoard.DOScaleY(0.5f, 0.1f).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                sBoard.DOScaleY(1, 0.1f).SetEase(Ease.Linear);

            });

            // Example: with thrustForce 5, each board hit adds an upward force of 500.
            parrotRb.AddForce(Vector3.up * (thrustForce * 100));
        }


        if (other.tag == "obstacle")
        {
            DOTween.KillAll();
            main.sManager.Play(main.badFXClip);
            isKilled = true;
            // The sprite is hidden rather than disabled, so the object and its components stay
            // alive until ParrotResset restores the color.
            GetComponent<SpriteRenderer>().color = Color.clear;
            Instantiate(main.explodeFX, other.transform.position, Quaternion.identity).ParticleSystemDone += TakeLifeEvent;
            // OnDie is raised at once, so main takes a life before the explosion ends.
            OnDie?.Invoke();
        }
    }
}
