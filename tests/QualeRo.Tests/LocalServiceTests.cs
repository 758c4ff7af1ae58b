/*
 * Talks to the program's LocalServer with Thrift binary messages written by hand, over the named
 * pipe and over the loopback TCP port wrapped in TAESTransport. The server is created lazily on
 * first use and shared by all three tests, so they run against one started instance. CallAsync
 * writes a call and reads only the reply header. The body is left for ReadResultAsync or
 * TApplicationException.ReadAsync and must be consumed before another call goes out on the same
 * protocol. Results are decoded as a Thrift result struct, with field 0 for a string success and
 * field 1 for the declared QualeRoError.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QualeRo.Services;
using QualeRo.Settings;
using Thrift;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Transport;
using Thrift.Transport.Client;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// The local service as the tray program starts it (LocalServer.StartServer) and as a desktop program
    /// calls it: Thrift binary messages over the named pipe, or over the loopback port through TAESTransport
    /// with the server's key and IV (zero bytes, as LocalServer has them).
    /// </summary>
    public class LocalServiceTests
    {
        /// <summary>
        /// After StartServer the factory polls every 20 ms until the server is active, reports a
        /// start exception, or 10 seconds pass. The asserts then fail whichever test first touches
        /// the value if startup did not succeed.
        /// </summary>
        private static readonly Lazy<LocalServer> server = new Lazy<LocalServer>(() =>
        {
            var s = new LocalServer();
            s.StartServer();
            var watch = Stopwatch.StartNew();
            while (!s.IsActive && !s.HasExceptionDuringStart && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            Assert.Null(s.ExceptionDuringStart);
            Assert.True(s.IsActive);
            return s;
        });

        private static async Task<TProtocol> ConnectAsync(bool overTcp)
        {
            // The TCP path places the TAESTransport layer between socket and protocol; the pipe
            // path has no such layer.
            TTransport transport = overTcp
                ? new TAESTransport(new TSocketTransport(IPAddress.Loopback, server.Value.Port, new TConfiguration()), new byte[32], new byte[16])
                : new TNamedPipeTransport(server.Value.PipeName, new TConfiguration());
            await transport.OpenAsync(default);
            return new TBinaryProtocol(transport);
        }

        /// <summary>
        /// Sends one call whose arguments are at most one string (field 1) and reads the reply header.
        /// </summary>
        private static async Task<TMessage> CallAsync(TProtocol prot, string name, string arg = null)
        {
            // Any sequence id would do, but the server must echo it, and the check below relies on
            // that.
            await prot.WriteMessageBeginAsync(new TMessage(name, TMessageType.Call, 7), default);
            // Arguments follow the Thrift convention of a struct named after the method plus
            // _args; only a single optional string in field 1 is supported here.
            await prot.WriteStructBeginAsync(new TStruct(name + "_args"), default);
            if (arg != null)
            {
                await prot.WriteFieldBeginAsync(new TField("arg", TType.String, 1), default);
                await prot.WriteStringAsync(arg, default);
                await prot.WriteFieldEndAsync(default);
            }
            // The stop field ends the argument struct whether or not the string was written.
            await prot.WriteFieldStopAsync(default);
            await prot.WriteStructEndAsync(default);
            await prot.WriteMessageEndAsync(default);
            // Flushing sends the buffered message; without it the read below would wait for a
            // reply to a request not yet sent.
            await prot.Transport.FlushAsync(default);

            var reply = await prot.ReadMessageBeginAsync(default);
            Assert.Equal(7, reply.SeqID);
            return reply;
        }

        /// <summary>
        /// Reads a reply struct: a string success (field 0) or the declared QualeRoError (field 1).
        /// </summary>
        private static async Task<(string success, QualeRoError error)> ReadResultAsync(TProtocol prot)
        {
            string success = null;
            QualeRoError error = null;
            await prot.ReadStructBeginAsync(default);
            // Fields are read up to the stop marker, and any ID and type pair other than the two
            // expected shapes is skipped so extra fields do not break decoding.
            for (var field = await prot.ReadFieldBeginAsync(default); field.Type != TType.Stop; field = await prot.ReadFieldBeginAsync(default))
            {
                if (field.ID == 0 && field.Type == TType.String)
                {
                    success = await prot.ReadStringAsync(default);
                }
                else if (field.ID == 1 && field.Type == TType.Struct)
                {
                    error = new QualeRoError();
                    await error.ReadAsync(prot, default);
                }
                else
                {
                    await Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(prot, field.Type, default);
                }
                await prot.ReadFieldEndAsync(default);
            }
            await prot.ReadStructEndAsync(default);
            // Reading the message end completes the reply, so the same protocol can carry the next
            // call.
            await prot.ReadMessageEndAsync(default);
            return (success, error);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task GetEmailIsAnsweredFromTheStoreOverPipeAndAesPort(bool overTcp)
        {
            var email = $"local.{Guid.NewGuid():N}@example.org";
            // A unique email is written into the Store singleton, which the service reads when
            // answering getEmail.
            Store.Instance.Email = email;
            var prot = await ConnectAsync(overTcp);

            var reply = await CallAsync(prot, "getEmail");

            Assert.Equal(TMessageType.Reply, reply.Type);
            // A successful reply carries the email in field 0 and no error.
            Assert.Equal((email, (QualeRoError)null), await ReadResultAsync(prot));
            prot.Transport.Close();
        }

        [Fact]
        public async Task HandlerErrorReachesTheClientAsTheDeclaredError()
        {
            var prot = await ConnectAsync(true);

            // A string that is not a URL makes the handler fail. The failure comes back as a
            // normal Reply with QualeRoError in field 1, not as a Thrift exception message.
            var reply = await CallAsync(prot, "authenticateAndNavigate", "not a url");

            Assert.Equal(TMessageType.Reply, reply.Type);
            var (_, error) = await ReadResultAsync(prot);
            Assert.Equal("unexpected", error?.InvariantReason);
            // Here ExtraInfo1 carries the name of the method that was called.
            Assert.Equal("authenticateAndNavigate", error.ExtraInfo1);
            prot.Transport.Close();
        }

        [Fact]
        public async Task UnknownMethodIsAnsweredWithUnknownMethodAndTheConnectionStaysUsable()
        {
            var prot = await ConnectAsync(false);

            var reply = await CallAsync(prot, "noSuchCall", "ignored");
            // An unknown method is answered with an Exception message whose body is a
            // TApplicationException; that body is read here before the message end.
            var error = await TApplicationException.ReadAsync(prot, default);
            await prot.ReadMessageEndAsync(default);

            Assert.Equal(TMessageType.Exception, reply.Type);
            Assert.Equal(TApplicationException.ExceptionType.UnknownMethod, error.Type);
            // The same pipe connection then answers getViewUrl normally, with an empty string as
            // its result.
            Assert.Equal(TMessageType.Reply, (await CallAsync(prot, "getViewUrl")).Type);
            Assert.Equal("", (await ReadResultAsync(prot)).success);
            prot.Transport.Close();
        }
    }
}
