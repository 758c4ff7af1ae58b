/*
 * Builds one map image for a bounding box from Bing Maps imagery tiles. GetQuadKeys loads layer
 * metadata, caching it per layer for the process, chooses a zoom level and lists the quadkeys of
 * every covering tile. RenderServerImage then draws each tile into one bitmap: a tile comes from
 * the shared MemoryCacher when present, or is downloaded on a thread-pool worker, with at most
 * MaxThreads downloads in flight. A tile the server cannot supply is replaced by the nearest
 * cached or downloadable ancestor, cropped to the missing tile's area. Any worker failure sets
 * receiveError, and the render then returns an empty array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using QualeRo.Utils;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Net;

namespace QualeRo.Services {
  internal class BingService {

    // A struct to hold information about a Bing Maps layer
    internal struct BingLayerData {
      /// <summary>
      /// ZoomMin and ZoomMax bound the level search in FindLevelOfDetail; BaseUrl is a template
      /// whose {subdomain} and {quadkey} placeholders GetTile fills in.
      /// </summary>
      public int ZoomMin { get; set; }
      public int ZoomMax { get; set; }
      public string BaseUrl { get; set; }
    }

    private const string BingMapsKey = "YOUR_BING_MAPS_KEY";
    /// <summary>
    /// {0} receives the key and {1} the layer name; o=xml asks for the XML form that
    /// ProcessXmlResponse walks.
    /// </summary>
    private const string BaseRequestUrl = "http://dev.virtualearth.net/REST/v1/Imagery/Metadata/{1}?o=xml&key={0}";
    private const double MinX = -20037508.342789244;
    private const double MaxX = 20037508.342789244;
    private const double MinY = -20037508.343038823;
    private const double MaxY = 20037508.343038812;
    /// <summary>
    /// Also the number of semaphore slots RenderServerImage reclaims to know all workers have
    /// finished.
    /// </summary>
    private const int MaxThreads = 10;

    private MemoryCacher memcacher;
    private int layerId;
    private BingLayerData layerData;
    /// <summary>
    /// Static, so metadata is requested once per layer id for the whole process and shared by all
    /// instances; every access happens under a lock on this list.
    /// </summary>
    private static SortedList<int, BingLayerData> layerInfo = new SortedList<int, BingLayerData>();

    /// <summary>
    /// Volatile because workers on pool threads set it, and both other workers and the rendering
    /// thread read it.
    /// </summary>
    private volatile bool receiveError = false;
    /// <summary>
    /// Serializes drawing into the one output bitmap shared by the caller thread and all workers.
    /// </summary>
    private object lockObj = new object();

    public BingService(MemoryCacher cacher, string layerId) {
      this.memcacher = cacher;
      // A layer id that does not parse leaves 0, which GetQuadKeys treats as the Aerial layer.
      int.TryParse(layerId, out this.layerId);
    }

    #region Render Server Image
    public byte[] RenderServerImage(double minX, double minY, double maxX, double maxY,
      string imageType, int imageWidth, int imageHeight) {

      var quadKeys = GetQuadKeys(minX, minY, maxX, maxY, imageHeight, imageWidth);
      var serverImage = new Bitmap(imageWidth, imageHeight);
      var semaphore = new Semaphore(MaxThreads, MaxThreads);

      foreach (var qk in quadKeys) {
        var hash = MakeHash(qk);
        if (memcacher.Exists(hash)) {
          // A cache entry that fails to decode as a bitmap is downloaded again instead.
          if (!GetExistingTile(minX, minY, maxX, maxY, serverImage, qk)) {
            GetNewTile(minX, minY, maxX, maxY, serverImage, qk, semaphore);
          }
        } else {
          GetNewTile(minX, minY, maxX, maxY, serverImage, qk, semaphore);
        }
      }

      // All MaxThreads slots can be taken only after every worker has released its slot, so this
      // loop is where the caller waits for all downloads to finish.
      for (int i = 0; i < MaxThreads; i++) {
        semaphore.WaitOne();
      }
      semaphore.Close();

      using (serverImage) {
        // One failed tile discards the whole image rather than returning it with a gap.
        if (receiveError) {
          return new byte[0];
        } else {
          return SaveImage(imageType, serverImage);
        }
      }
    }

    private bool GetExistingTile(double minX, double minY, double maxX, double maxY,
      Bitmap serverImage, string key) {

      try {
        // Only an ArgumentException, such as from bytes that are not an image, turns into false;
        // other exceptions propagate to the caller.
        using (var fromCache = new Bitmap(memcacher.GetObject(MakeHash(key)))) {
          StitchTile(minX, minY, maxX, maxY, serverImage, fromCache, key);
        }
      } catch (ArgumentException) {
        return false;
      }
      return true;
    }

    private void GetNewTile(double minX, double minY, double maxX, double maxY,
      Bitmap serverImage, string key, Semaphore semaphore) {

      // Taking the slot before queueing blocks the tile loop while MaxThreads downloads are
      // running.
      semaphore.WaitOne();
      ThreadPool.QueueUserWorkItem((state) => {
        Bitmap tile = null;
        try {
          tile = GetAndSaveTile(key);
          if (tile != null) {
            StitchTile(minX, minY, maxX, maxY, serverImage, tile, key);
          } else {
            // try to find one bigger than it.
            var lastkey = key;
            // Dropping the last digit gives the parent tile one level up, covering four times the
            // area; 1203 tries 120, then 12, then 1, stopping at the first tile found or at an
            // empty key.
            while (tile == null && lastkey.Length > 0) {
              lastkey = lastkey.Substring(0, lastkey.Length - 1);
              if (receiveError) { break; }
              if (memcacher.Exists(MakeHash(lastkey))) {
                tile = new Bitmap(memcacher.GetObject(MakeHash(lastkey)));
              } else {
                tile = GetAndSaveTile(lastkey);
              }
            }
            if (tile != null) {
              // Passing the missing tile's rectangle crops the ancestor to just that area, which
              // is then scaled up into place.
              StitchTile(minX, minY, maxX, maxY, serverImage, tile, lastkey, GetCoordRectFromTile(key));
            } else {
              receiveError = true;
            }
          }
        } catch {
          receiveError = true;
        } finally {
          if (tile != null) {
            tile.Dispose();
          }
          // Released in finally so the waiting loop in RenderServerImage cannot hang after an
          // exception.
          semaphore.Release();
        }
      });
    }

    public Bitmap GetAndSaveTile(string key) {
      Bitmap tile = GetTile(key);
      if (tile != null) {
        MemoryStream stream = new MemoryStream();
        // BMP encoding makes the cached bytes directly comparable with the NoImage resource, which
        // IsNoImageTile encodes the same way.
        tile.Save(stream, ImageFormat.Bmp);
        // A tile that matches the placeholder is neither cached nor returned; the null result
        // makes GetNewTile fall back to an ancestor tile.
        if (memcacher.IsStreamValidToAdd(stream) && !IsNoImageTile(tile, stream)) {
          memcacher.AddObject(MakeHash(key), stream);
          stream.Close();
          return tile;
        }
        tile.Dispose();
      }
      return null;
    }

    private bool IsNoImageTile(Bitmap tile, Stream stream) {
      // Only equal lengths plus the first 500 bytes are compared, not the whole image.
      const int LEN = 500; // enough to fully check No Image tile, but not all
      MemoryStream noImageStream = new MemoryStream();
      Bitmap noImageTile = Properties.Resources.NoImage;
      noImageTile.Save(noImageStream, ImageFormat.Bmp);
      try {
        if (stream.Length == noImageStream.Length) {
          stream.Seek(0, SeekOrigin.Begin);
          byte[] buf1 = new byte[LEN];
          stream.Read(buf1, 0, LEN);
          // Rewound so the stream is read from its start when it is added to the cache.
          stream.Seek(0, SeekOrigin.Begin);
          noImageStream.Seek(0, SeekOrigin.Begin);
          byte[] buf2 = new byte[LEN];
          noImageStream.Read(buf2, 0, LEN);
          for (int i = 0; i < LEN; i++) {
            if (buf1[i] != buf2[i]) {
              return false;
            }
          }
          return true;
        } else {
          return false;
        }
      } finally {
        noImageStream.Close();
      }
    }

    internal static byte[] SaveImage(string imageType, Bitmap serverImage) {
      var stream = new MemoryStream();
      ImageFormat imageFormat;
      // Matching ignores case, and any type other than bmp, including an unknown one, is encoded
      // as PNG.
      switch (imageType.ToLower()) {
        case "bmp":
          imageFormat = ImageFormat.Bmp;
          break;
        case "png":
        default:
          imageFormat = ImageFormat.Png;
          break;
      }
      serverImage.Save(stream, imageFormat);
      // ToArray returns only the bytes of the encoded image.
      return stream.ToArray();
    }

    private void StitchTile(double minX, double minY, double maxX, double maxY,
      Bitmap serverImage, Bitmap tile, string key) {
      StitchTile(minX, minY, maxX, maxY, serverImage, tile, key, null);
    }

    private void StitchTile(double minX, double minY, double maxX, double maxY,
      Bitmap serverImage, Bitmap tile, string key, Tuple<double, double, double, double> originalRect) {

      var srcRect = GetCoordRectFromTile(key);
      Tuple<double, double, double, double> intersection;
      // Normally the drawn area is the overlap of the request and the tile; for an ancestor tile
      // it is the overlap of the request and the missing child tile.
      if (originalRect == null) {
        intersection = Tuple.Create<double, double, double, double>(
          Math.Max(minX, srcRect.Item1), Math.Max(minY, srcRect.Item2),
          Math.Min(maxX, srcRect.Item3), Math.Min(maxY, srcRect.Item4));
      } else {
        intersection = Tuple.Create<double, double, double, double>(
          Math.Max(minX, originalRect.Item1), Math.Max(minY, originalRect.Item2),
          Math.Min(maxX, originalRect.Item3), Math.Min(maxY, originalRect.Item4));
      }

      lock (lockObj) {
        var tileRect = ComputeImageSplice(srcRect, intersection, tile.Width, tile.Height);
        var spliceRect = ComputeImageSplice(Tuple.Create<double, double, double, double>(
          minX, minY, maxX, maxY), intersection, serverImage.Width, serverImage.Height);
        using (var graphics = Graphics.FromImage(serverImage)) {
          graphics.DrawImage(tile, spliceRect, tileRect, GraphicsUnit.Pixel);
        }
      }
    }

    private Rectangle ComputeImageSplice(Tuple<double, double, double, double> srcRect,
      Tuple<double, double, double, double> intersectRect, int imageWidth, int imageHeight) {
      // Ground units per pixel over width minus one intervals; a 256-pixel tile spanning 2550
      // units gives 10, so an overlap starting 500 units in gives leftOffset = floor(50 + 0.5) =
      // 50.
      var spacingX = (srcRect.Item3 - srcRect.Item1) / (imageWidth - 1);
      var spacingY = (srcRect.Item4 - srcRect.Item2) / (imageHeight - 1);
      var leftOffset = (int)Math.Floor(((intersectRect.Item1 - srcRect.Item1) / spacingX) + 0.5);
      var rightOffset = (int)Math.Floor(((intersectRect.Item3 - srcRect.Item1) / spacingX) + 0.5);
      // Rows are counted down from the top edge (Item4), since pixel rows grow downward while
      // ground Y grows upward.
      var topOffset = (int)Math.Floor(((srcRect.Item4 - intersectRect.Item4) / spacingY) + 0.5);
      var bottomOffset = (int)Math.Floor(((srcRect.Item4 - intersectRect.Item2) / spacingY) + 0.5);
      return new Rectangle(leftOffset, topOffset, rightOffset - leftOffset, bottomOffset - topOffset);
    }

    private Tuple<double, double, double, double> GetCoordRectFromTile(string key) {
      int tileX, tileY, levelOfDetail;
      QuadKeyToTileXY(key, out tileX, out tileY, out levelOfDetail);

      int pixelL, pixelB;
      TileXYToPixelXY(tileX, tileY, out pixelL, out pixelB);

      double srcXmin, srcYmin, srcXmax, srcYmax;
      // The tile's first pixel row plus 256 is its bottom edge, giving the minimum Y. For tile 0,0
      // at level 1 this gives x from MinX to 0 and y from 0 to the top of the map.
      PixelXYToGroundXY(pixelL, pixelB + 256, levelOfDetail, out srcXmin, out srcYmin);
      PixelXYToGroundXY(pixelL + 256, pixelB, levelOfDetail, out srcXmax, out srcYmax);

      if (srcXmin > srcXmax || srcYmin > srcYmax) {
        throw new InvalidOperationException();
      }

      return Tuple.Create(srcXmin, srcYmin, srcXmax, srcYmax);
    }

    private string MakeHash(string key) {
      // The layer id prefix keeps the same quadkey from different layers apart in the shared
      // cache; layer 1 key 120 becomes 1:120.
      return string.Format("{0}:{1}", this.layerId, key);
    }
    #endregion

    #region Query Bing Maps Info
    [ExcludeFromCodeCoverage]
    internal List<string> GetQuadKeys(double minX, double minY, double maxX, double maxY,
      int imageHeight, int imageWidth) {

      // get layer info from bing
      lock (layerInfo) {
        // Holding the lock during the request means concurrent first calls for a layer fetch its
        // metadata once.
        if (layerInfo.ContainsKey(layerId)) {
          layerData = layerInfo[layerId];
        } else {
          // Every id other than 1 and 2 gets Aerial.
          string layer = "Aerial";
          switch (layerId) {
            case 1:
              layer = "Road";
              break;
            case 2:
              layer = "AerialWithLabels";
              break;
          }
          string requestUrl = string.Format(BaseRequestUrl, BingMapsKey, layer);
          XmlDocument response = GetXmlResponse(requestUrl);
          // The instance field is overwritten on every call, and GetTile reads it later, so
          // GetQuadKeys must run before any download.
          layerData = ProcessXmlResponse(response);
          layerInfo.Add(layerId, layerData);
        }
      }

      // find best level of detail for supplied bounding box
      var levelOfDetail = FindLevelOfDetail(layerData, minX, minY, maxX, maxY,
        imageHeight, imageWidth);

      // transform coordinates into pixel for first zoom level
      int pixelL, pixelB, pixelR, pixelT;
      // The top-left pixel comes from minX and maxY because pixel Y grows downward.
      GroundXYToPixelXY(minX, maxY, levelOfDetail, out pixelL, out pixelT);
      GroundXYToPixelXY(maxX, minY, levelOfDetail, out pixelR, out pixelB);

      // find tile coordinates for those pixels
      int tileLeft, tileBottom, tileRight, tileTop;
      PixelXYToTileXY(pixelL, pixelT, out tileLeft, out tileTop);
      PixelXYToTileXY(pixelR, pixelB, out tileRight, out tileBottom);

      // for each tile, compute quadkey
      var quadKeys = new List<string>();
      // The outer variable x walks tile rows and the inner y walks columns; TileXYToQuadKey gets
      // them as (y, x), so keys come out row by row.
      for (int x = tileTop; x <= tileBottom; x++) {
        for (int y = tileLeft; y <= tileRight; y++) {
          string quadKey = TileXYToQuadKey(y, x, levelOfDetail);
          quadKeys.Add(quadKey);
        }
      }
      return quadKeys;
    }

    [ExcludeFromCodeCoverage]
    private Bitmap GetTile(string quadKey) {
      string requestUrl = layerData.BaseUrl.Replace("{subdomain}", "t0");
      var stream = GetImageStream(requestUrl.Replace("{quadkey}", quadKey));
      if (stream != null) {
        Bitmap tile = new Bitmap(stream);
        return tile;
      }
      return null;
    }

    [ExcludeFromCodeCoverage]
    private static XmlDocument GetXmlResponse(string requestUrl) {
      var request = WebRequest.Create(requestUrl) as HttpWebRequest;
      var response = request.GetResponse() as HttpWebResponse;
      var xml = new XmlDocument();
      // With no resolver, the loader does not fetch external resources referenced by the document.
      xml.XmlResolver = null;
      xml.Load(response.GetResponseStream());
      return xml;
    }

    [ExcludeFromCodeCoverage]
    private static BingLayerData ProcessXmlResponse(XmlDocument response) {
      // The defaults 1 and 23 apply when the response has no ZoomMin or ZoomMax node.
      var bldata = new BingLayerData() { ZoomMax = 23, ZoomMin = 1 };

      var resourceSets = response.GetElementsByTagName("ResourceSet");
      // Only the first resource set, resource list and metadata entry are used.
      var resourceSet = (XmlElement)resourceSets[0];
      var resources = (XmlElement)resourceSet.GetElementsByTagName("Resources")[0];
      var aerial = (XmlElement)resources.GetElementsByTagName("ImageryMetadata")[0];

      var urlNode = aerial.GetElementsByTagName("ImageUrl")[0];
      bldata.BaseUrl = urlNode.InnerText;

      var zoomMinNode = aerial.GetElementsByTagName("ZoomMin")[0];
      if (zoomMinNode != null) {
        bldata.ZoomMin = int.Parse(zoomMinNode.InnerText);
      }

      var zoomMaxNode = aerial.GetElementsByTagName("ZoomMax")[0];
      if (zoomMaxNode != null) {
        bldata.ZoomMax = int.Parse(zoomMaxNode.InnerText);
      }

      return bldata;
    }

    [ExcludeFromCodeCoverage]
    private static Stream GetImageStream(string requestUrl) {
      try {
        var request = WebRequest.Create(requestUrl) as HttpWebRequest;
        using (var response = request.GetResponse() as HttpWebResponse)
        using (var responseStream = response.GetResponseStream()) {
          // Copying into memory lets the response be disposed while the Bitmap built from the
          // returned stream can still read it.
          var copy = new MemoryStream();
          responseStream.CopyTo(copy);
          copy.Position = 0;
          return copy;
        }
      } catch {
        // Any request failure yields null, which the callers treat as a tile the server cannot
        // supply.
        return null;
      }
    }
    #endregion

    #region Algorithm taken from bing maps docs
    //http://msdn.microsoft.com/en-us/library/bb259689.aspx
    internal static int FindLevelOfDetail(BingLayerData layerData,
        double minX, double minY, double maxX, double maxY,
        int imageHeight, int imageWidth) {

      // Returns the first level at which the box spans more pixels than the image in both
      // directions; a whole-map box at 256x256 stops at level 1, where it spans 511 pixels. If no
      // level qualifies, ZoomMax is used.
      for (int level = layerData.ZoomMin; level <= layerData.ZoomMax; level++) {
        int minPixelX, minPixelY, maxPixelX, maxPixelY;
        GroundXYToPixelXY(minX, maxY, level, out minPixelX, out minPixelY);
        GroundXYToPixelXY(maxX, minY, level, out maxPixelX, out maxPixelY);
        if ((maxPixelX - minPixelX) > imageWidth && (maxPixelY - minPixelY) > imageHeight) {
          return level;
        }
      }

      return layerData.ZoomMax;
    }

    //http://msdn.microsoft.com/en-us/library/bb259689.aspx
    internal static double Clip(double n, double minValue, double maxValue) {
      return Math.Min(Math.Max(n, minValue), maxValue);
    }

    internal static uint MapSize(int levelOfDetail) {
      // Level 1 gives 512 pixels per side and level 3 gives 2048.
      return (uint)256 << levelOfDetail;
    }

    internal static void GroundXYToPixelXY(
        double x, double y,
        int levelOfDetail, out int pixelX, out int pixelY) {
      x = Clip(x, MinX, MaxX);
      y = Clip(y, MinY, MaxY);

      double width = (x + MaxX) / (MaxX - MinX);
      double height = (MaxY - y) / (MaxY - MinY);

      uint mapSize = MapSize(levelOfDetail);
      // Adding 0.5 before truncation rounds to the nearest pixel, and the clip keeps the result
      // within 0 to mapSize - 1.
      pixelX = (int)Clip(width * mapSize + 0.5, 0, mapSize - 1);
      pixelY = (int)Clip(height * mapSize + 0.5, 0, mapSize - 1);
    }

    internal static void PixelXYToTileXY(
        int pixelX, int pixelY, out int tileX, out int tileY) {
      // Integer division, so pixel 700 falls in tile 2.
      tileX = pixelX / 256;
      tileY = pixelY / 256;
    }

    public static void PixelXYToGroundXY(
        int pixelX, int pixelY,
        int levelOfDetail, out double x, out double y) {
      var mapSize = (double)MapSize(levelOfDetail);
      // The pixel is clipped to the map, then converted to an offset from the map center; pixel 0
      // gives -0.5, the left edge.
      var width = Clip(pixelX, 0, mapSize - 1) / mapSize - 0.5;
      var height = 0.5 - Clip(pixelY, 0, mapSize - 1) / mapSize;

      x = (MaxX - MinX) * width;
      y = (MaxY - MinY) * height;
    }

    public static void TileXYToPixelXY(int tileX, int tileY, out int pixelX, out int pixelY) {
      pixelX = tileX * 256;
      pixelY = tileY * 256;
    }

    internal static string TileXYToQuadKey(int tileX, int tileY, int levelOfDetail) {
      var quadKey = new StringBuilder();
      // Each level adds one digit: the X bit adds 1 and the Y bit adds 2. With tileX 3, tileY 5 at
      // level 3, the digits are 2, 1 and 3, giving 213.
      for (int i = levelOfDetail; i > 0; i--) {
        char digit = '0';
        int mask = 1 << (i - 1);
        if ((tileX & mask) != 0) {
          digit++;
        }
        if ((tileY & mask) != 0) {
          digit++;
          digit++;
        }
        quadKey.Append(digit);
      }
      return quadKey.ToString();
    }

    public static void QuadKeyToTileXY(string quadKey,
      out int tileX, out int tileY, out int levelOfDetail) {
      tileX = tileY = 0;
      // The level is the key length, so an empty key gives level 0 and tile 0,0.
      levelOfDetail = quadKey.Length;
      for (int i = levelOfDetail; i > 0; i--) {
        int mask = 1 << (i - 1);
        switch (quadKey[levelOfDetail - i]) {
          case '0': break;
          case '1': tileX |= mask; break;
          case '2': tileY |= mask; break;
          case '3': tileX |= mask; tileY |= mask; break;
          // Any character other than 0 to 3 rejects the whole key.
          default: throw new ArgumentException("Invalid QuadKey digit sequence.");
        }
      }
    }
    #endregion
  }
}
