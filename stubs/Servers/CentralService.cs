// Stand-in for a Central server (projects, branches, publish events, manifests, data files, artifacts), served over TLS.
using Microsoft.AspNetCore.Builder;

namespace Servers
{
    public static class CentralService
    {
        public static void Map(WebApplication app, StandInOptions options)
        {
        }
    }
}
