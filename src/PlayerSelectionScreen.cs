/*
 * Shows a character picker that slides in to the origin. It reports the chosen button's index
 * through PlayerSelected after sliding off to x = −25. Init can be called again for each new turn;
 * clicks are ignored until the slide-in ends, and again after the first pick.
 */
using System;
using System.Collections;
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class PlayerSelectionScreen : MonoBehaviour
{
    public GameObject[] buttons;
    private bool canClick;
    private int selectedCharacter;
    public event UnityAction<int> PlayerSelected;

    public void Init()
    {
        gameObject.SetActive(true);
        canClick = false;
        foreach (var item in buttons)
        {
            // The null check keeps repeated Init calls from subscribing the handler twice.
            if (item.GetComponent<MouseEventSystem>() == null)
                item.AddComponent<MouseEventSystem>().MouseEvent += doCharClick;
        }

        gameObject.transform.DOMove(Vector3.zero, 0.7f).OnComplete(() => { canClick = true; });
    }

    private void doCharClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
            canClick = false;
            selectedCharacter = Array.IndexOf(buttons, target);
            target.GetComponent<SpriteRenderer>().DOFade(0.66f, 0.5f).SetEase(Ease.Linear);
            target.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0.66f, 0.5f).SetEase(Ease.Linear);
            // Disabling the handler, which Init then finds and keeps, means a character can only be
            // chosen once per game.
            target.GetComponent<MouseEventSystem>().enabled = false;
            StartCoroutine(doHide());
        }
    }

    IEnumerator doHide()
    {
        // Waiting out the 0.5 s fade and then the 0.7 s slide means listeners hear of the pick 1.2
        // s after the click.
        yield return new WaitForSeconds(0.5f);
        gameObject.transform.DOMoveX(-25f, 0.7f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.7f);
        PlayerSelected?.Invoke(selectedCharacter);
    }
}
