/*
 * Runs a listening quiz. Each round plays a random song clip, and the player clicks the sign whose
 * SignIndex value matches the label attached to that clip. A correct click raises Asked and either
 * schedules the next round or ends with GOOD_GAME. A wrong click disables that sign's collider and
 * costs a life, ending with BAD_GAME when none are left. canClick is cleared on each judged click
 * and set again by ResetHead after two seconds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using EduUtils.Common;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;

public class SignRecognitionGame : MainGameScript
{
    public LifeHUD lifeHud;

    public AudioClip[] Songs;
    public AudioClip GoodFX;
    public AudioClip BadFX;
    public GameObject RelistenButton;
    public GameObject[] Signs;
    public ObjectSequence[] monkeyMouths;
    public Animator[] monkeyAnimators;
    public bool canClick;

    Randomizer qRandom;
    int qIndex = 0;

    [ReadOnly]
    public int Asked = 0;
    public int ToAsk;

    SoundManager sManager;
    SoundClip[] SongsFX;
    SoundClip GoodFXClip;
    SoundClip BadFXClip;

    public struct Q
    {
        public int SongIndex;
    }
    /// <summary>
    /// Q wraps the song index. List.Contains compares the struct fields by value, so PutQ keeps
    /// drawing until it gets an index not yet played.
    /// </summary>
    List<Q> UsedSongs = new List<Q>();

    // Use this for initialization
    void Start()
    {

        SoundManager.reset();
        sManager = SoundManager.getInstance();
        SongsFX = new SoundClip[Songs.Length];
        for (int i = 0; i < Songs.Length; i++)
        {
            SongsFX[i] = sManager.addSound(Songs[i], "SFX");
        }

        GoodFXClip = sManager.addSound(GoodFX, "SFX");
        BadFXClip = sManager.addSound(BadFX, "SFX");

        qRandom = new Randomizer(0, Songs.Length - 1, true);

        foreach (GameObject go in Signs)
        {
            go.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoSignClick;
        }

        RelistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoPlay;

        for (int i = 0; i < SongsFX.Length; i++)
        {

            // Labels go by position: indices 0 to 14 get "?", 15 to 31 get "!", and the rest get
            // "."; for example, index 20 gets "!".
            if (i <= 14)
            {
                SongsFX[i].Clip.name = "?";
            }
            else if (i > 14 && i < 32)
                SongsFX[i].Clip.name = "!";
            else
                SongsFX[i].Clip.name = ".";
        }

        // The shuffle runs after labelling and qIndex refers to positions in the shuffled array,
        // so each label stays with its own clip.
        Reshuffle(SongsFX);
        PutQ();

    }

    private void DoPlay(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnDown && canClick)
        {

            // Replay does nothing while the current song is still playing.
            if (sManager.IsPlaying(SongsFX[qIndex]))
                return;

            sManager.Play(SongsFX[qIndex]);
        }
    }

    private void PutQ()
    {
        Q q;
        do
        {
            qIndex = qRandom.getRandom();
            q = new Q { SongIndex = qIndex };
        }
        while (UsedSongs.Contains(q));
        UsedSongs.Add(q);
        sManager.Play(SongsFX[qIndex]);
        foreach (GameObject go in Signs)
        {
            // Re-enables any signs that wrong clicks disabled in the previous round.
            go.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    void DoSignClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnDown && canClick)
        {
            int index = Array.IndexOf(Signs, target);

            // Answers are ignored until the song has finished playing.
            if (sManager.IsPlaying(SongsFX[qIndex]))
                return;

            // The sign's enum name is compared as text with the clip label, so SignIndex names
            // must match those label strings exactly.
            string signName = Signs[index].GetComponent<SignIndex>().sign.ToString();
            string songName = SongsFX[qIndex].Clip.name;

            canClick = false;

            if (signName.Equals(songName))
            {
                Debug.Log("Good!");
                Asked++;
                sManager.Play(GoodFXClip);
                monkeyAnimators[index].Play("good");
                monkeyMouths[index].setCurrentChildIndex(1);
                // On the final correct answer ResetHead is not started, so canClick stays false
                // until DoEndGame runs one second later.
                if (Asked >= ToAsk)
                {
                    Invoke("DoEndGame", 1f);
                    return;
                }

                StartCoroutine(ResetHead(index));
                // The next PutQ at 2 s lines up with ResetHead turning clicking back on.
                Invoke("PutQ", 2f);

            }
            else
            {
                // Disabling the collider stops this wrong sign from being clicked again this
                // round.
                target.GetComponent<BoxCollider2D>().enabled = false;
                sManager.Play(BadFXClip);
                monkeyAnimators[index].Play("bad");
                monkeyMouths[index].setCurrentChildIndex(2);
                StartCoroutine(ResetHead(index));
                Debug.Log("Bad!");

                if (lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(BAD_GAME);
                    return;
                }


            }
        }
    }

    IEnumerator ResetHead(int index)
    {
        yield return new WaitForSeconds(2f);
        monkeyMouths[index].setCurrentChildIndex(0);
        monkeyAnimators[index].Play("idle");
        canClick = true;
    }

    void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        die(GOOD_GAME);
    }


    void Reshuffle(SoundClip[] clips)
    {
        for (var i = 0; i < clips.Length; i++)
        {
            var tmp = clips[i];
            // Range with int arguments excludes its upper bound, so r lies between i and Length-1.
            // For example, with 4 clips, step 0 can swap with any of 0 to 3, while step 3 can only
            // swap with itself.
            var r = UnityEngine.Random.Range(i, clips.Length);
            clips[i] = clips[r];
            clips[r] = tmp;
        }
    }

}
