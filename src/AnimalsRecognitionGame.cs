/*
 * Runs an animal-recognition quiz in rounds. Start registers the sounds and hooks every animal
 * slot to DoAnimalClick. StartGame leads to PutQ, which picks an unused sentence, puts the
 * matching animal in one random slot and different wrong animals in the others. AnimalDisplay then
 * slides the frame and animals in and re-enables clicks. A click runs DoCheck through the shared
 * fields goodPosIndex, isCorrect and delay. A wrong answer costs a life and reopens the same
 * question. A right answer clears the board and starts the next round until Asked reaches ToAsk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using EduUtils.GameUtil;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface;

public class AnimalsRecognitionGame : MainGameScript
{
    /// <summary>
    /// Wraps a sentence index so UsedSentence.Contains compares entries by their field value
    /// through the default struct equality.
    /// </summary>
    public struct Index
    {
        public int s_Index;
    }

    public AudioClip[] AnimalsFX;
    public AudioClip ClickFX;
    public AudioClip badFX;
    public AudioClip[] goodsFX;
    public LifeHUD lifeHud;
    public ObjectSequence Roco;
    public Transform Cadru;
    public ObjectSequence SentenceSequence;
    private int sentenceIndex;
    public ObjectSequence[] AnimalsSequence;
    private int animalIndex;
    private Randomizer GoodAnimalPosRnd;
    private Randomizer AnimalRandom;
    private Randomizer SentenceRandom;
    private List<Index> UsedSentence = new List<Index>();

    private int goodPosIndex;
    private int badAnimalIndex;
    public bool canClick = false;
    [ReadOnly]
    public int Asked = 0;
    public int ToAsk;
    /// <summary>
    /// Delay before Roco moves down to y -6; it is 0.5 before the first question and the last
    /// praise clip's length after any correct answer.
    /// </summary>
    private float rocoWaitDelay;

    private SoundManager sManager;
    private SoundClip ClickFXClip;
    private SoundClip badFXClip;
    private SoundClip[] goodFXClips;
    private bool isCorrect;
    private float delay;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        ClickFXClip = sManager.addSound(ClickFX, "SFX");
        goodFXClips = sManager.addSounds(goodsFX, "VOICE").ToArray();
        badFXClip = sManager.addSound(badFX, "SFX");

        // Picks which slot holds the correct animal, from 0 to the last index of AnimalsSequence.
        GoodAnimalPosRnd = new Randomizer(0, AnimalsSequence.Length - 1);
        AnimalRandom = new Randomizer(AnimalsSequence[0].children);
        SentenceRandom = new Randomizer(SentenceSequence.children);
        foreach(ObjectSequence animal in AnimalsSequence)
        {
            animal.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += DoAnimalClick;
        }
        StartGame();
    }


    void StartGame()
    {
        if(Asked == 0)
        {
            rocoWaitDelay = 0.5f;
            // Only the first question waits for Roco's entrance tween before PutQ. Later rounds
            // already start Roco's exit in DoCheck and go straight to PutQ, because Asked is
            // incremented before StartGame is called again.
            Roco.transform.DOMoveY(-6, 1).SetDelay(rocoWaitDelay).SetEase(Ease.Linear).OnComplete(PutQ);
        }
        else
        {
            PutQ();
        }
        
    }

    void PutQ()
    {
        Index sentenceKey;
        do
        {
            sentenceIndex = SentenceRandom.getRandom(false);
            sentenceKey = new Index() { s_Index = sentenceIndex };
        } while (UsedSentence.Contains(sentenceKey));
        List<int> UsedBadIndex = new List<int>();
        UsedSentence.Add(sentenceKey);
        // The sentence index also selects the child on the correct slot, so sentence i and animal
        // child i must describe the same animal.
        SentenceSequence.setCurrentChildIndex(sentenceIndex);
        goodPosIndex = GoodAnimalPosRnd.getRandom(false);

        AnimalsSequence[goodPosIndex].setCurrentChildIndex(sentenceIndex);


        for (int i = 0; i < AnimalsSequence.Length; i++)
        {
            // Colliders are re-enabled here because a wrong click disables its slot's collider for
            // the rest of that question.
            AnimalsSequence[i].GetComponent<BoxCollider2D>().enabled = true;
            if(i != goodPosIndex)
            {
                // Wrong animals must differ from the correct one and from each other, so no two
                // slots show the same animal.
                do
                {
                    badAnimalIndex = AnimalRandom.getRandom(false);
                } while (badAnimalIndex == sentenceIndex || UsedBadIndex.Contains(badAnimalIndex));
                UsedBadIndex.Add(badAnimalIndex);
                AnimalsSequence[i].setCurrentChildIndex(badAnimalIndex);
            }
            
        }
        isCorrect = false;
        Debug.Log("Good animal position : " + goodPosIndex);
        StartCoroutine(AnimalDisplay());

    }

    /// <summary>
    /// Timing example with three slots: 0.2 s, then three drops 0.3 s apart, then 0.2 s, so clicks
    /// reopen about 1.3 s after the coroutine starts.
    /// </summary>
    IEnumerator AnimalDisplay()
    {
        yield return new WaitForSeconds(0.2f);

        Cadru.transform.DOMoveY(4.36f, 0.5f).SetEase(Ease.OutBack);

        for (int i = 0; i < AnimalsSequence.Length; i++)
        {
            AnimalsSequence[i].transform.DOMoveY(-5.4f, 0.4f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(0.2f);
        canClick = true;

    }

    void DoAnimalClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.clicked && canClick)
        {

            int index = System.Array.IndexOf(AnimalsSequence, target);
            // Clicks are shut off at once so a second click can't start another DoCheck while
            // Roco's tween is running.
            canClick = false;
            sManager.Play(ClickFXClip);
            if(index == goodPosIndex)
            {
                Debug.Log("Good!");
                Asked++;
                Roco.setCurrentChildIndex(0);
                isCorrect = true;
                delay = 0.8f;
                DoCheck();
               
            } else
            {
                Roco.setCurrentChildIndex(1);
                delay = 0.5f;
                Debug.Log("Bad!");
                // Disabling the collider stops the same wrong animal from being clicked again on
                // this question.
                target.GetComponent<BoxCollider2D>().enabled = false;
                DoCheck();
            }
            
        }
    }

    void DoCheck()
    {
        // Roco rises to y -0.5 over delay, which is 0.8 s after a right answer and 0.5 s after a
        // wrong one. The outcome is handled only when that tween completes.
        Roco.transform.DOMoveY(-0.5f, delay).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            // After a wrong answer, Roco is moved away again and clicks come back on the same
            // question; die(BAD_GAME) is used instead once no lives remain.
            if (!isCorrect)
            {
                if (lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(BAD_GAME);
                    return;
                }
                else
                {
                    sManager.Play(badFXClip);
                    Roco.transform.DOMoveY(-6, 0.5f).SetDelay(rocoWaitDelay).OnComplete(delegate ()
                    {
                        canClick = true;
                     });
                    return;
                }
            }
            
            
            for (int i = 0; i < AnimalsSequence.Length; i++)
            {
                if (i != goodPosIndex)
                {
                    AnimalsSequence[i].transform.DOMoveY(-15, 0.5f).SetEase(Ease.Linear);
                }

            }

            float MoveAnimalDelay = 0.5f;
            // The frame starts leaving 0.1 s before the wrong animals finish their 0.5 s drop.
            Cadru.transform.DOMoveY(6.8f, 0.5f).SetEase(Ease.InOutBack).SetDelay(MoveAnimalDelay - 0.1f);
            int goodIndex = Random.Range(0, goodFXClips.Length);
            // The random praise clip plays, and its length becomes the wait before Roco and the
            // correct animal leave; it also delays Roco's next wrong-answer exit.
            sManager.Play(goodFXClips[goodIndex]);
            rocoWaitDelay = goodFXClips[goodIndex].Clip.length;


            Roco.transform.DOMoveY(-6, 1).SetDelay(rocoWaitDelay).SetEase(Ease.Linear);
            AnimalsSequence[goodPosIndex].transform.DOMoveY(-15, 0.5f).SetDelay(rocoWaitDelay).OnComplete(delegate ()
            {
                // Asked counts only correct answers, so the game ends after ToAsk right picks,
                // however many wrong clicks came first.
                if(Asked >= ToAsk)
                {
                    Invoke("DoEndGame", 0.2f);
                }else
                {
                    StartGame();
                }
                
            });
        });
    }

    void DoEndGame()
    {
        Debug.Log("END GAME GOOD!");
        die(GOOD_GAME);
    }
}
