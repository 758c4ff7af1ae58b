/*
 * Wraps a Central transaction so callers can connect to a server chosen by instance id, list or
 * find its projects, list or find a project's branches, and pick a published revision of a branch.
 * It also maps server, licence, project, branch and revision records from the identity and Central
 * services into the program's own models. Connecting comes first, because project lookups read
 * transaction.Projects after Connect, and revision lookup builds on a project's publish events.
 * Failures are reported in two ways: the connect and list helpers return false or an empty list,
 * while the find and revision helpers throw ArgumentNullException or ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Models;
using Garsavia.Central.Client.API.DataContracts;
using Garsavia.Evo.Client.API;

namespace QualeRo.Utils.Central
{
    /// <summary>
    /// Central client helper functions
    /// </summary>
    internal static class CentralClientUtils
    {
        /// <summary>
        /// Connect to central server
        /// </summary>
        /// <returns></returns>
        internal static async Task<bool> ConnectToServerAsync(this CentralTransaction transaction, ClientApplication clientApplication, IEnumerable<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, Guid id)
        {
            // Missing arguments or an unknown instance id give false rather than an exception;
            // GetServerProjectsAsync turns that false into an ApplicationException.
            if (transaction is null || servers is null)
                return false;

            // Takes the first server whose instance_id equals id, so later servers with the same
            // id are ignored.
            var server = servers?.FirstOrDefault(s => s.instance_id == id);
            if (server is null)
                return false;

            (bool connected, _) = await transaction.Connect(server, Settings.Store.Instance.Token, clientApplication);
            // Only the success flag from Connect counts; its second value is discarded.
            return connected;
        }
        /// <summary>
        /// Find project
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="server"></param>
        /// <param name="projectUUID"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ApplicationException"></exception>
        internal static async Task<IEnumerable<Garsavia.Central.Client.API.DataContracts.CentralProject>> FindProjectAsync(this CentralTransaction transaction, ClientApplication clientApplication, Ixritra.Id.Client.API.DataContracts.CentralServer server, Guid projectUUID)
        {
            if (transaction is null)
                throw new ArgumentNullException(nameof(transaction));
            if (server is null)
                throw new ArgumentNullException(nameof(server));

            (bool connected, _) = await transaction.Connect(server, Settings.Store.Instance.Token, clientApplication);
            // A failed connect throws, with the server's text form in the message.
            if (!connected)
                throw new ApplicationException($"Failed to establish a connection to server - {server}");

            // Projects is read right after Connect. The result is a deferred filter that is empty,
            // not an error, when no project has that uuid.
            return transaction.Projects.items.Where(p => p.uuid == projectUUID);
        }
        /// <summary>
        /// Find the specific branch
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="project"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ApplicationException"></exception>
        internal static async Task<IEnumerable<Garsavia.Central.Client.API.DataContracts.CentralBranch>> FindBranchAsync(this CentralTransaction transaction, Garsavia.Central.Client.API.DataContracts.CentralProject project, int branchId)
        {
            if (transaction is null)
                throw new ArgumentNullException(nameof(transaction));
            if (project is null)
                throw new ArgumentNullException(nameof(project));

            // Instance methods take precedence over extension methods, so this calls the
            // transaction's own GetProjectBranchesAsync, which returns a list object with items,
            // not the helper of that name below.
            var branches = await transaction.GetProjectBranchesAsync(project);
            if (branches is null)
                throw new ApplicationException("Failed to retrieve branches from project.");

            // Empty when no branch has that id.
            return branches.items.Where(b => b.id == branchId);
        }
        /// <summary>
        /// Async function to get publish event for given project and branch
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="project"></param>
        /// <param name="branchId"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ApplicationException"></exception>
        internal static async Task<IEnumerable<CentralPublishEventSlim>> GetPublishEventsForBranchAsync(this CentralTransaction transaction, Garsavia.Central.Client.API.DataContracts.CentralProject project, int branchId)
        {
            if (transaction is null)
                throw new ArgumentNullException(nameof(transaction));
            if (project is null)
                throw new ArgumentNullException(nameof(project));
            var publishEvents = await transaction.GetPublishEventsAsync(project);
            if (publishEvents is null)
                throw new ApplicationException("Failed to retrieve publish events for project.");

            var events = publishEvents.items.Where(p => p.branch_id == branchId);
            // An empty match is treated as an error here, so callers such as
            // GetCentralRevisionAsync receive at least one event or an exception.
            if (events is null || !events.Any())
                throw new ApplicationException($"No matching publish events were found for branch ID {branchId}.");

            return events;
        }

        /// <summary>
        /// Gets all projects on a server
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="servers"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        internal static async Task<ICollection<Garsavia.Central.Client.API.DataContracts.CentralProject>> GetServerProjectsAsync(this CentralTransaction transaction, ClientApplication clientApplication, IEnumerable<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, Guid instance)
        {
            // Connect to Central server
            if (!(await ConnectToServerAsync(transaction, clientApplication, servers, instance)))
                throw new ApplicationException($"Could not connect to Central server {instance}");

            // After a successful connect, the full project list held by the transaction is
            // returned.
            return transaction.Projects.items;
        }

        /// <summary>
        /// Gets all branches in a project
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        internal static async Task<ICollection<Garsavia.Central.Client.API.DataContracts.CentralBranch>> GetProjectBranchesAsync(this CentralTransaction transaction, Garsavia.Central.Client.API.DataContracts.CentralProject project)
        {
            // Unlike FindBranchAsync, null arguments or a missing list give an empty list rather
            // than an exception.
            if (project is null || transaction is null)
                return new List<Garsavia.Central.Client.API.DataContracts.CentralBranch>();

            CentralBranchList branches = await transaction.GetProjectBranchesAsync(project);
            if (branches is null)
                return new List<Garsavia.Central.Client.API.DataContracts.CentralBranch>();

            return branches.items;
        }
        /// <summary>
        /// Get revision for given branch from central
        /// </summary>
        internal static async Task<CentralPublishEventSlim> GetCentralRevisionAsync(this CentralTransaction transaction, Garsavia.Central.Client.API.DataContracts.CentralProject project, Garsavia.Central.Client.API.DataContracts.CentralBranch branch, int? revisionId = null)
        {
            // branch.id is read before any check, so branch must not be null; the call below
            // already throws when the branch has no events.
            var centralRevisions = await GetPublishEventsForBranchAsync(transaction, project, branch.id);
            if (centralRevisions is null || !centralRevisions.Any())
                throw new ApplicationException($"No revisions available for branch - {branch}");

            CentralPublishEventSlim centralRevision = null;
            if (revisionId is null)
            {
                // Without a revisionId the event with the highest id is chosen: for ids 4, 9 and 7
                // the result is 9.
                centralRevision = centralRevisions.OrderByDescending(e => e.id).FirstOrDefault();
                if (centralRevision == null)
                    throw new ApplicationException($"No revisions available for branch - {branch}");
            }
            else
            {
                // With a revisionId, only events of this branch are searched, so an id that
                // belongs to another branch also ends in the "No matching revision" exception.
                centralRevision = centralRevisions.Where(e => e.id == revisionId).FirstOrDefault();
                if (centralRevision == null)
                    throw new ApplicationException($"No matching revision found with id - {revisionId}");
            }
            return centralRevision;
        }

        #region conversions

        /// <summary>
        /// Turns a null sequence into an empty list, so the licence lists of a converted server are
        /// never null.
        /// </summary>
        private static List<T> ToListOrEmpty<T>(this IEnumerable<T> source) => source?.ToList() ?? new List<T>();

        /// <summary>
        /// A missing max_count becomes 0, and the id is stored as text.
        /// </summary>
        internal static CentralFeature ToCentralFeature(this Ixritra.Id.Client.API.DataContracts.License license) => new CentralFeature
        {
            Name = license.name,
            Display_name = license.display_name,
            Max_count = license.max_count ?? 0,
            Id = $"{license.id}"
        };
        /// <summary>
        /// Guids and ids become strings. valid_to is converted to UTC and written in the sortable
        /// "s" pattern (year-month-day, "T", hours:minutes:seconds, with no zone). Both
        /// licensed_features and licenses map to CentralFeature lists.
        /// </summary>
        internal static CentralServer ToCentralServer(this Ixritra.Id.Client.API.DataContracts.CentralServer server) => new CentralServer
        {
            Display_name = server.display_name,
            Entitlement_id = $"{server.entitlement_id}",
            Host = server.host,
            Instance_id = $"{server.instance_id}",
            Licensed_features = server.licensed_features?.Select(f => f.ToCentralFeature()).ToListOrEmpty(),
            Max_user_count = server.max_user_count,
            Name = server.name,
            Num_users = server.num_users,
            Organization_name = server.organization_name,
            Port = server.port,
            Valid_to = server.valid_to.ToUniversalTime().ToString("s", System.Globalization.CultureInfo.InvariantCulture),
            Licenses = server.licenses?.Select(l => l.ToCentralFeature()).ToListOrEmpty()
        };

        /// <summary>
        /// Keeps only text that starts with "epsg:" or "wkt:" in any letter case; anything else,
        /// including null or empty text, becomes an empty Crs in ToCentralProject.
        /// </summary>
        private static bool ValidCoordinateSystem(string cs)
        {
            if (string.IsNullOrEmpty(cs))
                return false;
            return cs.StartsWith("epsg:", StringComparison.InvariantCultureIgnoreCase) ||
                cs.StartsWith("wkt:", StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Url joins the server host, "/projects/" and the numeric project id, so host "central"
        /// and id 12 give "central/projects/12", while Uuid holds the uuid. The server must not be
        /// null, because its Host is read.
        /// </summary>
        internal static CentralProject ToCentralProject(this Garsavia.Central.Client.API.DataContracts.CentralProject project, CentralServer server) => new CentralProject
        {
            Server = server,
            Uuid = $"{project.uuid}",
            Name = project.name,
            Url = server.Host + "/projects/" + project.id.ToString(),
            Crs = ValidCoordinateSystem(project.coordinate_reference_system) ? project.coordinate_reference_system : string.Empty,
        };
        /// <summary>
        /// The numeric branch id becomes text, and Description takes the branch's head description.
        /// </summary>
        internal static CentralBranch ToCentralBranch(this Garsavia.Central.Client.API.DataContracts.CentralBranch branch, CentralProject project) => new CentralBranch
        {
            Project = project,
            Id = $"{branch.id}",
            Name = branch.branch_name,
            Description = branch.head_description
        };
        /// <summary>
        /// The revision keeps the event id and timestamp as text, with the publishing user's name
        /// as Author and the event description as Note.
        /// </summary>
        internal static CentralRevision ToCentralRevision(this CentralPublishEventSlim publishEvent, CentralBranch branch) => new CentralRevision
        {
            Branch = branch,
            Id = $"{publishEvent.id}",
            Date = $"{publishEvent.timestamp}",
            Author = publishEvent.user_name,
            Note = publishEvent.description
        };

        #endregion
    }
}
