/*
 * Runs a hangman-style word game: a picture is chosen at random, its child's name is the word, and
 * letter balls for the word plus random filler letters roll across the screen. Clicking a ball
 * whose letter is in the word starts doGoodAnim. In that coroutine the spider moves over the ball,
 * lifts it, and sends its letter to the matching blank under the picture. A wrong ball costs one
 * life the first time it is clicked. After toAsk words are completed the game ends well, and
 * running out of lives ends it badly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.DRM;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class SpiderHangmanGame : MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip goodFX, badFX;
    public ObjectSequence spider;
    public ObjectSequence[] spiders, pictureLetters;
    public GameObject[] lines;
    public ObjectSequence picture;
    public Transform letterSpawn, letterExit, imageBox;
    public Transform[] letterTargets;
    public SpiderLetterBall ballPrefab;

    public int toAsk = 5;
    private int asked = 0;
    private TimeCalculator ballSpeed = new TimeCalculator(1, 0.1f);
    private string currentWord;
    /// <summary>
    /// The position of a letter in this array is the child index used by every letter
    /// ObjectSequence, both on the balls and in pictureLetters. All conversions between a letter
    /// and a sprite go through it.
    /// </summary>
    private string[] letterMap = { "J", "U", "N", "G", "L", "Ă", "P", "R", "Â", "C", "O", "A", "E", "M", "T", "B", "Z", "I", "S", "D" };

    /// <summary>
    /// Stores the word positions already filled in the current word, so repeated letters go to
    /// different blanks.
    /// </summary>
    private List<int> letterPosition = new List<int>();
    private Randomizer pictureRandom;
    public float defaultDelay;
    private bool canClick;
    private List<SpiderLetterBall> badClicks;
    private List<SpiderLetterBall> onScreenLetters;
    private int goodClicks;

	private SoundManager sManager;
	private SoundClip goodFXClip, badFXClip;


    // Use this for initialization
    void Start()
    {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");



		// Draws picture children at random. The name of the chosen child becomes the word that
		// must be spelled.
		pictureRandom = new Randomizer (picture.children, false);

		putQ();
    }

    void putQ()
    {
        // Checked before a new word is drawn, so the game ends well as soon as toAsk words have
        // been completed.
        if (asked >= toAsk)
        {
            Debug.Log ("end game good!");
            die(GOOD_GAME);
        }
        else
        {
            int newIndex = pictureRandom.getRandom(false);
            picture.setCurrentChildIndex(newIndex);
            currentWord = picture.CurrentChild.name;
            Debug.Log(currentWord);

            char[] wordChars = currentWord.ToCharArray();
            int letterCount = currentWord.Length;

            // show and hide lines
            for (int i = 0; i < lines.Length; i++)
            {
                // Shows one blank line for each character of the word and hides the rest. Every
                // letter image is hidden at first and is set to its letter so it can be revealed
                // later. This loop runs over lines.Length, so pictureLetters must be at least that
                // long.
                var exists = i < letterCount;
                lines[i].SetActive(exists);
                pictureLetters[i].gameObject.SetActive(false);
                if (exists)
                {
                    var letterIndex = Array.IndexOf(letterMap, wordChars[i].ToString());
                    pictureLetters[i].setCurrentChildIndex(letterIndex);
                }
            }

            // add padding
            spawnLetters(wordChars);
            // Reset for each word. doGoodAnim compares it with the word length to detect
            // completion.
            goodClicks = 0;

            // start game
            asked++;
            imageBox.DOMoveX(5.65f, 0.5f).From(12f).SetEase(Ease.Linear);
        }
    }

    void spawnLetters(char[] wordChars)
    {
        string wordLetters = new string(wordChars);

        // add extra letters
        Randomizer lettersRandom = new Randomizer(letterMap, false);

		// Pads the word with letters that are neither already in the word nor already added, up to
		// 8 balls. For example, a 5-letter word gets 3 distinct filler letters. A repeated word
		// letter still gets one ball for each occurrence.
		while (wordLetters.Length < 8)
        {
            string newLetter = letterMap[lettersRandom.getRandom(false)];
            if (!wordLetters.Contains(newLetter))
                wordLetters = wordLetters + newLetter;
        }

        wordChars = wordLetters.ToCharArray();

        // randomize letter order
        ArrayUtils.randomize<char>(ref wordChars);

        // spawn letter balls with delay

        onScreenLetters = new List<SpiderLetterBall>();

        for (int i = 0; i < wordChars.Length; i++)
        {
            int letterIndex = Array.IndexOf(letterMap, wordChars[i].ToString());

            SpiderLetterBall spawned = Instantiate(ballPrefab);
            spawned.letter.setCurrentChildIndex(letterIndex);
            // Balls are spawned one after another, each defaultDelay later than the one before it,
            // so they roll in as a line.
            spawned.MoveBall(defaultDelay * i);

            spawned.gameObject.AddComponent<LetterBallEvent>().MouseEvent += doLetterClick;

            onScreenLetters.Add(spawned);
        }

        // Wrong-click memory and filled blanks both start empty for each new word.
        badClicks = new List<SpiderLetterBall>();
        letterPosition.Clear();

        canClick = true;
    }

    void doLetterClick(SpiderLetterBall target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick)
        {
            // get the letter
            string clickedLetter = letterMap[target.letter.CurrentChildIndex];

            // check good click
            if (currentWord.Contains(clickedLetter))
            {
                // Blocks input until doGoodAnim finishes, so only one good ball is animated at a
                // time.
                canClick = false;
                sManager.Play(goodFXClip);
                Debug.Log("good click");
                // move to next spot
                foreach (SpriteRenderer spr in target.GetComponentsInChildren<SpriteRenderer>())
                {
                    // Moves the ball's sprites to another sorting layer so the carried ball draws
                    // in front of the others.
                    spr.sortingLayerName = "foreground2";
                }

                // Stops the ball's endless roll from SpiderLetterBall so the coroutine's own
                // tweens control it.
                target.tweenMove.Kill();
                target.tweenRotation.Kill();

                // spawn letter on image
                StartCoroutine(doGoodAnim(target));
            }
            // push back if bad click
            else
            {
                // Each wrong ball costs a life only once per word, because badClicks is rebuilt in
                // spawnLetters.
                if (!badClicks.Contains(target))
                {
                    badClicks.Add(target);
                    sManager.Play(badFXClip);
                    Debug.Log("bad click");

                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        //  END GAME BAD HERE
                        canClick = false;
                        Debug.Log("End Game Bad");
                      	die(BAD_GAME);
                    }
                }
            }
        }
    }




    IEnumerator doGoodAnim(SpiderLetterBall target)
    {
        string targetLetter = letterMap[target.letter.CurrentChildIndex];

        // move to target row
        float delay = ballSpeed.calcTime(spider.transform.position, new Vector3(target.transform.position.x, spider.transform.position.y, 0));
        target.transform.DOLocalRotate(Vector3.zero, delay).SetEase(Ease.Linear);
        spider.transform.DOMoveX(target.transform.position.x, delay).SetEase(Ease.Linear);

        yield return new WaitForSeconds(delay);

        // lower to target position
        target.transform.DOMoveY(-2.75f, 0.4f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.4f);

		// target x and new y for raising position
		Vector3 targetVector = target.transform.position;
		targetVector.y += 0.42f;

		// raise a bit and spawn spider child
		delay = ballSpeed.calcTime(spider.transform.position, targetVector);

		spider.transform.DOMove(targetVector, delay).SetEase(Ease.Linear);

		yield return new WaitForSeconds(delay);

		// target x and new y for lower position again
		targetVector = spider.transform.position;
		targetVector.y = 8.06f;
		// Switches the child of the current spider's ObjectSequence to frame 1 while the ball is
		// carried. It is switched back to 0 after the letter lands.
		spiders[spider.CurrentChildIndex].GetComponent<ObjectSequence>().setCurrentChildIndex(1);

		// raise a bit for spider child
		delay = ballSpeed.calcTime(spider.transform.position, targetVector);
		spider.transform.DOMove(targetVector, delay).SetEase(Ease.Linear);


		// spawn letter in new position
		target.transform.parent = spider.transform;
		target.letter.transform.parent = null;
		GameObject letter = target.letter.gameObject;

		// If a letter repeats in the word, the search skips blanks that are already filled. For
		// example, with the letter at positions 1 and 3, the first ball fills 1. For the second
		// ball, IndexOf returns 1, which is already in letterPosition, so the search from 2 finds
		// 3.
		var letterIndex = currentWord.IndexOf(targetLetter);

		// The first occurrence whose slot is not yet filled.
		while (letterPosition.Contains(letterIndex))
			letterIndex = currentWord.IndexOf(targetLetter, letterIndex + 1);
		

		letterPosition.Add(letterIndex);

		// The letter flies to its blank while fading to transparent over the same time as the
		// spider's climb. It is then destroyed and replaced by the blank's own letter image.
		letter.transform.DOMove(pictureLetters[letterIndex].transform.position,delay).SetEase(Ease.Linear);


		letter.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), delay).SetEase(Ease.Linear);

		yield return new WaitForSeconds(delay);



        // remove letter ball
        GameObject.Destroy(letter);
        GameObject.Destroy(target.gameObject);

		pictureLetters[letterIndex].gameObject.SetActive(true);



        spiders[spider.CurrentChildIndex].GetComponent<ObjectSequence>().setCurrentChildIndex(0);

        spider.transform.DOMoveY(4.79f, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.2f);

        // Each good ball fills exactly one character, so the word is complete when the count
        // reaches its length.
        goodClicks += 1;

        // if all letters clicked
        if (goodClicks >= currentWord.Length)
        {
            Debug.Log("Word done!");
            var extraDelay = 0.0f;
            // remove other ball letters
            for (int i = 0; i < onScreenLetters.Count; i++)
            {
                SpiderLetterBall remainingBall = onScreenLetters[i];

                // Balls already destroyed after a good click compare equal to null in Unity, so
                // only the unused balls are sent to the exit.
                if (remainingBall != null)
                {
                    remainingBall.tweenMove.Kill();
                    remainingBall.tweenRotation.Kill();

                    delay = ballSpeed.calcTime(remainingBall.transform.position, letterExit.position);
                    remainingBall.transform.DOMove(letterExit.position, delay).SetEase(Ease.Linear);

                    if (extraDelay < delay)
                    {
                        extraDelay = delay;
                    }
                }
            }

            // Waits for the slowest remaining ball to reach the exit before destroying them all.
            yield return new WaitForSeconds(extraDelay);

            foreach(SpiderLetterBall remainingBall in onScreenLetters)
            {
                if(remainingBall != null)
                {
                    GameObject.Destroy(remainingBall.gameObject);
                }
            }

            // move image so the player sees the full image
            imageBox.DOMoveX(12f, 0.5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(0.5f);
            // put new question
            putQ();
        }
        else
        {
            canClick = true;
        }
    }
}

/// <summary>
/// Gives the generic mouse event a concrete component type, so AddComponent in spawnLetters can
/// attach it to each ball.
/// </summary>
public class LetterBallEvent : GenericMouseEvent<SpiderLetterBall> {  }
