using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises ParticleSystemDone once when the particle systems on this object and its children are
    /// no longer alive (after its first frame when there are none), then destroys the object.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        private bool done;

        private void Update()
        {
            if (done)
            {
                return;
            }
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
            {
                if (particles.IsAlive())
                {
                    return;
                }
            }
            done = true;
            DispatchParticleSystemDone();
            Destroy(gameObject);
        }
    }
}
