namespace EduUtils.Events
{
    /// <summary>
    /// What a watched key did.
    /// </summary>
    public enum KeyboardEventType
    {
        PRESSED,
        UP
    }
}
