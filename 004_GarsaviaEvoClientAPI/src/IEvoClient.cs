/*
 * Declares the whole surface of the service client: configuration, discovery, user and token
 * checks, health checks, workspace listing and management, and file transfers. Setup records the
 * application, hub, organization and optional host settings that the later calls depend on, so it
 * comes first. Transfers share one result shape, ITransferDetails. Its concrete variant depends on
 * the method type, and each transfer takes an IEvoFileProgressHandler for progress and
 * cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;

namespace Garsavia.Evo.Client.API
{
    /// <summary>
    /// Extends IDisposable, so callers should dispose the client when finished with it, for example
    /// with a using block.
    /// </summary>
    public interface IEvoClient : IDisposable
    {
        /// <summary>
        /// Initializes EvoAPIClient
        /// </summary>
        /// <param name="applicationKey">Application name</param>
        /// <param name="applicationVersion">Application version, i.e. 6.3</param>
        /// <param name="hub">Name of the hub</param>
        /// <param name="orgID">ID of the organization</param>
        /// <param name="gooseHost">Alternative base url to redirect calls. If null, the base url calculation is used.</param>
        void Setup(string applicationKey, string applicationVersion, string hub, string orgID, string gooseHost);

        /// <summary>
        /// Discover Geoscience Object Gateway Service On-Premise base url.
        /// </summary>
        /// <returns>Name of the base url</returns>
        Task<string> Discovery();

        /// <summary>
        /// Call user to check for current user profile.
        /// This will ensure user exists
        /// </summary>
        /// <returns>Profile of the user</returns>
        Task<string> CheckUser();

        /// <summary>
        /// Performas authentication with discovered agent services and 
        /// returns GooseToken that's important for querying Evo Manager
        /// </summary>
        /// <param name="hubCode">Code of the hub</param>
        /// <param name="orgID">Organization ID</param>
        /// <returns>String that represents an token</returns>
        Task<string> AuthenticateAndGetGooseToken(string hubCode, string orgID);

        /// <summary>
        /// Connects with goose service and checks health via API call
        /// </summary>
        /// <returns>Health string and true or false based on status</returns>
        Task<(string, bool)> CheckGooseHealth(string gooseHost);

        /// <summary>
        /// Requests URLS for uploading blobs
        /// </summary>
        /// <param name="blobs">List of blobs</param>
        /// <returns>Returns list of blobs with upload URLs</returns>
        Task<List<GooseBlobInfo>> GetUploadUrls(List<string> blobs);

        /// <summary>
        /// Requests URLS for uploading blobs
        /// </summary>
        /// <param name="blobs">Dictionary of blobs, the key is File Name, the value, the Blob Name</param>
        /// <returns>Returns list of blobs with upload URLs</returns>
        Task<List<GooseBlobInfo>> GetUploadUrls(Dictionary<string, string> blobs);

        /// <summary>
        /// Recreate Blob hiearchy tree from an provided Evo Goose Workspace path (i.e./config/data)
        /// </summary>
        /// <param name="host">Host that's going to be queried</param>
        /// <param name="orgID">Organization ID</param>
        /// <param name="workspaceID">Workspace from Evo Manager that's going to be queried for</param>
        /// <param name="relativePath">Relative Evo path starting at the workspace, i.e. /config/data/</param>
        /// <param name="retoreTree">Flag that indicates whether or not to load blob data into the tree</param>
        /// <returns>Evo Manager structure that contains Blob hierarchy</returns>
        Task<EvoClientWorkspaceStructure> PopulateObjectsFromPath(string host, string orgID, string workspaceID, string relativePath, bool retoreTree);

        /// <summary>
        /// Transfer an object's file to/from an aplication from/to EVO environment
        /// </summary>
        /// <param name="methodType">HTTP method type. Create, Update or Get</param>
        /// <param name="workspaceID">ID of the workspace</param>
        /// <param name="folder">Folder that is the root of the file, i.e. C:\\Temp </param>
        /// <param name="fileName">The full path, file name and extension to be transfered i.e. C:\\Temp\\bla.txt</param>
        /// <param name="objectID">ID of the object that's going to be updated. Only applicable for PUT method type</param>
        /// <param name="progressHandler">EvoFileProgressHandler</param>
        Task<ITransferDetails> TransferObjectFile(EvoHttpMethodType methodType,
            string workspaceID, string folder, string fileName, 
            string objectID, IEvoFileProgressHandler progressHandler);

        /// <summary>
        /// Moves a single file between the local fileName and a blob URL, such as one of the URLs
        /// returned by GetUploadUrls. Per the result types' docs, a Create call yields an
        /// UploadBlobFileDetails result holding only status and error. The progress handler
        /// receives byte counts, and its token can abort the transfer.
        /// </summary>
        Task<ITransferDetails> TransferBlobFile(EvoHttpMethodType methodType, string url, string fileName, IEvoFileProgressHandler progressHandler);

        /// <summary>
        /// Query workspace for the most recent workspaces
        /// </summary>
        /// <param name="host">Host that's going to be queried</param>
        /// <param name="orgID">Organization ID</param>
        /// <returns><see cref="EvoClientListWorkspaceResult"/></returns>
        Task<EvoClientListWorkspaceResult> QueryWorkspaces(string host, string orgID);

        /// <summary>
        /// Like QueryWorkspaces, this targets an explicit host and organization passed in by the
        /// caller. The new workspace's settings come from workspaceInfo, and the outcome comes back
        /// wrapped in an EvoClientWorkspaceResult.
        /// </summary>
        Task<EvoClientWorkspaceResult> CreateWorkspace(string host, string orgID, WorkspaceInfo workspaceInfo);
        /// <summary>
        /// Returns only a bool, so a false result carries no reason. The workspaceID names the
        /// workspace to remove on the given host and organization, such as an ID taken from a
        /// QueryWorkspaces result.
        /// </summary>
        Task<bool> DeleteWorkspace(string host, string orgID, string workspaceID);
    }
}
