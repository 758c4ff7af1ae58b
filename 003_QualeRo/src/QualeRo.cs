/*
 * Fetches a software update from a remote client block by block into a local file, tracks
 * progress, and can start the downloaded file. UpdateDownloader builds on ProgressTracker, whose
 * message, size and position values and change event are how callers follow a download.
 * GetReleaseNotes and DownloadUpdate both ask the lazily created client for an update description
 * using the stored token. DownloadUpdate then fetches each block, appends it and raises the change
 * event after each one. The static downloading flag is shared by every instance, and UpdateRequest
 * reads and writes six optional fields by Thrift field ID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using log4net;
using Thrift.Protocol;

internal sealed class UpdateDownloader : ProgressTracker, IDisposable
{
	/// <summary>
	/// Created on first use by GetClient unless SetClient has already supplied one.
	/// </summary>
	private LockHandle client;

	private static ILog log;

	/// <summary>
	/// Static, so IsDownloading on any instance reports a download running on any other instance.
	/// </summary>
	private static bool downloading;

	private LockHandle GetClient()
	{
		if (client == null)
		{
			client = ClientFactory.djn();
		}
		return client;
	}

	private void SetClient(LockHandle A_0)
	{
		client = A_0;
	}

	/// <summary>
	/// Returns (success, notes name, notes URL); on any failure both strings stay empty.
	/// </summary>
	public override async Task<Tuple<bool, string, string>> GetReleaseNotes(string product, string version)
	{
		Message(string.Empty);
		string releaseNotesName = string.Empty;
		string releaseNotesUrl = string.Empty;
		// Nothing is requested when this check fails; the message comes from
		// ConnectCredentials.bsd() instead.
		if (!await ConnectCredentials.dic())
		{
			Message(ConnectCredentials.bsd());
			log.Warn(FormatMessage(StringTable.boi(-270949807)));
			return Tuple.Create(false, releaseNotesName, releaseNotesUrl);
		}
		try
		{
			// A null result skips the early return and falls through to the failure tuple below.
			SoftwareUpdateMessage update = await GetClient().__n7cc4601629dba721b9c9a2cb(QualeRo.Settings.Store.Instance.Token, product, version);
			if (update != null)
			{
				releaseNotesUrl = update.ReleaseNotesUrl;
				releaseNotesName = update.ReleaseNotesName;
				return Tuple.Create(true, releaseNotesName, releaseNotesUrl);
			}
		}
		catch (Exception ex)
		{
			log.Error(FormatMessage(StringTable.boi(-270949888)), ex);
			Message(string.Format(ResolveText(StringTable.boi(-270944978)), ex.Message));
		}
		return Tuple.Create(false, releaseNotesName, releaseNotesUrl);
	}

	/// <summary>
	/// Returns false, with Message set, on a missing update description, a missing block or any
	/// exception; partial file contents are left on disk in those cases.
	/// </summary>
	public override async Task<bool> DownloadUpdate(string product, string version)
	{
		Message(string.Empty);
		try
		{
			// Cleared in the finally block, so every return path, early ones included, resets it.
			downloading = true;
			SoftwareUpdateMessage update = await GetClient().__n7cc4601629dba721b9c9a2cb(QualeRo.Settings.Store.Instance.Token, product, version);
			if (update == null)
			{
				Message(ResolveText(StringTable.boi(-270944817)));
				log.Warn(FormatMessage(StringTable.boi(-270949663)));
				return false;
			}
			// The total length lets observers compare Position against Size.
			Size(update.Length);
			// OpenWrite does not truncate an existing file, so deleting first keeps a shorter new
			// download from keeping bytes left over from an older, longer one.
			FileInfo fileInfo = new FileInfo(AppPaths.uh());
			if (fileInfo.Exists)
			{
				fileInfo.Delete();
			}
			using (FileStream stream = fileInfo.OpenWrite())
			{
				Position(0L);
				// Blocks are fetched in order from 0 to NumberOfBlocks minus 1, using the version
				// from the server's description rather than the requested one. With zero blocks,
				// an empty file is written and true is returned.
				for (int block = 0; block < update.NumberOfBlocks; block++)
				{
					byte[] data = await GetClient().__n7cc4601629dba721b9c9a2cb(QualeRo.Settings.Store.Instance.Token, product, update.Version, block);
					if (data == null)
					{
						Message(ResolveText(StringTable.boi(-270944817)));
						log.Warn(FormatMessage(StringTable.boi(-270949694)));
						return false;
					}
					stream.Write(data, 0, data.Length);
					// Example: blocks of 65536 and 1000 bytes move Position to 65536 and then
					// 66536, with one change event after each block.
					Position(Position() + data.Length);
					OnChanged();
				}
				stream.Close();
			}
			return true;
		}
		catch (Exception ex)
		{
			log.Error(FormatMessage(StringTable.boi(-270949707)), ex);
			Message(string.Format(ResolveText(StringTable.boi(-270947787)), ex.Message));
			return false;
		}
		finally
		{
			downloading = false;
		}
	}

	/// <summary>
	/// Passes the string through CryptoHelper.byh with CryptoHelper.djr() before it is shown to the
	/// user or used as a format string. Log text goes through FormatMessage, which returns its
	/// input unchanged.
	/// </summary>
	public string ResolveText(string A_0)
	{
		return CryptoHelper.byh(A_0, CryptoHelper.djr());
	}

	public string FormatMessage(string A_0)
	{
		return A_0;
	}

	/// <summary>
	/// Starts the value of AppPaths.uh(), which DownloadUpdate also used as its target file. A
	/// failure is logged and stored in Message rather than thrown, and IsDownloading is not checked
	/// first.
	/// </summary>
	public override void InstallUpdate()
	{
		Message(string.Empty);
		try
		{
			Process.Start(AppPaths.uh());
		}
		catch (Exception ex)
		{
			log.Error(FormatMessage(StringTable.boi(-270949750)), ex);
			Message(ex.Message);
		}
	}

	public override bool IsDownloading()
	{
		return downloading;
	}

	static UpdateDownloader()
	{
		log = LogManager.GetLogger(typeof(UpdateDownloader));
		downloading = false;
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Disposes the client only when called with true and the client is a DisposableApiClient.
	/// Because GetClient is used here, a client is created first if none existed yet.
	/// </summary>
	protected void DisposeCore(bool A_0)
	{
		if (A_0 && GetClient() is DisposableApiClient)
		{
			((DisposableApiClient)GetClient()).Dispose();
		}
	}
}
/// <summary>
/// Holds message, size and position behind protected setters, so only subclasses update them.
/// Readers use the parameterless overloads.
/// </summary>
internal abstract class ProgressTracker
{
	private string message;

	private long size;

	private long position;

	private EventHandler changed;

	public abstract bool IsDownloading();

	public abstract Task<bool> DownloadUpdate(string product, string version);

	public abstract void InstallUpdate();

	public abstract Task<Tuple<bool, string, string>> GetReleaseNotes(string product, string version);

	protected virtual void Message(string A_0)
	{
		message = A_0;
	}

	protected virtual void Size(long A_0)
	{
		size = A_0;
	}

	protected virtual void Position(long A_0)
	{
		position = A_0;
	}

	public virtual string Message()
	{
		return message;
	}

	public virtual long Size()
	{
		return size;
	}

	public virtual long Position()
	{
		return position;
	}

	/// <summary>
	/// Lock-free subscribe: combines the handler with a snapshot and swaps the result in with
	/// CompareExchange. If another thread changed the field in the meantime, the returned value
	/// differs and the loop retries with it.
	/// </summary>
	public void AddChanged(EventHandler A_0)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, A_0);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same retry loop as AddChanged; removing a handler that was never added leaves the list
	/// unchanged.
	/// </summary>
	public void RemoveChanged(EventHandler A_0)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, A_0);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Each raise sends the tracker itself as sender with a new EventArgs; with no subscribers
	/// nothing happens.
	/// </summary>
	protected virtual void OnChanged()
	{
		if (changed != null)
		{
			changed(this, new EventArgs());
		}
	}
}
/// <summary>
/// Same progress and change-event pattern as ProgressTracker, with a name in place of a message;
/// subclasses supply Dispose.
/// </summary>
internal abstract class TransferHandle : IDisposable
{
	private string name;

	private long size;

	private long position;

	private EventHandler changed;

	public abstract void Dispose();

	protected virtual void Name(string A_0)
	{
		name = A_0;
	}

	protected virtual void Size(long A_0)
	{
		size = A_0;
	}

	protected virtual void Position(long A_0)
	{
		position = A_0;
	}

	public virtual string Name()
	{
		return name;
	}

	public virtual long Size()
	{
		return size;
	}

	public virtual long Position()
	{
		return position;
	}

	/// <summary>
	/// Retries the CompareExchange until no other thread has replaced the handler list between the
	/// read and the swap.
	/// </summary>
	public void AddChanged(EventHandler A_0)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, A_0);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void RemoveChanged(EventHandler A_0)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, A_0);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	protected virtual void OnChanged()
	{
		if (changed != null)
		{
			changed(this, new EventArgs());
		}
	}
}
internal abstract partial class InstanceHolder
{
	/// <summary>
	/// Process-wide; it stays null until GetInstance or SetInstance assigns it.
	/// </summary>
	private static InstanceHolder instance;

	/// <summary>
	/// Creates a DefaultInstance on the first call unless SetInstance supplied one. After
	/// SetInstance(null), the next call creates a new default.
	/// </summary>
	public static InstanceHolder GetInstance()
	{
		if (instance == null)
		{
			instance = new DefaultInstance();
		}
		return instance;
	}

	public static void SetInstance(InstanceHolder A_0)
	{
		instance = A_0;
	}
}
/// <summary>
/// Thrift struct with six optional fields (IDs 1 to 6). Each setter also marks its field as present
/// in isSet.
/// </summary>
[Serializable]
internal sealed class UpdateRequest : TAbstractBase, TBase
{
	[Serializable]
	public struct UpdateFieldFlags
	{
		public bool activeSet;

		public bool nameSet;

		public bool descriptionSet;

		public bool urlSet;

		public bool versionSet;

		public bool pathSet;
	}

	private bool active;

	private string name;

	private string description;

	private string url;

	private string version;

	private string path;

	/// <summary>
	/// A flag stays true even when its string was set to null; Write and ToString still skip a null
	/// string.
	/// </summary>
	public UpdateFieldFlags isSet;

	public bool IsActive()
	{
		return active;
	}

	public void IsActive(bool A_0)
	{
		isSet.activeSet = true;
		active = A_0;
	}

	public string Name()
	{
		return name;
	}

	public void Name(string A_0)
	{
		isSet.nameSet = true;
		name = A_0;
	}

	public string Description()
	{
		return description;
	}

	public void Description(string A_0)
	{
		isSet.descriptionSet = true;
		description = A_0;
	}

	public string Url()
	{
		return url;
	}

	public void Url(string A_0)
	{
		isSet.urlSet = true;
		url = A_0;
	}

	public string Version()
	{
		return version;
	}

	public void Version(string A_0)
	{
		isSet.versionSet = true;
		version = A_0;
	}

	public string Path()
	{
		return path;
	}

	public void Path(string A_0)
	{
		isSet.pathSet = true;
		path = A_0;
	}

	/// <summary>
	/// Reads fields until the Stop marker. A known ID with the wrong type, or an unknown ID, is
	/// skipped, so extra or mismatched fields do not stop parsing. Fields absent from the input
	/// keep their earlier values and flags.
	/// </summary>
	public void Read(TProtocol A_0)
	{
		A_0.IncrementRecursionDepth();
		try
		{
			A_0.ReadStructBegin();
			TField field;
			while (true)
			{
				field = A_0.ReadFieldBegin();
				if (field.Type == TType.Stop)
				{
					break;
				}
				switch (field.ID)
				{
				case 1:
					if (field.Type == TType.Bool)
					{
						IsActive(A_0.ReadBool());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				case 2:
					if (field.Type == TType.String)
					{
						Name(A_0.ReadString());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				case 3:
					if (field.Type == TType.String)
					{
						Description(A_0.ReadString());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				case 4:
					if (field.Type == TType.String)
					{
						Url(A_0.ReadString());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				case 5:
					if (field.Type == TType.String)
					{
						Version(A_0.ReadString());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				case 6:
					if (field.Type == TType.String)
					{
						Path(A_0.ReadString());
					}
					else
					{
						TProtocolUtil.Skip(A_0, field.Type);
					}
					break;
				default:
					TProtocolUtil.Skip(A_0, field.Type);
					break;
				}
				A_0.ReadFieldEnd();
			}
			A_0.ReadStructEnd();
		}
		finally
		{
			// Runs in finally so the protocol's depth count stays balanced even when a read
			// throws.
			A_0.DecrementRecursionDepth();
		}
	}

	/// <summary>
	/// Writes only flagged fields, and only non-null strings, in ID order, then the stop marker.
	/// Example: with only Name and Version set, fields 2 and 5 are written and then the stop.
	/// </summary>
	public void Write(TProtocol A_0)
	{
		A_0.IncrementRecursionDepth();
		try
		{
			TStruct struc = new TStruct(StringTable.boi(-270949514));
			A_0.WriteStructBegin(struc);
			// One TField is reused, and every property is overwritten before each write.
			TField field = default(TField);
			if (isSet.activeSet)
			{
				field.Name = StringTable.boi(-270949566);
				field.Type = TType.Bool;
				field.ID = 1;
				A_0.WriteFieldBegin(field);
				A_0.WriteBool(IsActive());
				A_0.WriteFieldEnd();
			}
			if (Name() != null && isSet.nameSet)
			{
				field.Name = StringTable.boi(-270949542);
				field.Type = TType.String;
				field.ID = 2;
				A_0.WriteFieldBegin(field);
				A_0.WriteString(Name());
				A_0.WriteFieldEnd();
			}
			if (Description() != null && isSet.descriptionSet)
			{
				field.Name = StringTable.boi(-270949592);
				field.Type = TType.String;
				field.ID = 3;
				A_0.WriteFieldBegin(field);
				A_0.WriteString(Description());
				A_0.WriteFieldEnd();
			}
			if (Url() != null && isSet.urlSet)
			{
				field.Name = StringTable.boi(-270949631);
				field.Type = TType.String;
				field.ID = 4;
				A_0.WriteFieldBegin(field);
				A_0.WriteString(Url());
				A_0.WriteFieldEnd();
			}
			if (Version() != null && isSet.versionSet)
			{
				field.Name = StringTable.boi(-270949612);
				field.Type = TType.String;
				field.ID = 5;
				A_0.WriteFieldBegin(field);
				A_0.WriteString(Version());
				A_0.WriteFieldEnd();
			}
			if (Path() != null && isSet.pathSet)
			{
				field.Name = StringTable.boi(-270949606);
				field.Type = TType.String;
				field.ID = 6;
				A_0.WriteFieldBegin(field);
				A_0.WriteString(Path());
				A_0.WriteFieldEnd();
			}
			A_0.WriteFieldStop();
			A_0.WriteStructEnd();
		}
		finally
		{
			A_0.DecrementRecursionDepth();
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.boi(-270949387));
		// Stays true until the first field is appended, so the separator goes before every field
		// except the first.
		bool flag = true;
		if (isSet.activeSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270949440));
			stringBuilder.Append(IsActive());
		}
		if (Name() != null && isSet.nameSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270949414));
			stringBuilder.Append(Name());
		}
		if (Description() != null && isSet.descriptionSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270949462));
			stringBuilder.Append(Description());
		}
		if (Url() != null && isSet.urlSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270949491));
			stringBuilder.Append(Url());
		}
		if (Version() != null && isSet.versionSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270949486));
			stringBuilder.Append(Version());
		}
		if (Path() != null && isSet.pathSet)
		{
			if (!flag)
			{
				stringBuilder.Append(StringTable.boi(-270951621));
			}
			flag = false;
			stringBuilder.Append(StringTable.boi(-270950302));
			stringBuilder.Append(Path());
		}
		// Closes the text opened by the prefix the builder started with.
		stringBuilder.Append(')');
		return stringBuilder.ToString();
	}
}
