/*
 * Shows a bee that carries the current target group. MoveBee fades the bee's sprites in, selects
 * the group on its own sequence and slides it in from the left, while Complete stops its tweens
 * and fades it out. MoveBee and Complete both use the renderers cached in Awake, so Awake must run
 * first.
 */
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

namespace Scripts.Games.cap5.Game3
{
    public class BeeController : MonoBehaviour
    {
        [SerializeField] private ObjectSequence groupSequence;


        [SerializeField] private float speed = 1f;

        private const float _startX = -12f;

        private SpriteRenderer[] _beeRenderers;


        private void Awake()
        {
            // Passing true also collects inactive children, so sprites in hidden group entries
            // fade along with the rest.
            _beeRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        public void MoveBee(int groupIndex)
        {
            SetState(1);
            groupSequence.setCurrentChildIndex(groupIndex);
            // From(-11) snaps x to -11 first, then tweens x to -8 over one second at constant
            // speed.
            transform.DOMoveX(-8, 1).SetEase(Ease.Linear).From(-11);
        }


        public void Complete()
        {
            transform.DOKill();
            SetState(0);
        }


        private void SetState(int state)
        {
            foreach (var spriteRenderer in _beeRenderers)
            {
                spriteRenderer.DOFade(state, 0.5f);
            }
        }


        private void LoopMoveBee()
        {
            var target = transform.position.x > 0 ? -8 : 8;
            transform.localScale = transform.position.x > 0
                ? new Vector3(-1f, 1, 1)
                : new Vector3(1, 1, 1);
            groupSequence.transform.localScale = transform.position.x > 0
                ? new Vector3(-1f, 1, 1)
                : new Vector3(1, 1, 1);
            transform.DOMoveX(target, speed).SetEase(Ease.Linear).OnComplete(LoopMoveBee);
        }
    }
}
