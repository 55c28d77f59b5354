/*
 * Runs a bridge word round. Each question picks a good word group and its paired bad group, then
 * spawns a fresh set of boards, two per row, with one good and one bad word in each row, and
 * scrolls the old set away. Only the row in rowToAsk takes clicks: a good pick moves the foot and
 * lights the next row, and a bad pick costs a life. Five rows finish a question. Clicks stay off
 * until MoveMouse ends its animation.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class BridgeWordsManager : MainGameScript
{
    public AudioClip goodFX;
    public AudioClip badFX;

    public ObjectSequence boardPrefab;
    public ObjectSequence questionGroup;

    public ObjectSequence tarzanMouth;
    
    public Transform boardPozitions;
    public Transform mouse;
    public Transform[] mousePositions;
    public BridgeBoardFoot foot;

    public LifeHUD life;
    
    public int toAsk;
    [ReadOnly] public int asked = 0;

    GameObject oldBoardSet;
    GameObject newBoardSet;
    
    private Randomizer randomQuestionGroup;
    private Randomizer[] wordRandoms;
    
    private List<GameObject> wordClickBad = new List<GameObject>();

    private bool canClick;
    private List<ObjectSequence> boardsOnScreen;
    private int goodQuestionIndex;
    private int badQuestionIndex;
    private Color semiTransparent = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    private Color normal = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private int rowToAsk = 1;
    
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    
    private Coroutine _stateCoroutine;

    /// <summary>
    /// Builds one word randomizer for each group under the board prefab's first child, and every
    /// board shares them.
    /// </summary>
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX,"SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        
        var wordGroups = boardPrefab.transform.GetChild(0).GetComponent<ObjectSequence>();
        wordRandoms = new Randomizer[wordGroups.children.Length];
        for (var i =  0; i < wordRandoms.Length; i++)
        {
            wordRandoms[i] = new Randomizer(wordGroups.GetSavedComponentAt<ObjectSequence>(i).children);
        }
        
        randomQuestionGroup = new Randomizer(questionGroup.children);

        PutQuestion();
    }
    
    private void PutQuestion()
    {
        // With this order, toAsk questions are played and the call after them ends the game.
        asked++;
        if (asked > toAsk)
        {
            Debug.Log("End Game good");
            die(GOOD_GAME);
            return;
        }

        // Refills the group draw, so questions can repeat when toAsk exceeds the number of groups.
        if (!randomQuestionGroup.randomRule.hasNumbersLeft())
        {
            randomQuestionGroup.randomRule.Reset();
        }

        goodQuestionIndex = randomQuestionGroup.getRandom();
        // Groups pair as 0-1, 2-3 and so on, and the bad group is the good one's partner: 4 gives
        // 5, and 5 gives 4.
        badQuestionIndex = goodQuestionIndex % 2 == 0 ? goodQuestionIndex + 1: goodQuestionIndex - 1;
        
        CreateBoardsSet();
        PutWordsOnBoards();
        // Stopping the old coroutine keeps its delayed reset from cutting the new mouth state
        // short.
        if (_stateCoroutine != null)
        {
            StopCoroutine(_stateCoroutine);
        }
        _stateCoroutine = StartCoroutine(SetMouthState(0));
    }
    
    void CreateBoardsSet ()
    {
        oldBoardSet = newBoardSet;
        newBoardSet = CreateBoards();
        StartCoroutine(MoveBoardSet());
        StartCoroutine(MoveMouse());
    }

    private GameObject CreateBoards()
    {
        // Row rises before each even index, so boards 0 and 1 are row 1 and boards 2 and 3 are row
        // 2.
        byte row = 0;
        var parent = new GameObject("boardParent");
        parent.transform.position = boardPozitions.position;
        boardsOnScreen = new List<ObjectSequence>();
        
        for (var i = 0; i < boardPozitions.childCount; i++)
        {
            if (i%2 == 0) {
                row++;
            }
            var spawnPoint = boardPozitions.GetChild(i);
            var board = Instantiate(boardPrefab, spawnPoint.position, Quaternion.identity); 
            // boardsOnScreen keeps spawn order, which the pair arithmetic in ClearCurrentRow
            // relies on.
            board.gameObject.AddComponent<MouseEventSystem>().MouseEvent += doBoardClick;
            board.transform.parent = parent.transform;
            SetBoardIndexes(board, row);
            boardsOnScreen.Add(board);
        }

        return parent;
    }

    void SetBoardIndexes(ObjectSequence board, int row)
    {
        var bridgeBoardWordsComponent = board.GetComponent<BridgeBoardWords>();
        bridgeBoardWordsComponent.goodQuestionIndex = goodQuestionIndex;
        bridgeBoardWordsComponent.badQuestionIndex = badQuestionIndex;
        bridgeBoardWordsComponent.row = row;
    }

    private void PutWordsOnBoards()
    {
        // One draw per pair, flipped by 0.5 for each board, puts the two boards of a row on
        // opposite sides of 0.5: a draw of 0.3 gives the even board 0.8 (bad word) and the odd
        // board 0.3 (good word).
        var proc = 0f;
        for (var i = 0; i < boardsOnScreen.Count; i++)
        {
            proc = i % 2 == 0 ? Random.Range(0f, 1f) : proc;
            proc = proc < 0.5f ? proc + 0.5f : proc - 0.5f;
            
            boardsOnScreen[i].GetComponent<BridgeBoardWords>().PutWordsOnBoards(boardsOnScreen[i],proc,wordRandoms);
            
            // && binds before ||, so row 1 is lit on every question, and rows 1 and 2 are lit on
            // the first question, whose row 1 is solved below.
            SetWordColor(boardsOnScreen[i],semiTransparent);
            
            if (asked == 1 && i < 4 || i < 2)
            {
                SetWordColor(boardsOnScreen[i],normal);
            }
            
            // On the first question row 1 is cleared and the foot placed automatically, and
            // rowToAsk rises once, to 2.
            if (asked == 1 && i < 2)
            {
                SkipFirstRow(boardsOnScreen[i].gameObject);
                if (i < 1)
                {
                    rowToAsk++;
                }
            }
        }
    }

    IEnumerator SetMouthState(int state)
    {
        tarzanMouth.setCurrentChildIndex(state);
        yield return new WaitForSeconds(2f);
        tarzanMouth.setCurrentChildIndex(0);
    }

    private void SkipFirstRow(GameObject board)
    {
        ClearCurrentRow(board);
        foot.CreateCharacterFoot(board, newBoardSet);
    }

    /// <summary>
    /// Follows the word container to its current group sequence and that group's current word, and
    /// tints the word's sprite.
    /// </summary>
    private void SetWordColor(ObjectSequence board, Color color)
    {
        board.transform.GetChild(0).GetComponent<ObjectSequence>().GetCurrentSavedComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().color = color;
    }
    
    private void doBoardClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseClick)
        {
            if (canClick)
            {
                // A board already answered wrongly is ignored, so it costs only one life.
                if (wordClickBad.Contains(target))
                {
                    return;
                }

                var bridgeBoardWordsComponenr = target.GetComponent<BridgeBoardWords>();
                // Boards outside the current row match neither check and do nothing.
                if (bridgeBoardWordsComponenr.goodQuestionIndex == goodQuestionIndex && bridgeBoardWordsComponenr.row == rowToAsk)
                {
                    sManager.Play(goodFXClip);
                    canClick = false;
                    rowToAsk++;
                    foot.CreateCharacterFoot(target, newBoardSet);
                    ClearCurrentRow(target);
                    wordClickBad.Clear();
                    Debug.Log("good");
                    if (_stateCoroutine != null)
                    {
                        StopCoroutine(_stateCoroutine);
                    }
                    _stateCoroutine = StartCoroutine(SetMouthState(1));
                    // After the fifth row the counter resets and PutQuestion runs; clicks stay off
                    // until MoveMouse enables them for the new boards.
                    if (rowToAsk > 5)
                    {
                        rowToAsk = 1;
                        PutQuestion();
                    }
                    else
                    {
                        canClick = true;
                    }
                }

                // The good branch has already moved rowToAsk on, so one click never matches both
                // checks.
                if (bridgeBoardWordsComponenr.goodQuestionIndex != goodQuestionIndex && bridgeBoardWordsComponenr.row == rowToAsk)
                {
                    sManager.Play(badFXClip);
                    wordClickBad.Add(target);
                    Debug.Log("bad");
                    if (_stateCoroutine != null)
                    {
                        StopCoroutine(_stateCoroutine);
                    }
                    _stateCoroutine = StartCoroutine(SetMouthState(2));
                    if (life.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        Debug.Log("End Game Bad");
                        die(BAD_GAME);
                        return;
                    }
                }
            }
        }
    }

    IEnumerator MoveBoardSet()
    {
        // The first set is placed at once. Later sets slide up to y 0 over two seconds while the
        // old set slides down, and then the old set is destroyed.
        if (asked == 1)
        {
            newBoardSet.transform.position = Vector3.zero;
        }
        else
        {
            newBoardSet.transform.DOMoveY(0f, 2f).SetEase(Ease.Linear);
            oldBoardSet.transform.DOMoveY(-10.85f, 2f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2);
            Destroy(oldBoardSet.gameObject);
        }
    }

    IEnumerator MoveMouse()
    {
        // After the first question the mouse crosses to the first marker and jumps to the second
        // before it drops to the third.
        if (asked != 1)
        {
            mouse.DOMoveX(mousePositions[0].position.x, 2).SetEase(Ease.Linear);
            yield return new WaitForSeconds(2f);
            mouse.position = mousePositions[1].position;
        }
        
        questionGroup.setCurrentChildIndex(goodQuestionIndex);
        mouse.DOMoveY(mousePositions[2].position.y, 1).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1);
        canClick = true;
    }

    private void ClearCurrentRow(GameObject target)
    {
        var board = target.GetComponent<ObjectSequence>();
        // The row partner of an even index is the next board, and of an odd index the previous
        // one; both boards lose their word container.
        var i = boardsOnScreen.IndexOf(board);
        Destroy(boardsOnScreen[i % 2 == 0 ? i + 1 : i - 1].transform.GetChild(0).gameObject);
        Destroy(target.transform.GetChild(0).gameObject);
        
        // rowToAsk already points at the following row, whose boards are lit here: from board 2 or
        // board 3 that means boards 4 and 5. At 6 the last row is done and nothing is lit.
        if (i % 2 == 0 && rowToAsk < 6)
        {
            SetWordColor(boardsOnScreen[i + 2], normal);
            SetWordColor(boardsOnScreen[i + 3], normal);
        }
        if (i % 2 != 0 && rowToAsk < 6)
        {
            SetWordColor(boardsOnScreen[i + 1], normal);
            SetWordColor(boardsOnScreen[i + 2], normal);
        }
    }
}
