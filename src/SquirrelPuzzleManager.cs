/*
 * Drives the squirrel puzzle session: the player draws lines, presses start to let the current
 * level's characters fall under physics, and then either advances or loses a life. Levels are
 * children of one ObjectSequence indexed by currentLevel. A solved level plays a sound, fades two
 * seconds later, and loads the next level once the fade covers the screen; after toAsk levels the
 * game ends as GOOD_GAME. DrawLine and LineCollider on lineManager are switched through their
 * flags, and drawn objects are destroyed between attempts.
 */
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class SquirrelPuzzleManager : MainGameScript
{
    public LifeHUD life;
    public AudioClip goodFX;
    public AudioClip badFX;
    public GameObject buttonStart;
    public GameObject buttonRestart;
    public GameObject lineManager;
    public ObjectSequence levels;
    public int toAsk;
    [ReadOnly]
    public int asked;
    [ReadOnly]
    public int currentLevel;

    private DrawLine drawLine;
    private LineCollider lineCollider;
    private SquirrelPuzzleLevel activeLevel;

    private FadeScreen fadeScreen;

    /// <summary>
    /// Allows at most one lost life per start press; doStart sets it and TakeLife clears it.
    /// </summary>
    private bool canTakeLife = true;

    /// <summary>
    /// Blocks the start and restart buttons once the game is lost.
    /// </summary>
    private bool canClick;

    //sounds
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE);
        fadeScreen.FadeEvent += doFadeScreen;
        drawLine = lineManager.GetComponent<DrawLine>();
        lineCollider = lineManager.GetComponent<LineCollider>();
        buttonStart.AddComponent<MouseEventSystem>().MouseEvent += doStart;
        buttonRestart.AddComponent<MouseEventSystem>().MouseEvent += doRestart;

        // The first level is shown before clicks are accepted.
        PutQuestion();
        canClick = true;
    }

    private void doStart(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP && canClick == true)
        {
            lineCollider.canPutCollider = false;
            drawLine.gameStart = true;
            drawLine.canDraw = false;
            canTakeLife = true;
            activeLevel = levels.CurrentChild.GetComponent<SquirrelPuzzleLevel>();
            // Unsubscribing first keeps handlers from stacking when start is pressed again on the
            // same level.
            activeLevel.NextLevel -= LoadNextLevel;
            activeLevel.WrongCharacterFall -= FallOut;
            activeLevel.NextLevel += LoadNextLevel;
            activeLevel.WrongCharacterFall += FallOut;
            foreach (ObjectSequence characterObj in activeLevel.characters)
            {
                // Switching the characters to Dynamic is what starts the attempt;
                // SquirrelPuzzleLevel holds them kinematic until now.
                characterObj.CurrentChild.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }
    }
    private void FallOut(SquirrelPuzzleLevel level)
    {
        // A wrong character in the mud resets the level and removes the lines, costs a life, and
        // lets the player draw again.
        activeLevel.ResetLevel();
        ClearScreenOfLines();
        TakeLife();
        EnableDrawing();
    }

    private void TakeLife()
    {
        // Lives are taken only while no fade is showing and only once per start press, so a second
        // fall before the next start costs nothing.
        if (fadeScreen.CurrentState == FadeState.INVISIBLE && canTakeLife == true)
        {
            sManager.Play(badFXClip);
            canTakeLife = false;
            // decreaseLifes returns the lives left; at zero or below, drawing stops and the game
            // ends as BAD_GAME.
            if (life.decreaseLifes() <= 0)
            {
                canClick = false;
                drawLine.canDraw = false;
                lineCollider.canPutCollider = false;
                Debug.Log("End Game Bad");
                die(BAD_GAME);
            }
        }
    }

    private void LoadNextLevel(SquirrelPuzzleLevel level)
    {
        if (fadeScreen.CurrentState == FadeState.INVISIBLE)
        {
            sManager.Play(goodFXClip);
            // The fade starts two seconds after the success sound, and doFadeScreen switches the
            // level once the fade is fully visible.
            Invoke(nameof(Next), 2f);
        }
    }
    private void Next()
    {
        fadeScreen.FadeInOut(0.7f, 0.5f);
    }

    private void doFadeScreen(FadeScreen target, FadeState state)
    {
        // The level switch happens while the screen is covered: currentLevel advances, lines are
        // removed and PutQuestion shows the next level.
        if (state == FadeState.VISIBLE)
        {
            Debug.Log("NEXT LEVEL EVENT");
            currentLevel++;
            ClearScreenOfLines();
            PutQuestion();
        }
    }

    private void doRestart(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP && canClick == true)
        {
            // Restart resets the level and lines without costing a life and without starting
            // physics.
            EnableDrawing();
            activeLevel = levels.CurrentChild.GetComponent<SquirrelPuzzleLevel>();
            activeLevel.ResetLevel();
            Debug.Log("Restart");
            ClearScreenOfLines();
        }
    }

    /// <summary>
    /// Destroys every drawn line and collider, then empties both lists and the current stroke so
    /// the next stroke starts fresh.
    /// </summary>
    private void ClearScreenOfLines()
    {
        foreach (GameObject go in drawLine.linesRendererList)
        {
            Destroy(go);
        }
        foreach (GameObject go in lineCollider.linesColliderList)
        {
            Destroy(go);
        }
        drawLine.linesRendererList.Clear();
        lineCollider.linesColliderList.Clear();
        drawLine.mousePoints.Clear();
    }

    private void PutQuestion()
    {
        // asked counts levels shown; with toAsk 3, the fourth call ends the game instead of
        // showing a level.
        asked++;
        if (asked > toAsk)
        {
            // activeLevel is set only in doStart or doRestart.
            activeLevel.EndGame();
            Debug.Log("END GAME GOOD");
            die(GOOD_GAME);
            return;
        }
        // The level index comes from currentLevel, which doFadeScreen advances, not from asked.
        levels.setCurrentChildIndex(currentLevel);
        levels.CurrentChild.gameObject.SetActive(true);

        EnableDrawing();
    }

    /// <summary>
    /// Re-arms drawing: lines may be drawn and given colliders, and the level counts as not
    /// started.
    /// </summary>
    private void EnableDrawing()
    {
        drawLine.canDraw = true;
        lineCollider.canPutCollider = true;
        drawLine.gameStart = false;
    }
}
