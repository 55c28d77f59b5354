/*
 * Spawns stones ahead of a car that loops along a DOTween path and lets the player click them
 * away. GetPathPoint reschedules itself with a random delay and places each stone a random buffer
 * ahead of the car's position within the current loop. A stone that reaches the car costs a life,
 * and four completed loops end the game well.
 */
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class TarzanRaceGame : MainGameScript
{
    
    public LifeHUD life;
    
    public AudioClip GoodFX;
    public AudioClip BadFX;

    public ObjectSequence StonesSequence;
    private ObjectSequence Stone;
    public ParticleSystemCleaner PoofFX;

    public DOTweenPath Car;

    public float stoneSpawnDelayMaxTime;
    public float stoneSpawnDelayMinTime;
    [ReadOnly] public float delay;
    
    public float bufferIndexMax;
    public float bufferIndexMin;

    public float maxStoneNumber;

    [ReadOnly] public int spawned;
    [ReadOnly] public int loops;

    private Tween path;
    
    private List<float> usedPrecentage = new List<float>();
    
    private SoundManager sManager;
    private SoundClip GoodFXClip;
    private SoundClip BadFXClip;

    public bool canClick = true;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        GoodFXClip = sManager.addSound(GoodFX,"SFX");
        BadFXClip = sManager.addSound(BadFX, "SFX");
        
        Car.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += StoneTriggerEntered;
        path = Car.GetTween();
        delay = Random.Range(stoneSpawnDelayMinTime, stoneSpawnDelayMaxTime);
        Invoke(nameof(GetPathPoint), delay);
        // Each completed loop calls OnLoopComplete, which counts loops and clears the used spawn
        // points.
        path.OnStepComplete(OnLoopComplete);
    }
    
    void GetPathPoint()
    {
        delay = Random.Range(stoneSpawnDelayMinTime, stoneSpawnDelayMaxTime);
        // Gives the fraction of the current loop: the elapsed share of all loops times the loop
        // count, minus the loops done. With 4 loops at 60% overall, 2.4 - 2 gives 0.4.
        var point = path.ElapsedPercentage(true) * path.Loops() - loops;
        // Near the end of a loop no stone is placed, but rescheduling still happens.
        if (point < 0.95f)
        {
            var buffer = Random.Range(bufferIndexMin, bufferIndexMax);
            var pass = true;
            foreach (var u in usedPrecentage)
            {
                // Rejects a spot within 0.025 of any point already used this loop, which keeps
                // stones apart.
                if (point + buffer <= u + 0.025f && point + buffer >= u - 0.025f)
                {
                    if (pass) pass = false;
                }
            }

            if (pass)
            {
                point += buffer;
                usedPrecentage.Add(point);
                // The unwrapped value is recorded first, and a point past the loop end wraps: 0.9
                // plus 0.2 is stored as 1.1 and spawns at 0.1.
                if (point >= 1f) point--;
                Debug.Log(point);
                var position = path.PathGetPoint(point);
                // spawned caps the stones present at maxStoneNumber.
                if(spawned <= maxStoneNumber-1)
                {
                    StoneSpawner(position);
                    spawned++;
                }
            }
        }
        Invoke(nameof(GetPathPoint), delay);
    }

    void OnLoopComplete()
    {
        loops++;
        Debug.Log(loops);
        if (loops >= 4)
        {
            CancelInvoke(nameof(GetPathPoint));
            DOTween.KillAll();
            canClick = false;
            Debug.Log("End Game Good");
            die(GOOD_GAME);
            return;
        }
        usedPrecentage.Clear();
    }
    
    public void StoneSpawner(Vector3 point)
    {
        Stone = Instantiate(StonesSequence, point, Quaternion.identity);
        Stone.gameObject.GetOrAddComponent<EduUtils.Events.SequenceMouseEvent>().MouseEvent += StoneClick;
    }

    void StoneClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MouseClick)
        {
            if (canClick)
            {
                Destroy(target.gameObject);
                sManager.Play(GoodFXClip);
                // Freeing a slot lets GetPathPoint spawn another stone.
                spawned--;
                Instantiate(PoofFX, target.transform.position, Quaternion.identity);
            }
        }
    }
    void StoneTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Whatever entered the car's trigger is destroyed and counted as a stone hit.
        Destroy(other.gameObject);
        sManager.Play(BadFXClip);
        spawned--;
        Instantiate(PoofFX, other.transform.position, Quaternion.identity);
        if (life.decreaseLifes() <= 0)
        {
            EndGameBad();
        }
    }

    public void EndGameBad()
    {
        // Stops spawning and all tweens, so nothing moves after the end.
        CancelInvoke(nameof(GetPathPoint));
        DOTween.KillAll();
        canClick = false;
        Debug.Log("END GAME BAD!");
        die(BAD_GAME);
    }
}
