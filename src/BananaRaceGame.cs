/*
 * Runs a word-matching round game: a target word is shown in a box and spoken, a batch of word
 * flags rises from below, and the player steers tarzan to touch the flags that match. PutQ picks
 * the target and builds a shuffled index list, SpawnFlags turns it into tweened flags,
 * FlagWordEnter scores each touch, and NewQ closes the round and loops back to PutQ. A flag counts
 * as good when its word index equals WordBoxRandom.randomRule.getLastBlock(), and TakeLife can end
 * the game early.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Interface;
using Random = UnityEngine.Random;
using EduUtils.Common;
using EduUtils.Characters;

public class BananaRaceGame : MainGameScript {

	

	public AudioClip goodFX;
	public AudioClip badFX;
	/// <summary>
	/// Indexed by boxWord's current child index, so its order must follow boxWord's children.
	/// </summary>
	public AudioClip[] wordsSound;

	/// <summary>
	/// Arrows[0] acts as the left arrow; any other element, or a target not in the array (index
	/// -1), acts as right.
	/// </summary>
	public Transform[] Arrows;
	public ArrowKeyMover Mover;
	public LifeHUD lifeHUD;
	public ObjectSequence tarzan;
	public ObjectSequence boxWord;
	public Transform FlagWordsPrefab;
	public BgRepeater bg;
	public ParticleSystemCleaner starsFX;
	public ParticleSystemCleaner poofFX;

	[ReadOnly]
	public int asked;
	public int toAsk;
	public float spawnDelay;
	public float moveDuration;
	/// <summary>
	/// The first three slots of InitIndexes always hold the target word, so a value of three or
	/// less gives only good flags.
	/// </summary>
	public int maxFlagsPerRound;
	/// <summary>
	/// Reset in PutQ; NewQ takes a life if it is still zero when the round ends.
	/// </summary>
	public int collectedGoodFlags;
	[ReadOnly]
	public List<int> InitIndexes;
	private Randomizer WordBoxRandom;
	private List<Transform> SpawnedFlags;


	private KeyboardEventSystem kBoard;
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip[] wordsSoundClip;

	void Start()
	{       
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		wordsSoundClip = sManager.addSounds(wordsSound, "VOICE").ToArray();

		kBoard = KeyboardEventSystem.getInstance();
		kBoard.addKey((KeyCode.A), KeyCode.D);
		kBoard.addMap(KeyCode.LeftArrow, KeyCode.A);
		kBoard.addMap(KeyCode.RightArrow, KeyCode.D);
		kBoard.KeyBoardEvent += KeyPressed;

		tarzan.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += FlagWordEnter;
		foreach (Transform item in Arrows)
		{
			item.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += ArowClickDelegate;
			
		}

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;
		WordBoxRandom = new Randomizer(0, 13, false);
		PutQ();

	}

	/// <summary>
	/// A press replays the matching key for the sprite change and moves tarzan through Mover;
	/// release or leaving the arrow sends UP with key code 0, which restores the idle sprite.
	/// </summary>
	void ArowClickDelegate(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.PRESSED)
		{
			int arrowIndex = System.Array.IndexOf(Arrows, target.transform);
			KeyPressed(KeyboardEventType.PRESSED,  (arrowIndex == 0) ? KeyCode.A : KeyCode.D);

			if (arrowIndex == 0)
				Mover.moveLeft();
			else
				Mover.moveRight();
		}

		if (type == MouseEventType.UP || type == MouseEventType.EXIT)
			KeyPressed(KeyboardEventType.UP, 0);
	}

	/// <summary>
	/// Child 0 of tarzan is the idle pose, 1 the A (left) pose and 2 the D (right) pose; arrow keys
	/// arrive here already mapped onto A and D.
	/// </summary>
	void KeyPressed(KeyboardEventType keyboardEventType, KeyCode keyCode)
	{
        if (keyboardEventType == KeyboardEventType.PRESSED)
        {
            // Change tarzan sprite
            if (keyCode == KeyCode.A)
                tarzan.setCurrentChildIndex(1);
            if (keyCode == KeyCode.D)
                tarzan.setCurrentChildIndex(2);

		}


        if (keyboardEventType == KeyboardEventType.UP)
			tarzan.setCurrentChildIndex(0);


    }

	void Update()
	{

	}

	/// <summary>
	/// Counting happens before the check, so with toAsk = 5 only four rounds are played before
	/// die(GOOD_GAME).
	/// </summary>
	void PutQ()
	{
		asked++;
		if (asked >= toAsk)
		{
			Debug.Log("END GAME GOOD!");
			die(GOOD_GAME);
		}
		else
		{
			collectedGoodFlags = 0;
			SpawnedFlags = new List<Transform>();
			InitIndexes = new List<int>();
			boxWord.setCurrentChildIndex(WordBoxRandom.getRandom());
            sManager.Play(wordsSoundClip[boxWord.CurrentChildIndex]);

            // Supplies every flag index past the first three, with the target's index passed to
            // addBlock on its rule.
            Randomizer otherWordRandom = new Randomizer(0, 13, false);
			otherWordRandom.randomRule.addBlock(WordBoxRandom.randomRule.getLastBlock());
			// Example: maxFlagsPerRound = 5 gives three target entries and two from
			// otherWordRandom, whose order randomizeList then shuffles.
			for (int i = 0; i < maxFlagsPerRound; i++) {
				if (i < 3)
				{
					InitIndexes.Add(WordBoxRandom.randomRule.getLastBlock());
				}
				else
				{
					InitIndexes.Add(otherWordRandom.getRandom());
				}
			}
			ArrayUtils.randomizeList(ref InitIndexes);
			boxWord.transform.parent.DOMoveX(-7.8f, 1f).SetEase(Ease.OutBack).OnComplete(
				() => {
					SpawnFlags();
				});
		}
	}

	/// <summary>
	/// Each flag starts at a random x in -7..7 at y = -10 and rises linearly to y = 7 over
	/// moveDuration, flag i delayed by i * spawnDelay; spawnDelay 0.5 starts five flags at 0, 0.5,
	/// 1, 1.5 and 2 seconds.
	/// </summary>
	void SpawnFlags()
	{
		Randomizer leftRightObjects = new Randomizer(0, 2, false);
		Randomizer leftRightLetters = new Randomizer(0, 2, false);

		for (int i = 0; i < maxFlagsPerRound; i++)
		{
			Transform flag = Instantiate(FlagWordsPrefab, new Vector3(Random.Range(-7.0f, 7.0f), -10), Quaternion.identity);
			FlagNumberSequence sequence= flag.GetComponent<FlagNumberSequence>();
			sequence.FlagWordSequence.setCurrentChildIndex(InitIndexes[i]);
			sequence.FlagWordSequence.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex((sequence.FlagWordSequence.CurrentChildIndex == WordBoxRandom.randomRule.getLastBlock())?leftRightObjects.getRandom():leftRightLetters.getRandom(true));
			flag.transform.DOMoveY(7, moveDuration).SetEase(Ease.Linear).SetDelay(i*spawnDelay).OnComplete(
				() => {
					// A flag that reaches the top is untracked and destroyed; when the last one
					// goes, NewQ ends the round.
					SpawnedFlags.Remove(flag);
					Destroy(flag.gameObject);
					if (SpawnedFlags.Count == 0)
					{
						NewQ();
					}
				});
			SpawnedFlags.Add(flag);
		}
	}

	/// <summary>
	/// Reached either when the last flag leaves the screen or when no good flag is left.
	/// DOTween.KillAll stops every flag tween before the rest are destroyed, so no completion
	/// callback calls NewQ a second time.
	/// </summary>
	void NewQ()
	{
		DOTween.KillAll();
		foreach (Transform item in SpawnedFlags)
		{
			Destroy(item.gameObject);
		}
		
		if(collectedGoodFlags >= 1)
		{
			Debug.Log("Goood job!");
		}
		else
		{
			sManager.Play(badFXClip);
			Debug.Log("Bad...you have not collected any good flag!");
			TakeLife();
		}

		boxWord.transform.parent.DOMoveX(-12f, 1f).SetEase(Ease.InOutBack).SetDelay(1f).OnComplete(
			() =>
			{   
				PutQ();
			});
	}

	/// <summary>
	/// The touched flag is untracked and destroyed before the check, so HasMoreGoodFlags only sees
	/// flags still in play; once no target flag remains, the round ends at once without waiting for
	/// the others.
	/// </summary>
	void FlagWordEnter(ColliderEventSystem eventTarget, Collider2D other)
	{
		FlagNumberSequence currentSequence = other.GetComponent<FlagNumberSequence>();
		SpawnedFlags.Remove(other.transform);
		Destroy(other.gameObject);
		if (currentSequence.FlagWordSequence.CurrentChildIndex == WordBoxRandom.randomRule.getLastBlock())
		{
            sManager.Play(goodFXClip);
			collectedGoodFlags++;
			Instantiate(starsFX, tarzan.transform.position, Quaternion.identity);
		}
		else
		{
			TakeLife();
		}
		if (HasMoreGoodFlags())
		{
			Debug.Log("Has good flags");
		}
		else
		{
			Debug.Log("No more good flags! Put new Q...");
			NewQ();
		}
	}

	bool HasMoreGoodFlags()
	{
		for(int i = 0; i < SpawnedFlags.Count; i++)
		{
			if(SpawnedFlags[i].GetComponent<FlagNumberSequence>().FlagWordSequence.CurrentChildIndex == WordBoxRandom.randomRule.getLastBlock())
			{
				return true;
			}
		}
		return false;
	}

	void TakeLife()
	{
        sManager.Play(badFXClip);

		Instantiate(poofFX, tarzan.transform.position, Quaternion.identity);

		// die(BAD_GAME) is called as soon as the HUD reports no lives left.
		if (lifeHUD.decreaseLifes() <= 0)
		{
			Debug.Log("End Game Bad");
			die(BAD_GAME);
		}
	}
}
