/*
 * Runs a syllable-ordering round: a word is picked, one row of coconuts rolls in with that word's
 * syllables shuffled and clickable, and a second row rolls in with the syllables in order but
 * hidden. Once the bottom row lands, one bottom nut blinks at a time, and the player clicks the
 * top nut whose syllable name matches it. A match flies onto the blinking nut and reveals its
 * syllable; a mismatch costs a life. sylablesToAsk holds the ask order, currentAskingSylableIndex
 * is its cursor, and canClick gates input across every tween. When all syllables are found, stars
 * show, DoFade rolls the bottom row away, and putQ builds the next word until toAsk words are
 * done.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Common;
using System;
using System.Text;

public class CoconutSylableGame : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;

    /// <summary>
    /// When set, putQ shuffles the order in which bottom syllables are asked; otherwise they are
    /// asked from index 0 upward.
    /// </summary>
    public bool askInRandomOrder;

    /// <summary>
    /// Number of words per game; DoFade ends with Status.DONE once asked reaches this value.
    /// </summary>
    public int toAsk = 5;

    public Coconut nutPrefab;

    [SerializeField]
    private GameObject stars;

    [SerializeField]
    private DOTweenPath topPath;

    [SerializeField]
    private DOTweenPath bottomPath;

    [SerializeField]
    private DOTweenPath bottomEndPath;

    [SerializeField]
    private DOTweenPath bottomPathEndElement;

    private Randomizer wordRandom;

    /// <summary>
    /// Clickable row whose syllables are shuffled so that at least one sits out of place.
    /// </summary>
    private List<Coconut> topNuts;

    /// <summary>
    /// Answer row: nut i shows syllable i, and the nuts swap screen positions end-for-end after
    /// they land.
    /// </summary>
    [SerializeField]
    private List<Coconut> bottomNuts;

    /// <summary>
    /// Nuts already penalised for the current syllable; cleared on each good click, so the same
    /// wrong nut can cost a life again for the next syllable.
    /// </summary>
    private List<Coconut> badClickNuts = new List<Coconut>();

    /// <summary>
    /// Top nuts already matched; clicks on them are ignored until putQ clears the list.
    /// </summary>
    private List<Coconut> goodClickNuts = new List<Coconut>();

    private bool canClick;

    private int currentAskingSylableIndex;
    private int[] sylablesToAsk;

    private TimeCalculator tCalc = new TimeCalculator(1f, 0.15f);

    /// <summary>
    /// Incremented once per built question; a rebuilt question returns before the outer increment,
    /// so it still counts once.
    /// </summary>
    private int asked;
    
    private Color invisble = new Color(1f,1f,1f,0f);

    /// <summary>
    /// Replaced by a new empty list in each askSylable.
    /// </summary>
    List<Coconut> badClicks = new List<Coconut>();

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    private FadeScreen _fadeScreen;

    private void Start()
    {
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fadeScreen.FadeEvent += OnFadeEvent;

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        wordRandom = new Randomizer(nutPrefab.words, false);

        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        
        putQ();
    }

    /// <summary>
    /// A fade reaching INVISIBLE discards the answer row and builds a new question.
    /// </summary>
    private void OnFadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            foreach (Coconut b in bottomNuts)
            {
                Destroy(b.gameObject);
            }
            putQ();
        }
    }

    private void putQ()
    {
        goodClickNuts.Clear();
        int wordIndex = wordRandom.getRandom(false);
        int wordLength = nutPrefab.words[wordIndex].children.Length;
        topNuts = new List<Coconut>();
        bottomNuts = new List<Coconut>();

        // Supplies the shuffled syllable index that each top nut shows.
        Randomizer nutRandom = new Randomizer(nutPrefab.words[wordIndex].children, false);


        for (int i = 0; i < wordLength; i++)
        {
            // diff is 0 for four-syllable words and 1 otherwise; spawnNut uses it to cut waypoints
            // from the path.
            Coconut nut = spawnNut(i, wordIndex, nutRandom.getRandom(false), i == wordLength -1, enterTweenCompleteTop, topPath, wordLength == 4 ? 0 : 1 , wordLength);
            topNuts.Add(nut);
            // Only top nuts receive click handling; bottom nuts only blink and act as targets.
            nut.gameObject.AddComponent<CoconutMouseEvent>().MouseEvent += doNutClick;
            nut = spawnNut(i, wordIndex, i, i == wordLength - 1, enterTweenCompleteBottom, bottomPath, wordLength == 4 ? 0 : 1 , wordLength);
            bottomNuts.Add(nut);
        }

        bool isGood = false;

        // Reshuffles the whole top row until at least one nut shows a syllable other than its own
        // position.
        while (!isGood)
        {
            isGood = !isInRightOrder(topNuts, wordIndex);

            if (!isGood)
            {
                nutRandom = new Randomizer(nutPrefab.words[wordIndex].children, false);
                foreach (Coconut c in topNuts)
                {
                    c.words[wordIndex].setCurrentChildIndex( nutRandom.getRandom(false));
                }
            }
        }

        //Comparing the upper word with the lower one to ensure a wrong answear.
        StringBuilder sb = new StringBuilder();

        // Joins the top row's syllable names from the last nut to the first and compares the
        // result with the word object's name; a match means the shuffle still spells the word, for
        // example when two syllables share a name.
        for (int i = topNuts.Count -1; i >= 0; i--)
        {
            sb.Append(topNuts[i].wordSequence.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name);
        }

        string bottomString = topNuts[0].wordSequence.CurrentChild.name;

        Debug.Log(bottomString);
        Debug.Log(sb.ToString());

        if (bottomString == sb.ToString()) {
            Debug.Log("The same order. Resetting");

            foreach(Coconut c in bottomNuts)
            {
                Destroy(c.gameObject);
            }
            foreach (Coconut c in topNuts)
            {
                Destroy(c.gameObject);
            }

            // Rebuilds from scratch, and the return skips the rest so this attempt sets no ask
            // order.
            putQ();

            return;
        }

        // With 3 syllables the ask order starts as {0,1,2}.
        sylablesToAsk = new int[wordLength];
        //populate ask order
        for (int i = 0; i <  sylablesToAsk.Length; i++)
        {
            sylablesToAsk[i] = i;
        }

        if (askInRandomOrder)
            ArrayUtils.randomize(ref sylablesToAsk);

        currentAskingSylableIndex = 0;

        asked++;

        //clean ui from past question
        stars.SetActive(false);

    }

    /// <summary>
    /// True only when nut i shows syllable i for every i; for example, top syllables {0,2,1} return
    /// false at i = 1.
    /// </summary>
    private bool isInRightOrder(List<Coconut> nuts, int wordIndex)
    {
        for (int i = 0; i < nuts.Count; i++)
        {
            if (nuts[i].words[wordIndex].CurrentChildIndex != i)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Spawns an invisible nut at the path's first waypoint and rolls it along a shortened copy of
    /// the path, with nutIndex seconds of delay so the nuts arrive one after another.
    /// </summary>
    private Coconut spawnNut(int nutIndex, int wordIndex, int syllableIndex, bool addOnComplete, TweenCallback listener, DOTweenPath path, int diff , int wordLength)
    {
        Coconut nut = Instantiate(nutPrefab);
        nut.transform.position = path.wps[0];


        Vector3 endPos = path.wps[path.wps.Count - nutIndex - 1];

        List<Vector3> wps = new List<Vector3>();

        // Keeps Count - nutIndex - diff waypoints; with 6 waypoints, nutIndex 2 and diff 1, the
        // nut stops at wps[2], so earlier nuts travel further.
        for (int i = 0; i < path.wps.Count - nutIndex -diff; i++)
            wps.Add(path.wps[i]);

        // Spins the sprite endlessly while travelling; the spin is killed and the angles are
        // zeroed on arrival.
        Tween twRotate = nut.coconutRenderer.transform.DORotate(new Vector3(0f, 0f, -360f), 1.25f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);


        nut.transform.DOPath(wps.ToArray(), 1.5f, PathType.Linear).SetEase(Ease.Linear).SetDelay(nutIndex * 1f).OnComplete(() =>
        {
            twRotate.Kill();
            nut.coconutRenderer.transform.eulerAngles = Vector3.zero;
            nut.wordSequence.CurrentChild.transform.eulerAngles = Vector3.zero;

            // Top nuts become visible on arrival; bottom nuts stay transparent until a good click
            // reveals them.
            if (path == topPath) foreach (SpriteRenderer sr in nut.sprites)
                    sr.DOColor(Color.white, 0.5f).SetEase(Ease.Linear);

            // Only the last bottom nut triggers this, so the row is complete before the first
            // syllable is asked.
            if (nutIndex >= wordLength -1 && path == bottomPath)
            {
                listener.Invoke();
                // Swaps nut i with nut Count-1-i: with 4 nuts, 0↔3 and 1↔2; with 5, the middle nut
                // stays put.
                for (int i = 0; i < bottomNuts.Count / 2; i++)
                {
                    Coconut frontNut = bottomNuts[i];
                    Component mirrorNut = bottomNuts[bottomNuts.Count - 1 - i];

                    Vector3 mirrorPosition = mirrorNut.transform.position;
                    mirrorNut.transform.position = frontNut.transform.position;
                    frontNut.transform.position = mirrorPosition;
                }
            }
        });

        // Clicks open once the last nut of the row has arrived.
        Invoke("WaitToCanClick", (wordLength - 1) * 1f + 1.5f);

        // Selects the word, then its syllable, before collecting sprites so that populateSprites
        // sees the chosen children.
        nut.wordSequence.setCurrentChildIndex(wordIndex);
        nut.words[wordIndex].setCurrentChildIndex(syllableIndex);
        nut.populateSprites();
        foreach (SpriteRenderer sr in nut.sprites)
            sr.color = invisble;

        return nut;
    }

    private void WaitToCanClick()
    {
        if (!canClick)
            canClick = true;
    }

    /// <summary>
    /// Stops the spin and fades every top nut in.
    /// </summary>
    private void enterTweenCompleteTop() {
        foreach (Coconut c in topNuts)
        {
            c.StopRotate();
            c.wordSequence.CurrentChild.transform.eulerAngles = Vector3.zero;
            foreach (SpriteRenderer sr in c.sprites)
                sr.DOColor(Color.white, 0.5f).SetEase(Ease.Linear);
        }
    }
    /// <summary>
    /// Straightens the answer row, then blinks the first asked syllable and opens input.
    /// </summary>
    private void enterTweenCompleteBottom() {
        foreach (Coconut c in bottomNuts)
        {
            c.StopRotate();
            c.wordSequence.CurrentChild.transform.eulerAngles = Vector3.zero;
        }
        askSylable();   
        canClick = true;
    }

    private void askSylable() {
        badClicks = new List<Coconut>();
        bottomNuts[sylablesToAsk[currentAskingSylableIndex]].doBlink();
    }

    /// <summary>
    /// DOWN events check the match while input is open; OVER, ENTER and EXIT only toggle
    /// highlighting.
    /// </summary>
    private void doNutClick(Coconut target, MouseEventType type)
    {

        if (type == MouseEventType.DOWN && canClick)
        {
            //return if nut is already clicked
            if (goodClickNuts.Contains(target))
                return;

            int wordIndex = target.wordSequence.CurrentChildIndex;

            //click on good sylable
            if (target.words[wordIndex].CurrentChild.name == bottomNuts[sylablesToAsk[currentAskingSylableIndex]].words[wordIndex].CurrentChild.name)
            {

                goodClickNuts.Add(target);
                badClickNuts.Clear();

                sManager.Play(goodFXClip);
                Debug.Log("good click");

                Coconut original = bottomNuts[sylablesToAsk[currentAskingSylableIndex]];
                original.stopBlink();
                // Reveals the sprite at the asked syllable's index on the answer nut.
                original.sprites[sylablesToAsk[currentAskingSylableIndex]].DOColor(Color.white, 0.5f).SetEase(Ease.Linear);
                
                // Advanced before the move tween so its OnComplete tests the new cursor value.
                currentAskingSylableIndex++;

                // Input stays closed until the clicked nut has flown onto the answer nut.
                canClick = false;
                foreach (SpriteRenderer sr in target.GetComponentsInChildren<SpriteRenderer>())
                {
                    sr.DOFade(0f, 0.25f).SetEase(Ease.Linear);
                }

                target.transform.DOMove(original.transform.position, 0.25f).SetEase(Ease.Linear).OnComplete(() => {

                    Destroy(target.gameObject);

                    // The last syllable was found: input stays closed, and DoFade runs after 3
                    // seconds.
                    if (currentAskingSylableIndex == sylablesToAsk.Length)
                    {
                        canClick = false;

                        Debug.Log("word done!");
                        stars.SetActive(true);
                        Invoke("DoFade", 3f);
                    }

                    else {
                        askSylable();
                        canClick = true;
                    }
                });

            }
            else {

                if (badClicks.Contains(target))
                    return;

                // A nut already penalised for this syllable is silently ignored.
                if (badClickNuts.Contains(target))
                    return;

                badClickNuts.Add(target);

                sManager.Play(badFXClip);

                Debug.Log("bad click!");

                // Once lives reach zero the game ends with Status.DIE and input stays closed.
                if(lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;

                    Debug.Log("End Game Bad");
                    die(Status.DIE);
                    return;
                }
            }

        }else if(type == MouseEventType.OVER || type == MouseEventType.ENTER)
        {
            target.Select();

        }else if(type == MouseEventType.EXIT)
        {
            target.Deselect();
        }
    }



    /// <summary>
    /// Spins every answer nut and sends it out along an exit path timed by its distance to the top
    /// path's end; only nut 0's completion decides between ending the game and asking another word.
    /// </summary>
    private void DoFade()
    {
        TimeCalculator time = new TimeCalculator(5f, 1.5f);

        for (int i = bottomNuts.Count -1; i >= 0; i--)
        {
            Coconut nut = bottomNuts[i];

            float exitDuration = time.calcTime(nut.transform.position, topPath.wps[topPath.wps.Count - 1]);

            nut.coconutRenderer.transform.DORotate(new Vector3(0f, 0f, -360f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
            

            // Nuts other than nut 0 take bottomEndPath and are simply destroyed.
            if (i != 0)
            {
                nut.transform.DOPath(bottomEndPath.wps.ToArray(), exitDuration, PathType.Linear).SetEase(Ease.Linear).SetDelay(0f).OnComplete(() => {
                    Destroy(nut.gameObject);
                });
            }
            else {
                nut.transform.DOPath(bottomPathEndElement.wps.ToArray(), exitDuration, PathType.Linear).SetEase(Ease.Linear).SetDelay(0f).OnComplete(() => {
                    Destroy(nut.gameObject);

                    // With toAsk 5 the game ends after the fifth word; otherwise putQ builds the
                    // next word.
                    if (asked >= toAsk)
                    {
                        Debug.Log("end game good");

                        die(Status.DONE);
                        return;
                    }                   

                    else
                        putQ();
                });
            }
        }
    }
}
