using QualeRo.Utils;
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport.Server;

namespace QualeRo.Services
{
    /// <summary>
    /// Simple server to send messages to the client application
    /// </summary>
    [ExcludeFromCodeCoverage]
    class LocalServer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LocalServer));
        private static byte[] Key = new byte[32];
        private static byte[] IV = new byte[16];

        /// <summary>
        /// The service factory
        /// </summary>
        private TProcessFactory factory;

        /// <summary>
        /// The local Thrift service handler
        /// </summary>
        private LocalServiceHandler handler;

        /// <summary>
        /// The Thrift server for named pipe connections
        /// </summary>
        private TServer namedPipeServer;

        /// <summary>
        /// The Thrift server for socket connections
        /// </summary>
        private TServerSocketTransport socketServerTransport;
        private TServer socketServer;
        private TcpListener socketListener;

        /// <summary>
        /// Socket timeout (10 mins)
        /// </summary>
        private const int SERVER_SOCKET_TIMEOUT = 600000;

        /// <summary>
        /// Start the Thrift server on an export thread
        /// </summary>
        public void StartServer()
        {
            try
            {
                factory = new TProcessFactory();
                handler = new LocalServiceHandler(factory.MemCacher, factory.Client, new ClientApplication(ClientApplicationType.Unknown, -1, string.Empty));

                var pipeHost = Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        var namedPipeProcessor = new LocalService.AsyncProcessor(handler);
                        namedPipeServerTransport = new PipeServerTransport();

                        namedPipeServer = new TThreadPoolAsyncServer(namedPipeProcessor, namedPipeServerTransport, null);
                        await namedPipeServer.ServeAsync(CancellationToken.None);
                    }
                    catch (Exception e)
                    {
                        log.Warn(_n(@"Exception in named piper server"), e);
                        ExceptionDuringStart = e;
                    }
                }, TaskCreationOptions.LongRunning);


                var socketHost = Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        socketListener = new TcpListener(IPAddress.Loopback, 0);
                        socketServerTransport = new TServerSocketTransport(socketListener, new TConfiguration(), SERVER_SOCKET_TIMEOUT);

                        var transportFactory = new TAESTransport.Factory(Key, IV);
                        var protocolFactory = new TBinaryProtocol.Factory();
                        socketServer = new TThreadPoolAsyncServer(factory, socketServerTransport, transportFactory, transportFactory, protocolFactory, protocolFactory, -1, -1, null);

                        await socketServer.ServeAsync(CancellationToken.None);
                    }
                    catch (Exception e)
                    {
                        log.Warn(_n(@"Exception in socket server"), e);
                        ExceptionDuringStart = e;
                    }
                }, TaskCreationOptions.LongRunning);
            }
            catch (Exception e)
            {
                log.Warn(_n(@"Exception in start server"), e);
                ExceptionDuringStart = e;
            }
        }

        /// <summary>
        ///  Keeps any exception from start to pass back to the client.
        /// </summary>
        public Exception ExceptionDuringStart { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this server is started (and currently useful to anyone).
        /// </summary>
        public bool IsActive => !string.IsNullOrEmpty(PipeServerTransport.PipeName) && socketListener != null
                                && ((socketListener.LocalEndpoint as IPEndPoint).Port != 0);

        /// <summary>
        /// Gets a value indicating whether exception occurred during start.
        /// </summary>
        public bool HasExceptionDuringStart => ExceptionDuringStart != null;

        /// <summary>
        /// The port number with which this server can be contacted. Zero if server offline.
        /// </summary>
        public int Port => !IsActive ? 0 : (socketListener.LocalEndpoint as IPEndPoint).Port;

        /// <summary>
        /// The named pipe name with which this server can be contacted.
        /// </summary>
        public string PipeName => !IsActive ? "" : PipeServerTransport.PipeName;

        /// <summary>
        /// Stops the Thrift pipe server.
        /// </summary>
        public void StopServer()
        {
            namedPipeServer?.Stop();
            namedPipeServerTransport = null;
            socketServer?.Stop();
            socketServerTransport = null;

            if (factory != null)
            {
                factory.Dispose();
            }
        }

        /// <summary>
        /// The named pipe server transport
        /// </summary>
        private PipeServerTransport namedPipeServerTransport;

        /// <summary>
        /// The local Thrift service handler
        /// </summary>
        internal LocalServiceHandler LocalServiceHandler => handler;

        /// <summary>
        ///  Adds string to translation tool primarily for properties files but is not translated at run-time
        ///  i.e. locale settings, e.g. EN_CA from Windows default language
        /// </summary>
        /// <param name="text">Text to log</param>
        /// <returns>Text passed in</returns>
        [ExcludeFromCodeCoverage]
        public static string _n(string text)
        {
            return text;
        }
    }

    class PipeServerTransport : TNamedPipeServerTransport
    {
        /// <summary>
        /// The name of the pipe, created once.
        /// </summary>
        static string pipeName;

        /// <summary>
        /// Gets the name of the pipe. This should be created only once, hence being static
        /// </summary>
        public static string PipeName
        {
            get
            {
                if (string.IsNullOrEmpty(pipeName))
                {
                    pipeName = GetRandomPipeName();
                }
                return pipeName;
            }
        }

        private static string GetRandomPipeName()
        {
            return (Path.GetRandomFileName() + Path.GetRandomFileName()).Replace(".", "");
        }

        public PipeServerTransport()
            : base(PipeName, new TConfiguration(), NamedPipeServerFlags.OnlyLocalClients, 1)
        {
        }
    }
}
