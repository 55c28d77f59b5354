/*
 * Adds visuals to the hopping mover: a back-and-forth tilt looped with DOTween, a "selected"
 * marker that can blink or stay on, and a list of the sprite renderers under the word sequence's
 * current child.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;

[Serializable]
public class CoconutMouseEvent : GenericMouseEvent<Coconut>
{
}

public class Coconut : CoconutMover
{
    [FormerlySerializedAs("renderer")] public Transform coconutRenderer;
    public ObjectSequence wordSequence;
    public ObjectSequence[] words;
    public GameObject selected;
    private DG.Tweening.Tweener rotationTween;
    public float rotationSpeed = 0.2f;
    public SpriteRenderer[] sprites;

    public void Rotate()
    {

        if( rotationTween != null) StopRotate();
        // Adds -30 degrees on local Z over rotationSpeed seconds, then yoyo-loops forever, so the
        // object swings between its start angle and -30. Any earlier tween is killed first so two
        // swings don't stack.
        rotationTween = transform.DORotate(new Vector3(0, 0, -30), rotationSpeed, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

    }

    public void StopRotate()
    {
        rotationTween.Kill();
    }

    public void populateSprites()
    {
        // Passing true includes inactive children, so sprites hidden at the time are collected
        // too.
        sprites = wordSequence.CurrentChild.GetComponentsInChildren<SpriteRenderer>(true);
    }

    public void doBlink()
    {
        // Toggles the marker at once and then every half second; stopBlink cancels by the same
        // method name and leaves the marker hidden.
        InvokeRepeating("blink", 0f, .5f);
    }

    public void stopBlink()
    {
        CancelInvoke("blink");
        selected.SetActive(false);
    }

    void blink()
    {
        selected.SetActive(!selected.activeSelf);
    }

    public void Select()
    {
        selected.gameObject.SetActive(true);
    }

    public void Deselect() {
        selected.gameObject.SetActive(false);
    }
}
