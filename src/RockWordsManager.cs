/*
 * Runs a stepping-stone word game: each question places rocks at rockPositions, puts a word from
 * one randomly chosen word set on each, and the player picks the correct word row by row to make
 * the character jump to it. Word objects are named row_kind, and currentRow holds the active row;
 * a kind 1 word advances the row and slides into a line that starts at firstWord, while a kind 2
 * word costs a life. After row 6 the next question is built. Once asked exceeds toAsk, the
 * character jumps off and the game ends with Status.DONE. canClick blocks input during jumps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Events;

using DG.Tweening;

public class RockWordsManager : MainGameScript
{
    public AudioClip goodFX;
    public AudioClip badFX;
    public Transform tarzan;
    public Animator tarzanAnim;
    public Transform rockPositions;
    public Transform firstWord;
    public Transform beach;
    public ObjectSequence rockPrefab;
    public GameObject rockForLevel2And3;
    public LifeHUD life;
    public int toAsk;
    /// <summary>
    /// Incremented at the start of each PutQuestion, including the final call that ends the game.
    /// </summary>
    [ReadOnly] public int asked;
    List<GameObject> badWordClick = new List<GameObject>();
    List<ObjectSequence> rockOnScreen = new List<ObjectSequence>();
    /// <summary>
    /// Active row, starting at 1; only words whose name starts with this number react to clicks.
    /// </summary>
    [ReadOnly] public int currentRow;
    Randomizer wordsSetRandom;
    /// <summary>
    /// Most recently placed correct word, used to space the next one.
    /// </summary>
    GameObject lastWord;
    ObjectSequence rockToStartOn;
    Vector3 tarzanStartLevelPosition;
    bool canClick;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    private void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");

        badFXClip = sManager.addSound(badFX, "SFX");

        tarzanStartLevelPosition = tarzanAnim.transform.position;
        wordsSetRandom = new Randomizer(rockPrefab.children, false);
        PutQuestion();
    }

    #region Interaction
    /// <summary>
    /// Parses the row and kind from the word's name; clicks on other rows, or on other kinds, are
    /// ignored.
    /// </summary>
    void doWordClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.DOWN && canClick)
        {
            //if the clicked work was already clicked bad
            if (badWordClick.Contains(target))
                return;

            //object shapes is nameRow_nameSiblingIndex
            string[] nameParts = target.name.Split('_');
            // Convert.ToInt32 throws on a non-numeric part, so every clickable word needs a name
            // such as 3_1.
            int row = System.Convert.ToInt32(nameParts[0]);
            int wordKind = System.Convert.ToInt32(nameParts[1]);

            // Frame removal and MoveWord both read currentRow before it is incremented here.
            if(wordKind == 1 && currentRow == row)
            {
                sManager.Play(goodFXClip);

                canClick = false;
                Debug.Log("good");

                RemoveWordFrame(target);

                StartCoroutine(MoveTarzan(target));
                MoveWord(target);

                currentRow++;
            }

            // Each wrong word is recorded, so it costs a life only once per question.
            if (wordKind == 2 && currentRow == row)
            {
                sManager.Play(badFXClip);

                badWordClick.Add(target);
                Debug.Log("bad");

                TakeLife();

                StartCoroutine(TarzanBad());
            }
        }
    }

    /// <summary>
    /// Ends the game with Status.DIE when lives reach zero and keeps input closed.
    /// </summary>
    void TakeLife()
    {
        if(life.decreaseLifes() <= 0)
        {
            canClick = false;

            Debug.Log("End Game Bad");
            die(Status.DIE);
            return;
        }

    }

    IEnumerator TarzanBad()
    {
        tarzanAnim.Play("bad_tarzan");

        yield return new WaitForSeconds(1f);
        // Returns to idle only while input is open, so a jump or game end started in the meantime
        // is not overridden.
        if (canClick)
            tarzanAnim.Play("idle_tarzan");
    }

    /// <summary>
    /// Scans every clickable word in the scene, skipping those without a parent.
    /// </summary>
    void RemoveWordFrame(GameObject target)
    {
        foreach (MouseEventSystem mouseEvet in FindObjectsOfType<MouseEventSystem>())
        {
            if (mouseEvet.transform.parent != null)
            {
                Transform wordTransform = mouseEvet.transform;
                string[] nameParts = mouseEvet.name.Split('_');

                if (currentRow == int.Parse(nameParts[0]))
                {
                    // Hides the second-to-last child of the word, its frame, for every word in
                    // the current row (the stone's own children are its word sets).
                    wordTransform.GetChild(wordTransform.childCount - 2).gameObject.SetActive(false);

                    // Other words of the row are hidden, leaving only the chosen one.
                    if (target != mouseEvet.gameObject)
                        mouseEvet.gameObject.SetActive(false);
                }
            }
        }

    }

    IEnumerator MoveTarzan(GameObject target)
    {
        // Lands 0.9 units above the word; the two-argument vector sets z to 0.
        Vector3 targetPositon = new Vector3(target.transform.position.x, target.transform.position.y + 0.9f);

        tarzanAnim.transform.DOMove(targetPositon, 0.5f);
        tarzanAnim.Play("jumping_tarzan");

        yield return new WaitForSeconds(0.5f);
        tarzanAnim.Play("idle_tarzan");

        CheckLevel();
    }
    /// <summary>
    /// The first correct word has no predecessor, so lastWord falls back to the word itself.
    /// </summary>
    void MoveWord(GameObject target)
    {
        if (lastWord == null)
            lastWord = target;

        SpriteRenderer lastWordRenderer = lastWord.GetComponent<SpriteRenderer>();
        // Half-widths plus 0.25: with widths 2 and 3 the gap is 1 + 1.5 + 0.25 = 2.75.
        float gap = target.GetComponent<SpriteRenderer>().bounds.extents.x + lastWordRenderer.bounds.extents.x + 0.25f;

        // Row 1 restarts the line at firstWord, so lastWord left over from a previous question
        // does not shift it.
        float x = currentRow == 1 ? firstWord.transform.position.x : lastWord.transform.position.x + gap;
        Vector3 tp = new Vector3(x, firstWord.position.y + target.transform.localPosition.y);

        target.transform.DOMove(tp, 0.5f).SetEase(Ease.Linear);

        lastWord = target;
    }
    #endregion

    void CheckLevel()
    {
        // Row 6 done means currentRow is 7, which moves on to the next question.
        if (currentRow > 6)
        {
            StartCoroutine(NextQuestion());
        }
        else
            canClick = true;
    }

    IEnumerator NextQuestion()
    {
        yield return new WaitForSeconds(1f);
        rockForLevel2And3.SetActive(true);

        PutQuestion();
    }

    void PutQuestion()
    {
        asked++;

        // With toAsk 3, the fourth call ends the game instead of building rocks.
        if(asked > toAsk)
        {
            Vector3 endPos = new Vector3(9f, 5.02f, 0f);
            tarzanAnim.Play("jumping_tarzan");
            tarzanAnim.transform.DOJump(endPos, 2f, 1, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                EndGame();
            });
            return;
        }

        int wordSet = wordsSetRandom.getRandom(false);

        foreach (ObjectSequence os in rockOnScreen)
            Destroy(os.gameObject);
        rockOnScreen.Clear();

        // The starting rock from the previous question is removed before a new one is made.
        if (rockToStartOn != null)
            Destroy(rockToStartOn.gameObject);
        
        CreateRocks(wordSet);
        PutWordOnStone(wordSet);

        tarzanAnim.transform.position = tarzanStartLevelPosition;

        // Only on the final question is the beach moved to the negated x, given a new rotation and
        // shown.
        if (asked == toAsk)
        {
            beach.position = new Vector3(beach.position.x * -1, 0);
            beach.localRotation = new Quaternion(0, 180, 0, 0);
            beach.gameObject.SetActive(true);
        }
        
        currentRow = 1;
        canClick = true;
    }

    void EndGame()
    {
        tarzanAnim.Play("idle_tarzan");
        Debug.Log("End game good");

        die(Status.DONE);
    }

    /// <summary>
    /// After the first question, a bare rock is added under the character's start point; then one
    /// rock goes at child 0, and each later pair of positions gets two rocks in random order.
    /// </summary>
    void CreateRocks(int wordSet)
    {
        ObjectSequence rock;

        if(asked != 1)
        {
            beach.gameObject.SetActive(false);

            Vector3 start = new Vector3(tarzanStartLevelPosition.x, -1.12f);
            rockToStartOn = Instantiate(rockPrefab, start, Quaternion.identity);

            // Removing the children leaves the rock without any word.
            foreach (Transform child in rockToStartOn.transform)
                Destroy(child.gameObject);
        }

        rock = Instantiate(rockPrefab, rockPositions.GetChild(0).position, Quaternion.identity);
        rockOnScreen.Add(rock);

        float random = 0;

        // Reads child i+1, so rockPositions needs an odd child count.
        for (int i = 1; i < rockPositions.childCount; i+=2)
        {
            random = Random.Range(0f, 1f);
            // The coin flip swaps which position receives the earlier rock, and therefore the
            // earlier word of the pair.
            rock = Instantiate(rockPrefab, random < .5f ? rockPositions.GetChild(i).position : rockPositions.GetChild(i+1).position, Quaternion.identity);
            rockOnScreen.Add(rock);

            rock = Instantiate(rockPrefab, random < .5f ? rockPositions.GetChild(i + 1).position : rockPositions.GetChild(i).position, Quaternion.identity);
            rockOnScreen.Add(rock);
        }
    }

    /// <summary>
    /// Gives each rock the chosen word set and the next word in it, in list order, and attaches
    /// click handling to that word.
    /// </summary>
    void PutWordOnStone(int wordSet)
    {
        string lastWordName = "";
        int wordRow = 0, lastWordRow = 0, wordNumber = 0;

        for (int i = 0; i < rockOnScreen.Count; i++)
        {
            rockOnScreen[i].setCurrentChildIndex(wordSet);
            ObjectSequence word = rockOnScreen[i].CurrentChild.GetComponent<ObjectSequence>();
            word.setCurrentChildIndex(wordNumber);
            wordRow = int.Parse(word.CurrentChild.name.Split('_')[0]);

            // For the second rock of a pair, a word from a new row or one repeating the previous
            // name hides the rock; wordNumber is decremented so the next rock reuses that word.
            if (i % 2 == 0)
            {
                if (lastWordRow != wordRow || lastWordName == word.CurrentChild.name) {
                    if (i != 0)
                    {
                        rockOnScreen[i].gameObject.SetActive(false);
                        wordNumber--;
                    }
                }                    
            }

            lastWordRow = wordRow;
            // Caps the word index at 8, so any remaining rocks repeat word 8 and the repeat-name
            // check hides the even ones.
            if (wordNumber < 8)
                wordNumber++;

            if (word.CurrentChild != null)
            word.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += doWordClick;

            lastWordName = word.CurrentChild.name;
        }
    }
}
