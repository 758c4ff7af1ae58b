/*
 * One piece of work against Evo: discovery, the hub's health, the organisation's workspaces and
 * objects, and the object and blob transfers of a publish or an import, with the errors and results
 * those transfers leave behind.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsavia.Evo.Client.API;



namespace QualeRo.Models
{
	internal abstract class EvoTransaction
	{
		/// <summary>
		/// Errors of the last progress bar run, keyed by file name; set by the bar when it ends.
		/// </summary>
		public virtual Dictionary<string, Tuple<FileTransferStatus, string>> FileTransferErrors { get; set; }
			= new Dictionary<string, Tuple<FileTransferStatus, string>>();

		/// <summary>
		/// The result of every transfer made so far, keyed by file name.
		/// </summary>
		public virtual IDictionary<string, ITransferDetails> FileTransferDetails { get; } = new Dictionary<string, ITransferDetails>();

		public abstract Task<GooseInfo> GetDiscovery();
		public abstract Task<(string, bool)> CheckEvoConnection(string host = null);
		public abstract Task<bool> Authenticate(string hubCode, string organizationID);
		public abstract Task<string> GetHostForOrganizationID(string organizationID);
		public abstract Task<EvoClientListWorkspaceResult> QueryWorkspaces(string host, string organizationID);
		public abstract Task<EvoClientWorkspaceStructure> PopulateGeoscienceObjectsFromPath(string host, string organizationID,
			string workspaceID, string relativePath, bool restoreTree);
		public abstract void Setup(string applicationKey, string applicationVersion, string hubCode, string organizationID,
			string hubUrl, string userAgent);
		public abstract Task<List<GooseBlobInfo>> GetBlobsToUpload(GeoscienceObjectUploadMetadata metadata);
		public abstract Task<ITransferDetails> TransferObjectFile(EvoHttpMethodType methodType, string workspaceID, string folder,
			string fileName, string objectID, IEvoFileProgressHandler progressHandler);
		public abstract Task<ITransferDetails> TransferBlobFile(EvoHttpMethodType methodType, string url, string fileName,
			IEvoFileProgressHandler progressHandler);
		public abstract Task FinishPublishEvent(EvoPublishEvent publishEvent);
		public abstract Task<string> DeletePublishEvent(int publishEventId);
	}
}
