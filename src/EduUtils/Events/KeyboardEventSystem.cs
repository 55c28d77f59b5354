using System;
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Watches keys and raises KeyBoardEvent: PRESSED when one goes down, UP when it is released.
    /// </summary>
    public class KeyboardEventSystem : MonoBehaviour
    {
        private static KeyboardEventSystem instance;
        private readonly List<KeyCode> keys = new List<KeyCode>();
        private readonly Dictionary<KeyCode, KeyCode> maps = new Dictionary<KeyCode, KeyCode>();

        public event Action<KeyboardEventType, KeyCode> KeyBoardEvent;

        /// <summary>The keyboard system, made on first use (and again once the old one is destroyed).</summary>
        public static KeyboardEventSystem getInstance()
        {
            if (instance == null)
            {
                var go = new GameObject(nameof(KeyboardEventSystem)) { hideFlags = HideFlags.HideAndDontSave };
                instance = go.AddComponent<KeyboardEventSystem>();
            }
            return instance;
        }

        /// <summary>Watches the keys.</summary>
        public void addKey(params KeyCode[] newKeys)
        {
            foreach (KeyCode key in newKeys)
            {
                if (!keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
        }

        /// <summary>Watches from too, and reports it as to.</summary>
        public void addMap(KeyCode from, KeyCode to)
        {
            maps[from] = to;
        }

        private void Update()
        {
            var watched = new List<KeyCode>(keys);
            watched.AddRange(maps.Keys);
            foreach (KeyCode key in watched)
            {
                KeyCode reported = maps.TryGetValue(key, out KeyCode to) ? to : key;
                if (Input.GetKeyDown(key))
                {
                    KeyBoardEvent?.Invoke(KeyboardEventType.PRESSED, reported);
                }
                if (Input.GetKeyUp(key))
                {
                    KeyBoardEvent?.Invoke(KeyboardEventType.UP, reported);
                }
            }
        }
    }
}
