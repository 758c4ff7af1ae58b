/*
 * Declares the calls one Central session offers: connecting, registering and updating projects,
 * listing branches and publish events, and moving a publish's manifest, project files and artifact
 * blobs. A publish event ties them together, since the manifest, artifact and finish calls each
 * take one as returned by PublishCentralProjectAsync, GetPublishEvent or GetLastPublishEvent.
 * Several calls report failure through an error member of the tuple they return rather than by
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using QualeRo.Utils.Central;



namespace QualeRo.Models
{
	using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
	using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;
	using SessionToken = QualeRo.Settings.SessionToken;

	/// <summary>
	/// One session with a Central server; Connect must succeed before the other calls, and it
	/// sets Projects and Stages.
	/// </summary>
	internal abstract class CentralTransaction
	{
		/// <summary>
		/// The setters are protected, so only a subclass assigns these; callers only read them.
		/// </summary>
		public virtual CentralProjectList Projects { get; protected set; }
		public virtual CentralProjectStageList Stages { get; protected set; }

		/// <summary>
		/// The returned error is meaningful only when success is false.
		/// </summary>
		public abstract Task<(bool success, CentralClientError error)> Connect(CentralServer server, SessionToken sessionToken, ClientApplication clientApplication);
		public abstract Task<CentralProject> RegisterCentralProjectAsync(CentralRegisterProject newProject);
		public abstract Task<CentralBranchList> GetProjectBranchesAsync(CentralProject project);
		public abstract Task<CentralPublishEvent> GetPublishEvent(CentralPublishEventSlim ev);
		public abstract Task<CentralPublishEvent> GetLastPublishEvent(CentralProject project, string branchName);
		public abstract Task<CentralPublishEventSlimList> GetPublishEventsAsync(CentralProject project);
		public abstract Task<(CentralPublishEvent pub, string error)> PublishCentralProjectAsync(CentralProject project, CentralPublishRequest publish);
		public abstract Task<bool> FinishPublishEvent(CentralPublishEvent ev);
		public abstract Task<(CentralProject project, string error)> UpdateProject(CentralProject project);
		public abstract Task<Dictionary<int, string>> GetArtifacts(CentralPublishEvent ev);
		/// <summary>
		/// This is synchronous, unlike the lookups around it, and works from artifact JSON the
		/// caller already holds as text.
		/// </summary>
		public abstract IEnumerable<CentralTransferItem> GetBlobsToDownloadFromArtifact(string artifactJson);
		public abstract Task<string> DeletePublishEvent(int eventId);
		public abstract Task<(CentralProjectManifest projectManifest, string error)> GetProjectManifest(CentralPublishEvent pubEvent);
		/// <summary>
		/// Project files are addressed by an int id, and artifact blobs by url; all four transfers
		/// return a status, a string and a byte array together.
		/// </summary>
		public abstract Task<Tuple<FileTransferStatus, string, byte[]>> DownloadProjectFile(int id, FileInfo file, ICentralFileProgressHandler progressHandler);
		public abstract Task<Tuple<FileTransferStatus, string, byte[]>> UploadProjectFile(int id, FileInfo file, ICentralFileProgressHandler progressHandler);
		public abstract Task<Tuple<FileTransferStatus, string, byte[]>> UploadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progressHandler);
		public abstract Task<Tuple<FileTransferStatus, string, byte[]>> DownloadArtifactBlob(string url, FileInfo file, ICentralFileProgressHandler progressHandler);
		/// <summary>
		/// Besides the manifest, this returns an int-to-string map, keyed by the same type the
		/// project-file transfers take as their id.
		/// </summary>
		public abstract Task<Tuple<CentralProjectManifest, Dictionary<int, string>>> CreateProjectManifest(CentralPublishEvent publlishEvent, List<FileInfo> files, string publishDir);
		public abstract Task<string> UploadProjectManifest(CentralPublishEvent publlishEvent, string manifest);
		public abstract Task<Dictionary<string, string>> UploadArtifactFile(CentralPublishEvent ev, string jsonArtifact);
		public abstract bool CheckCentralConnection();
		/// <summary>
		/// This is synchronous and takes only a project id, so it builds the address without a
		/// request.
		/// </summary>
		public abstract string GetPortalProjectPageUrl(int projectId);
	}
}
