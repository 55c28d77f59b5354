/*
 * Runs a quiz loop. putQ picks a random answer, slides the options in with random feathers and
 * markers, and once the slide ends plays the spoken answer and opens clicking. A click on an
 * option showing marker index 0 counts as correct: that option flies to flyToTarget, the final
 * answer frame appears and the next putQ is scheduled. A wrong click costs a life, at most once
 * per option per round. The game ends with GOOD_GAME after toAsk rounds or with BAD_GAME when
 * lives run out, and canClick gates both the option clicks and the replay button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;

public class ParrotFeatherGame : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip[] questionsFX;
    public AudioClip[] answersFX;

    [SerializeField] SpriteRenderer roco;
    [SerializeField] Sprite rocoDefaultSprite;
    [SerializeField] Sprite rocoSadSprite;
    [SerializeField] Sprite rocoHappySprite;
    [SerializeField] Sprite[] rocoTalkSprites;

    [SerializeField] GameObject soundButton;

    [SerializeField] Animator tarzanMouthAnimator;

    Color transparent = new Color(1f, 1f, 1f, 0f);

    public SpriteRenderer finalAnswerCadru;
    public ObjectSequence finalAnswerWords;

    public ParrotAnswerQuestion[] variante;
    public ObjectSequence answer;

    public Transform flyToTarget;

    public int toAsk = 5;

    private Randomizer qRandom;
    private bool canClick;
    private int badClickCount;

    private List<ParrotAnswerQuestion> badClickAnswer = new List<ParrotAnswerQuestion>();
    /// <summary>
    /// Maps each option to its fixed row height; putQ puts the options back at these Y values each
    /// round.
    /// </summary>
    private Dictionary<ParrotAnswerQuestion, float> qPositionY;

    int asked;
    int answerIndex;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    private SoundClip[] questionsFXClip;
    private SoundClip[] answersFXClip;

    private AudibleSound answerSound;
    private Coroutine talkCoroutine;


    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        questionsFXClip = sManager.addSounds(questionsFX, "VOICE").ToArray();
        answersFXClip = sManager.addSounds(answersFX, "VOICE").ToArray();


        foreach (ParrotAnswerQuestion po in variante)
        {
            // The handler receives the clicked option directly as a ParrotAnswerQuestion, typed
            // through ParrotMouseEvent.
            po.gameObject.AddComponent<ParrotMouseEvent>().MouseEvent += doVariantaClick;
        }

        qRandom = new Randomizer(answer.children);

        qPositionY = new Dictionary<ParrotAnswerQuestion, float>();
        qPositionY[variante[0]] = 4.29f;
        qPositionY[variante[1]] = 2.735f;
        qPositionY[variante[2]] = 1.18f;


        soundButton.AddComponent<MouseEventSystem>().MouseEvent += doSoundClick;

        putQ();

    }

    void doSoundClick(GameObject target, MouseEventType type)
    {
        // Replay is refused while the answer is still playing, so repeated clicks do not stack
        // voices or mouth coroutines.
        if (type == MouseEventType.OnDown && canClick && !answerSound.isPlaying)
        {
            answerSound = answersFXClip[answerIndex].Play();

            talkCoroutine = StartCoroutine(DoMouthAnim(answerSound.Length));
        }
    }

    void doVariantaClick(ParrotAnswerQuestion target, MouseEventType type)
    {
        if (type == MouseEventType.OnDown && canClick)
        {
            // Before judging, any option click stops the talking mouth, all sounds and pending
            // Invoke calls such as an earlier ResetMouth.
            StopCoroutine(talkCoroutine);
            sManager.StopAll();
            CancelInvoke();

            // An option is correct when its marker sequence for the current answer is showing
            // index 0; putQ draws these markers at random.
            if (target.answers[target.answerSequence.CurrentChildIndex].CurrentChildIndex == 0)
            {
                foreach (ParrotAnswerQuestion childTarget in variante)
                {
                    if (childTarget != target)
                    {
                        childTarget.transform.DOMoveX(-17.29f, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f);
                    }
                }

                sManager.Play(goodFXClip);

                tarzanMouthAnimator.Play("idle");

                Debug.Log("good click");

                roco.sprite = rocoHappySprite;

                canClick = false;

                resetGameGood(target);
            }
            else
            {
                // Each wrong option costs a life only once per round, because badClickAnswer is
                // cleared at the start of every putQ.
                if (badClickAnswer.Contains(target))
                {
                    return;
                }

                badClickAnswer.Add(target);

                sManager.Play(badFXClip);
                tarzanMouthAnimator.Play("bad");
                roco.sprite = rocoSadSprite;
                Debug.Log("bad click!");
                target.transform.DOMoveX(-17.29f, 1f).SetEase(Ease.Linear);

                Invoke("ResetMouth", 2f);


                // After a wrong answer, clicking stays open unless this was the last life.
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;
                    Debug.Log("End Game Bad");
                    die(BAD_GAME);
                    return;
                }
            }
        }
    }

    void ResetMouth()
    {
        tarzanMouthAnimator.Play("idle");
    }

    private void resetGameGood(ParrotAnswerQuestion goodQuestion)
    {
        foreach (ParrotAnswerQuestion po in variante)
        {
            if (po != goodQuestion)
            {
                // The other options wait 3 s and then slide for 1 s, finishing at 4 s, so the next
                // putQ at 4.1 s starts after they are gone.
                po.transform.DOMoveX(-17.29f, 1f).SetEase(Ease.Linear).SetDelay(3f);
            }
            else
            {
                po.transform.DOMove(flyToTarget.position, 1f).SetEase(Ease.Linear);

                foreach (SpriteRenderer goChild in goodQuestion.GetComponentsInChildren<SpriteRenderer>(true))
                {
                    goChild.DOColor(transparent, 1.2f);
                }
            }


        }

        if (answerSound.isPlaying)
        {
            answerSound.Stop();
        }

        foreach (SpriteRenderer fChild in finalAnswerCadru.GetComponentsInChildren<SpriteRenderer>(true))
        {
            fChild.DOColor(Color.white, 1.2f);
        }

        // The final frame shows the same answer that the chosen option displayed.
        finalAnswerWords.CurrentChildIndex = goodQuestion.answerSequence.CurrentChildIndex;

        Invoke("putQ", 4.1f);
    }

    IEnumerator RocoTalk(AudioClip clip)
    {
        float timeElapsed = 0f;
        float clipDuration = clip.length;

        // Each pass shows the three talk frames for 0.2 s each and adds 0.6 s to the elapsed time.
        // The wait after the loop covers the difference to the clip length.
        while (timeElapsed < clipDuration)
        {
            roco.sprite = rocoTalkSprites[0];
            yield return new WaitForSeconds(0.2f);
            roco.sprite = rocoTalkSprites[1];
            yield return new WaitForSeconds(0.2f);
            roco.sprite = rocoTalkSprites[2];
            yield return new WaitForSeconds(0.2f);
            timeElapsed += 0.6f;
        }

        yield return new WaitForSeconds(clipDuration - timeElapsed);
        roco.sprite = rocoDefaultSprite;
    }

    void putQ()
    {

        // asked counts rounds already started. With toAsk 5, rounds run at asked 0 to 4, and the
        // sixth call ends the game.
        if (asked >= toAsk)
        {
            Debug.Log("end game good!");
            die(GOOD_GAME);

            return;
        }

        badClickAnswer.Clear();

        foreach (SpriteRenderer dChild in finalAnswerCadru.GetComponentsInChildren<SpriteRenderer>(true))
        {
            dChild.color = transparent;
        }

        roco.sprite = rocoDefaultSprite;

        // GetComponentsInChildren includes the object's own renderer, so the frame itself is made
        // opaque again after all its children were cleared.
        finalAnswerCadru.GetComponent<SpriteRenderer>().color = Color.white;

        answerIndex = qRandom.getRandom();

        answer.setCurrentChildIndex(answerIndex);

        Randomizer featherRandom = new Randomizer(variante[0].answers[0].children);

        Randomizer markerRandom = new Randomizer(variante[0].answers[0].children);


        Tweener lastSlideTween = null;
        foreach (ParrotAnswerQuestion po in variante)
        {
            // Every option restarts off-screen at X -17.29, the same X to which wrong or dismissed
            // options slide out.
            po.transform.position = new Vector3(-17.29f, qPositionY[po], 0);

            po.answerSequence.CurrentChildIndex = answer.CurrentChildIndex;
            po.answers[answer.CurrentChildIndex].setCurrentChildIndex(markerRandom.getRandom());

            po.feather.setCurrentChildIndex(featherRandom.getRandom());

            Debug.Log(po.answers[answer.CurrentChildIndex].CurrentChildIndex);

            lastSlideTween = po.transform.DOMoveX(-1.94f, 1f).SetEase(Ease.Linear);
            foreach (SpriteRenderer goChild in po.GetComponentsInChildren<SpriteRenderer>(true))
            {
                goChild.color = Color.white;
            }


        }

        // All options slide for the same 1 s, so the last tween's completion marks the end of the
        // whole entry. Only then do the voice and clicking start.
        lastSlideTween.OnComplete(answerEnterComplete);
        asked++;
    }

    void answerEnterComplete()
    {
        answerSound = answersFXClip[answerIndex].Play();
        canClick = true;
        talkCoroutine = StartCoroutine(DoMouthAnim(answerSound.Length));
    }

    /// <summary>
    /// Keeps the talk animation running for the given clip length, then returns to idle.
    /// </summary>
    IEnumerator DoMouthAnim(float duration)
    {
        tarzanMouthAnimator.Play("talk");
        yield return new WaitForSeconds(duration);
        tarzanMouthAnimator.Play("idle");
    }


}


public class ParrotMouseEvent : GenericMouseEvent<ParrotAnswerQuestion>
{

}
