/*
 * Runs a word-picking round where clicked words get an arrow shot at them. Each question sets
 * schema to a random child index and gives every word grid either a word under that index or a
 * different, unrepeated one. putQ builds each question, doWordClick scores clicks, and doGoodAnim
 * plays a hit, then calls putQ once correctWords hits are made. Players take turns through
 * PlayerSelectionScreen every gamePerCharacter questions, and each turn's score is written into
 * RaceEndScreen. After toAsk questions, EndGame judges the overall score. canClick gates input
 * throughout, so clicks are ignored during hit animations and player selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class ArrowGame : MainGameScript
{
    [SerializeField] private LifeHUD life = default;

    [SerializeField] private ArrowMovement moveArrow = default;
    [SerializeField] private Transform hitArrowPrefab = default;
    public AudioClip goodFX;
    public AudioClip badFX;

    public PlayerSelectionScreen selector;

    /// <summary>
    /// Hit arrows left in the scene by doGoodAnim; putQ destroys them all at the start of each
    /// question.
    /// </summary>
    [SerializeField] private List<GameObject> _spawnedArrows = new List<GameObject>();

    public RaceEndScreen endScreen;

    /// <summary>
    /// Number of grids per question that show a matching word, and also the hits needed to finish
    /// that question.
    /// </summary>
    public int correctWords = 4;
    public int toAsk = 3;

    public ObjectSequence[] wordsOnBoard = default;

    public ObjectSequence schema = default;

    public Transform arrow = default;

    private bool canClick = default;

    private Randomizer schemaRandom = default;
    /// <summary>
    /// First- and second-layer index pairs already used for wrong words in this question, so no two
    /// wrong grids show the same word.
    /// </summary>
    private List<GridPoint> chosenBadWords = default;

    /// <summary>
    /// Wrong words already penalised in this question; clicking one again costs nothing.
    /// </summary>
    private List<GameObject> badClicks = default;

    private Vector3 arrowInitPosition = default;

    private readonly Color transparent = new Color(1, 1, 1, 0);

    //outter game
    private int selectedPlayer = 0;

    private int currentSchemaIndex = 0;

    private int asked = 0;
    private int goodClicks = 0;

    public int gamePerCharacter;

    /// <summary>
    /// Slot in endScreen.characters that the next finished turn is written to.
    /// </summary>
    private int characterOrder;

    /// <summary>
    /// Score of the current turn: +1 per hit and −1 per new wrong click, clamped to 0 when stored.
    /// </summary>
    private int goodClicksPerCharacter;
    private int scoreOverall;

    //sound
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        selector.PlayerSelected += doPlayerSelected;
        selector.Init();

        arrowInitPosition = arrow.position;

        // Handlers go on the words two levels below each grid; doWordClick climbs back up two
        // parents to find the grid.
        foreach (ObjectSequence wordGrid in wordsOnBoard)
        {
            foreach (ObjectSequence childWordGrid in wordGrid.SavedComponents)
            {
                foreach (GameObject word in childWordGrid.children)
                {
                    word.AddComponent<MouseEventSystem>().MouseEvent += doWordClick;
                }
            }
        }
        // Clicks stay off until a player is chosen in the selector.
        canClick = false;
        schemaRandom = new Randomizer(schema.children);
        putQ();
    }

    void doPlayerSelected(int selected)
    {
        selectedPlayer = selected;
        canClick = true;
        moveArrow.UnlockArrow();
    }

    void doWordClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            ObjectSequence clicked = target.transform.parent.parent.gameObject.GetComponent<ObjectSequence>();

            // A hit is any grid whose first-layer index matches the question's, whichever word
            // under that index it shows.
            if (clicked.CurrentChildIndex == currentSchemaIndex)
            {
                // Clicks stay blocked until doGoodAnim finishes, so a grid cannot score twice.
                canClick = false;
                goodClicksPerCharacter++;
                scoreOverall++;
                sManager.Play(goodFXClip);
                Debug.Log("good click!");
                arrow.LookAt2D(target.transform);
                StartCoroutine(doGoodAnim(clicked));
            }
            else if (!badClicks.Contains(target))
            {
                scoreOverall--;
                goodClicksPerCharacter--;
                sManager.Play(badFXClip);
                badClicks.Add(target);
                Debug.Log("bad click!");
                // Running out of lives ends the game at once, however many questions remain.
                if (life.decreaseLifes() <= 0)
                {
                    canClick = false;

                    Debug.Log("End Game Bad");
                    die(BAD_GAME);
                }
            }
        }
    }

    IEnumerator doGoodAnim(ObjectSequence catHolder)
    {
        arrow.DOScale(0.15f, 0.25f).SetEase(Ease.Linear);
        // The arrow shrinks while flying for 0.25 s to the clicked word. On arrival it hides and
        // leaves a tilted hit arrow, which is mirrored when it lands right of x = 0.
        arrow.DOMove(catHolder.GetCurrentSavedComponent<ObjectSequence>().CurrentChild.transform.position, 0.25f).SetEase(Ease.Linear).OnComplete(()=>
        {
            arrow.gameObject.SetActive(false);
            Transform hitArrow = Instantiate(hitArrowPrefab, arrow.position, Quaternion.identity);
            _spawnedArrows.Add(hitArrow.gameObject);
            int side = 1;
            if (hitArrow.position.x > 0)
            {
                side = -1;
                hitArrow.GetComponent<SpriteRenderer>().flipX = true;
            }
            hitArrow.transform.rotation = Quaternion.Euler(new Vector3(0, side * 65, side * 35));
        });

        // 1.1 s after launch, the arrow and the hit word fade out together over 0.4 s.
        yield return new WaitForSeconds(1.1f);
        arrow.gameObject.GetComponent<SpriteRenderer>().DOColor(transparent, 0.4f).SetEase(Ease.Linear);
        catHolder.GetCurrentSavedComponent<ObjectSequence>().GetCurrentSavedComponent<SpriteRenderer>()
            .DOColor(transparent, 0.4f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.4f);

        // The grid is hidden and the arrow is reset to its start pose; putQ later reactivates the
        // grid and restores the word's colour.
        catHolder.gameObject.SetActive(false);
        arrow.position = arrowInitPosition;
        arrow.transform.localScale = Vector3.one;
        arrow.eulerAngles = Vector3.zero;
        arrow.gameObject.SetActive(true);
        arrow.gameObject.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.15f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.15f);

        goodClicks++;
        if (goodClicks >= correctWords)
        {
            Debug.Log("level done, asking new set!");
            putQ();
        }
        else
        {
            canClick = true;
        }
    }

    void putQ()
    {
        // Hit arrows from the last question are cleared first.
        foreach (var item in _spawnedArrows)
        {
            Destroy(item);
        }
        _spawnedArrows = new List<GameObject>();

        // Each positive multiple of gamePerCharacter closes a turn. With gamePerCharacter 1 and
        // toAsk 3, the calls with asked 1, 2 and 3 store turns 0, 1 and 2, and the last of these
        // then shows the end screen.
        if (asked % gamePerCharacter == 0 && asked > 0)
        {
            if (goodClicksPerCharacter < 0) goodClicksPerCharacter = 0;
            endScreen.characters[characterOrder].score = goodClicksPerCharacter;
            endScreen.characters[characterOrder].characterIndex = selectedPlayer;
            characterOrder++;
            goodClicksPerCharacter = 0;
        }

        if (asked >= toAsk)
        {
            endScreen.ShowStage();
            Invoke("EndGame", 2f);
            return;
        }
        var rnd = new Randomizer(wordsOnBoard);

        chosenBadWords = new List<GridPoint>();

        currentSchemaIndex = schemaRandom.getRandom();
        schema.setCurrentChildIndex(currentSchemaIndex);

        // Grid indices that will show a matching word; grids not listed get a wrong one.
        List<int> goodWords = new List<int>();

        for (int i = 0; i < correctWords; i++)
        {
            goodWords.Add(rnd.getRandom());
        }

        // Second-layer choices for the matching words come from the first grid's children at the
        // schema index, so every grid is used as if it had that same layout.
        var secondLayerRnd = new Randomizer(wordsOnBoard[0]
            .GetSavedComponentAt<ObjectSequence>(currentSchemaIndex).children);

        for (int i = 0; i < wordsOnBoard.Length; i++)
        {
            ObjectSequence wordGrid = wordsOnBoard[i];
            if (!goodWords.Contains(i))
            {
                bool done = false;
                GridPoint bad = null;
                // Rerolls both layers until the first-layer index differs from the question's and
                // the pair is not already used by another wrong grid.
                while (!done)
                {
                    wordGrid.setRandomCurrentChildIndex();
                    wordGrid.GetCurrentSavedComponent<ObjectSequence>().setRandomCurrentChildIndex();
                    bad = new GridPoint(wordGrid.CurrentChildIndex,
                        wordGrid.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex);
                    done = wordGrid.CurrentChildIndex != currentSchemaIndex && !chosenBadWords.Contains(bad);
                }

                chosenBadWords.Add(bad);
            }
            else
            {
                wordGrid.setCurrentChildIndex(currentSchemaIndex);
                wordGrid.GetCurrentSavedComponent<ObjectSequence>()
                    .setCurrentChildIndex(secondLayerRnd.getRandom());
            }

            wordGrid.GetCurrentSavedComponent<ObjectSequence>().GetCurrentSavedComponent<SpriteRenderer>().color =
                Color.white;
            wordGrid.gameObject.SetActive(true);
        }

        badClicks = new List<GameObject>();
        goodClicks = 0;
        // A question that starts a new turn shows the selector first, and its PlayerSelected
        // callback re-enables clicks; other questions allow clicks at once. asked is increased
        // only after this check, so question 0 also opens with a selection.
        if (asked % gamePerCharacter == 0)
        {
            selector.Init();
        }
        else
        {
            canClick = true;
        }

        asked++;
    }

    void EndGame()
    {
        // The game passes when scoreOverall reaches 1.5 times one turn's hits, using integer
        // division: gamePerCharacter 1 and correctWords 4 give 4*3/2 = 6.
        if (scoreOverall < gamePerCharacter * correctWords * 3 / 2)
        {
            Debug.Log("End Game Bad");
            die(BAD_GAME);
        }
        else
        {
            die(GOOD_GAME);
            Debug.Log("End Game Good");
        }
    }
}
