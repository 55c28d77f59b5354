/*
 * Rolls a letter ball endlessly from spawnPosX to the x value exitPosY. The ball turns to -180
 * degrees over the first half of the move and back to 0 over the second half. When the move ends,
 * MoveBall restarts with no delay. tweenMove and tweenRotation always hold the current tweens, so
 * SpiderHangmanGame can kill them to take control of the ball.
 */
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

public class SpiderLetterBall : MonoBehaviour
{
    public ObjectSequence ballSequence;
    public ObjectSequence letter;
    public float spawnPosX;
    public float exitPosY;
    public float duration;

    [ReadOnly] public float delay = 0;

    public Tweener tweenMove, tweenRotation;

    public void MoveBall(float delay)
    {
        gameObject.transform.position = new Vector3(spawnPosX, -4f, 0);

        Vector3 targetRotation = new Vector3(0f, 0f, -180f);
        tweenRotation =
            gameObject.transform.DOLocalRotate(targetRotation, duration / 2).SetDelay(delay)
                .SetEase(Ease.Linear)
                .OnComplete(
                    () =>
                    {
                        targetRotation = new Vector3(0, 0, 0);
                        tweenRotation =
                            gameObject.transform.DOLocalRotate(targetRotation, duration / 2).SetEase(Ease.Linear);
                    }
                );

        tweenMove =
            gameObject.transform.DOMoveX(exitPosY, duration).SetEase(Ease.Linear).SetDelay(delay)
                .OnComplete(() =>
                {
                    // reset delay
                    delay = 0;

                    // The zero set above is the delay captured from this call, so each repeat
                    // starts immediately from the spawn point.
                    MoveBall(delay);
                });
    }
}
