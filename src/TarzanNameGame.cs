/*
 * A true/false listening quiz. putQ picks a voice clip at random and plays it; playDone then
 * enables input, and answerButtonClick judges the pressed button, plays a sound and mouth
 * animation, and takes a life on a wrong answer. showFace waits briefly, then asks the next
 * question or, after toAsk questions, ends with a good game. canClick stays false while a clip
 * plays or an answer is being handled, so answers and replays only count between those times.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class TarzanNameGame : MainGameScript
{
    public Animator tarzanMouthAnim;
    public AudioClip[] questionSounds;
    public AudioClip goodFX;
    public AudioClip badFX;
    public GameObject replayBtn;
    public GameObject trueButton;
    public GameObject falseButton;
    public LifeHUD lifeHUD;
    public int toAsk = 7;
    private List<SoundClip> allSounds;

    private Randomizer[] questionRandom;
    private Randomizer questionRangeRandom;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    private int currentSoundIndex;

    private bool canClickReplay = false;
    private AudibleSound currentlyPlayingSound;
    private bool canClick = false;

    private int asked = 0;

    private Tween targetHoverTween;
    
    private void Start()
    {
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        allSounds = sManager.addSounds(questionSounds, sManager.getLayerByName("VOICE"));
        // Two pools of clip indices: the first holds those the game counts as true (below 8), the
        // second those counted as false.
        questionRandom = new Randomizer[]
        {
            new Randomizer(0, 7),
            new Randomizer(8, 21)
        };
        // Chooses which of the two pools the next question comes from.
        questionRangeRandom = new Randomizer(0, 1, true);
        
        replayBtn.AddComponent<MouseEventSystem>().MouseEvent += doReplayClick;
        trueButton.AddComponent<MouseEventSystem>().MouseEvent += answerButtonClick;
        falseButton.AddComponent<MouseEventSystem>().MouseEvent += answerButtonClick;
        
        // The hover branches in answerButtonClick depend on OVER, ENTER and EXIT events reaching
        // the buttons.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        
        putQ();
    }

    void answerButtonClick(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.CLICK :
                if (canClick == true)
                {
                    target.transform.DOShakeRotation(0.5f, 10, 10, 90f, true);
                    bool isTrueButton = target == trueButton;
                    canClick = false;
                    // The comparison binds before ==, so this checks whether the clip's truth
                    // matches the pressed button. For example, clip 12 with False pressed gives
                    // false == false, a correct answer.
                    if (currentSoundIndex < 8 == isTrueButton)
                    {
                        sManager.Play(goodFXClip);
                        Debug.Log("good click");
                        tarzanMouthAnim.Play("good");
                        StartCoroutine(showFace(1));
                    }
                    else
                    {
                        sManager.Play(badFXClip);
                        Debug.Log("bad click");
                        tarzanMouthAnim.Play("bad");
                        canClick = false;
                        // If the returned count is zero or below, the game ends here; otherwise
                        // the quiz moves on as after a right answer.
                        if (lifeHUD.decreaseLifes() <= 0)
                        {
                            Debug.Log("End game Bad");
                            die(BAD_GAME);
                        }
                        else
                        {
                            StartCoroutine(showFace(2));
                        }
                    }
                }
                break;
            case MouseEventType.OVER :
            case MouseEventType.ENTER:
                // Only one fade tween runs per hover; EXIT kills it and restores full white so the
                // button looks unhovered.
                if(targetHoverTween == null)
                    targetHoverTween = target.GetComponent<SpriteRenderer>().DOFade(0.75f,0.25f);
                break;
            case MouseEventType.EXIT:
                targetHoverTween?.Kill();
                targetHoverTween = null;
                target.GetComponent<SpriteRenderer>().color = Color.white;
                break;
        }
    }

    private IEnumerator showFace(int faceIndex)
    {
        currentlyPlayingSound?.Stop();
        yield return new WaitForSeconds(0.7f);
        tarzanMouthAnim.Play("idle");
        // asked is raised in putQ after each clip starts, so with toAsk 7 the seventh answer ends
        // the game. Wrong answers that keep lives also count toward it.
        if (asked < toAsk)
        {
            putQ();
        }
        else
        {
            Debug.Log("end game good!");
            die(GOOD_GAME);
        }
    }

    void doReplayClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // A replay needs the first clip to have finished and no answer in progress; it clears
            // canClick, so answering waits until the replay ends.
            if (canClickReplay == true && canClick == true)
            {
                canClick = false;
                PlayCurrentSound();
            }
        }
    }
    
    void putQ()
    {
        // Picks a pool first, then an index from it, so true and false questions come from
        // separate draws.
        currentSoundIndex = questionRandom[questionRangeRandom.getRandom()].getRandom();
        
        Debug.Log("asking for: "+currentSoundIndex +" witch is: "+( currentSoundIndex<8?"correct":"wrong"));
       
        PlayCurrentSound();
        asked++;
    }

    void PlayCurrentSound()
    {
        canClick = false;
        currentlyPlayingSound?.Stop();
        currentlyPlayingSound = (allSounds[currentSoundIndex]).Play();
        // playDone is subscribed on every play and re-enables both answering and replay when the
        // clip completes.
        currentlyPlayingSound.SoundComplete += playDone;
        tarzanMouthAnim.Play("talk");
    }

    void playDone(AudibleSound sound)
    {
        canClickReplay = true;
        canClick = true;
        tarzanMouthAnim.Play("idle");
    }
}
