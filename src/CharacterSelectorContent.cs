/*
 * Shows a row of character buttons that slide in, lets the player pick one, then reports the pick
 * and slides away. Start parks the panel at x = -25 and records the panel and button positions.
 * Init tweens the panel to the origin and enables clicking only when that tween ends. A click
 * fades the other buttons and centres and enlarges the chosen one, then doHide raises
 * PlayerSelected, slides the panel out, fades the overlay, raises CanClick and calls DOReset to
 * put everything back for the next Init.
 */
using DG.Tweening;
using EduUtils.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CharacterSelectorContent : MonoBehaviour
{
    public SpriteRenderer overlay;
    public GameObject[] buttons;
    /// <summary>
    /// Indices of buttons chosen in any round so far. DOReset reads this list to tint those buttons
    /// grey.
    /// </summary>
    List<int> Selected = new List<int>();
    bool canClick;
    int selectedCharacter;
    Vector3 initPosition;
    Vector3[] ButtonsInitPositions;

    void Start()
    {
        gameObject.SetActive(true);
        canClick = false;
        // The parked x is set before initPosition is captured, so DOReset returns the panel to
        // this parked spot rather than to its scene position.
        transform.setX(-25);
        initPosition = transform.position;
        overlay.color = new Color(0, 0, 0, 0.3019608f);
        ButtonsInitPositions = new Vector3[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonsInitPositions[i] = buttons[i].transform.position;
            // Every button reports to the same handler, which tells the buttons apart by the
            // sender object.
            MouseEventSystem mes = buttons[i].AddComponent<MouseEventSystem>();
            mes.MouseEvent += doCharClick;
        }
    }

    public void Init()
    {
        // Init can be called again each round because DOReset has moved the panel back to its
        // parked spot.
        transform.DOMove(Vector3.zero, 1).OnComplete(() => { canClick = true; });
    }

    void doCharClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK)
        {
            if (canClick)
            {
                // Cleared at once so that clicks during the animations are ignored; only the next
                // Init sets it again.
                canClick = false;
                selectedCharacter = System.Array.IndexOf(buttons, target);
                // The collider stays off through DOReset, so a character picked once cannot be
                // picked in a later round.
                target.GetComponent<BoxCollider2D>().enabled = false;
                Vector3 scaleVector = new Vector3(1.1f, 1.1f, 1.1f);
                Color fullTransparent = new Color(1, 1, 1, 0);
                Selected.Add(selectedCharacter);
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (i != selectedCharacter)
                    {
                        SpriteRenderer[] buttonRenderers =
                            buttons[i].GetComponentsInChildren<SpriteRenderer>(true);
                        foreach (SpriteRenderer spriteRenderer in buttonRenderers)
                        {
                            spriteRenderer.DOColor(fullTransparent, 0.5f);
                        }
                    }
                    else
                    {
                        target.transform.DOMove(Vector3.zero, 0.5f);
                        target.transform.DOScale(scaleVector, 0.5f);
                    }
                }
                // The timeline in doHide waits 1.5 s, longer than the 0.5 s tweens above, before
                // it reports the pick.
                StartCoroutine(doHide(target.transform));
            }
        }
    }

    IEnumerator doHide(Transform target)
    {
        yield return new WaitForSeconds(1.5f);
        if (PlayerSelected != null)
            PlayerSelected(selectedCharacter); ;
        // The overlay fade starts 0.35 s into the 0.7 s slide and lasts 0.35 s, so CanClick fires
        // as the slide ends.
        this.transform.DOMoveX(25, 0.7f);
        yield return new WaitForSeconds(0.35f);
        overlay.DOColor(new Color(0, 0, 0, 0), 0.35f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.35f);
        if (CanClick != null)
            CanClick();
        target.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        target.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        DOReset();
    }

    void DOReset()
    {
        transform.position = initPosition;
        overlay.color = new Color(0, 0, 0, 0.3019608f);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.position = ButtonsInitPositions[i];
            buttons[i].transform.localScale = Vector3.one;

            SpriteRenderer[] buttonRenderers =
            buttons[i].GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer spriteRenderer in buttonRenderers)
            {
                if (!Selected.Contains(i))
                    spriteRenderer.DOColor(Color.white, 0);
                else
                    spriteRenderer.DOColor(new Color(0.5f, 0.5f, 0.5f, 0.5f), 0);
            }
        }
    }

    public event UnityAction<int> PlayerSelected;
    public event UnityAction CanClick;
}
