// Stand-in for the Evo service (discovery, token, workspaces, geoscience objects and blobs).
// Discovery and the Evo token sit under the identity service's address (/evo/identity/v1/...); discovery
// names this stand-in's own http address as the one hub, which serves /geoscience-object/... and
// /workspace/..., and hands out blob addresses under /evo/blobs/. Blobs and objects are kept in memory;
// the seeded organisation and workspace are its only fixed data.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class EvoService
    {
        private const string OrgId = "3f6d2a4e-9b1c-4c1e-8a57-0c2d5e7f9a10";
        private const string WorkspaceId = "b81e5c3a-2d47-4f0b-9e6a-71c4d2a8f356";
        private const string HubCode = "local";

        private sealed class StoredObject
        {
            public string Id, Workspace, Folder, Name, CreatedAt;
            public int Version;
            public JsonNode Body;
        }

        public static void Map(WebApplication app, StandInOptions options)
        {
            var hub = $"http://127.0.0.1:{options.HttpPort}";
            var blobs = new ConcurrentDictionary<string, byte[]>();
            var objects = new ConcurrentDictionary<string, StoredObject>();
            const string objectsRoute = "/geoscience-object/orgs/{org}/workspaces/{ws}/objects";

            app.MapGet("/evo/identity/v1/discovery", () => Results.Json(new
            {
                discovery = new
                {
                    hubs = new[] { new { code = HubCode, url = hub } },
                    organizations = new[] { new { id = OrgId, display_name = "Stand-in organisation" } },
                    service_access = new[] { new { org_id = OrgId, hub_code = HubCode } }
                }
            }));

            app.MapGet("/evo/identity/v1/token", (HttpRequest request) =>
            {
                if (Bearer.Token(request) == null)
                    return Fail(401, "A bearer token is required");
                if (request.Query["org_id"] != OrgId || request.Query["hub"] != HubCode)
                    return Fail(403, $"Organisation {request.Query["org_id"]} has no access to hub {request.Query["hub"]}");
                return Results.Json(new { access_token = Guid.NewGuid().ToString("N"), token_type = "Bearer" });
            });

            app.MapGet("/geoscience-object/health_check", () => Results.Text("ok"));

            app.MapGet("/workspace/orgs/{org}/workspaces", (string org) => org != OrgId
                ? Fail(404, $"Organisation {org} not found")
                : Results.Json(new { results = new[] { new { id = WorkspaceId, name = "Stand-in workspace", current_user_role = "owner", labels = new string[0] } } }));

            app.MapGet(objectsRoute, (string org, string ws, HttpRequest request) =>
            {
                var path = request.Query["path"].ToString().Trim('/');
                var prefix = path.Length == 0 ? "/" : $"/{path}/";
                return Missing(org, ws) ?? Results.Json(new
                {
                    objects = objects.Values.Where(o => o.Workspace == ws && o.Folder.StartsWith(prefix, StringComparison.Ordinal)).Select(o => new
                    {
                        name = o.Name,
                        path = o.Folder,
                        object_id = o.Id,
                        schema = (string)o.Body["schema"],
                        created_at = o.CreatedAt,
                        links = new { download = $"{hub}/geoscience-object/orgs/{org}/workspaces/{ws}/objects/path{o.Folder}{o.Name}" }
                    })
                });
            });

            app.MapPost(objectsRoute + "/path/{**rest}", async (string org, string ws, string rest, HttpRequest request) =>
            {
                if (Missing(org, ws) is IResult missing)
                    return missing;
                var (folder, name) = SplitPath(rest);
                var stored = AtPath(ws, folder, name)
                    ?? new StoredObject { Id = Guid.NewGuid().ToString(), Workspace = ws, Folder = folder, Name = name };
                return await Store(stored, request);
            });

            app.MapPost(objectsRoute + "/{id}", async (string org, string ws, string id, HttpRequest request) =>
            {
                if (Missing(org, ws) is IResult missing)
                    return missing;
                return objects.TryGetValue(id, out var stored) && stored.Workspace == ws ? await Store(stored, request) : Fail(404, $"Object {id} not found");
            });

            app.MapGet(objectsRoute + "/path/{**rest}", (string org, string ws, string rest) =>
            {
                if (Missing(org, ws) is IResult missing)
                    return missing;
                var (folder, name) = SplitPath(rest);
                var stored = AtPath(ws, folder, name);
                if (stored == null)
                    return Fail(404, $"Object {folder}{name} not found");
                var info = Info(stored);
                info["target_object"] = stored.Body.DeepClone();
                return Results.Json(info);
            });

            app.MapPut("/geoscience-object/orgs/{org}/data", async (string org, HttpRequest request) =>
            {
                if (org != OrgId)
                    return Fail(404, $"Organisation {org} not found");
                var ids = (await JsonNode.ParseAsync(request.Body)).AsArray().Select(x => (string)x);
                return Results.Json(ids.Select(id => new { id, exists = blobs.ContainsKey(id), upload_url = $"{hub}/evo/blobs/{id}" }));
            });

            app.MapPut("/evo/blobs/{id}", async (string id, HttpRequest request) =>
            {
                using var content = new MemoryStream();
                await request.Body.CopyToAsync(content);
                blobs[id] = content.ToArray();
                return Results.Created();
            });

            app.MapGet("/evo/blobs/{id}", (string id) => blobs.TryGetValue(id, out var bytes) ? Results.Bytes(bytes) : Fail(404, $"Blob {id} not found"));

            // Keeps the posted object as a new version and answers with what the service holds for it.
            async Task<IResult> Store(StoredObject stored, HttpRequest request)
            {
                stored.Body = await JsonNode.ParseAsync(request.Body);
                stored.Version++;
                stored.CreatedAt = DateTime.UtcNow.ToString("o");
                objects[stored.Id] = stored;
                return Results.Json(Info(stored), statusCode: 201);
            }

            StoredObject AtPath(string ws, string folder, string name) => objects.Values.FirstOrDefault(o => o.Workspace == ws && o.Folder == folder && o.Name == name);

            JsonObject Info(StoredObject stored) => new JsonObject
            {
                ["object_path"] = stored.Folder + stored.Name,
                ["object_id"] = stored.Id,
                ["version_id"] = stored.Version.ToString(),
                ["created_at"] = stored.CreatedAt,
                ["etag"] = $"{stored.Id}-{stored.Version}",
                ["links"] = new JsonObject
                {
                    ["data"] = new JsonArray(DataIds(stored.Body).Distinct().Select(id => (JsonNode)new JsonObject { ["id"] = id, ["download_url"] = $"{hub}/evo/blobs/{id}" }).ToArray())
                }
            };
        }

        /// <summary>The 404 for an organisation or workspace that is not the seeded one; null when both are.</summary>
        private static IResult Missing(string org, string ws)
        {
            return org != OrgId || ws != WorkspaceId ? Fail(404, $"Workspace {ws} not found in organisation {org}") : null;
        }

        private static IResult Fail(int status, string detail)
        {
            return Results.Json(new { detail }, statusCode: status);
        }

        /// <summary>"a/b/x.json" gives ("/a/b/", "x.json"); "/x.json" gives ("/", "x.json").</summary>
        private static (string, string) SplitPath(string rest)
        {
            var parts = (rest ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
            var folder = "/" + string.Concat(parts.SkipLast(1).Select(p => p + "/"));
            return (folder, parts.LastOrDefault() ?? string.Empty);
        }

        /// <summary>The blob ids an object refers to: every "data" property that holds a string.</summary>
        private static IEnumerable<string> DataIds(JsonNode node)
        {
            return node switch
            {
                JsonObject o => o.SelectMany(p => p.Key == "data" && p.Value is JsonValue v && v.TryGetValue(out string id) ? new[] { id } : DataIds(p.Value)),
                JsonArray a => a.SelectMany(DataIds),
                _ => Enumerable.Empty<string>()
            };
        }
    }
}
