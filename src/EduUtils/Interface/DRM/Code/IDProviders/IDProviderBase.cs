using System;
using EduUtils.Interface.DRM.Common;

namespace EduUtils.Interface.DRM.Code.IDProviders
{
    /// <summary>
    /// Base of the device ID providers: RequestID gets the ID, and listeners receive it through
    /// IDRecived.
    /// </summary>
    public abstract class IDProviderBase
    {
        /// <summary>The value returned when no ID can be had.</summary>
        protected const string INVALID_ID = "INVALID_ID";

        /// <summary>Raised with the ID when a provider dispatches one.</summary>
        public event Action<string> IDRecived;

        public abstract void RequestID();

        public abstract PlatformIDType GetIDType();

        protected void DispatchIDRecived(string id)
        {
            IDRecived?.Invoke(id);
        }
    }
}
