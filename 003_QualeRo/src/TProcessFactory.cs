/*
 * Creates a Thrift processor for each incoming connection, giving every handler the same tile
 * memory cache and token client, together with the identity of the local program that opened the
 * connection. The caller is found by matching the socket's remote port against the system TCP
 * table to get a process id, then classifying that process's executable path. Results are cached
 * per process id. Dispose releases the shared cache and client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using QualeRo.Services;
using QualeRo.Utils;
using QualeRo.Utils.Network;
using log4net;
using Thrift.Processor;
using Thrift.Server;
using Thrift.Transport;
using Thrift.Transport.Client;

namespace QualeRo
{
    class TProcessFactory : ITProcessorFactory, IDisposable
    {
		private MemoryCacher _memCacher;
		public MemoryCacher MemCacher
		{
			get
			{
				return _memCacher;
			}
		}
		private IXIDClient _client;
		public IXIDClient Client
		{
			get
			{
				return _client;
			}
		}
        private static readonly ILog log = LogManager.GetLogger(typeof(TProcessFactory));
		/// <summary>
		/// Maps each process id to its classified application; shared by all factory instances and
		/// safe for concurrent connections.
		/// </summary>
		private static ConcurrentDictionary<int, ClientApplication> callingApplications = new ConcurrentDictionary<int, ClientApplication>();


		[DllImport("kernel32.dll")]
		static extern bool QueryFullProcessImageName(IntPtr hprocess, int dwFlags, StringBuilder lpExeName, out int size);

		[DllImport("kernel32.dll")]
		static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool CloseHandle(IntPtr hHandle);

		/// <summary>
		/// Access right that allows querying the image name without full process rights.
		/// </summary>
		const int PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

		/// <summary>
		/// Constructor
		/// </summary>
		public TProcessFactory()
		{
			// Tile cache created once per factory and shared by every handler it builds.
			_memCacher = new MemoryCacher(_n("BingTiles"), 196662000L);
			_client = XIDClientFactory.MakeClient();
		}

		~TProcessFactory()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only an explicit Dispose releases the client and cache; the finalizer path does nothing,
		/// since those objects may already have been finalized. The client is disposed only when it
		/// is the concrete XIDClient type.
		/// </summary>
		protected void Dispose(bool iAmBeingCalledFromDisposeAndNotFinalize)
		{
			if (iAmBeingCalledFromDisposeAndNotFinalize)
			{
				if (_client is XIDClient)
					((XIDClient)_client).Dispose();

				if (_memCacher != null)
				{
					_memCacher.Dispose();
				}
			}
		}

		/// <summary>
		/// Create a LocalService AsyncProcessor
		/// </summary>
		/// <param name="trans">Incoming Transport</param>
		public ITAsyncProcessor GetAsyncProcessor(TTransport trans, TServer baseServer = null)
		{
            // The caller is classified here, once per connection, before the handler is created.
            ClientApplication client = GetCallingApplication(trans);
			return new LocalService.AsyncProcessor(new LocalServiceHandler(_memCacher, _client, client));         
		}

		private ClientApplication GetCallingApplication(TTransport trans)
		{
			// A transport that is null or not a socket transport yields Unknown with process id
			// -1.
			if (trans == null)
				return new ClientApplication(ClientApplicationType.Unknown, -1);

			try
			{
				var socket = trans as TSocketTransport;
				if (socket == null)
				{
					return new ClientApplication(ClientApplicationType.Unknown, -1);
				}

                IPEndPoint remoteEndPoint = socket.TcpClient.Client.RemoteEndPoint as IPEndPoint;
				int clientPort = remoteEndPoint.Port;
                // Callers that are not on loopback throw, and the catch below logs that and
                // returns Unknown.
                if (!IPAddress.IsLoopback(remoteEndPoint.Address))
                    throw new ApplicationException("Only support local connections");

                // The caller's own socket appears in the TCP table with its local port equal to
                // the remote port seen here, so that row's owner is the calling process.
                IEnumerable<MIB_TCPROW_OWNER_PID> pids = TcpConnection.GetAllTCPConnections().Where(
                    x => IPAddress.IsLoopback(x.RemoteAddress) &&
                         IPAddress.IsLoopback(x.LocalAddress) &&
                         x.LocalPort == clientPort);
                foreach (uint pid in pids.Select(x => x.ProcessId).Distinct())
                {
                    int intpid = (int)pid;
                    // A cached entry is returned directly; otherwise the path is classified and
                    // added. If another thread added it first, that stored entry is returned; with
                    // no id found the result is Unknown.
                    if (callingApplications.ContainsKey(intpid))
                    {
                        ClientApplication clientApplication;
                        if (callingApplications.TryGetValue(intpid, out clientApplication))
                        {
                            return clientApplication;
                        }
                    }
                    ClientApplication newGuy = GetClientApplication(intpid);
                    return callingApplications.GetOrAdd(intpid, newGuy);
                }
            }
			catch (Exception exc)
			{
				log.Error(_n("GetCallingApplication"), exc);
			}
			
            return new ClientApplication(ClientApplicationType.Unknown, -1);

        }

        /// <summary>
        /// Classifies the process by lowercase substrings of its full executable path, and the
        /// first match in the order written wins. For example, "arc" anywhere in a folder name
        /// selects that branch. A path with no match, or no readable path, gives Unknown with the
        /// pid. An unreadable file version leaves the version empty.
        /// </summary>
        private static ClientApplication GetClientApplication(int pid)
        {
            string path = GetExecutablePathWithLimitedPermissions(pid);
            if (!string.IsNullOrEmpty(path))
            {
                string version = string.Empty;
                try
                {
					version = FileVersionInfo
									.GetVersionInfo(path).FileVersion;
				}
				catch (Exception)
				{
				}

                string lowerVersion = path.ToLowerInvariant();
                // Leapfrog
                if (lowerVersion.Contains("leapfrog") ||
                    lowerVersion.Contains("earthresearch"))
				{
					return new ClientApplication(ClientApplicationType.Leapfrog, pid, version);
                }
                // Geoslope
                else if (lowerVersion.Contains("geoslope") ||
                         lowerVersion.Contains("geostudio"))
				{
					return new ClientApplication(ClientApplicationType.Geoslope, pid, version);
                }
                // Oasis montaj
                else if (lowerVersion.Contains("omcore") ||
                         lowerVersion.Contains("omfield") ||
                         lowerVersion.Contains("omedu") ||
                         lowerVersion.Contains("omtarget") ||
                         lowerVersion.Contains("omv"))
                {
					return new ClientApplication(ClientApplicationType.Oasismontaj, pid, version);
                }
                else if (lowerVersion.Contains("omscore") ||
                         lowerVersion.Contains("omsfield") ||
                         lowerVersion.Contains("omsedu") ||
                         lowerVersion.Contains("omstarget") ||
                         lowerVersion.Contains("omsv"))
                {
                    return new ClientApplication(ClientApplicationType.Oasismontaj, pid, version);
                }
                else if (lowerVersion.Contains("arc"))
                {
					return new ClientApplication(ClientApplicationType.Oasismontaj, pid, version);
                }
                else if (lowerVersion.Contains("ixritra") || lowerVersion.Contains("desktop_applications"))
                {
					return new ClientApplication(ClientApplicationType.Oasismontaj, pid, version);
                }
            }
            return new ClientApplication(ClientApplicationType.Unknown, pid);
        }

        /// <summary>
        /// Opens the process with limited query rights, reads its full image path into a
        /// 1024-character buffer and closes the handle in finally. Returns empty when the process
        /// cannot be opened or queried.
        /// </summary>
        private static string GetExecutablePathWithLimitedPermissions(int dwProcessId)
        {
            var capacity = 1024;
            var exeNameBuffer = new StringBuilder(capacity);
            var hWnd = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, dwProcessId);
			
			if (hWnd != IntPtr.Zero)
			{
				try
				{
					// size goes in as the buffer capacity and comes back as the written length.
					int size = exeNameBuffer.Capacity;
					if (QueryFullProcessImageName(hWnd, 0, exeNameBuffer, out size))
					{
						return exeNameBuffer.ToString();
					}
				}
				finally
				{
					CloseHandle(hWnd);
				}
			}

            return string.Empty;
        }
		/// <summary>
		/// _ and _f translate into the current language; _n returns its text unchanged, so cache
		/// and log names stay as written.
		/// </summary>
		private static string _(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}
		public static string _f(FormattableString text)
		{
			return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
		}
		private static string _n(string text)
		{
			return text;
		}
    }
}
