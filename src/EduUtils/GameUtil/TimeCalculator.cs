using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Turns a distance into a travel time at a set speed, never shorter than a minimum.
    /// </summary>
    public class TimeCalculator
    {
        private readonly float speed;
        private readonly float minTime;

        public TimeCalculator(float speed, float minTime)
        {
            this.speed = speed;
            this.minTime = minTime;
        }

        /// <summary>Seconds to travel from one point to the other: max(distance / speed, minTime).</summary>
        public float calcTime(Vector3 from, Vector3 to)
        {
            return Mathf.Max(Vector3.Distance(from, to) / speed, minTime);
        }
    }
}
