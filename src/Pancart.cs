/*
 * A clickable sign that shows one child of its sequence. SetSequence picks that child and hooks
 * mouse events: hovering tweens the shown child to 1.02 scale, and a click raises OnPancartClicked
 * with the sign. SetState records a verdict, pops in a state marker chosen by the enum value, and
 * unhooks mouse input so the sign takes no further clicks or hovers.
 */
using System;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class Pancart : MonoBehaviour
{
    public event UnityAction<Pancart> OnPancartClicked;
    public enum PancartState
    {
        GOOD,
        BAD,
        UNCHECKED
    }

    [SerializeField]
    private ObjectSequence pancartSeqeunce;
    public ObjectSequence PancartSeqeunce => pancartSeqeunce;

    [SerializeField]
    private ObjectSequence stateSequence;

    public PancartState State { get; private set; } = PancartState.UNCHECKED;

    private Tween targetHoverTween;
    
    public void SetSequence(int index)
    {
        PancartSeqeunce.setCurrentChildIndex(index);
        // The state marker stays hidden until SetState reveals it.
        stateSequence.gameObject.SetActive(false);
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnPancartClick;
    }

    private void OnPancartClick(GameObject target, MouseEventType type)
    {
        switch (type)
        {
            case MouseEventType.CLICK:
                OnPancartClicked.Invoke(this);
                break;
            case MouseEventType.OVER:
            case MouseEventType.ENTER:
                // OVER and ENTER can both arrive while the pointer stays on the sign, and the null
                // check keeps one scale tween per hover.
                if (targetHoverTween != null)
                    break;
                targetHoverTween = PancartSeqeunce.CurrentChild.transform.DOScale(1.02f, 0.2f);
                break;
            case MouseEventType.EXIT:
                targetHoverTween.Kill();
                PancartSeqeunce.CurrentChild.transform.localScale = Vector3.one;
                targetHoverTween = null;
                break;
            case MouseEventType.DOUBLE_CLICK:
            case MouseEventType.DOWN:
            case MouseEventType.PRESSED:
            case MouseEventType.UP:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    public void SetState(PancartState state)
    {
        State = state;
        stateSequence.gameObject.SetActive(true);
        // The enum order is the child index: GOOD shows child 0, BAD child 1, UNCHECKED child 2.
        stateSequence.setCurrentChildIndex((int)state);
        // Starting from zero scale makes the marker grow to full size in a quarter second.
        stateSequence.transform.localScale = Vector3.zero;
        stateSequence.transform.DOScale(1, 0.25f).SetEase(Ease.InOutSine);
        
        GetComponent<MouseEventSystem>().MouseEvent -= OnPancartClick;

        // Mouse events are unhooked above, so no EXIT will come to undo an enlarged hover scale;
        // it is reset here instead.
        targetHoverTween.Kill();
        targetHoverTween = null;
        PancartSeqeunce.CurrentChild.transform.localScale = Vector3.one;
    }
}
