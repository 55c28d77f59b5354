/*
 * Runs sets of three steps. Each step shows a header from the current set at questionTransform,
 * copies it into a left slot, and deals two answer children to shuffled answer holders. A click on
 * the holder whose child is named "GoodAnswer" copies that child into the next left slot and
 * advances _currentHeaderIndex. After the third step the set counts toward asked, and SetComplete
 * either fades to a new random set or ends the game well. Wrong clicks cost a life and lock that
 * holder for the step. Every clone goes into _spawnedObjects so that OnFade can destroy them all.
 */
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Interface;
using UnityEngine;
using System;
using System.Collections.Generic;
using EduUtils.Common;
using DG.Tweening;

public class FazanGame : MainGameScript
{
    public AudioClip badFX;
    public AudioClip goodFX;
    public LifeHUD lifeHud;
    [SerializeField] Transform questionTransform;
    /// <summary>
    /// Child index of each step's header within a set; the wrong answer is at header + 1 and the
    /// right one at header + 2. For example, step 1 uses header 3, wrong 4 and right 5.
    /// </summary>
    private readonly int[] _setHeaders = { 0, 3, 6 };
    [SerializeField] GameObject[] answerTransforms;
    /// <summary>
    /// Together with _answerSlots this gives, per step, the leftTransforms slot for the header copy
    /// and for the right answer: step 0 uses slots 0 and 1, step 1 uses 2 and 3, and step 2 uses 5
    /// and 6.
    /// </summary>
    private readonly int[] _headerSlots = { 0, 2, 5 };
    [SerializeField] ObjectSequence[] leftTransforms;
    private readonly int[] _answerSlots = { 1, 3, 6 };
    [SerializeField] ObjectSequence[] sets;
    [SerializeField] ParticleSystemCleaner starsFX;

    private int _currentHeaderIndex;
    private Randomizer _setRandomizer;
    private bool _canClick = true;
    private int _currentSetIndex;


    [SerializeField] int toAsk;
    /// <summary>
    /// Number of sets finished; SetComplete compares it with toAsk.
    /// </summary>
    [SerializeField] [ReadOnly] int asked;

    private List<GameObject> _spawnedObjects = new List<GameObject>();
    
    SoundManager _sManager;
    SoundClip _goodFXClip;
    SoundClip _badFXClip;
    EduUtils.Visual.FadeScreen.FadeScreen _fsScreen;

    void Start()
    {
        _setRandomizer = new Randomizer(sets);
        foreach (var answerTransform in answerTransforms)
            answerTransform.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnAnswerClick;
        
        _fsScreen = EduUtils.Visual.FadeScreen.FadeScreen
            .CreateFadeScreen(EduUtils.Visual.FadeScreen.FadeState.INVISIBLE, "foreground9");
        // Set changes are driven from here: the next set is built only when the fade screen
        // reports INVISIBLE.
        _fsScreen.FadeEvent += OnFade;
        _currentSetIndex = _setRandomizer.getRandom();
        
        InitializeSoundManager();
        SpawnSet();
    }

    private void OnFade(EduUtils.Visual.FadeScreen.FadeScreen target, EduUtils.Visual.FadeScreen.FadeState state)
    {
        if (state == EduUtils.Visual.FadeScreen.FadeState.INVISIBLE)
        {
            // The step is reset before SpawnSet, because SpawnSet and SpawnLeft index the tables
            // with _currentHeaderIndex.
            _currentHeaderIndex = 0;
            _currentSetIndex = _setRandomizer.getRandom();
            foreach (var item in _spawnedObjects)
                Destroy(item);
            SpawnSet();
        }
    }

