/*
 * Runs the paintball rounds: each round shows a random character and puts a good or bad word on
 * every box, and the player shoots the boxes. Shooting a good-word box plays the bad sound and
 * costs a life. Shooting any other box plays the good sound and knocks the box away; a second
 * later the box is hidden and CheckGame counts the hit. When enough boxes are cleared the round
 * ends and a fade leads to the next round, until maxRounds is reached and the game is won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;
using EduUtils.GameUtil;

public class PaintBallMain : MainGameScript
{
	public AudioClip goodFX;
	public AudioClip badFX;

	public LifeHUD lifeHUD;
	public ObjectSequence Characters;
	public ObjectSequence Words;
	public Transform[] Bodyes;
	public ParticleSystemCleaner starsFX;
	public GunController gun;
	public Transform[] Boxes;
	public float force;
	[Range(1,6)]
	public int maxRounds;
	[ReadOnly]
	public int currentRoundIndex;
	public bool canHit = true;

	private Randomizer goodRandom;
	private Randomizer badRandom;
	private Randomizer characterRandom;

	private Transform box;
	private Vector3[] BoxesInitPosition;
	private int goodHits;
	private int maxGoodWords;
	private List<ObjectSequence> SpawnedWords;
	private List<Transform> BadShoots;
	private FadeScreen fScreen;
	private ObjectSequence body;
	private Coroutine bodyReset;

	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
  void Start()
	{
    SoundManager.reset ();
    sManager = SoundManager.getInstance ();

    goodFXClip = sManager.addSound (goodFX, "SFX");
    badFXClip = sManager.addSound (badFX, "SFX");

    goodRandom = new Randomizer(Words.GetSavedComponentAt<ObjectSequence>(0).children, false);
		badRandom = new Randomizer(Words.GetSavedComponentAt<ObjectSequence>(1).children, false);
		characterRandom = new Randomizer(0, 1, false);

		// Start positions are saved so SetBoxWord can put knocked-away boxes back each round.
		BoxesInitPosition = new Vector3[Boxes.Length];
		for(int i = 0; i < Boxes.Length; i++)
		{
			BoxesInitPosition[i] = Boxes[i].transform.position;
			Boxes[i].gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += BulletHit;
		}

		foreach (Transform bodyPart in Bodyes) {
			bodyPart.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += bodyHit;
		}

		fScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
		fScreen.FadeEvent += FScreenEvent;

		SetBoxWord();
	}

	/// <summary>
	/// A bullet hitting the character is removed and shows body state 2 for two seconds.
	/// </summary>
	private void bodyHit (ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.tag != "bullet")
			return;
		
		Destroy(other.gameObject);
		// The earlier reset is stopped, so only the newest one returns the body to idle.
		if (bodyReset != null) StopCoroutine(bodyReset);
		body.setCurrentChildIndex(2);
		bodyReset = StartCoroutine(resetBody());
	}

	IEnumerator resetBody()
	{
		yield return new WaitForSeconds(2);
		body.setCurrentChildIndex(0);
	}

	private void FScreenEvent(FadeScreen target, FadeState state)
	{
		if(state == FadeState.SCREEN_DARKED)
		{
			if(SpawnedWords.Count != 0)
			{
				foreach (ObjectSequence word in SpawnedWords) {
					Destroy(word.gameObject);
				}
			}

			SetBoxWord();
		}
	}

	private void SetBoxWord()
	{
		SpawnedWords = new List<ObjectSequence>();
		BadShoots = new List<Transform>();
		Characters.setCurrentChildIndex(characterRandom.getRandom(true));
		gun.canShoot = true;
		body = Characters.CurrentChild.GetComponentInChildren<ObjectSequence>();

		// Random.Range with ints excludes the maximum, so each round has one or two good words.
		maxGoodWords = Random.Range(1, 3);
		Randomizer boxRandom = new Randomizer (Boxes, false);
		List<int> goodBoxIndex = new List<int>();

		for(int j = 0; j < maxGoodWords; j++)
		{
			goodBoxIndex.Add(boxRandom.getRandom(false));
		}

		for(int i = 0; i < Boxes.Length; i++)
		{
			Boxes[i].gameObject.SetActive(true);
			Boxes[i].GetComponent<PolygonCollider2D>().isTrigger = false;
			Boxes[i].transform.position = BoxesInitPosition[i];
			// Child 3 is the paint splash and stays hidden until BulletHit shows it; BulletHit
			// reads the word from child 4.
			Boxes[i].transform.GetChild(3).gameObject.SetActive(false);
			ObjectSequence word = Instantiate(Words, Boxes[i].transform.position, Quaternion.identity);
			word.setCurrentChildIndex(goodBoxIndex.Contains(i) ? 0 : 1);
			word.transform.SetParent(Boxes[i]);
			word.transform.localPosition = new Vector3(0,-0.2f, 0);
			// The outer Words sequence picks the good (0) or bad (1) pool, and its current inner
			// sequence picks the actual word.
			word.GetCurrentSavedComponent<ObjectSequence>().
					setCurrentChildIndex(goodBoxIndex.Contains(i) ? goodRandom.getRandom(false) : badRandom.getRandom(false));
			SpawnedWords.Add(word);
		}
		canHit = true;
		Debug.Log("Ask for " +  (Boxes.Length - goodBoxIndex.Count).ToString() + " bad boxes and " + goodBoxIndex.Count.ToString() + " good boxes!");
	}

	private void BulletHit (ColliderEventSystem eventTarget, Collider2D other)
	{
		// Character body colliders are ignored here, and every other trigger, such as a bullet, is
		// destroyed.
		if(other.tag == "body")
			return;

		Destroy(other.gameObject);
		// Boxes already hit with a good word stay in BadShoots, so later shots at them only remove
		// the bullet.
		if(!this.canHit || BadShoots.Contains(eventTarget.transform))
			return;
		this.canHit = false;
		ObjectSequence boxWord = eventTarget.transform.GetChild(4).GetComponent<ObjectSequence>();

		ObjectSequence paintSplash = eventTarget.transform.GetChild(3).GetComponent<ObjectSequence>();
		paintSplash.gameObject.SetActive(true);
		// The splash takes the same child index as the bullet, so it matches the look
		// GunController picked.
		paintSplash.setCurrentChildIndex(other.GetComponent<ObjectSequence>().CurrentChildIndex);

		// A box showing a good word is the wrong target: it costs a life but sets canHit back to
		// true at once.
		if(boxWord.CurrentChild.name.Contains("good"))
		{
      sManager.Play (badFXClip);
      this.canHit = true;
			body.setCurrentChildIndex(2);
			StartCoroutine(resetBody());
			BadShoots.Add(eventTarget.transform);
			if(lifeHUD.decreaseLifes() <= 0)
			{
				this.canHit = false;
				Debug.Log("End Game Bad");
				this.die(BAD_GAME);
			}
		}else
		{
      sManager.Play (goodFXClip);

      goodHits++;
			gun.canShoot = false;
			box = eventTarget.transform;
			body.setCurrentChildIndex(1);
			// The impulse pushes the box right, and the trigger collider stops it from colliding
			// until DisableBox hides it.
			box.GetComponent<Rigidbody2D>().AddForce(Vector2.right * this.force, ForceMode2D.Impulse);
			box.GetComponent<PolygonCollider2D>().isTrigger = true;

			StartCoroutine(DisableBox());

			ParticleSystemCleaner stars = Instantiate(starsFX, eventTarget.transform.position, Quaternion.identity);
			stars.ParticleSystemDone += DoneEfect; 

			Debug.Log("Good!");
		}
	}

	private void DoneEfect(EduUtils.Events.ParticleSystemEvent target)
	{
		body.setCurrentChildIndex(0);
	}

	/// <summary>
	/// Uses the shared box field, so it hides the most recently hit correct box; canHit stays false
	/// until then.
	/// </summary>
	IEnumerator DisableBox()
	{
		yield return new WaitForSeconds(1);
		box.gameObject.SetActive(false);
		canHit = true;
		CheckGame();
	}

	private void CheckGame()
	{
		// A round needs as many correct hits as there are non-good boxes: with five boxes and two
		// good words, three hits end it.
		if(goodHits >= Boxes.Length - maxGoodWords)
		{
			goodHits = 0;
			currentRoundIndex++;
			Debug.Log("Good....Load next round!");
			canHit = false;
			if(currentRoundIndex >= maxRounds)
			{
				Debug.Log("END GAME GOOD!");
				this.die(GOOD_GAME);
			}else{
				fScreen.FadeInOut(0.5f,0.5f);
			}
		}else{
			gun.canShoot = true;
		}
	}
}
