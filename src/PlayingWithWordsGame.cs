/*
 * Runs a round-based picking game in which the player must click the platforms in ascending order
 * of the animal index each one shows. Start registers sounds and click handlers and caches the
 * start positions; DoStart then deals distinct animals onto the platforms and builds the sorted
 * list of expected picks. Each click sends the flyer to the clicked platform through DoFly. A
 * correct pick carries the platform up into the next top-row word slot, and a wrong pick hands
 * over to DoEat, where the chameleon's tongue catches the flyer and a life is lost. The shared
 * canClick flag blocks input while any of these animation chains is running.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.DRM;
using EduUtils.Sound;
using EduUtils.Visual;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayingWithWordsGame : MainGameScript
{
    public bool canClick = true;
    public AudioClip ClickFX;
    public AudioClip GoodFX;
    public AudioClip BadFX;
    public LifeHUD lifeHud;
    public float mSpeed;
    public float tongueSpeed;
    public Transform Licurici;
    public ObjectSequence Cameleon;
    public Transform Tongue;
    public Transform top;
    public GameObject[] Platforms;

    private ObjectSequence[] PlatformAnimalsSequence;
    public ObjectSequence[] TopWordsSequence;
    private Randomizer PlatformAnimalRandom;
    /// <summary>
    /// asked starts at -1 and DoStart raises it before each round, so the first round runs with 0
    /// and the second with 1. The end check in DoFly ends the game only once asked &gt;= 1, so two
    /// rounds are played.
    /// </summary>
    private int asked = -1, PlatfromAnimalIndex, listIndex, correctPicks;
    /// <summary>
    /// Holds platforms already clicked wrongly since the last correct pick, so clicking one of them
    /// again is ignored and costs no further life.
    /// </summary>
    private List<GameObject> badClick = new List<GameObject>();
    /// <summary>
    /// GoodSortList is the required click order for the current round. UsedAnimals is never
    /// cleared, so an animal shown in the first round cannot be dealt again in the second.
    /// </summary>
    private List<int> GoodSortList = new List<int>(), UsedAnimals = new List<int>();
    private TimeCalculator tCalc, tongueCalc;
    private float timeToMove;
    private Vector3 licuriciInitPosition;
    private Vector3[] PlatformsInitPositions;
    /// <summary>
    /// Set by the click handler and read in DoFly's tween callback to choose between the correct
    /// and the wrong path. It is reset only after the whole correct-pick sequence finishes.
    /// </summary>
    private bool isCorect;

    private SoundManager sManager;
    private SoundClip ClickFXClip, GoodFXClip, BadFXClip;

    // Use this for initialization
    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        ClickFXClip = sManager.addSound(ClickFX, "SFX");
        GoodFXClip = sManager.addSound(GoodFX, "SFX");
        BadFXClip = sManager.addSound(BadFX, "SFX");

        tCalc = new TimeCalculator(mSpeed, 1);
        tongueCalc = new TimeCalculator(tongueSpeed, 1);
        PlatformAnimalRandom = new Randomizer(0, 22, true);

        PlatformAnimalsSequence = new ObjectSequence[Platforms.Length];
        PlatformsInitPositions = new Vector3[Platforms.Length];
        licuriciInitPosition = Licurici.transform.position;

        for (int i = 0; i < Platforms.Length; i++)
        {
            PlatformsInitPositions[i] = Platforms[i].transform.position;
            // Each platform must have an ObjectSequence on its first child. The index shown by
            // that sequence is what gets compared with GoodSortList.
            PlatformAnimalsSequence[i] = Platforms[i].transform.GetChild(0).GetComponent<ObjectSequence>();
        }

        foreach (GameObject platform in Platforms)
            platform.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoPlatformClick;

        DoStart();
    }

    private void DoStart()
    {
        // listIndex points at the next expected entry of GoodSortList and correctPicks counts correct
        // picks; both restart with every round.
        GoodSortList.Clear(); listIndex = 0;

        for (int i = 0; i < PlatformAnimalsSequence.Length; i++)
        {
            // Hides the top word slots instantly, which requires TopWordsSequence to have at least
            // as many entries as there are platforms.
            TopWordsSequence[i].transform.DOScale(0, 0);
            do
            {
                // Draws again until the animal is unused in any round so far, which keeps the
                // animals distinct across both rounds.
                PlatfromAnimalIndex = PlatformAnimalRandom.getRandom(false);
            } while (UsedAnimals.Contains(PlatfromAnimalIndex));

            UsedAnimals.Add(PlatfromAnimalIndex);
            PlatformAnimalsSequence[i].setCurrentChildIndex(PlatfromAnimalIndex);
            GoodSortList.Add(PlatfromAnimalIndex);
            Platforms[i].transform.position = PlatformsInitPositions[i];
            Platforms[i].GetComponent<SpriteRenderer>().DOFade(1, 0);
            Platforms[i].transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0);
            Platforms[i].GetComponent<PolygonCollider2D>().enabled = true;
        }

        asked++; correctPicks = 0;
        // Sorting in ascending order makes the expected order the smallest index first. For
        // example, with animals 7, 2 and 15 dealt, the player must click 2, then 7, then 15.
        GoodSortList.Sort();
        // Input is only re-enabled once the top bar has finished sliding in from y 6.2 to y 4.71.
        top.DOMoveY(4.71f, 0.5f).From(6.2f).SetEase(Ease.OutBack).OnComplete(() => { canClick = true; });
    }

    private void DoPlatformClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            // A platform clicked wrongly before is ignored even while canClick is true, so it
            // triggers no sound and no flight.
            if (badClick.Contains(target)) return;

            int index = Array.IndexOf(Platforms, target);
            sManager.Play(ClickFXClip);
            canClick = false;

            // listIndex is advanced here before DoFly runs, so DoFly refers to the slot just
            // filled as listIndex - 1.
            if (PlatformAnimalsSequence[index].CurrentChildIndex == GoodSortList[listIndex])
            {
                badClick.Clear();
                // Disabling the collider stops a platform that has already been placed from
                // receiving any further clicks.
                target.GetComponent<PolygonCollider2D>().enabled = false;

                Debug.Log("Good!");
                correctPicks++; listIndex++;
                isCorect = true;

                DoFly(index);
            }
            else
            {
                badClick.Add(target);
                Debug.Log("Bad!");
                DoFly(index);
            }
        }
    }


    private void DoFly(int index)
    {
        switch(index)
        {
            // Mirrors the flyer horizontally to face the target platform: indexes 1 and 4 flip it
            // on the x axis, while every other index keeps the normal scale.
            case 0: case 3: Licurici.transform.localScale = new Vector3(1f, 1f, 1f); break;
            case 1: case 4: Licurici.transform.localScale = new Vector3(-1f, 1f, 1f); break;

            default: Licurici.transform.localScale = new Vector3(1f, 1f, 1f); break;
        }

        // The flight time comes from the distance divided by the mSpeed calculator, so farther
        // platforms take longer at a constant speed.
        timeToMove = tCalc.calcTime(Licurici.transform.position, Platforms[index].transform.position);
        Licurici.DOMove(Platforms[index].transform.position, timeToMove).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (isCorect)
            {
                sManager.Play(GoodFXClip);
                // Sends the platform to the top slot for this pick, fading it over 0.5 s more than
                // the move itself so it is still partly visible when it arrives.
                timeToMove = tCalc.calcTime(Licurici.transform.position, TopWordsSequence[listIndex - 1].transform.position);
                Platforms[index].GetComponent<SpriteRenderer>().DOFade(0, timeToMove + 0.5f);
                PlatformAnimalsSequence[index].CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, timeToMove + 0.5f);

                Platforms[index].transform.DOMove(TopWordsSequence[listIndex - 1].transform.position, timeToMove).SetEase(Ease.Linear).OnComplete(() =>
                {
                    TopWordsSequence[listIndex - 1].transform.DOScale(1, 0.2f);
                    TopWordsSequence[listIndex - 1].setCurrentChildIndex(PlatformAnimalsSequence[index].CurrentChildIndex);

                    Licurici.DOMove(licuriciInitPosition, 0.5f).OnComplete(() =>
                    {
                        Licurici.transform.localScale = new Vector3(1f, 1f, 1f);
                        Licurici.transform.rotation = Quaternion.identity;

                        isCorect = false;
                        canClick = true;

                        // When every platform has been picked, the game ends after the second
                        // round. After the first round, the top bar slides out and DoStart deals a
                        // new round.
                        if (correctPicks >= Platforms.Length)
                            if (asked >= 1) Invoke("DoEndGame", 0.5f);
                            else
                            {
                                canClick = false;
                                top.DOMoveY(6.2f, 0.5f).SetEase(Ease.InOutBack).OnComplete(DoStart);
                            }
                    });
                });
            }
            else
            {
                // On a wrong pick, the flyer stays on the platform while the chameleon's parent
                // slides in to x 8.8, and DoEat runs once it arrives.
                Cameleon.transform.parent.transform.DOMoveX(8.8f, 0.5f).OnComplete(DoEat);
            }
        });
    }

    private void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        this.die(GOOD_GAME);
    }

    private void DoEat()
    {
        Tongue.gameObject.SetActive(true);
        // The tongue's start point is captured before it moves so it can return there. The return
        // trip reuses timeToMove because the distance is the same.
        Vector3 tongueInitPosition = Tongue.transform.position;
        Cameleon.setCurrentChildIndex(1);
        Tongue.transform.LookAt2D(Licurici);

        timeToMove = tongueCalc.calcTime(Tongue.position, Licurici.position);
        // Keeps the z angle just set by LookAt2D and overrides only the x and y angles.
        Tongue.transform.rotation = Quaternion.Euler(180f, 180f, Tongue.transform.eulerAngles.z);
        Tongue.transform.DOMove(Licurici.position, timeToMove).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Parenting the flyer to the tongue makes it travel back together with the tongue.
            Licurici.transform.parent = Tongue.transform;

            Tongue.transform.DOMove(tongueInitPosition, timeToMove).OnComplete(() =>
            {
                sManager.Play(BadFXClip);
                // Any wrong pick costs a life. The flyer is restored and input is re-enabled only
                // if lives remain, once the chameleon has slid back out to x 11.
                if (lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    this.die(BAD_GAME);
                }
                else
                {
                    Tongue.transform.rotation = Quaternion.identity;
                    Tongue.gameObject.SetActive(false);
                    Cameleon.setCurrentChildIndex(0);
                    Cameleon.transform.parent.transform.DOMoveX(11, 0.5f).OnComplete(() =>
                    {
                        canClick = true;
                        Licurici.transform.parent = null;
                        Licurici.transform.rotation = Quaternion.identity;
                        Licurici.transform.localScale = new Vector3(1f, 1f, 1f);
                        Licurici.transform.position = licuriciInitPosition;
                    });
                }
            });
        });
    }
}
