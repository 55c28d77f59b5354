/*
 * Runs a lily-pad word game that chosen characters play in turns. Each question speaks a word from
 * a good group, fills WaterLily.Length/2 drawn positions with words of that group and the other
 * lilies with one filler group, and the player clicks the good lilies. A good click sends a frog
 * jumping onto the lily, which vanishes when the jump lands. Next, called when the poof effect
 * finishes, then either spawns another frog or closes the question. Every gamesPerCharacter
 * questions a character's score goes to the stage and the selector reopens, and after toAsk
 * questions EndGame judges the total.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class NufarWordsGame : MainGameScript
{
    [SerializeField] private EduUtils.GameUtil.LifeHUD life;
    
    public NufarStage stage;

    public Animator mouth;
    
    public GameObject reloadButton;
    
    public AudioClip goodFX;
    public AudioClip badFX;

    public AudioArray[] questionsFX;

    public CharacterSelectorContent SelectorMain;
    public ParticleSystemCleaner poofFX;

    public ObjectSequence[] WaterLily;
    public ObjectSequence Characters;
    public Transform Frog;

    public bool canClick = false;
    [ReadOnly] public int asked = 0;
    public int toAsk;
    public int gamesPerCharacter;

    private EduUtils.GameUtil.Randomizer goodRandom;
    private List<ObjectSequence> BadClicks;
    private List<ObjectSequence> goodClicks;
    private List<int> goodLilyPositions;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    private int soundIndex, goodGroupIndex, goodAnswers;
    
    private int characterIndex, characterOrder = 0;

    private AudibleSound currentSound;
    private bool isLevelDone;

    private int scoreOverall;

    private Transform frog;

    private Coroutine _talkCoroutine;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX,"SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        // Each group's voice clips are registered once here and later picked by soundIndex.
        foreach (var array in questionsFX)
        {
            array.questionsFXClips = sManager.addSounds(array.sounds, "VOICE").ToArray();
        }
        foreach (var lily in WaterLily)
        {
            lily.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += WaterLilyClickEvent;
        }
        reloadButton.AddComponent<MouseEventSystem>().MouseEvent += doReloadClick;

        // The group layout of every lily is read from the first lily.
        goodRandom = new EduUtils.GameUtil.Randomizer(WaterLily[0].children);
        
        SelectorMain.PlayerSelected += SelectedDone;
        // Characters stay hidden until SelectedDone, which also starts the first question.
        Characters.gameObject.SetActive(false);
        SelectorMain.Init();
    }

    void SelectedDone(int playerIndex)
    {
        characterIndex = playerIndex;
        // goodAnswers is reset only here, so it totals the questions played by one character.
        goodAnswers = 0;
        Characters.gameObject.SetActive(true);
        // From(10f) slides the characters in from x 10 to their placed x.
        Characters.transform.DOMoveX(Characters.transform.position.x,0.5f).From(10f);

        Characters.setCurrentChildIndex(playerIndex);
        PutQ();
    }

    private void PutQ()
    {
        isLevelDone = false;
        canClick = true;
        BadClicks = new List<ObjectSequence>();
        goodClicks = new List<ObjectSequence>();
        goodLilyPositions = new List<int>();
        // Integer division sets the number of good draws, so 7 lilies give 3 draws.
        EduUtils.GameUtil.Randomizer lilyRandom = new EduUtils.GameUtil.Randomizer(WaterLily);
        
        for (var i = 0; i < WaterLily.Length/2; i++)
        {
            goodLilyPositions.Add(lilyRandom.getRandom());
        }


        EduUtils.GameUtil.Randomizer fillerGroupRandom = new EduUtils.GameUtil.Randomizer(WaterLily[0].children);
        
        goodGroupIndex = goodRandom.getRandom();
        
        // The int overload of Random.Range excludes the upper bound, so the clip index always
        // stays in range.
        soundIndex = Random.Range(0,questionsFX[goodGroupIndex].questionsFXClips.Length);

        if (currentSound != null && currentSound.isPlaying)
        {
            currentSound.Stop();
        }
        currentSound = sManager.Play(questionsFX[goodGroupIndex].questionsFXClips[soundIndex]);
        
        // The filler group draw blocks the good group, and both word draws below block soundIndex.
        fillerGroupRandom.randomRule.addBlock(goodGroupIndex);
        
        var fillerGroupIndex = fillerGroupRandom.getRandom();

        var goodWordRandom = new EduUtils.GameUtil.Randomizer(WaterLily[0].GetSavedComponentAt<ObjectSequence>(goodGroupIndex).children);
        var fillerWordRandom = new EduUtils.GameUtil.Randomizer(WaterLily[0].GetSavedComponentAt<ObjectSequence>(fillerGroupIndex).children);
        
        goodWordRandom.randomRule.addBlock(soundIndex);
        fillerWordRandom.randomRule.addBlock(soundIndex);
        
        
        for (var i = 0; i < WaterLily.Length; i++)
        {
            // Good positions get the good group and the others the filler group; each lily then
            // takes a word from the randomizer that matches its group, and the lilies scale in 0.2
            // seconds apart.
            WaterLily[i].setCurrentChildIndex(goodLilyPositions.Contains(i) ? goodGroupIndex : fillerGroupIndex);
            WaterLily[i].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(WaterLily[i].CurrentChildIndex == goodGroupIndex ? goodWordRandom.getRandom() : fillerWordRandom.getRandom());
            WaterLily[i].transform.DOScale(1f, 0.35f).SetDelay(0.2f * i);
        }
        var playerAnim = Characters.CurrentChild.GetComponent<CharacterAnimController>();
        // The frog is parented to the character's instance point and its local position zeroed, so
        // it starts exactly there.
        frog = Instantiate(Frog, playerAnim.InstancePoint.localPosition, Quaternion.identity);
        frog.SetParent(playerAnim.InstancePoint);
        frog.localPosition = Vector3.zero;
        
        Debug.Log("Ask for group " + WaterLily[0].transform.GetChild(goodGroupIndex).name);
            
        _talkCoroutine = StartCoroutine(DoMouthAnim(questionsFX[goodGroupIndex].questionsFXClips[soundIndex].Clip.length, "talk"));
    }

    IEnumerator DoMouthAnim(float length, string anim)
    {
        mouth.Play(anim);
        yield return new WaitForSeconds(length);
        mouth.Play("idle");
    }

    void doReloadClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseClick)
        {
            if (canClick)
            {
                // Replaying is refused while the question is still sounding, so taps don't stack
                // the voice.
                if (currentSound.isPlaying) return;
                currentSound = sManager.Play(questionsFX[goodGroupIndex].questionsFXClips[soundIndex]);
                if (_talkCoroutine != null)
                {
                    StopCoroutine(_talkCoroutine);
                }
                _talkCoroutine = StartCoroutine(DoMouthAnim(questionsFX[goodGroupIndex].questionsFXClips[soundIndex].Clip.length, "talk"));
            }
        }
    }

    void WaterLilyClickEvent(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseClick)
        {
            if (canClick)
            {
                // A lily counts once, whether it was answered right or wrong.
                if (BadClicks.Contains(target) || goodClicks.Contains(target))
                {
                    return;
                }

                var index = System.Array.IndexOf(WaterLily, target);

                if (goodLilyPositions.Contains(index))
                {
                    goodClicks.Add(target);
                    goodAnswers++;
                    scoreOverall++;
                    sManager.Play(goodFXClip);
                    // Clicks stay off through the hand swing and the frog jump until Next turns
                    // them on again.
                    canClick = false;

                    var playerAnim = Characters.CurrentChild.GetComponent<CharacterAnimController>();
                    
                    playerAnim.Hand.DORotate(new Vector3(0f, 0f, 45f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
                    playerAnim.Hand.DORotate(Vector3.zero, 0.5f, RotateMode.Fast).SetEase(Ease.Linear).SetDelay(0.5f);
                    
                    // The jump waits one second, while the hand swings to 45 degrees and back, and
                    // then lasts half a second.
                    frog.DOJump(target.transform.position, 2f, 0, 0.5f).SetDelay(1.0f).OnComplete(() => DoneJump(target, frog, index));
                    return;
                }

                // A wrong click lowers both the character score and the overall score, and either
                // can go below zero.
                goodAnswers--;
                scoreOverall--;
                sManager.Play(badFXClip);
                BadClicks.Add(target);
                
                if (life.decreaseLifes() <= 0)
                {
                    canClick = false;
                    Debug.Log("End Game Bad");
                    die(BAD_GAME);
                    return;
                }
                if (_talkCoroutine != null)
                {
                    StopCoroutine(_talkCoroutine);
                }
            
                _talkCoroutine = StartCoroutine(DoMouthAnim(2f, "sad"));
                Debug.Log("Bad!");
            }
        }
    }

    void DoneJump(ObjectSequence target, Transform frog, int index)
    {
        // Next is chained to the end of the poof, and the good position is removed now so that
        // Next sees how many remain.
        Instantiate(poofFX, target.transform.position, Quaternion.identity).ParticleSystemDone += Next;
        target.transform.localScale = Vector3.zero;
        goodLilyPositions.Remove(index);
        Destroy(frog.gameObject);
    }

    void Next(ParticleSystemEvent target)
    {
        if (goodLilyPositions.Count() == 0)
        {
            // isLevelDone keeps a question from being counted twice if Next runs again after
            // completion.
            if (isLevelDone)return;
            
            isLevelDone = true;
            asked++;

            // Every gamesPerCharacter questions the current character's score, floored at 0, goes
            // to the next stage slot: with 3 per character and toAsk 9, slots fill after questions
            // 3, 6 and 9.
            if (asked % gamesPerCharacter == 0)
            {
                if (goodAnswers < 0) goodAnswers = 0;

                stage.characters[characterOrder].score = goodAnswers;
                stage.characters[characterOrder].characterIndex = characterIndex;
                characterOrder++;
            }

            if (asked >= toAsk)
            {
                stage.ShowStage();
                // EndGame runs two seconds later and leaves the stage on screen meanwhile.
                Invoke(nameof(EndGame), 2.0f);
                return;
            }
            
            Debug.Log("End group...load next question!!!");

            for (var i = 0; i < WaterLily.Length; i++)
            {
                WaterLily[i].transform.localScale = Vector3.zero;
            }

            // A finished block reopens the selector, whose PlayerSelected callback starts the next
            // question.
            if (asked % gamesPerCharacter == 0)
            {
                SelectorMain.Init();
                return;
            }
            PutQ();
        }
        else
        {
            // Good lilies remain, so a new frog is spawned and clicks reopen.
            var playerAnim = Characters.CurrentChild.GetComponent<CharacterAnimController>();
            frog = Instantiate(Frog, playerAnim.InstancePoint.localPosition, Quaternion.identity);
            frog.SetParent(playerAnim.InstancePoint);
            frog.localPosition = Vector3.zero;
            canClick = true;
        }
        
    }

    void EndGame()
    {
        // The threshold uses integer math: with gamesPerCharacter 3 it is 18, and the overall
        // score must exceed it for a good end.
        if (scoreOverall <= (12 * gamesPerCharacter) / 2)
        {
            Debug.Log("END GAME BAD!");
            die(BAD_GAME);
        }
        else
        {
            Debug.Log("END GAME GOOD!");
            die(GOOD_GAME);
        }
    }
}
