namespace EduUtils.Visual.FadeScreen
{
    /// <summary>
    /// State of a FadeScreen. SCREEN_DARKED and FINISHED are other names of VISIBLE, the moment the
    /// screen is fully covered.
    /// </summary>
    public enum FadeState
    {
        INVISIBLE = 0,
        IN_TRANSITION = 1,
        VISIBLE = 2,
        SCREEN_DARKED = VISIBLE,
        FINISHED = VISIBLE
    }
}
