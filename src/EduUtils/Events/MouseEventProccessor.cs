using System;
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Each frame, hit-tests the mouse against the enabled 2D colliders of active objects and sends
    /// the mouse events to the registered GenericMouseEvent components of the objects hit.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        private const float DoubleClickTime = 0.3f;

        private static MouseEventProccessor instance;

        /// <summary>Whether ENTER, OVER and EXIT are sent.</summary>
        public bool captureMouseMouveEvents;

        private readonly List<(MonoBehaviour owner, Action<MouseEventType> raise)> receivers =
            new List<(MonoBehaviour, Action<MouseEventType>)>();
        private HashSet<GameObject> hovered = new HashSet<GameObject>();
        private HashSet<GameObject> pressed = new HashSet<GameObject>();
        private HashSet<GameObject> lastClicked = new HashSet<GameObject>();
        private float lastClickTime;

        /// <summary>The processor, made on first use (and again once the old one is destroyed).</summary>
        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(nameof(MouseEventProccessor)) { hideFlags = HideFlags.HideAndDontSave };
                    instance = go.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        internal void Register(MonoBehaviour owner, Action<MouseEventType> raise)
        {
            receivers.Add((owner, raise));
        }

        /// <summary>
        /// Sends DOWN, PRESSED, UP, CLICK and DOUBLE_CLICK first, then EXIT and ENTER, then OVER last.
        /// </summary>
        private void Update()
        {
            receivers.RemoveAll(r => r.owner == null);
            var all = receivers.ToArray();
            HashSet<GameObject> hits = Hits();
            if (Input.GetMouseButtonDown(0))
            {
                pressed = new HashSet<GameObject>(hits);
                Send(all, pressed, MouseEventType.DOWN);
            }
            else if (Input.GetMouseButton(0))
            {
                Send(all, pressed, MouseEventType.PRESSED);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Send(all, pressed, MouseEventType.UP);
                var clicked = new HashSet<GameObject>(pressed);
                clicked.IntersectWith(hits);
                Send(all, clicked, MouseEventType.CLICK);
                var doubles = new HashSet<GameObject>();
                if (Time.time - lastClickTime <= DoubleClickTime)
                {
                    doubles.UnionWith(clicked);
                    doubles.IntersectWith(lastClicked);
                }
                Send(all, doubles, MouseEventType.DOUBLE_CLICK);
                clicked.ExceptWith(doubles);
                lastClicked = clicked;
                lastClickTime = Time.time;
                pressed.Clear();
            }
            if (captureMouseMouveEvents)
            {
                var left = new HashSet<GameObject>(hovered);
                left.ExceptWith(hits);
                var entered = new HashSet<GameObject>(hits);
                entered.ExceptWith(hovered);
                Send(all, left, MouseEventType.EXIT);
                Send(all, entered, MouseEventType.ENTER);
                Send(all, hits, MouseEventType.OVER);
                hovered = hits;
            }
            else
            {
                hovered.Clear();
            }
        }

        /// <summary>The objects under the mouse that hold an enabled 2D collider.</summary>
        private static HashSet<GameObject> Hits()
        {
            var hits = new HashSet<GameObject>();
            Camera cam = Camera.main;
            if (cam != null)
            {
                foreach (Collider2D c in Physics2D.OverlapPointAll(cam.ScreenToWorldPoint(Input.mousePosition)))
                {
                    hits.Add(c.gameObject);
                }
            }
            return hits;
        }

        /// <summary>
        /// Raises the event on each live, enabled receiver of the targets whose object is active and
        /// still holds an enabled 2D collider.
        /// </summary>
        private static void Send((MonoBehaviour owner, Action<MouseEventType> raise)[] all, HashSet<GameObject> targets, MouseEventType type)
        {
            if (targets.Count == 0)
            {
                return;
            }
            foreach (var r in all)
            {
                if (r.owner != null && r.owner.isActiveAndEnabled && targets.Contains(r.owner.gameObject)
                    && Array.Exists(r.owner.GetComponents<Collider2D>(), c => c.enabled))
                {
                    r.raise(type);
                }
            }
        }
    }
}
