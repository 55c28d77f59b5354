using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Counts the player's lives; each child GameObject is one life icon.
    /// </summary>
    public class LifeHUD : MonoBehaviour
    {
        /// <summary>Lives at the start, set in the inspector.</summary>
        public int lifes = 3;

        /// <summary>
        /// Takes one life, hides its icon and returns the lives left; once none are left it keeps
        /// returning 0.
        /// </summary>
        public int decreaseLifes()
        {
            if (lifes > 0)
            {
                lifes--;
                if (lifes < transform.childCount)
                {
                    transform.GetChild(lifes).gameObject.SetActive(false);
                }
            }
            return lifes;
        }
    }
}