    private void InitializeSoundManager()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXClip = _sManager.addSound(goodFX, "SFX");
        _badFXClip = _sManager.addSound(badFX, "SFX");
    }

    void SpawnSet()
    {
        // Shuffling before the right answer goes into holder 0 and the wrong one into holder 1
        // puts the right answer in a random holder each step.
        ArrayUtils.randomize(ref answerTransforms);
        if (_rightHeader)
            Destroy(_rightHeader);
        _rightHeader =
            Instantiate(sets[_currentSetIndex].children[_setHeaders[_currentHeaderIndex]].gameObject);
        _spawnedObjects.Add(_rightHeader);
        _rightHeader.transform.DOScale(1, 0.5f).From(0).SetEase(Ease.Linear);
        _rightHeader.SetActive(true);
        if (_goodAnswer)
            Destroy(_goodAnswer);
        if (_badAnswer)
            Destroy(_badAnswer);

        _goodAnswer =
            Instantiate(sets[_currentSetIndex].children[_setHeaders[_currentHeaderIndex] +2].gameObject,
                answerTransforms[0].transform, false);
        _spawnedObjects.Add(_goodAnswer);
        _badAnswer =
            Instantiate(sets[_currentSetIndex].children[_setHeaders[_currentHeaderIndex] +1].gameObject,
                answerTransforms[1].transform, false);
        _spawnedObjects.Add(_badAnswer);
        // OnAnswerClick identifies the answer by these names, so they must match the string it
        // checks.
        _goodAnswer.name = "GoodAnswer";
        _badAnswer.name = "BadAnswer";
        _goodAnswer.SetActive(true);
        _badAnswer.SetActive(true);
        _rightHeader.transform.position = questionTransform.position;
        SpawnLeft(_currentSetIndex,_rightHeader);
        // A new list each step makes holders that were locked by a wrong click clickable again.
        alreadyClicked = new List<GameObject>();
        _canClick = true;
    }

    private List<GameObject> alreadyClicked;

    void OnAnswerClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && _canClick && !alreadyClicked.Contains(target))
        {
            // The answer clone is the holder's first child because it was instantiated with the
            // holder as parent.
            GameObject clickedAnswer = target.transform.GetChild(0).gameObject;
            if (clickedAnswer.name == "GoodAnswer")
            {
                // Clicks stay blocked until the next SpawnSet, which happens either after the
                // pop-in below or after the fade to a new set.
                _canClick = false;
                Debug.Log("Good Answer");
                Instantiate(starsFX, target.transform.position, Quaternion.identity);
                _goodFXClip.Play();
                Transform holder =
                    Instantiate(clickedAnswer.transform, leftTransforms[_answerSlots[_currentHeaderIndex]].transform.position, Quaternion.identity);
                _spawnedObjects.Add(holder.gameObject);
                leftTransforms[_answerSlots[_currentHeaderIndex]].gameObject.SetActive(false);
                holder.DOScale(1, 0.5f)
                    .From(0).
                    SetEase(Ease.OutBack).OnComplete(()=>{
                        // The index advances only after the pop-in ends, so SpawnSet sees the next
                        // step. After step 2 it becomes 3, which equals _setHeaders.Length, and
                        // the set is complete.
                        _currentHeaderIndex++;
                        if (_currentHeaderIndex >= _setHeaders.Length)
                        {
                            asked++;
                            Invoke("SetComplete",2f);
                        }
                        else
                        {
                            SpawnSet();
                        }
                    });
            }
            else
            {
                // A result of zero or less from decreaseLifes ends the game; any other result only
                // locks the holder.
                if (lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(BAD_GAME);
                }
                else
                {
                    alreadyClicked.Add(target);
                    _badFXClip.Play();
                }
            }
        }
    }

    void SetComplete()
    {
        // With toAsk = 3, the first two finished sets fade to a new set and the third ends the
        // game.
        if (asked < toAsk)
        {
            _fsScreen.FadeInOut(0.7f, 0.5f);
        }
        else
        {
            Debug.Log("END GAME GOOD!");
            die(GOOD_GAME);
        }
    }

    private GameObject _rightHeader;
    private GameObject _goodAnswer;
    private GameObject _badAnswer;

    void SpawnLeft(int index, GameObject header)
    {
        var holder = Instantiate(header);
        _spawnedObjects.Add(holder);
        // The pop-in is delayed 0.5 s so it follows the 0.5 s scale-in of the question header.
        holder.transform.DOScale(1, 0.5f)
            .From(0).
            SetEase(Ease.OutBack).SetDelay(0.5f);
        holder.transform.position = leftTransforms[_headerSlots[_currentHeaderIndex]].transform.position;
        // Random.Range with int arguments excludes the upper bound, so each slot gets child 1 or
        // 2.
        foreach (var slot in leftTransforms)
            slot.setCurrentChildIndex(UnityEngine.Random.Range(1, 3));
        leftTransforms[_headerSlots[_currentHeaderIndex]].gameObject.SetActive(false);
    }
}
