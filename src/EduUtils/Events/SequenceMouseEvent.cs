using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// Mouse events whose target is the ObjectSequence on the GameObject.
    /// </summary>
    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
    }
}
