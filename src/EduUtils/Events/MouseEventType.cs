namespace EduUtils.Events
{
    /// <summary>
    /// What the mouse did to an object: 8 distinct values; the other names are aliases of them.
    /// </summary>
    public enum MouseEventType
    {
        /// <summary>Pressed and released over the same object.</summary>
        CLICK,
        /// <summary>A second CLICK on the same object within 0.3 s (raised after that CLICK).</summary>
        DOUBLE_CLICK,
        /// <summary>Button pressed over the object.</summary>
        DOWN,
        /// <summary>Button released, sent to the object it was pressed on.</summary>
        UP,
        /// <summary>Each frame the button stays held after a DOWN on the object.</summary>
        PRESSED,
        /// <summary>The pointer came over the object.</summary>
        ENTER,
        /// <summary>Each frame the pointer is over the object.</summary>
        OVER,
        /// <summary>The pointer left the object.</summary>
        EXIT,
        MOUSE_CLICK = CLICK,
        MouseClick = CLICK,
        clicked = CLICK,
        MOUSE_DOWN = DOWN,
        MouseDown = DOWN,
        OnDown = DOWN,
        MOUSE_UP = UP
    }
}
