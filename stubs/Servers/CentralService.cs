// Stand-in for a Central server (projects, branches, publish events, manifests, data files, artifacts), served over TLS.
// It keeps in memory what it is sent; its only fixed data are the project stages and the user the events are published by.
// Every call needs a bearer token (any non-empty token stands for the seeded user), except GET /feature and the
// upload PUTs, which the client sends through a client of their own without one (as to a storage location).
// Terms acceptance is kept per token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class CentralService
    {
        private const string UserName = "Central Stand-in User";

        private static readonly Stage[] Stages =
        {
            new Stage { id = 1, name = "Draft", geo_colour = new[] { 0.6, 0.6, 0.6 } },
            new Stage { id = 2, name = "Review", geo_colour = new[] { 1.0, 0.65, 0.0 } },
            new Stage { id = 3, name = "Final", geo_colour = new[] { 0.0, 0.6, 0.2 } },
        };

        private class Stage
        {
            public int id { get; set; }
            public string name { get; set; }
            public double[] geo_colour { get; set; }
        }

        private class Project
        {
            public int id; public Guid uuid; public string name, description, crs; public double? x, y;
            public List<Branch> branches = new List<Branch>();
        }

        private class Branch
        {
            public int id; public string name; public int head_event_id; public string head_description;
        }

        private class PublishEvent
        {
            public int id, project_id, branch_id, stage_id, status; public int? parent_id;
            public string branch_name, description; public DateTime timestamp; public bool? dehydrated;
            public byte[] manifest; public List<int> artifacts = new List<int>();
        }

        private class DataFile
        {
            public int id; public long size; public byte[] contents;
        }

        private static readonly object gate = new object();
        private static readonly HashSet<string> acceptedTerms = new HashSet<string>();
        private static readonly List<Project> projects = new List<Project>();
        private static readonly Dictionary<int, PublishEvent> events = new Dictionary<int, PublishEvent>();
        private static readonly Dictionary<string, DataFile> dataFiles = new Dictionary<string, DataFile>();
        private static readonly Dictionary<int, string> artifacts = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> blobIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, byte[]> blobs = new Dictionary<int, byte[]>();
        private static int nextId = 1;

        public static void Map(WebApplication app, StandInOptions options)
        {
            var open = app.MapGroup("").RequireHost("*:" + options.HttpsPort);
            var api = app.MapGroup("").RequireHost("*:" + options.HttpsPort).AddEndpointFilter(async (context, next) =>
                Token(context.HttpContext) == null ? Error(401, "Authorization required: send a bearer token.") : await next(context));

            open.MapGet("/feature", (HttpContext c) => Reply("feature", new
            {
                features = new[] { "zstd" },
                base_path = "",
                licence_token_enabled = true,
                user_portal = Link(c, "/portal")
            }));
            api.MapGet("/api/v1", (HttpContext c) => Reply("api", new { projects = Link(c, "/api/v1/projects"), project_stages = Link(c, "/api/v1/project_stages") }));
            api.MapGet("/api/v1/project_stages", () => Reply("project_stages", new { items = Stages }));
            api.MapGet("/my/terms_and_conditions", (HttpContext c) => Locked(() => Reply("terms_and_conditions", new { accepted = acceptedTerms.Contains(Token(c)) })));
            api.MapPut("/my/terms_and_conditions", (HttpContext c) => Locked(() =>
            {
                acceptedTerms.Add(Token(c));
                return Reply("terms_and_conditions", new { accepted = true });
            }));

            api.MapGet("/api/v1/projects", (HttpContext c) => Locked(() =>
                Reply("projects", new { items = projects.Select(p => ProjectJson(c, p)).ToList(), self_link = Link(c, "/api/v1/projects") })));
            api.MapPost("/api/v1/projects", async (HttpContext c) =>
            {
                var body = await Body(c);
                var uuid = (Guid?)body?["uuid"];
                var name = (string)body?["name"];
                return Locked(() =>
                {
                    if (uuid == null || string.IsNullOrWhiteSpace(name))
                        return Error(400, "A project needs a name and a uuid.");
                    if (projects.Any(p => p.uuid == uuid))
                        return Error(409, $"A project with uuid {uuid} is already registered.");
                    var project = new Project { id = nextId++, uuid = uuid.Value, name = name, crs = (string)body["coordinate_reference_system"] };
                    projects.Add(project);
                    return Reply("project", ProjectJson(c, project));
                });
            });
            api.MapPost("/api/v1/projects/{id:int}", async (HttpContext c, int id) =>
            {
                var body = await Body(c);
                return WithProject(id, project =>
                {
                    project.name = (string)body?["name"] ?? project.name;
                    project.description = (string)body?["description"];
                    project.crs = (string)body?["coordinate_reference_system"];
                    project.x = (double?)body?["coordinate_x"];
                    project.y = (double?)body?["coordinate_y"];
                    return Reply("project", ProjectJson(c, project));
                });
            });
            api.MapGet("/api/v1/projects/{id:int}/branches", (int id) => WithProject(id, project => Reply("branches", new
            {
                items = project.branches.Select(b => new { b.id, branch_name = b.name, b.head_description, b.head_event_id }).ToList()
            })));
            api.MapGet("/api/v1/projects/{id:int}/publish_events", (HttpContext c, int id) => WithProject(id, project => Reply("publish_events", new
            {
                items = events.Values.Where(e => e.project_id == id).OrderBy(e => e.id).Select(e => SlimEventJson(c, e)).ToList()
            })));
            api.MapPost("/api/v1/projects/{id:int}/publish_events", async (HttpContext c, int id) =>
            {
                var body = await Body(c);
                return WithProject(id, project =>
                {
                    var stageId = (int?)body?["stage_id"] ?? 0;
                    var branchName = (string)body?["branch_name"];
                    var parentId = (int?)body?["parent_id"];
                    if (!Stages.Any(s => s.id == stageId))
                        return Error(400, $"Unknown project stage {stageId}.");
                    if (string.IsNullOrWhiteSpace(branchName))
                        return Error(400, "A publish event needs a branch name.");
                    if (parentId != null && !(events.TryGetValue(parentId.Value, out var parent) && parent.project_id == id))
                        return Error(400, $"Unknown parent event {parentId}.");
                    var branch = project.branches.FirstOrDefault(b => string.Equals(b.name, branchName, StringComparison.OrdinalIgnoreCase));
                    if (branch == null)
                        project.branches.Add(branch = new Branch { id = nextId++, name = branchName });
                    var ev = new PublishEvent
                    {
                        id = nextId++, project_id = id, branch_id = branch.id, branch_name = branch.name, stage_id = stageId, parent_id = parentId,
                        description = (string)body["description"], timestamp = DateTime.UtcNow, dehydrated = (bool?)body["project_dehydrated"]
                    };
                    events.Add(ev.id, ev);
                    branch.head_event_id = ev.id;
                    branch.head_description = ev.description;
                    return Reply("publish_event", EventJson(c, ev));
                });
            });

            api.MapGet("/api/v1/publish_events/{id:int}", (HttpContext c, int id) => WithEvent(id, ev => Reply("publish_event", EventJson(c, ev))));
            api.MapPost("/api/v1/publish_events/{id:int}/finish", (int id) => WithEvent(id, ev =>
            {
                ev.status = 1;
                return Results.NoContent();
            }));
            api.MapDelete("/api/v1/publish_events/{id:int}", (int id) => WithEvent(id, ev =>
            {
                events.Remove(id);
                var branch = projects.First(p => p.id == ev.project_id).branches.First(b => b.id == ev.branch_id);
                var head = events.Values.Where(e => e.branch_id == branch.id).OrderBy(e => e.id).LastOrDefault();
                branch.head_event_id = head?.id ?? 0;
                branch.head_description = head?.description;
                return Results.NoContent();
            }));
            api.MapPost("/api/v1/publish_events/{id:int}/missing_files", async (HttpContext c, int id) =>
            {
                var body = await Body(c);
                return WithEvent(id, ev =>
                {
                    var fingerprints = body?["fingerprints"]?.AsArray().Select(f => (string)f).ToList() ?? new List<string>();
                    var sizes = body?["sizes"]?.AsArray().Select(s => (long)s).ToList() ?? new List<long>();
                    if (fingerprints.Count != sizes.Count)
                        return Error(400, "fingerprints and sizes must have the same length.");
                    var missing = new List<(string, int)>();
                    var existing = new List<(string, int)>();
                    for (var i = 0; i < fingerprints.Count; i++)
                    {
                        if (!dataFiles.TryGetValue(fingerprints[i], out var file))
                            dataFiles.Add(fingerprints[i], file = new DataFile { id = nextId++, size = sizes[i] });
                        (file.contents == null ? missing : existing).Add((fingerprints[i], file.id));
                    }
                    return Reply("missing_files", new
                    {
                        missing_fingerprints = missing.Select(m => m.Item1), missing_ids = missing.Select(m => m.Item2),
                        existing_fingerprints = existing.Select(m => m.Item1), existing_ids = existing.Select(m => m.Item2)
                    });
                });
            });
            open.MapPut("/api/v1/publish_events/{id:int}/project_file", async (HttpContext c, int id) =>
            {
                var contents = await Bytes(c);
                return WithEvent(id, ev =>
                {
                    ev.manifest = contents;
                    return Results.NoContent();
                });
            });
            api.MapGet("/api/v1/publish_events/{id:int}/project_file", (int id) => WithEvent(id, ev =>
                ev.manifest == null ? Error(404, $"Publish event {id} has no project manifest.") : Results.Bytes(ev.manifest)));

            open.MapPut("/api/v1/project_files/{id:int}", async (HttpContext c, int id) =>
            {
                var contents = await Bytes(c);
                return Locked(() =>
                {
                    var file = dataFiles.Values.FirstOrDefault(f => f.id == id);
                    if (file == null)
                        return Error(404, $"Unknown project file {id}.");
                    if (contents.Length != file.size)
                        return Error(400, $"Project file {id} should hold {file.size} bytes, not {contents.Length}.");
                    file.contents = contents;
                    return Results.NoContent();
                });
            });
            api.MapGet("/api/v1/project_files/{id:int}", (int id) => Locked(() =>
                dataFiles.Values.FirstOrDefault(f => f.id == id)?.contents is byte[] contents ? Results.Bytes(contents) : Error(404, $"Project file {id} has not been uploaded.")));

            api.MapPost("/api/v1/publish_events/{id:int}/artifacts", async (HttpContext c, int id) =>
            {
                var json = await new StreamReader(c.Request.Body).ReadToEndAsync();
                return WithEvent(id, ev =>
                {
                    var artifactId = nextId++;
                    artifacts.Add(artifactId, json);
                    ev.artifacts.Add(artifactId);
                    return ArtifactReply(c, artifactId);
                });
            });
            api.MapGet("/api/v1/artifacts/{id:int}", (HttpContext c, int id) => Locked(() =>
                artifacts.ContainsKey(id) ? ArtifactReply(c, id) : Error(404, $"Unknown artifact {id}.")));
            open.MapPut("/api/v1/blobs/{id:int}", async (HttpContext c, int id) =>
            {
                var contents = await Bytes(c);
                return Locked(() =>
                {
                    if (!blobIds.ContainsValue(id))
                        return Error(404, $"Unknown blob {id}.");
                    blobs[id] = contents;
                    return Results.NoContent();
                });
            });
            api.MapGet("/api/v1/blobs/{id:int}", (int id) => Locked(() =>
                blobs.TryGetValue(id, out var contents) ? Results.Bytes(contents) : Error(404, $"Blob {id} has not been uploaded.")));
        }

        /// <summary>
        /// The stored artifact with each node that names a file_hash told where its blob lives, whether it
        /// must still be uploaded and, once it is, its length.
        /// </summary>
        private static IResult ArtifactReply(HttpContext c, int id)
        {
            var root = JsonNode.Parse(artifacts[id]);
            foreach (var node in Descendants(root).OfType<JsonObject>().Where(o => o["file_hash"] != null).ToList())
            {
                var hash = (string)node["file_hash"];
                if (!blobIds.TryGetValue(hash, out var blobId))
                    blobIds.Add(hash, blobId = nextId++);
                node["binary_location"] = Link(c, $"/api/v1/blobs/{blobId}").href;
                node["upload_required"] = !blobs.ContainsKey(blobId);
                if (blobs.TryGetValue(blobId, out var contents))
                    node["content_length"] = contents.Length;
            }
            return Results.Text(new JsonObject { ["artifact"] = root }.ToJsonString(), "application/json");
        }

        private static IEnumerable<JsonNode> Descendants(JsonNode node)
        {
            var children = node switch
            {
                JsonObject o => o.Select(p => p.Value),
                JsonArray a => a.AsEnumerable(),
                _ => Enumerable.Empty<JsonNode>()
            };
            return new[] { node }.Concat(children.Where(n => n != null).SelectMany(Descendants));
        }

        private static object ProjectJson(HttpContext c, Project p) => new
        {
            p.id, p.uuid, p.name, p.description, coordinate_x = p.x, coordinate_y = p.y, coordinate_reference_system = p.crs,
            share_project_url = Link(c, $"/portal/projects/{p.id}"),
            self_link = Link(c, $"/api/v1/projects/{p.id}"),
            branches = Link(c, $"/api/v1/projects/{p.id}/branches"),
            publish_events = Link(c, $"/api/v1/projects/{p.id}/publish_events")
        };

        private static object SlimEventJson(HttpContext c, PublishEvent e) => new
        {
            e.id, e.parent_id, e.branch_id, e.branch_name, e.stage_id, e.status, e.timestamp, user_name = UserName, e.description,
            project_size = (double?)null, has_project = e.manifest != null, project_dehydrated = e.dehydrated,
            self_link = Link(c, $"/api/v1/publish_events/{e.id}")
        };

        private static object EventJson(HttpContext c, PublishEvent e) => new
        {
            e.id, e.branch_id, e.branch_name, e.stage_id, user_name = UserName, e.timestamp, e.description,
            self_link = Link(c, $"/api/v1/publish_events/{e.id}"),
            project_file = Link(c, $"/api/v1/publish_events/{e.id}/project_file"),
            missing_files_link = Link(c, $"/api/v1/publish_events/{e.id}/missing_files"),
            artifacts_link = Link(c, $"/api/v1/publish_events/{e.id}/artifacts"),
            finish_link = Link(c, $"/api/v1/publish_events/{e.id}/finish"),
            generics = e.artifacts.Select(a => new { id = a, self_link = Link(c, $"/api/v1/artifacts/{a}") }).ToList()
        };

        private static LinkJson Link(HttpContext c, string path) => new LinkJson { href = $"https://{c.Request.Host}{path}" };

        private class LinkJson
        {
            public string href { get; set; }
        }

        private static string Token(HttpContext c) => Bearer.Token(c.Request);

        private static async Task<JsonNode> Body(HttpContext c)
        {
            try
            {
                return await JsonNode.ParseAsync(c.Request.Body);
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }

        private static async Task<byte[]> Bytes(HttpContext c)
        {
            using (var contents = new MemoryStream())
            {
                await c.Request.Body.CopyToAsync(contents);
                return contents.ToArray();
            }
        }

        private static IResult Locked(Func<IResult> reply)
        {
            lock (gate)
                return reply();
        }

        private static IResult WithProject(int id, Func<Project, IResult> reply) => Locked(() =>
            projects.FirstOrDefault(p => p.id == id) is Project project ? reply(project) : Error(404, $"Unknown project {id}."));

        private static IResult WithEvent(int id, Func<PublishEvent, IResult> reply) => Locked(() =>
            events.TryGetValue(id, out var ev) ? reply(ev) : Error(404, $"Unknown publish event {id}."));

        private static IResult Reply(string key, object value) => Results.Json(new Dictionary<string, object> { [key] = value });

        private static IResult Error(int status, string message) =>
            Results.Json(new Dictionary<string, object> { ["error"] = new { message } }, statusCode: status);
    }
}
