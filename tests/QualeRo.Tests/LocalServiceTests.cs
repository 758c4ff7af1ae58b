using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using QualeRo.Services;
using Thrift;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Server;
using Thrift.Transport.Client;
using Thrift.Transport.Server;
using Xunit;

namespace QualeRo.Tests
{
    public class LocalServiceTests
    {
        // LocalServiceHandler does not build yet (it needs Store, XIDClient, presenters), so the
        // processor gets no handler: only the unknown-name path, which never reaches it, runs.
        [Fact]
        public async Task UnknownMethodOverAesTcpIsAnsweredWithUnknownMethod()
        {
            byte[] key = new byte[32], iv = new byte[16];
            var listener = new TcpListener(IPAddress.Loopback, 0);
            var aes = new TAESTransport.Factory(key, iv);
            var server = new TThreadPoolAsyncServer(new TSingletonProcessorFactory(new LocalService.AsyncProcessor(null)),
                new TServerSocketTransport(listener, new TConfiguration(), 600000), aes, aes,
                new TBinaryProtocol.Factory(), new TBinaryProtocol.Factory(), -1, -1, null);
            using var cts = new CancellationTokenSource();
            var serving = server.ServeAsync(cts.Token);
            while (((IPEndPoint)listener.LocalEndpoint).Port == 0) await Task.Delay(10);

            var client = new TAESTransport(new TSocketTransport(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, new TConfiguration()), key, iv);
            await client.OpenAsync(default);
            var prot = new TBinaryProtocol(client);
            for (int seq = 1; seq <= 2; seq++)
            {
                await prot.WriteMessageBeginAsync(new TMessage("noSuchCall", TMessageType.Call, seq), default);
                await prot.WriteStructBeginAsync(new TStruct("args"), default);
                await prot.WriteFieldStopAsync(default);
                await prot.WriteStructEndAsync(default);
                await prot.WriteMessageEndAsync(default);
                await client.FlushAsync(default);

                var reply = await prot.ReadMessageBeginAsync(default);
                Assert.Equal(TMessageType.Exception, reply.Type);
                Assert.Equal(seq, reply.SeqID);
                var error = await TApplicationException.ReadAsync(prot, default);
                await prot.ReadMessageEndAsync(default);
                Assert.Equal(TApplicationException.ExceptionType.UnknownMethod, error.Type);
            }
            client.Close();
            server.Stop();
            cts.Cancel();
        }
    }
}
