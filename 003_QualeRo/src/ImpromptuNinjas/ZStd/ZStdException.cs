using System;

namespace ImpromptuNinjas.ZStd
{
    /// <summary>
    /// A zstd decoding error, as the ImpromptuNinjas.ZStd code catches it.
    /// </summary>
    internal class ZStdException : Exception
    {
        public ZStdException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
