/*
 * Toggles a fan on alternate clicks. Odd clicks restart its child DOTween animation and enable the
 * effector; even clicks pause the animation, disable the effector and reset the count.
 */
using DG.Tweening;
using EduUtils.Events;

using UnityEngine;

public class FanEventController : MonoBehaviour
{
    public Transform Effector;
    private int fanClickCount;

    void Start()
    {
        gameObject.AddComponent<MouseEventSystem>().MouseEvent += FanClickEvent;
    }

    private void FanClickEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.OnDown)
        {
            DOTweenAnimation FanAnim = target.GetComponentInChildren<DOTweenAnimation>();
            // The counter goes back to 0 on every second click, so it acts as an on/off flag.
            fanClickCount++;
            if (fanClickCount == 1)
            {
                FanAnim.DORestart();
                Effector.gameObject.SetActive(true);
            }
            else
            {
                fanClickCount = 0;
                FanAnim.DOPause();
                Effector.gameObject.SetActive(false);
            }
        }
    }
}
