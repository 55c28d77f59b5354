/*
 * Runs the hedgehog game. The lion launches the projectile. A gate hit plays the good sound and
 * starts a fade, and once the screen is dark the next level is shown and the projectile returns to
 * its start. Obstacle hits cost a life, and the reload button brings the projectile back for
 * another hit unless the lion is mid-swing.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;

public class HedgehodManager : MainGameScript
{
	public AudioClip goodFX;
	public AudioClip badFX;

	public HedgehodProjectile projectile;
	public HedgehogLion lion;
	public ObjectSequence levels;
	[ReadOnly]
	public int currentLevel;
	public GameObject reloadButton;
	public LifeHUD life;
	public int toAsk;
	public int asked;
	private FadeScreen fadeScreen;

	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;

	void Start () 
	{
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");

		reloadButton.AddComponent<MouseEventSystem>().MouseEvent += doReloadClick;
		projectile.GateHit += GateHit;
		projectile.ObstacleHit += TakeLife;
		fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
		fadeScreen.FadeEvent += doFadeScreen;
		PutQuestion();
	}

	private void doReloadClick(GameObject target, MouseEventType type)
	{
		if (type != MouseEventType.CLICK || lion.isHiting)
			return;
		
		lion.canHit = true;
		projectile.ResetRigidBody();
	}

	void GateHit(HedgehodProjectile p)
	{
		// A gate trigger during a running fade is ignored, so one pass through the gate counts
		// once.
		if (fadeScreen.CurrentState != FadeState.INVISIBLE)
			return;

		sManager.Play (goodFXClip);
		fadeScreen.FadeInOut(0.7f, 0.5f);
	}

	void doFadeScreen(FadeScreen target, FadeState state)
	{
		if (state != FadeState.SCREEN_DARKED)
			return;
		
		PutQuestion();
		projectile.ResetRigidBody();
	}

	void PutQuestion()
	{
		// asked is raised before the check, so with toAsk 3 the call from Start and two gate hits
		// show three levels, and the fourth call ends the game as won.
		asked++;
		if(asked > toAsk)
		{
			Debug.Log("END GAME GOOD");
			this.die(GOOD_GAME);
			return;
		}
		levels.setCurrentChildIndex(currentLevel);
		lion.canHit = true;
		currentLevel++;
	}

	void TakeLife(HedgehodProjectile p)
	{
    sManager.Play (badFXClip);

    if (life.decreaseLifes () <= 0) {
			Debug.Log ("End Game Bad");
			this.die(BAD_GAME);
			return;
		}
		lion.canHit = true;
	}
}
