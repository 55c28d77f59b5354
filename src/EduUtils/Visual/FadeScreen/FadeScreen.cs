using System;
using UnityEngine;

namespace EduUtils.Visual.FadeScreen
{
    /// <summary>
    /// A black screen in front of the scene that covers it and uncovers it again, reporting each
    /// change of state through FadeEvent.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        private SpriteRenderer screen;
        private float coverTime;
        private float uncoverTime;
        private float elapsed;
        private float startAlpha;
        private bool running;
        private bool uncovering;

        /// <summary>Raised at each change of CurrentState (never on creation).</summary>
        public event Action<FadeScreen, FadeState> FadeEvent;

        public FadeState CurrentState { get; private set; }

        /// <summary>A fade screen in the "Default" sorting layer.</summary>
        public static FadeScreen CreateFadeScreen(FadeState state)
        {
            return CreateFadeScreen(state, "Default");
        }

        /// <summary>
        /// Makes a fade screen on its own GameObject: a black square of 100 units drawn on top of the
        /// given sorting layer, in the given state (covering the scene unless INVISIBLE). It raises
        /// nothing.
        /// </summary>
        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayerName)
        {
            var go = new GameObject("FadeScreen");
            var fade = go.AddComponent<FadeScreen>();
            fade.screen = go.AddComponent<SpriteRenderer>();
            fade.screen.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 1f);
            fade.screen.sortingLayerName = sortingLayerName;
            fade.screen.sortingOrder = short.MaxValue;
            go.transform.localScale = new Vector3(100f, 100f, 1f);
            fade.CurrentState = state;
            fade.SetAlpha(state == FadeState.INVISIBLE ? 0f : 1f);
            return fade;
        }

        /// <summary>
        /// Covers the scene in coverTime seconds (IN_TRANSITION at once, VISIBLE when covered), then
        /// uncovers it in uncoverTime seconds (IN_TRANSITION, then INVISIBLE at the end).
        /// </summary>
        public void FadeInOut(float coverTime, float uncoverTime)
        {
            this.coverTime = coverTime;
            this.uncoverTime = uncoverTime;
            elapsed = 0f;
            startAlpha = screen.color.a;
            running = true;
            uncovering = false;
            SetState(FadeState.IN_TRANSITION);
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (!uncovering)
            {
                SetAlpha(Mathf.Lerp(startAlpha, 1f, Progress(coverTime)));
                if (elapsed >= coverTime)
                {
                    uncovering = true;
                    elapsed = 0f;
                    SetState(FadeState.VISIBLE);
                }
                return;
            }
            if (CurrentState == FadeState.VISIBLE)
            {
                SetState(FadeState.IN_TRANSITION);
            }
            SetAlpha(1f - Progress(uncoverTime));
            if (elapsed >= uncoverTime)
            {
                running = false;
                SetState(FadeState.INVISIBLE);
            }
        }

        private float Progress(float duration)
        {
            return duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        }

        private void SetAlpha(float alpha)
        {
            screen.color = new Color(0f, 0f, 0f, alpha);
        }

        private void SetState(FadeState state)
        {
            CurrentState = state;
            FadeEvent?.Invoke(this, state);
        }
    }
}
