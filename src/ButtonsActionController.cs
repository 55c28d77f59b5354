/*
 * A clickable switch. On mouse-down it shows the second child of its ObjectSequence. Without doors
 * it tweens a platform vertically; with doors it hides every door and plays the click sound.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;

using UnityEngine;

public class ButtonsActionController : MonoBehaviour
{
    public HappyParrotMainScript main;
    public Transform[] IronDors;
    public Transform platform;
    public float platformMoveToIndex;
    public float moveDuration;
    private ObjectSequence OnOffSequence;
    public bool hasDoors = true;

    void Start()
    {
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += ClickButtonEvent;
        OnOffSequence = GetComponent<ObjectSequence>();
    }

    private void ClickButtonEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnDown)
        {
            OnOffSequence.setCurrentChildIndex(1);


            if (!hasDoors)
            {
                MovePlatform ();
            }
            else
            {
                // The first door's active state shows whether the doors are already open. Once
                // they are hidden, later clicks return before the sound plays.
                if (!IronDors [0].gameObject.activeSelf)
                    return;

                foreach (Transform door in IronDors)
                {
                    door.gameObject.SetActive(false);
                }
                main.sManager.Play(main.clickFXClip);
            }

        }
    }

    void MovePlatform()
    {
        // platformMoveToIndex is used as an absolute world Y target, reached at constant speed
        // over moveDuration seconds.
        platform.DOMoveY(platformMoveToIndex, moveDuration).SetEase(Ease.Linear);
    }
}
