/*
 * Declares the calls of a client of one Central server, most taking an object that an earlier call
 * returned: GetApi yields the links for GetProjects and GetProjectStages, a project leads to its
 * branches and publish events, and a listed event leads to the full one. File transfers take a
 * progress handler for reporting and cancellation, and return a FileTransferStatus with a string
 * and a byte array.
 */
using Garsavia.Central.Client.API.DataContracts;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Garsavia.Central.Client.API
{
    /// <summary>
    /// A client of one Central server. Calls return null or false on failure, with the details in
    /// GetLastError.
    /// </summary>
    public interface ICentralClient : IDisposable
    {
        /// <summary>
        /// NegotiateHostedAuthorization sets this false only on the client that probes the
        /// port-free URL.
        /// </summary>
        bool LogExceptions { get; set; }

        CentralClientError GetLastError();

        /// <summary>
        /// NegotiateHostedAuthorization calls this only when licence_token_enabled is false, on a
        /// client made with the features' base_path.
        /// </summary>
        Task<string> Authorize(string id_token);

        Task<CentralApi> GetApi();

        Task<CentralFeatures> GetFeatures();

        Task<CentralTermsAndConditions> GetMyTermsAndConditions();

        Task<bool> AcceptMyTermsAndConditions();

        Task<CentralProjectList> GetProjects(CentralApi api);

        Task<CentralProjectStageList> GetProjectStages(CentralApi api);

        /// <summary>
        /// Takes the list because new projects are registered at its self_link.
        /// </summary>
        Task<CentralProject> RegisterProject(CentralProjectList projects, CentralRegisterProject project);

        Task<CentralProject> UpdateProject(CentralProject project);

        Task<CentralBranchList> GetProjectBranches(CentralProject project);

        Task<CentralPublishEventSlimList> GetPublishEvents(CentralProject project);

        Task<CentralPublishEvent> GetPublishEvent(CentralPublishEventSlim ev);

        Task<CentralPublishEvent> PublishProject(CentralProject project, CentralPublishRequest publish);

        Task<bool> FinishPublishEvent(CentralPublishEvent ev);

        Task<bool> DeletePublishEvent(int eventId);

        Task<byte[]> GetProjectManifest(CentralPublishEvent ev);

        Task<CentralMissingProjectDataFiles> GetMissingProjectDataFiles(CentralPublishEvent ev, CentralProjectFilesFingerprintsWithSizes fingerprints);

        Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectFile(string href, FileInfo file, ICentralFileProgressHandler progress_handler);

        Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectDataFile(int id, FileInfo file, ICentralFileProgressHandler progress_handler);

        Task<Tuple<FileTransferStatus, string, byte[]>> DownloadProjectDataFile(int id, FileInfo file, ICentralFileProgressHandler progress_handler);

        Task<Tuple<FileTransferStatus, string, byte[]>> UploadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progress_handler);

        Task<Tuple<FileTransferStatus, string, byte[]>> DownloadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progress_handler);

        Task<string> PublishArtifact(CentralPublishEvent ev, string json_artifact);

        /// <summary>
        /// href is followed as given, for example a CentralGeneric's self_link, which returns its
        /// JSON.
        /// </summary>
        Task<string> GetArtifact(string href);
    }
}
