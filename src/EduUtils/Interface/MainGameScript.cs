using UnityEngine;

namespace EduUtils.Interface
{
    /// <summary>
    /// Base of every game's main script: it ends the game once, with a lost or won status.
    /// </summary>
    public class MainGameScript : MonoBehaviour
    {
        /// <summary>End status, as die(Status) takes it.</summary>
        public enum Status
        {
            DIE = 0,
            DONE = 1
        }

        /// <summary>End status, cast to int for die(int).</summary>
        public enum END_GAME
        {
            DEFEAT = 0,
            VICTORY = 1
        }

        protected const int BAD_GAME = 0;
        protected const int GOOD_GAME = 1;

        /// <summary>The status of the first die call (0 lost, 1 won); null while the game runs.</summary>
        public int? DieStatus { get; private set; }

        /// <summary>
        /// Ends the game: the first call records and logs the status, later calls do nothing.
        /// It returns normally, so the caller's code after it still runs.
        /// </summary>
        protected void die(int status)
        {
            if (DieStatus.HasValue)
            {
                return;
            }
            DieStatus = status;
            Debug.Log(GetType().Name + " ends: " + (status == GOOD_GAME ? "won" : "lost"));
        }

        protected void die(Status status)
        {
            die((int)status);
        }
    }
}
