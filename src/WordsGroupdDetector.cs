/*
 * Runs a word-sorting race. After an animal is picked, log ObjectSequences in pairs each show one
 * word from the chosen good group and one from its partner group. The player clicks the good word
 * in each pair to move the character forward. Rows unlock two logs at a time through minIndex and
 * maxIndex; a wrong click or a hit from the armed hedgehog costs a life and counts a failure for
 * the animal. After all rows the selector reappears for the next round, and after the last round a
 * podium ranks the animals by Stats before GOOD_GAME.
 */
using DG.Tweening;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using GameUtil = EduUtils.GameUtil;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WordsGroupdDetector : MainGameScript
{
    [SerializeField]
    private LifeHUD life;

    public bool canClick = true;

    public AudioClip goodFX;
    public AudioClip badFX;
    public Transform Character;
    public Transform Podium;
    public Transform[] Hedgehogs;
    public ObjectSequence[] LogsWordsSequence;
    public ObjectSequence Competitors;
    public ObjectSequence Captains;
    public AnimalSelector animal;
    public ObjectSequence WordGroups;

    /// <summary>
    /// Logs already clicked wrongly in the current row; a second click on one of them costs
    /// nothing.
    /// </summary>
    private List<ObjectSequence> BadClicks = new List<ObjectSequence>();

    /// <summary>
    /// Picks the good group index for each round from WordGroups' children.
    /// </summary>
    private GameUtil.Randomizer groupRandom;

    private int goodGroupIndex;
    /// <summary>
    /// Always the pair partner of goodGroupIndex.
    /// </summary>
    private int badGroupIndex;

    /// <summary>
    /// Rounds completed, one per animal, compared against the selector's button count.
    /// </summary>
    private int roundIndex;
    /// <summary>
    /// Rows passed in the current round; it also picks which hedgehog collider is live.
    /// </summary>
    private int stepIndex;
    /// <summary>
    /// The clickable row is the half-open log range from minIndex up to maxIndex; starting at -2
    /// and 0 makes the first getNextRow move it to 0 and 2.
    /// </summary>
    private int minIndex;
    private int maxIndex;

    private Vector3 characterInitPosition;

    /// <summary>
    /// Seconds since DoStart, accumulated in Update while started and saved as the animal's
    /// gameTime when its round ends.
    /// </summary>
    private float animalRoundFinishTime;

    private bool started = false;

    /// <summary>
    /// Stats of the animal running this round; GetPodiumResult reuses the field while looping.
    /// </summary>
    private PodiumStatistics animalStats;


    private FadeScreen fScreen;

    //sounds
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    void Start()
    {

        //working with sounds
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        // Nothing plays until the animal selector reports a choice through DoStart.
        animal.selectedDone += DoStart;
        groupRandom = new GameUtil.Randomizer(WordGroups.children);

        characterInitPosition = Character.transform.position;

        foreach (ObjectSequence objectSequence in LogsWordsSequence)
        {
            objectSequence.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += LogClickEvent;
        }
        // Character triggers go to HedgehogEnter; its box collider is enabled only while it moves
        // between logs.
        Character.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += HedgehogEnter; 
        fScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE);

        fScreen.transform.position = new Vector3(0, 3.5f, 0);
        fScreen.FadeEvent += FScreen_FadeEvent;
    }

    private void FScreen_FadeEvent(FadeScreen target, FadeState state)
    {
        // A fully visible fade is the cue to lay out the next question; DoStart calls this
        // directly so the first round skips the fade.
        if (state == FadeState.VISIBLE)
        {
            PutQ();
        }
    }

    private void HedgehogEnter(ColliderEventSystem eventTarget, Collider2D other) 
    {
        sManager.Play(badFXClip);
        Debug.Log("Hit!!!...Bad. Tike life!");
        // Same loss rule as a wrong click: at zero lives the game ends, otherwise the current
        // animal gets a failure.
        if (life.decreaseLifes() <= 0)
        {
            canClick = false;
            Debug.Log("End Game bad");
            die(BAD_GAME);
        }
        else
        {
            animalStats.failures++;
        }
    }

    private void Update()
    {
        if ( started == true )
            animalRoundFinishTime += Time.deltaTime;
    }

    private void DoStart( int index )
    {

        // Resetting the row range and timer makes each picked animal start its round from the
        // first row.
        minIndex = -2; maxIndex = 0; animalRoundFinishTime = 0.0f;
        this.started = true;

        // The selector's index picks both the competitor and its captain.
        Competitors.setCurrentChildIndex(index);
        Captains.setCurrentChildIndex(index);
        WordGroups.transform.parent.gameObject.SetActive(true);

        animalStats = Competitors.CurrentChild.GetComponent<PodiumStatistics>();
        FScreen_FadeEvent(null, FadeState.VISIBLE);
    }
    private void PutQ()
    {
        // Lays out one round: a good group, its partner as the bad group, and in each pair of logs
        // one random slot with a good word while the other gets a bad word.
        goodGroupIndex = groupRandom.getRandom();
        WordGroups.setCurrentChildIndex(goodGroupIndex);
        Captains.GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(goodGroupIndex);

        // Groups pair up as 0-1, 2-3 and so on: good 4 gives bad 5, and good 5 gives bad 4.
        badGroupIndex = goodGroupIndex % 2 == 0 ? goodGroupIndex + 1 : goodGroupIndex - 1;

        // Word lists are read from the first log only, so every log must hold the same groups and
        // words at the same indices.
        GameUtil.Randomizer goodWordRandom = new GameUtil.Randomizer(LogsWordsSequence[0].GetSavedComponentAt<ObjectSequence>(goodGroupIndex).children);
        GameUtil.Randomizer badWordRandom = new GameUtil.Randomizer(LogsWordsSequence[0].GetSavedComponentAt<ObjectSequence>(badGroupIndex).children);
        for (int i = 0; i < LogsWordsSequence.Length; i += 2)
        {
            // The int overload excludes the upper bound, so onGoodIndex is i or i + 1.
            int onGoodIndex = UnityEngine.Random.Range(i, i + 2);

            LogsWordsSequence[onGoodIndex].setCurrentChildIndex(goodGroupIndex);

            for (int j = i; j < i + 2; j++)
            {
                LogsWordsSequence[j].setCurrentChildIndex(j == onGoodIndex ? goodGroupIndex : badGroupIndex);

                LogsWordsSequence[j].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(j == onGoodIndex ? goodWordRandom.getRandom() : badWordRandom.getRandom());
            }
        }

        for (int i = 0; i < LogsWordsSequence.Length; i++)
        {
            LogsWordsSequence[i].gameObject.SetActive(true);
        }

        // With stepIndex 0, this unlocks the first row.
        getNextRow();
    }

    private void getNextRow()
    {
        // The character's collider is off while it stands still, so hedgehogs can only hit it
        // during a move.
        Character.GetComponent<BoxCollider2D>().enabled = false;

        for (int i = 0; i < Hedgehogs.Length; i++)
        {
            // Only the hedgehog at stepIndex - 1 is armed; after the first row is passed,
            // stepIndex is 1 and Hedgehogs[0] can hit the character during its next move.
            if (i == stepIndex - 1)
            {
                Hedgehogs[i].GetComponent<CircleCollider2D>().enabled = true;
            }
            else
            {
                Hedgehogs[i].GetComponent<CircleCollider2D>().enabled = false;
            }
        }
        // A round has Length / 2 rows; 8 logs give 4 rows, so the round ends once stepIndex
        // reaches 4.
        if (stepIndex >= LogsWordsSequence.Length / 2)
        {
            animalStats.gameTime = animalRoundFinishTime;
            // The last round is the one at the last selector button index; 3 buttons give rounds
            // 0, 1 and 2, with the podium after round 2.
            if (roundIndex >= animal.Buttons.Length - 1)
            {
                GetPodiumResult();
                started = false;
                Debug.Log("Loading podium panel...");
                foreach (Transform hedgehog in Hedgehogs)
                {
                    hedgehog.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("Level complete..load next!");
                stepIndex = 0;
                roundIndex++;
                // Once the fade covers the screen, FScreen_FadeEvent lays out a new question,
                // while Restart returns the character and shows the selector a second later.
                fScreen.FadeInOut(1, 1);
                StartCoroutine(Restart());
            }
        }
        else
        {
            // Shifts the clickable range to the next pair, such as from 0-2 to 2-4.
            minIndex += 2;
            maxIndex += 2;
            canClick = true;
            // A fresh list so wrong clicks from the previous row don't block logs in this one.
            BadClicks = new List<ObjectSequence>();

            for (int i = 0; i < LogsWordsSequence.Length; i++)
            {
                if (i >= minIndex && i < maxIndex)
                {
                    LogsWordsSequence[i].GetComponent<PolygonCollider2D>().enabled = true;
                }
                else
                {
                    LogsWordsSequence[i].GetComponent<PolygonCollider2D>().enabled = false;
                }
            }
        }
    }

    private IEnumerator Restart()
    {
        yield return new WaitForSeconds(1);
        Character.transform.position = characterInitPosition;  
        animal.gameObject.SetActive(true);
    }

    private void LogClickEvent(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP && canClick == true)
        {
            // A log already clicked wrongly is ignored, so one mistake costs only one life.
            if (BadClicks.Contains(target))
            {
                return;
            }
            // A log shows its group through CurrentChildIndex, so a match with goodGroupIndex
            // marks the right word.
            if (target.CurrentChildIndex == goodGroupIndex)
            {
                sManager.Play(goodFXClip);
                Debug.Log("Good!");
                stepIndex++;
                // Clicks and the row's colliders stay off until the move ends and getNextRow
                // unlocks the next pair.
                canClick = false;
                for (int i = minIndex; i < maxIndex; i++)
                {
                    LogsWordsSequence[i].GetComponent<PolygonCollider2D>().enabled = false;
                }
                Character.GetComponent<BoxCollider2D>().enabled = true;
                // The one-second tween ends in getNextRow, which advances the row or finishes the
                // round.
                Character.DOMove(target.transform.position, 1).OnComplete(getNextRow);
                target.gameObject.SetActive(false);
            }
            else
            {
                sManager.Play(badFXClip);
                BadClicks.Add(target);
                if (life.decreaseLifes() <= 0)
                {
                    canClick = false;
                    Debug.Log("End Game bad");
                    die(BAD_GAME);
                }
                else
                {
                    animalStats.failures++;
                    Debug.Log("Bad!");
                }
            }
        }
    }

    private void GetPodiumResult()
    {
        Podium.gameObject.SetActive(true);

        DOTween.KillAll();
        List<PodiumStatistics> scores = new List<PodiumStatistics>();
        // Reads stats from every child under Character, so each animal must be a child carrying a
        // PodiumStatistics.
        for (int i = 0; i < Character.transform.childCount; i++)
        {
            animalStats = Character.transform.GetChild(i).GetComponent<PodiumStatistics>();

            Debug.Log(Character.transform.GetChild(i).name + " a terminat in " + Math.Round(animalStats.gameTime, 2) + " secunde si a gresit de " + animalStats.failures + " ori");
            Debug.Log(Character.transform.GetChild(i).name + " a acumulat " + Math.Round(animalStats.Stats) + " puncte");

            scores.Add(animalStats);
        }

        PodiumStatistics[] scoresSorted = scores.ToArray();
        // SortByStats orders ascending, so the lowest Stats goes to the first podium sequence
        // found.
        Array.Sort(scoresSorted, SortByStats);

        ObjectSequence[] sequences = Podium.GetComponentsInChildren<ObjectSequence>();

        for (int i = 0; i < scoresSorted.Length; i++)
        {
            for (int j = 0; j < Character.transform.childCount; j++)
            {
                // Matches by GameObject name to find the child index each podium slot should
                // display.
                if (Character.transform.GetChild(j).name.Equals(scoresSorted[i].gameObject.name))
                {
                    sequences[i].setCurrentChildIndex(j);
                }
            }
        }
        // The game ends as GOOD_GAME three seconds after the podium appears.
        this.Invoke(nameof(DoEndGame), 3.0f);
    }

    /// <summary>
    /// Three-way comparison on Stats; equal values return 0, and since Array.Sort is unstable,
    /// their order afterwards is not kept.
    /// </summary>
    private int SortByStats(PodiumStatistics pod1, PodiumStatistics pod2)
    {
        if (pod1.Stats == pod2.Stats)
        {
            return 0;
        }
        if (pod1.Stats < pod2.Stats)
        {
            return -1;
        }
        return 1;
    }

    private void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        die(GOOD_GAME);
    }
}
