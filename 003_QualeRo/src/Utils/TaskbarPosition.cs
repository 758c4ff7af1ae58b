namespace QualeRo.Utils
{
    /// <summary>
    /// The screen edge the taskbar sits on; Unknown when it takes no room (hidden or auto-hide).
    /// </summary>
    internal enum TaskbarPosition
    {
        Unknown,
        Left,
        Top,
        Right,
        Bottom
    }
}
