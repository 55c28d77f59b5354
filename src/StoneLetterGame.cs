/*
 * Plays rounds in which the player first picks a character through CharacterSelectorContent, then
 * clears all stones by clicking the two stone kinds in turn. Picking a character shows it and
 * deals the stones through PutQ; the selector's CanClick event enables stone clicks. Each right
 * click hides a stone, flips the expected kind and changes the character's pose. Wrong clicks cost
 * a life, add to failureIndex and lock that stone until the next right click. When the last
 * stone's effect finishes, the round's failures are recorded, and then the selector opens again
 * or, after three rounds, the podium is shown.
 */
using UnityEngine;
using System.Collections;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Interface;
using DG.Tweening;

public class StoneLetterGame : MainGameScript
{

    [SerializeField] LifeHUD life;
    public AudioClip goodFX, badFX;
    public CharacterSelectorContent selector;
    public ParticleSystemCleaner poofFX;
    public ObjectSequence AnimalSequence;
    public ObjectSequence[] StoneSequence;
    public Transform Podium;
    /// <summary>
    /// Failures per character, keyed by child name; Dictionary.Add throws on a repeated key, which
    /// the selector avoids by locking picked characters.
    /// </summary>
    IDictionary<string, int> PodiumStats = new Dictionary<string, int>();

    Randomizer vocaleLetterRandom;
    Randomizer consoaneLetterRandom;
    public bool canClick;
    /// <summary>
    /// The stone kind, child index 0 or 1, that the next click must match.
    /// </summary>
    int typeIndex = 0;
    /// <summary>
    /// Stones clicked wrongly since the last right click; clicks on them are ignored.
    /// </summary>
    List<int> BadTargets;
    int clearedStones = 0;
    int RoundIndex = 0;
    public int failureIndex;
    /// <summary>
    /// Set by the last right click, so that only one DoneEffect call closes the round.
    /// </summary>
    bool roundEndPending = false;


    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        // The selector slides in at once, but stone clicks wait for its CanClick event.
        selector.Init();
        selector.PlayerSelected += SelectedDone;
        selector.CanClick += StartDone;
        foreach (ObjectSequence stone in StoneSequence)
        {
            stone.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += StoneClickEvent;
        }
    }

    void StartDone()
    {
        canClick = true;
    }

    void SelectedDone(int charIndex)
    {
        //display the character
        AnimalSequence.setCurrentChildIndex(charIndex);
        AnimalSequence.GetCurrentSavedComponent<ObjectSequence>().
            setCurrentChildIndex(0);
        // Rounds are counted when a character is picked; DoneEffect shows the podium once this
        // reaches 3.
        RoundIndex++;
        PutQ();
    }

    void PutQ()
    {
        BadTargets = new List<int>();
        // Both randomizers are built from the first stone's two sub-sequences and used for every
        // stone, so all stones need matching children.
        vocaleLetterRandom = new Randomizer(StoneSequence[0].GetSavedComponentAt<ObjectSequence>(0).children);
        consoaneLetterRandom = new Randomizer(StoneSequence[0].GetSavedComponentAt<ObjectSequence>(1).children);
        List<int> order = new List<int>();
        for (int i = 0; i < StoneSequence.Length; i++)
        {
            order.Add(i);
        }
        // The kinds alternate by deal order, and the shuffled order puts them on random stones.
        // For example, 5 stones get 3 of kind 0 and 2 of kind 1.
        ArrayUtils.randomizeList(ref order);
        for (int i = 0; i < StoneSequence.Length; i++)
        {
            StoneSequence[i].gameObject.SetActive(true);
            StoneSequence[order[i]].setCurrentChildIndex(i % 2 == 0 ? 0 : 1);
            StoneSequence[order[i]].GetCurrentSavedComponent<ObjectSequence>().
            setCurrentChildIndex(i % 2 == 0 ?
            vocaleLetterRandom.getRandom() : consoaneLetterRandom.getRandom());
        }
    }

    void StoneClickEvent(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK)
        {
            if (canClick)
            {
                if (clearedStones == 0)
                {
                    // With an even number of stones the first stone of a round picks which type starts
                    // the alternation; with an odd number the vowels, dealt one more, must start.
                    typeIndex = StoneSequence.Length % 2 == 0 ? target.CurrentChildIndex : 0;
                }
                var index = System.Array.IndexOf(StoneSequence, target);
                if (BadTargets.Contains(index))
                {
                    return;
                }
                if (target.CurrentChildIndex == typeIndex)
                {
                    sManager.Play(goodFXClip);
                    clearedStones++;
                    target.gameObject.SetActive(false);
                    // Clearing the list lets stones that were clicked wrongly be tried again.
                    BadTargets.Clear();
                    typeIndex = (typeIndex == 0 ? 1 : 0);
                    AnimalSequence.GetCurrentSavedComponent<ObjectSequence>().
                        setCurrentChildIndex(typeIndex + 1);

                    // The round ends only when this stone's effect reports done, not at the click.
                    if (clearedStones >= StoneSequence.Length)
                        roundEndPending = true;
                    ParticleSystemCleaner psc = Instantiate(poofFX, target.transform.position, Quaternion.identity);
                    // Every cleared stone calls DoneEffect, but only the call with roundEndPending
                    // set ends the round.
                    psc.ParticleSystemDone += DoneEffect;
                }
                else
                {
                    sManager.Play(badFXClip);
                    BadTargets.Add(index);
                    failureIndex++;
                    if (life.decreaseLifes() <= 0)
                    {
                        Debug.Log("End Game Bad");
                        canClick = false;
                        die(BAD_GAME);//fail scene
                    }
                }
            }
        }
    }

    void DoneEffect(ParticleSystemEvent target)
    {
        // Only the call for the last stone of the round passes, because the flag is cleared
        // inside.
        if (clearedStones >= StoneSequence.Length && roundEndPending)
        {
            roundEndPending = false;
            //Record our selected character is done
            PodiumStats.Add(AnimalSequence.CurrentChild.name, failureIndex);
            if (RoundIndex >= 3)
            {
                ShowPodium();
            }
            else
            {
                Debug.Log("Good. Level end. Load panel!");
                // Counters are reset before the selector opens again; the next pick calls PutQ to
                // deal a new round.
                failureIndex = 0;
                clearedStones = 0;
                selector.Init();
            }
        }
    }

    void ShowPodium()
    {
        foreach (KeyValuePair<string, int> entry in PodiumStats)
        {
            Debug.Log(entry.Key + " - " + entry.Value);
        }
        List<int> sortedValues = PodiumStats.Values.ToList();
        sortedValues.Sort();
        Podium.gameObject.SetActive(true);
        var podiumSequences = Podium.GetComponentsInChildren<ObjectSequence>();
        // Each podium sequence gets a child drawn from a randomizer built on the first sequence's
        // children.
        Randomizer rnd = new Randomizer(podiumSequences[0].children);
        foreach (var sequence in podiumSequences)
        {
            sequence.setCurrentChildIndex(
                rnd.getRandom());
        }
        // The podium stays up for 2 seconds before EndGame reports the good result.
        Invoke("EndGame", 2);
    }

    void EndGame()
    {

        Debug.Log("END GAME GOOD!");
        die(GOOD_GAME);
    }
}
