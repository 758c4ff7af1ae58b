/*
 * A shared holder for one object that is created later than the holder itself, so static fields
 * can be handed around before their value exists and read it once it has been set.
 */
namespace QualeRo
{
    /// <summary>
    /// Holds a value that is set and cleared after the holder is made; Value is null until then.
    /// </summary>
    internal class ValueHolder<T> where T : class
    {
        internal T Value { get; set; }
    }
}
