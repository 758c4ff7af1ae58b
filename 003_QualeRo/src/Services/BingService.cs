/*
 * Renders an image of a requested ground rectangle by choosing a tile zoom level, fetching the
 * 256-pixel web map tiles that cover it, stitching them into one grid bitmap, then cropping and
 * scaling that grid to the requested size. RenderServerImage drives the whole path. It first makes
 * sure a shared bearer token is current, under a static semaphore. GetLevelOfDetail then picks a
 * level and sets the layer that GetTile reads, and GetTilesSizeAndExtents lists the tiles. Each
 * tile comes from the memory cache or from a thread-pool download, with a semaphore limiting how
 * many run at once. If any tile is missing or is the no-image picture, the whole level is
 * discarded and the next coarser level is tried.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixritra.Service.Common.Config;
using QualeRo.Properties;
using QualeRo.Settings;
using QualeRo.Utils;

namespace QualeRo.Services
{
    internal class BingService
    {
        /// <summary>
        /// Serializes drawing onto shared bitmaps in both StitchTile overloads.
        /// </summary>
        private readonly object lockObj = new object();
        private readonly MemoryCacher memcacher;

        // https://docs.microsoft.com/en-gb/azure/azure-maps/Zoom-Levels-and-Tile-Grid
        private const string RequestUrl = "https://atlas.microsoft.com/map/tile?api-version=2.0&tilesetId={0}&zoom={1}&x={2}&y={3}&tileSize=256";

        /// <summary>
        /// Projected ground extent of the whole tile grid; ground coordinates are clamped to it,
        /// and pixel coordinates are scaled against it.
        /// </summary>
        private const double MinX = -20037508.342789244;
        private const double MaxX = 20037508.342789244;
        private const double MinY = -20037508.343038823;
        private const double MaxY = 20037508.343038812;

        /// <summary>
        /// Largest number of tile downloads in flight at once during one render.
        /// </summary>
        private const int MaxThreads = 10;
        private const int TILE_SIZE = 256;

        /// <summary>
        /// Static table keyed by layer id, giving the tileset name and allowed zoom range; id 0 is
        /// imagery and id 1 is roads.
        /// </summary>
        private static SortedList<int, LayerData> layerInfo = new SortedList<int, LayerData>();
        internal class LayerData
        {
            public int ZoomMin { get; set; }
            public int ZoomMax { get; set; }
            public string Name { get; set; }
        }

        private int layerId;
        /// <summary>
        /// Set by GetLevelOfDetail on every render and read by GetTile on worker threads, so the
        /// level must be chosen before any download is queued.
        /// </summary>
        private LayerData layerData;

        /// <summary>
        /// Set by any worker whose fetch throws; volatile so the rendering thread sees the write
        /// after it drains the semaphore.
        /// </summary>
        private volatile bool receiveError;

        private IXIDClient Client;

        // meta data for determining if we have sent the activity logs for this ApplicationSession
        private static bool sentActivityLog = false;
        /// <summary>
        /// Process-wide throttle for the usage metric queued in GetLevelOfDetail.
        /// </summary>
        private static DateTime dateActivityLogSent = DateTime.MinValue;

        static BingService()
        {
            layerInfo.Add(0, new LayerData() { Name = "microsoft.imagery", ZoomMin = 1, ZoomMax = 19 });
            layerInfo.Add(1, new LayerData() { Name = "microsoft.base.road", ZoomMin = 0, ZoomMax = 18 });
        }

        /// <summary>
        /// layerId arrives as text; anything unparsable or above 1 becomes 0, so "abc" and "3" both
        /// give layer 0, while "-1" is kept and later yields no level and an empty image.
        /// </summary>
        public BingService(MemoryCacher cacher, string layerId, IXIDClient client)
        {
            memcacher = cacher;
            Client = client;
            if (!int.TryParse(layerId, out this.layerId))
            {
                this.layerId = 0; // if parsing fails, set layer dynamic
            }

            if (this.layerId > 1)
            {
                this.layerId = 0; // if "non-supported" layerId is tried, also fall back to dynamic layer
            }
        }

        /// <summary>
        /// Bearer token and its UTC expiry are static, shared by every instance, and read by
        /// GetImageStream without taking the semaphore.
        /// </summary>
        private static string accessToken = null;
        private static DateTime accessTokenExpriy = DateTime.MinValue;

        /// <summary>
        /// Lets only one caller at a time check and renew the token.
        /// </summary>
        static readonly System.Threading.SemaphoreSlim accessTokenSemaphoreSlim = new System.Threading.SemaphoreSlim(1, 1);
        /// <summary>
        /// Requests a map token using the stored session token; expiry is now plus expires_in
        /// seconds, so "3600" gives one hour. Returns false when no token data comes back, leaving
        /// the old token fields as they were.
        /// </summary>
        private async Task<bool> RenewToken()
        {
            var tokenData = await this.Client.GetTokenAsync(Store.Instance.Token, "map");

            if (tokenData != null)
            {
                accessToken = tokenData.access_token;
                accessTokenExpriy = DateTime.UtcNow.AddSeconds(int.Parse(tokenData.expires_in));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when no token can be had, and an empty array when a download threw or no
        /// level produced a complete set of tiles. Otherwise it returns the encoded bytes of an
        /// imageWidth by imageHeight image.
        /// </summary>
        public async Task<byte[]> RenderServerImage(double minX, double minY, double maxX, double maxY, string imageType, int imageWidth, int imageHeight)
        {
            bool haveToken = true;
            await accessTokenSemaphoreSlim.WaitAsync();
            try
            {
                // Renews ahead of time: a token that expires in four minutes is treated as already
                // expired.
                if (string.IsNullOrEmpty(accessToken) || accessTokenExpriy < DateTime.UtcNow.AddMinutes(5))
                {
                    haveToken = await RenewToken();
                }
            }
            finally
            {
                accessTokenSemaphoreSlim.Release();
            }

            if (!haveToken)
            {
                return null;
            }

            using (var serverImage = new Bitmap(imageWidth, imageHeight))
            {
                // Starts with no free slots; each level pass releases MaxThreads slots, GetNewTile
                // takes one per download, and the worker gives it back.
                var poolThreads = new Semaphore(0, MaxThreads);

                var levelOfDetail = this.GetLevelOfDetail(minX, minY, maxX, maxY, imageHeight, imageWidth);
                // Tries from the chosen level downwards; going below the layer's lowest zoom ends
                // the loop and is reported as failure.
                var zoomMin = this.layerData?.ZoomMin ?? 1;
                while (levelOfDetail >= zoomMin)
                {
                    poolThreads.Release(MaxThreads);
                    var tileDetails = this.GetTilesSizeAndExtents(minX, minY, maxX, maxY, levelOfDetail);
                    var totalTiles = tileDetails.Item5 * tileDetails.Item6;
                    var listOfTiles = new BingTile[totalTiles];
                    for (var i = 0; i < totalTiles; i++)
                    {
                        var tileIndex = tileDetails.Item7[i];
                        // A cache hit whose bytes cannot be turned into a bitmap falls back to
                        // downloading the tile.
                        if (this.memcacher.Exists(this.MakeHash(levelOfDetail, tileIndex)))
                        {
                            if (!this.GetExistingTile(levelOfDetail, tileIndex, listOfTiles, i))
                            {
                                this.GetNewTile(levelOfDetail, tileIndex, listOfTiles, i, poolThreads);
                            }
                        }
                        else
                        {
                            this.GetNewTile(levelOfDetail, tileIndex, listOfTiles, i, poolThreads);
                        }
                    }

                    // Taking all MaxThreads slots can only succeed once every queued worker has
                    // released its slot, so this waits for every download of this level to finish.
                    for (var i = 0; i < MaxThreads; i++)
                    {
                        poolThreads.WaitOne();
                    }

                    if (this.receiveError)
                    {
                        for (var i = 0; i < totalTiles; i++)
                        {
                            if (listOfTiles[i].Tile != null)
                            {
                                listOfTiles[i].Tile.Dispose();
                            }
                        }

                        return new byte[] { };
                    }

                    var isAllValid = true;
                    for (var i = 0; i < totalTiles; i++)
                    {
                        // One missing or no-image tile invalidates the level, because a partial
                        // grid would leave holes in the stitched image.
                        if (!listOfTiles[i].IsValid)
                        {
                            isAllValid = false;
                            break;
                        }
                    }

                    if (isAllValid)
                    {
                        // Tiles are laid out row-major to match the order of the index list; with
                        // 3 columns, tile 4 lands in column 1, row 1, at pixel (256, 256).
                        var stitchedTile = new Bitmap(tileDetails.Item5 * TILE_SIZE, tileDetails.Item6 * TILE_SIZE);
                        for (var i = 0; i < totalTiles; i++)
                        {
                            this.StitchTile(stitchedTile, listOfTiles[i].Tile, i % tileDetails.Item5, i / tileDetails.Item5);
                            listOfTiles[i].Tile.Dispose();
                        }

                        // Crops the stitched grid, whose ground extent is padded out to whole
                        // tiles, down to the requested rectangle and scales it to the output size.
                        this.StitchTile(minX, minY, maxX, maxY, serverImage, stitchedTile, Tuple.Create(tileDetails.Item1, tileDetails.Item2, tileDetails.Item3, tileDetails.Item4));

                        stitchedTile.Dispose();
                        break;
                    }

                    // Tiles of the rejected level are disposed before the coarser level is
                    // fetched.
                    levelOfDetail--;
                    for (var i = 0; i < totalTiles; i++)
                    {
                        if (listOfTiles[i].Tile != null)
                        {
                            listOfTiles[i].Tile.Dispose();
                        }
                    }
                }

                if (levelOfDetail < zoomMin)
                {
                    return new byte[] { };
                }

                return SaveImage(imageType, serverImage);
            }
        }

        /// <summary>
        /// Fills the given slot from the cache; any exception while reading or decoding returns
        /// false.
        /// </summary>
        private bool GetExistingTile(int levelOfDetail, Tuple<int, int> tileIndex, BingTile[] listOfTiles, int index)
        {
            try
            {
                var tile = this.memcacher.GetObject(this.MakeHash(levelOfDetail, tileIndex));
                var tileBitmap = new Bitmap(tile);
                listOfTiles[index].IsValid = true;
                listOfTiles[index].Tile = tileBitmap;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks until a download slot is free, then fetches on the thread pool. Each worker
        /// writes only its own array slot, so no lock is needed for the results. A null bitmap
        /// marks the slot invalid, and an exception sets receiveError.
        /// </summary>
        private void GetNewTile(int levelOfDetail, Tuple<int, int> tileIndex, BingTile[] listOfTiles, int index, Semaphore semaphore)
        {
            semaphore.WaitOne();
            // Threadpool threads are background threads, and will therefore be halted when the
            // foreground thread (in our case, this thrift application) dies, so we're guaranteed
            // there are no orphaned threads to worry about
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    var bitmap = this.GetAndSaveTile(levelOfDetail, tileIndex);
                    listOfTiles[index].IsValid = bitmap != null;
                    listOfTiles[index].Tile = bitmap;
                }
                catch
                {
                    this.receiveError = true;
                }
                finally
                {
                    semaphore.Release();
                }
            });
        }

        /// <summary>
        /// Downloads a tile and caches its BMP encoding under the layer, level and index key. It
        /// returns null, so the caller treats the tile as invalid, when the download fails, the
        /// cacher rejects the stream or the tile matches the no-image picture.
        /// </summary>
        public Bitmap GetAndSaveTile(int levelOfDetail, Tuple<int, int> tileIndex)
        {
            var tileBitmap = this.GetTile(levelOfDetail, tileIndex);
            if (tileBitmap == null)
            {
                return null;
            }

            var tileStream = new MemoryStream();
            tileBitmap.Save(tileStream, ImageFormat.Bmp);
            if (this.memcacher.IsStreamValidToAdd(tileStream))
            {
                // check if image is the "No image" pixel image - such tiles are neither cached nor used
                if (!this.IsNoImageTile(tileBitmap, tileStream))
                {
                    this.memcacher.AddObject(this.MakeHash(levelOfDetail, tileIndex), tileStream);
                    tileStream.Close();
                    return tileBitmap;
                }
            }
            tileBitmap.Dispose();
            return null;
        }

        /// <summary>
        /// Decides whether a tile is the placeholder picture by comparing BMP encodings: the
        /// lengths must match and the first 500 bytes must be equal. The tile stream is rewound to
        /// the start afterwards, so caching reads it whole.
        /// </summary>
        private bool IsNoImageTile(Bitmap tile, Stream stream)
        {
            // just comparing the image size doesn't work for png and jpg files
            var scanLength = 500;

            using (var noImageStream = new MemoryStream())
            {
                Resources.NoImage.Save(noImageStream, ImageFormat.Bmp);
                try
                {
                    if (stream.Length == noImageStream.Length)
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        var buffer1 = new byte[scanLength];
                        stream.Read(buffer1, 0, scanLength);
                        stream.Seek(0, SeekOrigin.Begin);

                        noImageStream.Seek(0, SeekOrigin.Begin);
                        var buffer2 = new byte[scanLength];
                        noImageStream.Read(buffer2, 0, scanLength);
                        for (var i = 0; i < scanLength; i++)
                        {
                            if (buffer1[i] != buffer2[i])
                            {
                                return false;
                            }
                        }

                        return true;
                    }

                    return false;
                }
                finally
                {
                    noImageStream.Close();
                }
            }
        }

        /// <summary>
        /// Picks the encoder from imageType, ignoring case: "bmp" gives BMP, and any other value,
        /// including "jpg", gives PNG.
        /// </summary>
        internal static byte[] SaveImage(string imageType, Bitmap serverImage)
        {
            using (var outStream = new MemoryStream())
            {
                ImageFormat format;
                switch (imageType.ToLower())
                {
                    case "bmp":
                        format = ImageFormat.Bmp;
                        break;
                    default:
                        format = ImageFormat.Png;
                        break;
                }

                serverImage.Save(outStream, format);
                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Draws one tile into the grid bitmap at column x and row y, in 256-pixel steps.
        /// </summary>
        private void StitchTile(Bitmap serverImage, Bitmap tile, int x, int y)
        {
            lock (this.lockObj)
            {
                using (var graphicsHandle = Graphics.FromImage(serverImage))
                {
                    graphicsHandle.DrawImage(tile, x * TILE_SIZE, y * TILE_SIZE);
                }
            }
        }

        /// <summary>
        /// originalRect is the padded ground extent of the grid; only its overlap with the
        /// requested rectangle is copied, stretched over the whole output bitmap.
        /// </summary>
        private void StitchTile(double minX, double minY, double maxX, double maxY, Bitmap serverImage, Bitmap tile, Tuple<double, double, double, double> originalRect)
        {
            var intersectRect = Tuple.Create(
                Math.Max(minX, originalRect.Item1),
                Math.Max(minY, originalRect.Item2),
                Math.Min(maxX, originalRect.Item3),
                Math.Min(maxY, originalRect.Item4));
            lock (this.lockObj)
            {
                var spliceRect = this.ComputeImageSplice(originalRect, intersectRect, tile.Width, tile.Height);

                using (var graphicsHandle = Graphics.FromImage(serverImage))
                {
                    // An empty overlap leaves nothing to copy, so the output is filled with
                    // transparency instead.
                    if (spliceRect.Width == 0 || spliceRect.Height == 0)
                    {
                        graphicsHandle.FillRectangle(Brushes.Transparent, 0, 0, serverImage.Width, serverImage.Height);
                        return;
                    }

                    graphicsHandle.DrawImage(tile, new Rectangle(0, 0, serverImage.Width, serverImage.Height), spliceRect, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Converts a ground rectangle inside srcRect into source pixels, with y flipped because
        /// pixel rows grow downward. Worked example: a source 0 to 1000 wide over 11 pixels gives
        /// 100 units per pixel, so an overlap from 200 to 700 maps to x 2 with width 5.
        /// </summary>
        private Rectangle ComputeImageSplice(Tuple<double, double, double, double> srcRect,
            Tuple<double, double, double, double> intersectRect,
            int imageWidth,
            int imageHeight)
        {
            var spaceX = (srcRect.Item3 - srcRect.Item1) / (imageWidth - 1);
            var spaceY = (srcRect.Item4 - srcRect.Item2) / (imageHeight - 1);

            var xMinSrc = (int)Math.Floor((intersectRect.Item1 - srcRect.Item1) / spaceX + 0.5f);
            var xMaxSrc = (int)Math.Floor((intersectRect.Item3 - srcRect.Item1) / spaceX + 0.5);
            var yMinSrc = (int)Math.Floor((srcRect.Item4 - intersectRect.Item4) / spaceY + 0.5);
            var yMaxSrc = (int)Math.Floor((srcRect.Item4 - intersectRect.Item2) / spaceY + 0.5);

            return new Rectangle(xMinSrc, yMinSrc, xMaxSrc - xMinSrc, yMaxSrc - yMinSrc);
        }

        /// <summary>
        /// The key includes the layer so tiles of different layers do not collide; layer 0, level
        /// 5, tile (3, 7) gives "0:5:3-7".
        /// </summary>
        private string MakeHash(int levelOfDetail, Tuple<int, int> tileIndex)
        {
            return $"{this.layerId}:{levelOfDetail}:{tileIndex.Item1}-{tileIndex.Item2}";
        }

        [ExcludeFromCodeCoverage]
        internal int GetLevelOfDetail(double minX, double minY, double maxX, double maxY, int imageHeight, int imageWidth)
        {
            lock (layerInfo)
            {
                layerData = null;
                if (layerInfo.ContainsKey(this.layerId))
                {
                    layerData = layerInfo[this.layerId];
                }

                if (sentActivityLog == false || (DateTime.UtcNow - dateActivityLogSent) > TimeSpan.FromDays(1))
                {
                    // log at most once per day
                    sentActivityLog = true;
                    dateActivityLogSent = DateTime.UtcNow;

                    ActivityLogger.AddActivtyToQueue("Metric", "BING", string.Empty, null, 1, null);
                }
            }

            if (layerData == null)
            {
                return 0;
            }

            return FindLevelOfDetail(layerData, minX, minY, maxX, maxY, imageHeight, imageWidth);
        }

        [ExcludeFromCodeCoverage]
        internal Tuple<double, double, double, double, int, int, List<Tuple<int, int>>> GetTilesSizeAndExtents(double minX, double minY, double maxX, double maxY, int levelOfDetail)
        {
            // Pixel y grows downward, so the top-left pixel comes from (minX, maxY) and the
            // bottom-right pixel from (maxX, minY).
            GroundXYToPixelXY(minX, maxY, levelOfDetail, out var pixelMinX, out var pixelMaxY);
            GroundXYToPixelXY(maxX, minY, levelOfDetail, out var pixelMaxX, out var pixelMinY);

            PixelXYToTileXY(pixelMinX, pixelMaxY, out var tileMinX, out var tileMinY);
            PixelXYToTileXY(pixelMaxX, pixelMinY, out var tileMaxX, out var tileMaxY);

            // Indices are listed row by row, left to right, which is the order RenderServerImage
            // relies on when placing tiles.
            var tileIndexes = new List<Tuple<int, int>>();
            for (var y = tileMinY; y <= tileMaxY; y++)
            {
                for (var x = tileMinX; x <= tileMaxX; x++)
                {
                    tileIndexes.Add(Tuple.Create(x, y));
                }
            }

            TileXYToPixelXY(tileMinX, tileMinY, out var paddedPixelMinX, out var paddedPixelMinY);
            // The last tile's extent ends one tile size past its top-left pixel
            TileXYToPixelXY(tileMaxX, tileMaxY, out var paddedPixelMaxX, out var paddedPixelMaxY);

            PixelXYToGroundXY(paddedPixelMinX, paddedPixelMinY, levelOfDetail, out var paddedMinX, out var paddedMaxY);
            // At the right or bottom edge of the world, the extra 256 pixels are clipped to the
            // last map pixel by PixelXYToGroundXY.
            PixelXYToGroundXY(paddedPixelMaxX + TILE_SIZE, paddedPixelMaxY + TILE_SIZE, levelOfDetail, out var paddedMaxX, out var paddedMinY);

            // Returns padded minX, minY, maxX and maxY, then the tile columns and rows, then the
            // indices; tiles 2 to 4 across give 3 columns.
            return Tuple.Create(paddedMinX, paddedMinY, paddedMaxX, paddedMaxY, tileMaxX - tileMinX + 1, tileMaxY - tileMinY + 1, tileIndexes);
        }

        [ExcludeFromCodeCoverage]
        private Bitmap GetTile(int levelOfDetail, Tuple<int, int> tileIndex)
        {
            // Uses the tileset name from layerData, so GetLevelOfDetail must have run first; x and
            // y are the tile column and row at that zoom.
            var requestUrl = Entitlements.LocalAddress(string.Format(RequestUrl, this.layerData.Name, levelOfDetail, tileIndex.Item1, tileIndex.Item2));
            var tileStream = GetImageStream(requestUrl);
            if (tileStream == null)
            {
                return null;
            }

            return new Bitmap(tileStream);
        }

        [ExcludeFromCodeCoverage]
        private static Stream GetImageStream(string requestUrl)
        {
            try
            {
                var request = WebRequest.Create(requestUrl) as HttpWebRequest;
                request.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + accessToken);
                request.Headers.Add("x-ms-client-id", XIDClientFactory.AzureMapsClientId);

                using (var result = request.GetResponse() as HttpWebResponse)
                {
                    if (result.StatusCode != HttpStatusCode.OK)
                    {
                        return null;
                    }

                    var imageStream = new MemoryStream();
                    using (var responseStream = result.GetResponseStream())
                    {
                        responseStream.CopyTo(imageStream);
                    }

                    imageStream.Position = 0;
                    return imageStream;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first zoom, from coarsest up, at which the rectangle spans more pixels than
        /// the image in both directions, and ZoomMax otherwise. Worked example: the whole world
        /// drawn into 600 by 600 spans 511 pixels at level 1 and 1023 at level 2, so level 2 is
        /// returned.
        /// </summary>
        internal static int FindLevelOfDetail(LayerData layerData,
            double minX,
            double minY,
            double maxX,
            double maxY,
            int imageHeight,
            int imageWidth)
        {
            {
                for (var levelOfDetail = layerData.ZoomMin; levelOfDetail <= layerData.ZoomMax; levelOfDetail++)
                {
                    GroundXYToPixelXY(minX, maxY, levelOfDetail, out var pMinX, out var pMinY);
                    GroundXYToPixelXY(maxX, minY, levelOfDetail, out var pMaxX, out var pMaxY);
                    if (pMaxX - pMinX > imageWidth && pMaxY - pMinY > imageHeight)
                    {
                        return levelOfDetail;
                    }
                }
            }
            return layerData.ZoomMax;
        }

        /// <summary>
        /// Clamps n into [minValue, maxValue]; Clip(5, 0, 3) is 3.
        /// </summary>
        internal static double Clip(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        // https://docs.microsoft.com/en-au/azure/azure-maps/zoom-levels-and-tile-grid?tabs=csharp#resolution-and-scale
        internal static uint MapSize(int levelOfDetail)
        {
            // Tile size is 256
            return 256u << levelOfDetail;
        }

        /// <summary>
        /// Result slot for one tile; it is held in an array and written in place by index.
        /// </summary>
        internal struct BingTile
        {
            public bool IsValid { get; set; }
            public Bitmap Tile { get; set; }
        }

        /// <summary>
        /// Maps ground x and y to global pixel coordinates at a level, with the origin at the top
        /// left. Both values are clamped, scaled to 0..1, then multiplied by the map size of 256
        /// &lt;&lt; level. Worked example: x = 0 at level 1 gives 0.5 × 512 + 0.5 = 256.5,
        /// truncated to pixel 256.
        /// </summary>
        internal static void GroundXYToPixelXY(double x, double y, int levelOfDetail, out int pixelX, out int pixelY)
        {
            x = Clip(x, MinX, MaxX);
            y = Clip(y, MinY, MaxY);

            var xVal = (x + MaxX) / (MaxX - MinX);
            var yVal = (MaxY - y) / (MaxY - MinY);
            var rectSize = MapSize(levelOfDetail);

            pixelX = (int)Clip((xVal * rectSize) + 0.5, 0, rectSize - 1);
            pixelY = (int)Clip((yVal * rectSize) + 0.5, 0, rectSize - 1);
        }

        // https://docs.microsoft.com/en-gb/azure/azure-maps/zoom-levels-and-tile-grid#the-tile-system
        internal static void PixelXYToTileXY(int pixelX, int pixelY, out int tileX, out int tileY)
        {
            // Integer division gives the containing tile; pixel 600 is in tile 2.
            tileX = pixelX / TILE_SIZE;
            tileY = pixelY / TILE_SIZE;
        }

        /// <summary>
        /// Inverse of GroundXYToPixelXY without rounding: pixel 0 maps to the left or top edge of
        /// the world, and the centre pixel (mapSize / 2) maps to ground 0.
        /// </summary>
        public static void PixelXYToGroundXY(int pixelX, int pixelY, int levelOfDetail, out double x, out double y)
        {
            var mapSize = MapSize(levelOfDetail);
            var xVal = (Clip(pixelX, 0, mapSize - 1) / mapSize) - 0.5;
            var yVal = 0.5 - (Clip(pixelY, 0, mapSize - 1) / mapSize);

            x = (MaxX - MinX) * xVal;
            y = (MaxY - MinY) * yVal;
        }

        public static void TileXYToPixelXY(int tileX, int tileY, out int pixelX, out int pixelY)
        {
            // Top-left pixel of a tile; tile 2 starts at pixel 512.
            pixelX = tileX * TILE_SIZE;
            pixelY = tileY * TILE_SIZE;
        }
    }
}
