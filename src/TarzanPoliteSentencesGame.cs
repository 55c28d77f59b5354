/*
 * A round-based game of spotting polite sentences. Each round stacks 5 or 6 signs vertically; 2 or
 * 3 show polite sentences (sequence index below 10) and the rest impolite ones. A click marks a
 * sign GOOD or BAD, and a wrong pick costs a life. When no unchecked polite sign is left, the
 * impolite signs are revealed. After a delay the game is won if the polite pool is used up;
 * otherwise the screen fades, the signs are replaced while it is covered, and clicking resumes
 * once it clears.
 */
using System;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;
using Random = UnityEngine.Random;

public class TarzanPoliteSentencesGame : MainGameScript
{
    public LifeHUD lifeHud; 
    
    public AudioClip GoodFX, BadFX;

    [SerializeField] 
    private ParticleSystemCleaner starsFX;
    
    [SerializeField] 
    private ObjectSequence tarzanHead;

    [SerializeField] 
    private Pancart pancartPrefab;
    
    [SerializeField] 
    private float _levelChangeDelay = 2f;

    private Randomizer _goodSentenceRandom, _badSentenceRandom;
    
    private List<Pancart> _spawnedObjects = new List<Pancart>();

    private bool _canClick = true;
    
    private SoundManager sManager;
    private SoundClip GoodFXClip, BadFXClip;

    private FadeScreen _fadeScreen;

    void Start()
    {
        InitializeRandomizers();
        InitializeSoundManager();
        SpawnObjects();
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fadeScreen.FadeEvent += OnFadeEvent;
    }

    private void OnFadeEvent(FadeScreen target, FadeState state)
    {
        switch (state)
        {
            case FadeState.VISIBLE:
                // Reached when the fade screen is fully shown, so the old signs are destroyed and
                // new ones spawned out of sight.
                foreach (var pancart in _spawnedObjects)
                {
                    Destroy(pancart.gameObject);
                }
                SpawnObjects();
                break;
            case FadeState.INVISIBLE:
                // Clicking, switched off at the end of a round, comes back only once the new round
                // is uncovered.
                _canClick = true;
                break;
            case FadeState.IN_TRANSITION:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }
    }

    private void InitializeSoundManager()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        
        GoodFXClip = sManager.addSound(GoodFX, "SFX");
        BadFXClip = sManager.addSound(BadFX, "SFX");
    }
    
    private void InitializeRandomizers()
    {
        _goodSentenceRandom = new Randomizer(0, 9);
        _badSentenceRandom = new Randomizer(10, 27);
    }

    private void SpawnObjects()
    {
        // Spacing spreads the signs evenly from y 4 down to y -4. For 5 signs the distance is 2 (y
        // 4, 2, 0, -2, -4); for 6 it is 1.6.
        var amount = new Randomizer(5, 6).getRandom();

        var distance = 8f / (amount - 1);
        _spawnedObjects = new List<Pancart>();
        for (var i = 0; i < amount; i++)
        {
            var y = 4 - i * distance;
            var pos = new Vector3(1.1f, y, 0f);
            var pancart = Instantiate(pancartPrefab, pos, Quaternion.identity);
            pancart.OnPancartClicked += CheckClickedTarget;
            _spawnedObjects.Add(pancart);
        }
        InitializePancarts();
    }

    private void InitializePancarts()
    {
        // Polite sentences fill the first slots below, so shuffling first puts them at random
        // heights.
        ArrayUtils.randomizeList(ref _spawnedObjects);
        var leftNumbers = _goodSentenceRandom.randomRule.getNumbersLeft();
        var politeSignCount = new Randomizer(2, 3).getRandom();
        // 2 or 3 polite signs, capped by the polite sentences still unused so that none repeats.
        politeSignCount = Mathf.Min(politeSignCount, leftNumbers);
        for (var i = 0; i < _spawnedObjects.Count; i++)
        {
            // Both randomizers are kept across rounds; the good one is queried for how many
            // numbers it has left, which is how the game tracks unused polite sentences.
            var index = i < politeSignCount
                ? _goodSentenceRandom.getRandom()
                : _badSentenceRandom.getRandom();
            _spawnedObjects[i].SetSequence(index);
        }
    }
    
    private void CheckClickedTarget(Pancart target)
    {
        if (!_canClick)
            return;
        
        // The sequence index doubles as the answer: indices below 10 are polite sentences.
        var isGood = target.PancartSeqeunce.CurrentChildIndex < 10;
        // The head shows child 1 for good and 2 for bad; ResetHead puts it back to child 0 a
        // second later.
        tarzanHead.setCurrentChildIndex(isGood ? 1 : 2);
        if (isGood)
        {
            Debug.Log("Good sentence");
            GoodFXClip.Play();
            Instantiate(starsFX, target.transform.position, Quaternion.identity);
            // SetState unhooks the sign's mouse events, so a judged sign cannot be clicked again.
            target.SetState(Pancart.PancartState.GOOD);
        }
        else
        {
            Debug.Log("Bad sentence");
            BadFXClip.Play();
            target.SetState(Pancart.PancartState.BAD);
            
            if (lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("Game over");
                die(BAD_GAME);
            }
        }

        // CheckPancarts runs even after die(BAD_GAME) has been called on a game over.
        Invoke(nameof(ResetHead),1f);
        CheckPancarts();
    }
    
    private void CheckPancarts()
    {
        // True when at least one polite sign is still unchecked; the round ends only when it stays
        // false.
        var politeSignLeft = false;
        foreach (var pancart in _spawnedObjects)
        {
            if (pancart.State == Pancart.PancartState.UNCHECKED  && pancart.PancartSeqeunce.CurrentChildIndex < 10)
            {
                politeSignLeft = true;
                break;
            }
        }

        if (!politeSignLeft)
        {
            Debug.Log("All good sentences are found");
            _canClick = false;
            foreach (var pancart in _spawnedObjects)
            {
                // Every impolite sign is set to BAD, including ones the player already clicked, so
                // the reveal animation plays on them again.
                if (pancart.PancartSeqeunce.CurrentChildIndex >= 10) 
                    pancart.SetState(Pancart.PancartState.BAD);
            }
            Invoke(nameof(OnFinish),_levelChangeDelay);
        }
    }

    void OnFinish()
    {
        // The win depends only on the polite pool being used up, not on lives left or the number
        // of rounds played.
        if (!_goodSentenceRandom.randomRule.hasNumbersLeft())
        {
            Debug.Log("Game finished");
            die(GOOD_GAME);
        }
        else
        {
            _fadeScreen.FadeInOut(0.7f,0.5f);
        }
    }

    private void ResetHead()
    {
        tarzanHead.setCurrentChildIndex(0);
    }
}
