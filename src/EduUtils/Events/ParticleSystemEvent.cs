using System;
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// A component that reports when its particle effect is done.
    /// </summary>
    public class ParticleSystemEvent : MonoBehaviour
    {
        public event Action<ParticleSystemEvent> ParticleSystemDone;

        protected void DispatchParticleSystemDone()
        {
            ParticleSystemDone?.Invoke(this);
        }
    }
}
