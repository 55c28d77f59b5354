/*
 * Exposes Stats as the mean of gameTime and failures, so 30 and 2 give 16.
 */
using UnityEngine;

public class PodiumStatistics : MonoBehaviour
{
    [ReadOnly]
    public float gameTime;

    [ReadOnly]
    public int failures;

    public float Stats => (gameTime + failures) / 2f;

    public override string ToString()
    {
        return gameObject.name + " - " + Stats.ToString();
    }
}
