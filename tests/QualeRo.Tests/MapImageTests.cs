using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Ixritra.Service.Common.Config;
using QualeRo.Models;
using QualeRo.Services;
using QualeRo.Utils;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// renderServerImage's map side through the real BingService: the level and tiles it picks for a
    /// rectangle, its coordinate conversions, and the tile download with the identity service's map
    /// token from the stand-in tile server. Decoding, caching and stitching tiles go through
    /// System.Drawing, which runs on Windows only, so they are left to the build.
    /// </summary>
    public class MapImageTests
    {
        private const double World = 20037508.342789244;

        /// <summary>Layer 0 (imagery) as BingService's layer table gives it.</summary>
        private static readonly BingService.LayerData Imagery = new BingService.LayerData { Name = "microsoft.imagery", ZoomMin = 1, ZoomMax = 19 };

        private static object Call(object target, string name, params object[] args)
        {
            return typeof(BingService).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);
        }

        [Fact]
        public void PicksTheLevelAndTheCoveringTilesForARectangle()
        {
            var bing = new BingService(new MemoryCacher("BingTiles", 1 << 20), "0", null);

            // The whole world into 600 × 600 spans 511 pixels at level 1 and 1023 at level 2: all 4 × 4 tiles.
            Assert.Equal(2, BingService.FindLevelOfDetail(Imagery, -World, -World, World, World, 600, 600));
            var world = bing.GetTilesSizeAndExtents(-World, -World, World, World, 2);
            Assert.Equal((4, 4, 16), (world.Item5, world.Item6, world.Item7.Count));
            Assert.Equal(Tuple.Create(0, 0), world.Item7[0]);
            Assert.Equal(Tuple.Create(1, 0), world.Item7[1]);
            Assert.Equal(Tuple.Create(3, 3), world.Item7[15]);

            // 100 × 50 km north-east of the origin into 400 × 200 first spans more than that at level 10
            // (654 × 327 pixels): tiles 512-514 across and 510-512 down, padded out to whole tiles.
            Assert.Equal(10, BingService.FindLevelOfDetail(Imagery, 0, 0, 100000, 50000, 200, 400));
            var small = bing.GetTilesSizeAndExtents(0, 0, 100000, 50000, 10);
            Assert.Equal((3, 3), (small.Item5, small.Item6));
            Assert.Equal(Tuple.Create(512, 510), small.Item7.First());
            Assert.Equal(Tuple.Create(514, 512), small.Item7.Last());
            var tile = 2 * World / 1024;
            Assert.Equal(0, small.Item1, 3);
            Assert.Equal(-tile, small.Item2, 3);
            Assert.Equal(3 * tile, small.Item3, 3);
            Assert.Equal(2 * tile, small.Item4, 3);

            // A rectangle too small to fill the image at any level gets the layer's finest level.
            Assert.Equal(19, BingService.FindLevelOfDetail(Imagery, 0, 0, 1, 1, 600, 600));
        }

        [Fact]
        public void GroundPixelAndTileCoordinatesRoundTrip()
        {
            foreach (var (level, pixelX, pixelY) in new[] { (1, 0, 0), (1, 300, 511), (10, 131072, 130745), (19, 123456789, 3) })
            {
                BingService.PixelXYToGroundXY(pixelX, pixelY, level, out var x, out var y);
                BingService.GroundXYToPixelXY(x, y, level, out var backX, out var backY);
                Assert.Equal((pixelX, pixelY), (backX, backY));

                BingService.PixelXYToTileXY(pixelX, pixelY, out var tileX, out var tileY);
                BingService.TileXYToPixelXY(tileX, tileY, out var cornerX, out var cornerY);
                Assert.Equal((tileX, tileY), (pixelX / 256, pixelY / 256));
                Assert.True(cornerX <= pixelX && pixelX < cornerX + 256 && cornerY <= pixelY && pixelY < cornerY + 256);
            }

            // Ground outside the projected world is clamped onto its edge pixels.
            BingService.GroundXYToPixelXY(-3 * World, 3 * World, 2, out var edgeX, out var edgeY);
            Assert.Equal((0, 0), (edgeX, edgeY));
            BingService.GroundXYToPixelXY(3 * World, -3 * World, 2, out edgeX, out edgeY);
            Assert.Equal((1023, 1023), (edgeX, edgeY));
        }

        [Fact]
        public async Task DownloadsEachTileWithTheMapTokenFromTheIdentityService()
        {
            _ = StandInServer.Shared;
            var url = (string)typeof(BingService).GetField("RequestUrl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Func<int, int, int, string> tileUrl = (zoom, x, y) => Entitlements.LocalAddress(string.Format(url, Imagery.Name, zoom, x, y));

            // No map token yet: the tile server refuses and the download gives nothing.
            Assert.Null(Call(null, "GetImageStream", tileUrl(3, 5, 2)));

            string signOnUrl;
            using (var client = XIDClientFactory.MakeClient())
            {
                signOnUrl = client.GenerateSignOnUrl();
            }
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var query = HttpUtility.ParseQueryString((await browser.GetAsync(signOnUrl)).Headers.Location.Query);
                await TransactionFactory.Instance.MakeSignInTransaction().SingleSignOnAsync(query["code"], query["state"]);
            }

            var bing = new BingService(new MemoryCacher("BingTiles", 1 << 20), "0", XIDClientFactory.MakeClient());
            Assert.True(await (Task<bool>)Call(bing, "RenewToken"));

            byte[] Download(int zoom, int x, int y)
            {
                using (var stream = (Stream)Call(null, "GetImageStream", tileUrl(zoom, x, y)))
                using (var bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }

            var tile = Download(3, 5, 2);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, tile.Take(4));
            Assert.Equal(tile, Download(3, 5, 2));
            Assert.NotEqual(tile, Download(3, 6, 2));
            Assert.NotEqual(tile, Download(4, 5, 2));
            // A tile outside the level's grid is refused.
            Assert.Null(Call(null, "GetImageStream", tileUrl(3, 8, 0)));
        }
    }
}
