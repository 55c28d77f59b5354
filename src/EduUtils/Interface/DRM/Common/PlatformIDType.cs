namespace EduUtils.Interface.DRM.Common
{
    /// <summary>
    /// The kind of ID a provider hands out.
    /// </summary>
    public enum PlatformIDType
    {
        Hardware_ID
    }
}
