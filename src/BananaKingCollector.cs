/*
 * Runs a round-based game where, each round, one tree shows a child from the good range and the
 * others show children from the bad range, and the player clicks a tree. Start registers sounds
 * and click handlers and calls PutQ; DoCheck reacts to clicks, MoveTarzan chains the tweens that
 * walk Tarzan to the clicked tree and drop a banana, and SequenceDisplay either asks the next
 * question or re-enables clicks. canClick, goodAnswr and targetIndex are shared between these
 * steps and the tween callbacks that read them later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;

public class BananaKingCollector : MainGameScript {

	public LifeHUD lifeHud;
	
	public AudioClip ClickFX;
	public AudioClip GoodFX;
	public AudioClip BadFX;

	[SerializeField] private ParticleSystemCleaner starsFX, bananaFX, hitFX;

	public Transform Cos;
	[SerializeField] private Transform tarzanHead;

	public Transform[] Banane;

	public ObjectSequence Tarzan, Banana;

	public ObjectSequence[] TreeSentenceSequence;

	Randomizer GoodSentenceRandom, GoodTreeRandom, BadSentenceRandom;

	int goodTreeIndex, BadSentenceIndex;

	public bool canClick;

	[ReadOnly] public int Asked;
	public int ToAsk;
	
	public int vibr;
	
	private int targetIndex;

	public float posY, d, str;

	private bool goodAnswr;

	private SoundManager sManager;

	private SoundClip ClickFXClip, GoodFXClip, BadFXClip;

	private Vector3 TarzanInitPosition;
	
	int _step = 0;

	void Start () {
		
		SoundManager.reset();
		
		sManager = SoundManager.getInstance();
		
		ClickFXClip = sManager.addSound(ClickFX, "SFX"); 
		GoodFXClip = sManager.addSound(GoodFX, "SFX");
		BadFXClip = sManager.addSound(BadFX, "SFX");

		TarzanInitPosition = Tarzan.transform.position;
		
		// The sentence ranges 0..9 and 10..26 don't overlap, so a wrong tree never shows a child
		// from the good range.
		GoodTreeRandom = new Randomizer(0, 2);
		GoodSentenceRandom = new Randomizer(0, 9);
		BadSentenceRandom = new Randomizer(10, 26);

		foreach (var t in TreeSentenceSequence)
		{
			t.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += DoCheck;
		}

		PutQ();
	}

	void PutQ()
	{
		// Asked grows on each good click, so with ToAsk 5 the sixth call to PutQ ends the game
		// with GOOD_GAME.
		if (Asked >= ToAsk)
		{
			Debug.Log("END GAME GOOD!");

			die(GOOD_GAME);
			return;
		}
		goodAnswr = false;
		goodTreeIndex = GoodTreeRandom.getRandom();
		TreeSentenceSequence[goodTreeIndex].setCurrentChildIndex(GoodSentenceRandom.getRandom());
		Debug.Log(TreeSentenceSequence[goodTreeIndex].CurrentChild.name);
		for (int i = 0; i < TreeSentenceSequence.Length; i++)
		{
			// Each tree drops from y 7 to y 4; _step is 0 only on the first call, so later rounds
			// wait 1.5 s while the trees finish rising out.
			TreeSentenceSequence[i].transform.DOMoveY(4F, 0.5F).SetEase(Ease.OutBack).From(7F, true).SetDelay(_step == 1 ? 1.5f : 0f);
			if (i != goodTreeIndex)
			{
				// Each wrong tree gets its own draw, while the good tree keeps the child set
				// above.
				BadSentenceIndex = BadSentenceRandom.getRandom();
				TreeSentenceSequence[i].setCurrentChildIndex(BadSentenceIndex);
			}
			// Restores colliders that a wrong click disabled in the previous round.
			TreeSentenceSequence[i].GetComponent<BoxCollider2D>().enabled = true;
		}
		// goodAnswr was just reset, so this coroutine only enables clicks after 0.2 s.
		StartCoroutine(SequenceDisplay());
		
		_step = 1;
	}

	IEnumerator SequenceDisplay() {
		yield return new WaitForSeconds(0.2f);
		// On the good path goodAnswr is true, which leads straight into the next question.
		if (goodAnswr) PutQ();
		else canClick = true;
	}

	void DoCheck(ObjectSequence target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick)
		{
			// Stored in a field because the tween callbacks in MoveTarzan and ResetTarzanPosition
			// read it after this method returns.
			targetIndex = System.Array.IndexOf(TreeSentenceSequence, target);
			int headIndex = targetIndex == goodTreeIndex ? 1 : 2;
			bool isGood = targetIndex == goodTreeIndex;
			MoveTarzan(headIndex, isGood);
			ClickFXClip.Play();
			if (targetIndex == goodTreeIndex)
			{
				canClick = false;
				goodAnswr = true;
				Asked++;
				Debug.Log("Good!");
			}
			else
			{
				// The wrong tree can't be clicked again this round and rises out after 0.5 s.
				target.GetComponent<BoxCollider2D>().enabled = false;
				target.transform.DOMoveY(7F, 0.5F).SetEase(Ease.InOutBack).SetDelay(0.5F);
				Debug.Log("Bad!");
			}
			
		}
	}

	void MoveTarzan(int headIndex, bool good)
	{
		canClick = false;
		// Clicks stay blocked while Tarzan walks to the tree, the banana bunch shakes and a banana
		// falls.
		Tarzan.transform.DOMoveX(TreeSentenceSequence[targetIndex].transform.position.x, 0.5F).SetEase(Ease.Linear).OnComplete(
			()=>{
				Banane[targetIndex].transform.DOShakeRotation(d, str, vibr).OnComplete(
					()=>{
                        var fallingBanana = Instantiate(Banana, new Vector3(TreeSentenceSequence[targetIndex].transform.position.x, posY, 0F), Quaternion.identity);

						fallingBanana.setCurrentChildIndex(0);
						// A good answer sends the banana to Cos, a wrong one to Tarzan's head.
						Vector2 to = good ? Cos.transform.position : tarzanHead.position;

						fallingBanana.transform.DOMove(to, 0.5F).OnComplete(
							()=>{
								if(good)
								{
									Tarzan.setCurrentChildIndex(1);
									Instantiate(starsFX, TreeSentenceSequence[goodTreeIndex].transform.position, Quaternion.identity);
									Instantiate(bananaFX, to, Quaternion.identity);
									Destroy(fallingBanana.gameObject);
									foreach (var t in TreeSentenceSequence)
									{
										t.transform.DOMoveY(7F, 0.5F).SetEase(Ease.InOutBack);
									}
									// goodAnswr is already true here, so after 0.2 s this calls
									// PutQ for the next round.
									StartCoroutine(SequenceDisplay());
									GoodFXClip.Play();
									Invoke("ResetTarzanPosition", 1F);
								}
								else
								{
									TakeLife();
									Tarzan.setCurrentChildIndex(2);
									Instantiate(hitFX, tarzanHead.position, Quaternion.identity);
									BadFXClip.Play();
									// Left in place for one second so the hit stays visible.
									Destroy(fallingBanana.gameObject, 1F);
									Invoke("ResetTarzanPosition", 1F);
								}
							}
						);
					}
				);
			}
		);
	}

	void TakeLife()
	{
		canClick = false;
		// Ends the game with BAD_GAME when the value returned by decreaseLifes is zero or less.
		if (lifeHud.decreaseLifes() <= 0)
		{
			Debug.Log("Bad!");
			die(BAD_GAME);
		}
	}

	void ResetTarzan() {
		Tarzan.setCurrentChildIndex(0);
		canClick = true;
	}

	void ResetTarzanPosition()
	{
		// For the tree at index 1 Tarzan isn't moved back; in both branches clicks return only
		// after a wrong answer.
		if (targetIndex != 1)
		{
			Tarzan.transform.DOMove(TarzanInitPosition, 0.5f).SetEase(Ease.Linear).OnComplete(
				()=>
				{
					if (!goodAnswr)
					{
						canClick = true;
					}
				});
		}
		else
		{
			if (!goodAnswr)
			{
				canClick = true;
			}
		}

		// The sprite resets at once, not when the return tween ends.
		Tarzan.setCurrentChildIndex(0);
	}
	
}
