/*
 * Runs a timed flying round: a bar indicator tweens towards point over indicatorMoveDuration, and
 * reaching it ends the game as a win through StopGame. Each hit the crocodile reports comes to
 * OnCrocoHit, where food gives stars and the good sound and any other type costs a life, with a
 * buzz effect for clouds and a poof otherwise. Both endings halt tweens, the crocodile and the
 * bird spawner before die is called.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;

public class FlappyCrocodileGame : MainGameScript {

    public AudioClip goodFX;
    public AudioClip badFX;
    public LifeHUD lifeHUD;
    public ObjectSequence[] SkyObjects;
    public Transform barIndicator;
    public Transform point;
    public BirdSpawner bird;
    public CrocoController croco;
    public ParticleSystemCleaner starsFX;
    public ParticleSystemCleaner bzzFx;
    public ParticleSystemCleaner poofFX;
    private Randomizer objectRandom;
    public float indicatorMoveDuration;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    // Use this for initialization
    void Start () {

        SoundManager.reset();
        sManager = SoundManager.getInstance ();
        goodFXClip = sManager.addSound (goodFX, "SFX");
        badFXClip = sManager.addSound (badFX, "SFX");
        // Every SkyObjects entry gets an index drawn from the children of SkyObjects[0].
        objectRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(SkyObjects[0].children);
        croco.hitAction += OnCrocoHit;

        barIndicator.transform.DOMoveY(point.position.y, indicatorMoveDuration).SetEase(Ease.Linear).OnComplete(StopGame);

        SetSkyObjects();
    }

    void StopGame()
    {
        DOTween.KillAll();
        Debug.Log("END GAME GOOD!");
        croco.stop = true;
        bird.stop = true;
        die(GOOD_GAME);
    }

    void OnCrocoHit(Transform crocoTransform, CrocoController.Type type)
    {


        if (type == CrocoController.Type.FOOD)
        {
            foodDone(crocoTransform);
            return;
        }

        TakeLife();
        // Parenting the effect to the crocodile makes it follow the crocodile.
        Transform effect = Instantiate((type == CrocoController.Type.CLOUD) ? bzzFx : poofFX, crocoTransform.position, Quaternion.identity).transform;
        effect.SetParent(crocoTransform);
        sManager.Play(badFXClip);

    }

    void TakeLife()
    {
        if (lifeHUD.decreaseLifes() <= 0)
        {
            DOTween.KillAll();
            // Unsubscribing keeps later hits from reaching TakeLife once the game is over.
            croco.hitAction -= OnCrocoHit;
            croco.stop = true;
            bird.stop = true;

            Debug.Log("End Game Bad");
            die(BAD_GAME);
        }
    }

    void foodDone(Transform target)
    {
        Debug.Log("Good!");
        Instantiate(starsFX, target.position, Quaternion.identity);
        sManager.Play(goodFXClip);
    }

    void SetSkyObjects()
    {

        for (int i = 0; i < SkyObjects.Length; i++)
        {

            SkyObjects[i].setCurrentChildIndex(objectRandom.getRandom());


        }
    }
}
