// Stand-in for the Evo service (discovery, token, workspaces, geoscience objects and blobs).
using Microsoft.AspNetCore.Builder;

namespace Servers
{
    public static class EvoService
    {
        public static void Map(WebApplication app, StandInOptions options)
        {
        }
    }
}
