/*
 * Turns sprite buttons into a one-shot picker. A mouse-down on one reports its index in Buttons
 * through selectedDone and greys it out, then Main is shown and this selector is hidden.
 */
using System;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

public class AnimalSelector : MonoBehaviour
{
    public Transform Main;
    
    public Transform[] Buttons;

    public UnityAction<int> selectedDone;

    void Start()
    {
        foreach (var t in Buttons)
        {
            t.gameObject.AddComponent<MouseEventSystem>().MouseEvent += ButtonClickEvent;
        }
    }

    void ButtonClickEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            var index = Array.IndexOf(Buttons, target.transform);
            if (selectedDone != null)
                selectedDone(index);

            // Turning off the collider, not just the fade, is what stops the same button from
            // being picked again.
            Buttons[index].GetComponent<BoxCollider2D>().enabled = false;
            Buttons[index].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            Buttons[index].transform.GetChild(0).GetComponent<SpriteRenderer>().color =
                new Color(1f, 1f, 1f, 0.5f);
            Main.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
