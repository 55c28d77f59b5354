/*
 * Runs one puzzle level and judges whether it is solved. Character child index 0, 1 and 2 are
 * handled as rhino, squirrel and zebra: Start holds the characters kinematic, counts rhinos and
 * hooks collision events. Mud hides any character, counts rhinos in, and raises WrongCharacterFall
 * for a squirrel or zebra, while the squirrel touching the ghinda object sets squirrel. LateUpdate
 * checks the flags each frame and raises NextLevel once all three hold. ResetLevel puts everything
 * back for another try.
 */
using EduUtils.Events;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class SquirrelPuzzleLevel : MonoBehaviour
{
    public Animator mudSplash;
    public ObjectSequence[] characters;
    public Transform ghinda;

    /// <summary>
    /// Win flags; CheckLevel needs all three true to complete the level.
    /// </summary>
    public bool squirrel;
    public bool zebra;
    public bool rhino;

    /// <summary>
    /// Characters showing child 0, counted in Start; rhino turns true once that many have reached
    /// mud.
    /// </summary>
    [ReadOnly] public int rhinoNumber;

    private Vector3 ghindPosition;
    private int rhinoInMud;

    private readonly HashSet<Collider2D> collidedZebras = new HashSet<Collider2D>();

    [SerializeField]
    private int joinZebraCount;

    /// <summary>
    /// Zebra components under this level, gathered in Awake; the zebra flag is recomputed from them
    /// every frame.
    /// </summary>
    [SerializeField] private Zebra[] _levelZebras;

    /// <summary>
    /// Set when completion fires, so later frames don't raise NextLevel again.
    /// </summary>
    private bool _levelComplete;

    public event UnityEngine.Events.UnityAction<SquirrelPuzzleLevel> WrongCharacterFall;
    public event UnityEngine.Events.UnityAction<SquirrelPuzzleLevel> NextLevel;
    /// <summary>
    /// Start positions of each character's current child, in the same order as characters, so
    /// ResetLevel can index it by i.
    /// </summary>
    private List<Vector3> characterPositionsList= new List<Vector3>();

    private void Awake()
    {
        _levelZebras = transform.GetComponentsInChildren<Zebra>();
    }
    private void Start()
    {
        rhinoNumber = 0;
        ghindPosition = ghinda.position;

        foreach (ObjectSequence objectSequence in characters)
        {
            // Characters stay kinematic until the manager's start button switches them to Dynamic,
            // so they hang still while lines are drawn.
            objectSequence.CurrentChild.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            objectSequence.CurrentChild.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            if (objectSequence.CurrentChildIndex == 0)
                rhinoNumber++;
            if (objectSequence.CurrentChildIndex == 2)
                joinZebraCount++;

            // Every character reports collisions to DoCollision; only the squirrel, index 1, also
            // reports triggers to doTrigger.
            objectSequence.CurrentChild.AddComponent<ColliderEventSystem>().ColliderEntered += DoCollision;

            if (objectSequence.CurrentChildIndex == 1)
            {
                objectSequence.CurrentChild.GetComponent<ColliderEventSystem>().TriggerEntered += doTrigger;
            }
            characterPositionsList.Add(objectSequence.CurrentChild.transform.position);
        }
        // With no rhino in the level, the rhino condition counts as met from the start.
        if (rhinoNumber == 0)
        {
            Debug.Log("No rhino in the level");
            rhino = true;
        }
    }

    private void doTrigger(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Only a squirrel-tagged character meeting the ghinda-tagged object counts; the object is
        // then hidden, so it is collected once.
        if (eventTarget.CompareTag("squirrel") && other.CompareTag("ghinda"))
        {
            other.gameObject.SetActive(false);
            Debug.Log("Squirrel GOOD");
            squirrel = true;
        }
    }

    private void DoCollision(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (eventTarget.CompareTag("zebra"))
        {
            other.CompareTag("zebra");
        }
        // Any character touching mud is hidden and a splash copy is spawned where it was; what
        // follows depends on the character's tag.
        if (other.CompareTag("mud"))
        {
            var splat = Instantiate(mudSplash.gameObject, eventTarget.transform.position, Quaternion.identity);
            eventTarget.gameObject.SetActive(false);

            if (eventTarget.CompareTag("rhino"))
            {
                rhinoInMud++;
                // With rhinoNumber 2, the first rhino in mud leaves rhino false and the second
                // sets it true.
                if (rhinoInMud == rhinoNumber)
                    rhino = true;

                Debug.Log("Rhino GOOD");
            }

            if (eventTarget.CompareTag("squirrel"))
            {
                Debug.Log("Fall out squirrel");
                // A squirrel or zebra in the mud fails the attempt; the manager's FallOut handler
                // resets the level.
                squirrel = false;
                DispachCompleteWrongCharacterFall();

            }
            if (eventTarget.CompareTag("zebra"))
            {
                Debug.Log("Fall out zebra");
                zebra = false;
                DispachCompleteWrongCharacterFall();
            }
            // The splash copy removes itself after 0.917 seconds.
            Destroy(splat, 0.917f);
        }
    }

    private void CheckLevel()
    {
        // zebra is recomputed every frame: it is true when each Zebra under the level is
        // triggered, or outright when there are none, so any value assigned elsewhere lasts only
        // until the next LateUpdate.
        zebra = true;
        if (_levelZebras.Length > 0)
        {
            foreach (Zebra z in _levelZebras)
            {
                if (!z.IsTriggered)
                {
                    zebra = false;
                    break;
                }
            }
        }
        if (!_levelComplete && squirrel && zebra && rhino)
        {
            _levelComplete = true;
            Debug.Log("Level Complete");
            rhinoInMud = 0;
            DispachCompleteNextLevelComplete();
        }
    }

    /// <summary>
    /// Reactivates the ghinda object and every character at their Start positions with no rotation,
    /// makes them kinematic again and clears the flags for the kinds present.
    /// </summary>
    public void ResetLevel()
    {
        ghinda.gameObject.SetActive(true);
        ghinda.position = ghindPosition;
        rhinoInMud = 0;

        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].CurrentChild.SetActive(true);
            // Flags are cleared only for kinds that appear, so a level without rhinos keeps rhino
            // true from Start.
            if (characters[i].CurrentChildIndex == 0)
                rhino = false;
            if (characters[i].CurrentChildIndex == 1)
                squirrel = false;
            if (characters[i].CurrentChildIndex == 2)
                zebra = false;
            
            characters[i].CurrentChild.transform.position = characterPositionsList[i];
            characters[i].CurrentChild.transform.localRotation = Quaternion.identity;
            var rb = characters[i].CurrentChild.GetComponent<Rigidbody2D>();
            ResetCharcterRigidBody(rb);
        }
    }
    private void ResetCharcterRigidBody(Rigidbody2D rb)
    {
        rb.velocity = Vector3.zero;
        rb.freezeRotation = true;
        rb.freezeRotation = false;
        rb.bodyType = RigidbodyType2D.Kinematic;
    }
    private void DispachCompleteNextLevelComplete()
    {
        NextLevel?.Invoke(this);
    }
    private void DispachCompleteWrongCharacterFall()
    {
        WrongCharacterFall?.Invoke(this);
    }
    /// <summary>
    /// Hides every character; the manager calls this when all levels are done.
    /// </summary>
    public void EndGame()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].CurrentChild.SetActive(false);
        }
    }

    /// <summary>
    /// The check runs after this frame's physics callbacks, so it sees the flags they set.
    /// </summary>
    private void LateUpdate()
    {
        CheckLevel();
    }
}
