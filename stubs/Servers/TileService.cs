// Stand-in for the map tile server (a small generated image per tile).
using Microsoft.AspNetCore.Builder;

namespace Servers
{
    public static class TileService
    {
        public static void Map(WebApplication app, StandInOptions options)
        {
        }
    }
}
