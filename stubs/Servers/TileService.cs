// Stand-in for the map tile server (Azure Maps /map/tile, which BingService calls): a small generated
// PNG per tile of a layer (tilesetId), filled with a colour taken from its x, y and zoom, so that each
// tile differs and a stitched image can be checked. Any non-empty bearer token is accepted.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class TileService
    {
        public static void Map(WebApplication app, StandInOptions options)
        {
            app.MapGet("/map/tile", (HttpRequest request) =>
            {
                // Any bearer token with at least one character after "Bearer " is let through,
                // unlike Azure Maps, which checks that the token is valid and also requires an
                // api-version query value that this stub never reads.
                if (Bearer.Token(request) == null)
                    return Results.Json(new { error = "A bearer token is required" }, statusCode: 401);
                var q = request.Query;
                if (string.IsNullOrEmpty(q["tilesetId"]) || !int.TryParse(q["zoom"], out var zoom) || zoom < 0 || zoom > 22
                    || !int.TryParse(q["x"], out var x) || !int.TryParse(q["y"], out var y)
                    || x < 0 || y < 0 || x >= 1 << zoom || y >= 1 << zoom)
                    return Results.Json(new { error = "tilesetId, zoom, x and y must name a tile" }, statusCode: 400);
                var size = int.TryParse(q["tileSize"], out var s) && (s == 256 || s == 512) ? s : 256;
                // Each tile is one flat colour rather than map imagery as Azure Maps returns, made
                // from x, y and zoom × 10, each cut to a byte; for example x = 300, y = 5 and zoom
                // = 9 give red 44, green 5 and blue 90.
                return Results.Bytes(Png(size, (byte)x, (byte)y, (byte)(zoom * 10)), "image/png");
            });
        }

        /// <summary>A size × size PNG (8-bit RGB, no filtering) of one colour.</summary>
        internal static byte[] Png(int size, byte r, byte g, byte b)
        {
            var raw = new byte[size * (1 + size * 3)];
            for (var row = 0; row < size; row++)
                for (var col = 0; col < size; col++)
                {
                    var i = row * (1 + size * 3) + 1 + col * 3;
                    raw[i] = r;
                    raw[i + 1] = g;
                    raw[i + 2] = b;
                }
            var zlib = new MemoryStream();
            using (var z = new ZLibStream(zlib, CompressionLevel.Optimal, true))
                z.Write(raw);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)size);
            BigEndian(header, 4, (uint)size);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", zlib.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            var number = new byte[4];
            BigEndian(number, 0, (uint)data.Length);
            png.Write(number);
            png.Write(body);
            BigEndian(number, 0, Crc32(body));
            png.Write(number);
        }

        private static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        private static void BigEndian(byte[] target, int offset, uint value)
        {
            target[offset] = (byte)(value >> 24);
            target[offset + 1] = (byte)(value >> 16);
            target[offset + 2] = (byte)(value >> 8);
            target[offset + 3] = (byte)value;
        }
    }
}
