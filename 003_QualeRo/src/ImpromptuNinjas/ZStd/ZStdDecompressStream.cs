using System;
using System.IO;

namespace ImpromptuNinjas.ZStd
{
    /// <summary>
    /// The ImpromptuNinjas.ZStd decompressing stream the code names, on ZstdSharp.Port; a zstd
    /// error while reading comes out as ZStdException.
    /// </summary>
    internal class ZStdDecompressStream : ZstdSharp.DecompressionStream
    {
        public ZStdDecompressStream(Stream stream, int bufferSize) : base(stream, bufferSize)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return Read(buffer.AsSpan(offset, count));
        }

        public override int Read(Span<byte> buffer)
        {
            try
            {
                return base.Read(buffer);
            }
            catch (ZstdSharp.ZstdException e)
            {
                throw new ZStdException(e.Message, e);
            }
        }
    }
}
