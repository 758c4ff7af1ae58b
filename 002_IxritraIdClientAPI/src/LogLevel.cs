namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Severity of a log entry. Values run from Debug = 0 in declaration order.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
