/*
 * Runs a letter quiz with two boxes. A letter chosen from the letter sequence rises to its start
 * position, and the player clicks a box: box 0 is right for child indices 0 to 7 and box 1 for
 * index 8 and above. A right click plays the good sound and stars, jumps the letter toward the
 * box, drops it to y = -8 and counts it; the game ends well once asked reaches toAsk. A wrong
 * click costs a life and drops the letter before a new one is asked, or ends the game badly when
 * no lives remain.
 */
using UnityEngine;
using EduUtils;
using EduUtils.Common;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;
using EduUtils.GameUtil;
using EduUtils.Interface;

public class MatchVocalaOrConsoana : MainGameScript
{
    public float moveTime = 1;
    [SerializeField] LifeHUD life;
    public ParticleSystemCleaner starsFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public ObjectSequence letter;
    public GameObject[] boxes;
    public int toAsk = 5;
    public SpriteRenderer tufisRenderer;
    public bool canClick;
    [ReadOnly]
    public int asked;

    private Randomizer rndVocala,rndConsoana;

    private Vector3 letterOriginalPosition;
    int letterIndex;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;


    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        foreach (GameObject box in boxes)
        {
            box.AddComponent<MouseEventSystem>().MouseEvent += BoxClicked;
        }
        // The two randomizers split the letter children at index 8, the same boundary BoxClicked
        // tests: the first uses 0 to 7 and the second 8 to the last child.
        rndVocala = new Randomizer(0, 7,true) ;
        rndConsoana = new Randomizer(8, letter.children.Length - 1,true); 
        //setam pozitia letter ului
        letterOriginalPosition = letter.transform.position;
        // The letter starts at y = -8 with its x kept, so the first DoAsk tween raises it to the
        // saved position.
        letter.transform.position=new Vector3(letter.transform.position.x,-8);
        DoAsk();
    }
    //randomizam intre vocale si consoane
    void DoAsk()
    {
        if (letter.transform.localScale != Vector3.one)
        {
            letter.transform.localScale = Vector3.one;
        }
        // Each question picks either group with about even odds, independent of earlier questions.
        if (Random.Range(0f, 1f) > 0.5f)
        {
            letterIndex = rndVocala.getRandom();
        }
        else
        {
            letterIndex = rndConsoana.getRandom();
        }
        letter.setCurrentChildIndex(letterIndex);
        // Clicks open only when the rise ends; every path out of BoxClicked, except game end,
        // comes back here.
        letter.transform.DOMove(letterOriginalPosition, moveTime).SetEase(Ease.Linear)
            .OnComplete(()=>
            {
                canClick = true;
            });
    }

    void BoxClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK)
        {
            if (canClick)
            {
                // Cleared before the check, so both right and wrong clicks block input until the
                // next letter has risen.
                canClick = false;
                //// de unde obiectul nostru a fost apasat
                int boxIndex = System.Array.IndexOf(boxes, target);
                //// verificam daca este bun click sau nu
                if ((boxIndex == 0 && letterIndex < 8) || (boxIndex == 1 && letterIndex >= 8))
                {
                    //// daca am ajuns aici click bun
                    sManager.Play(goodFXClip);
                    //// instantiem stelutesc efectul de distruger
                    Debug.Log("Good click!");
                    Instantiate(starsFX, target.transform.position, Quaternion.identity);
                    //// apoi ii dam drumul animatiei 
                    Vector3 jumpTarget = new Vector3(target.transform.position.x, target.transform.position.y - 3);
                    // The jump lands 3 units below the clicked box, with jump power 7 and a single
                    // jump.
                    letter.transform.DOJump(jumpTarget, 7f, 1, moveTime
                        ).SetEase(Ease.Linear).OnComplete(() => {
                            // The sorting layer is changed here and restored in GoodMoveComplete
                            // before the next letter.
                            tufisRenderer.sortingLayerName = "foreground4";
                            letter.transform.DOMove(new Vector3(letter.transform.position.x, -8), moveTime / 2f)
                            .SetEase(Ease.Linear).OnComplete(
                                GoodMoveComplete
                                );
                        });
                }
                else
                {
                    //// daca e click rau, trebuie sa mai  incercam sa ii gasim litera
                    sManager.Play(badFXClip);
                    //// sau viata nu a putut sa scada fiindca suntem la final
                    if (life.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        Debug.Log("End Game Bad");
                        die(BAD_GAME);
                    }
                    else
                    {
                        Debug.Log("Bad!");
                        // After a wrong click the letter drops in half of moveTime and a new
                        // letter is asked; asked does not change.
                        letter.transform.DOMove(new Vector3(letter.transform.position.x, -8), moveTime / 2f)
                            .SetEase(Ease.Linear).OnComplete(
                            DoAsk);
                    }
                }
            }
        }
    }

    void GoodMoveComplete()
    {
        // Only right answers count; with toAsk = 5 the fifth right answer ends the game.
        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("End Game Good");
            die(GOOD_GAME);
        }
        else
        {
            tufisRenderer.sortingLayerName = "foreground2";
            // The x is snapped back because the jump moved the letter sideways toward the box.
            letter.transform.position = new Vector3(letterOriginalPosition.x, -8);
            DoAsk();
        }
    }
}
