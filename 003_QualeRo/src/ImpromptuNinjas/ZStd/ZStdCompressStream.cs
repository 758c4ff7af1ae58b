using System.IO;

namespace ImpromptuNinjas.ZStd
{
    /// <summary>
    /// The ImpromptuNinjas.ZStd compressing stream the code names, on ZstdSharp.Port: the second
    /// argument is the buffer size, compressed at ZstdSharp's default level 3.
    /// </summary>
    internal class ZStdCompressStream : ZstdSharp.CompressionStream
    {
        public ZStdCompressStream(Stream stream, int bufferSize) : base(stream, 3, bufferSize)
        {
        }
    }
}
