/*
 * Serves the server side of remote calls: each handler reads one request's arguments from the
 * input protocol, awaits the matching method on the _iAsync implementation, and writes exactly one
 * message back on the output protocol under the request's sequence id. Every handler keeps the
 * same order: read the arguments and the message end, run the call, write a message header, a body
 * and a message end, then flush the transport. Calls that declare a QualeRoError copy that error
 * into their result struct, so the client receives it inside a normal reply. Any other exception
 * except a transport failure is written to standard error and sent back as a generic
 * internal-error exception message. Transport failures are rethrown, so the code that invoked the
 * handler sees the broken connection and no reply is written.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;
using Thrift.Transport.Client;
using Thrift.Transport.Server;
using Thrift.Processor;


namespace QualeRo
{
  internal partial class LocalService {
    public partial class AsyncProcessor : Thrift.Processor.ITAsyncProcessor
    {
      /// <summary>
      /// Handles getCentralRevision by passing the instance, project, branch and revision
      /// identifiers straight to the implementation and returning its value as Success. This call
      /// declares no application error, so any failure in the implementation, even a QualeRoError,
      /// reaches the generic catch and becomes an internal-error exception.
      /// </summary>
      public async Task getCentralRevision_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        // The argument struct is created and read before the try block. A protocol or transport
        // error while decoding it therefore leaves this method before any reply header has been
        // written.
        getCentralRevisionArgs args = new getCentralRevisionArgs();
        await args.ReadAsync(iprot, cancellationToken);
        // Reading the message end finishes the whole request before the handler starts writing to
        // the output protocol.
        await iprot.ReadMessageEndAsync(cancellationToken);
        // The result struct is created up front. Success is set only when the implementation
        // returns, and the struct is serialized only on the success path.
        getCentralRevisionResult result = new getCentralRevisionResult();
        try
        {
          result.Success = await _iAsync.getCentralRevisionAsync(args.InstanceUUID, args.ProjectUUID, args.BranchID, args.RevisionID, cancellationToken);
          // The reply header reuses the incoming seqid and the call's name, so the client can pair
          // this reply with its pending request.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getCentralRevision", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          // A transport failure means the connection itself is unusable. No exception reply is
          // attempted, and the error propagates to whatever invoked the handler.
          throw;
        }
        catch (Exception ex)
        {
          // The full exception text, including the stack trace, goes only to the process's
          // standard error stream. None of it is sent to the client.
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          // The client receives only a fixed InternalError message. Details of the original
          // exception never cross the wire.
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          // The Exception message type tells the client to decode a TApplicationException instead
          // of the result struct. It still carries the same seqid, so the failing call can be
          // identified.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getCentralRevision", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        // Both the reply path and the exception path fall through to here. Ending the message and
        // flushing the transport is what sends the reply, and without the flush the bytes can stay
        // buffered.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles checkCentralDownloadCompleted. Its only argument is the download path, and the
      /// implementation's answer is returned as Success. With no declared error, any exception from
      /// the check becomes an internal-error exception message.
      /// </summary>
      public async Task checkCentralDownloadCompleted_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        checkCentralDownloadCompletedArgs args = new checkCentralDownloadCompletedArgs();
        // DownloadPath is read here and passed on unchanged. This handler does no checking of the
        // path.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkCentralDownloadCompletedResult result = new checkCentralDownloadCompletedResult();
        try
        {
          // The awaited result is assigned before the header is written. A throwing implementation
          // therefore leaves nothing written, and the catch can start a clean exception message.
          result.Success = await _iAsync.checkCentralDownloadCompletedAsync(args.DownloadPath, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkCentralDownloadCompleted", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          // Rethrowing keeps the original transport exception and its stack, so connection loss is
          // handled outside the processor.
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          // The same fixed text is used for every call, so the client cannot tell which failure
          // occurred beyond the method name in the header.
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkCentralDownloadCompleted", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles checkCentralUploadComplete. The server UUID, project UUID and event ID are
      /// forwarded to the implementation in that order, and its answer is returned as Success.
      /// </summary>
      public async Task checkCentralUploadComplete_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        checkCentralUploadCompleteArgs args = new checkCentralUploadCompleteArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkCentralUploadCompleteResult result = new checkCentralUploadCompleteResult();
        try
        {
          // The argument order must match the parameter order of checkCentralUploadCompleteAsync,
          // because all three are passed positionally.
          result.Success = await _iAsync.checkCentralUploadCompleteAsync(args.ServerUUID, args.ProjectUUID, args.EventID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkCentralUploadComplete", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          // Exceptions other than transport errors end here, whether they come from the
          // implementation or from writing the reply.
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkCentralUploadComplete", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getAvailableTokens. The request carries no call arguments, but the empty argument
      /// struct is still read, so that the input protocol consumes the request body.
      /// </summary>
      public async Task getAvailableTokens_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getAvailableTokensArgs args = new getAvailableTokensArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getAvailableTokensResult result = new getAvailableTokensResult();
        try
        {
          // The inner try separates the declared QualeRoError from unexpected failures. Only the
          // declared error is turned into a normal reply; everything else falls through to the
          // outer catches.
          try
          {
            // The cancellation token is the only value passed in, because the call takes no
            // parameters from the request.
            result.Success = await _iAsync.getAvailableTokensAsync(cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // When a QualeRoError is caught, Success is never assigned, so the reply carries the
            // error alone and the client raises it as a typed exception.
            result.Error = cex;
          }
          // This header is written on both inner outcomes, a value or a declared error, so the
          // message type is Reply in either case.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getAvailableTokens", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getAvailableTokens", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getQuoteCost. The service name and its parameters are forwarded unchanged, and the
      /// price returned by the implementation goes back as Success.
      /// </summary>
      public async Task getQuoteCost_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getQuoteCostArgs args = new getQuoteCostArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getQuoteCostResult result = new getQuoteCostResult();
        try
        {
          try
          {
            // The parameters object read from the request is handed on as it is. Any checking of
            // its contents is left to the implementation.
            result.Success = await _iAsync.getQuoteCostAsync(args.ServiceName, args.Parameters, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // A pricing failure reported as QualeRoError reaches the client as a typed error
            // instead of an internal error.
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getQuoteCost", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getQuoteCost", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles acceptQuoteAndGetTicketId. It takes the same service name and parameter arguments
      /// as getQuoteCost and returns the implementation's result as Success.
      /// </summary>
      public async Task acceptQuoteAndGetTicketId_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        acceptQuoteAndGetTicketIdArgs args = new acceptQuoteAndGetTicketIdArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        acceptQuoteAndGetTicketIdResult result = new acceptQuoteAndGetTicketIdResult();
        try
        {
          try
          {
            // This handler does not check that the parameters match an earlier getQuoteCost call.
            // That relationship, if any, belongs to the implementation.
            result.Success = await _iAsync.acceptQuoteAndGetTicketIdAsync(args.ServiceName, args.Parameters, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // When acceptance fails with a QualeRoError, the error is sent in a normal Reply and
            // Success stays unset.
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("acceptQuoteAndGetTicketId", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("acceptQuoteAndGetTicketId", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getTicket. The service name and parameters are forwarded, and the implementation's
      /// value is returned as Success, with declared QualeRoError failures sent as a typed error.
      /// </summary>
      public async Task getTicket_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getTicketArgs args = new getTicketArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getTicketResult result = new getTicketResult();
        try
        {
          try
          {
            // The shape of the arguments is identical to the two quote calls. Only the
            // implementation method and the reply name differ.
            result.Success = await _iAsync.getTicketAsync(args.ServiceName, args.Parameters, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getTicket", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          // The reply name is written literally in each handler, so renaming a call means changing
          // both the reply header and the exception header.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getTicket", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getRights for one product name. The implementation's value is returned as Success,
      /// and a QualeRoError is sent inside the reply instead of as a failure.
      /// </summary>
      public async Task getRights_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getRightsArgs args = new getRightsArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getRightsResult result = new getRightsResult();
        try
        {
          try
          {
            // ProductName is the only argument read from the request.
            result.Success = await _iAsync.getRightsAsync(args.ProductName, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getRights", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getRights", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles registerAsCurrent by forwarding the product code and computer id and returning the
      /// implementation's value as Success.
      /// </summary>
      public async Task registerAsCurrent_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        registerAsCurrentArgs args = new registerAsCurrentArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        registerAsCurrentResult result = new registerAsCurrentResult();
        try
        {
          try
          {
            // A QualeRoError raised during registration is turned into result.Error below instead
            // of being logged.
            result.Success = await _iAsync.registerAsCurrentAsync(args.ProductCode, args.ComputerId, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("registerAsCurrent", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("registerAsCurrent", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles checkIfStillCurrent. It adds a session id to the product code and computer id used
      /// by registerAsCurrent and returns the implementation's answer as Success.
      /// </summary>
      public async Task checkIfStillCurrent_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        checkIfStillCurrentArgs args = new checkIfStillCurrentArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkIfStillCurrentResult result = new checkIfStillCurrentResult();
        try
        {
          try
          {
            // The three arguments are passed positionally in the order product code, computer id,
            // session id.
            result.Success = await _iAsync.checkIfStillCurrentAsync(args.ProductCode, args.ComputerId, args.SessionId, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // Only one of Success and Error ends up set on the result, because the assignment to
            // Success is skipped when the call throws.
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkIfStillCurrent", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkIfStillCurrent", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getEntitlement with a product name, a version and the AlwaysShowPoolSelection
      /// flag. It declares no application error, so every exception except a transport failure
      /// becomes an internal-error message.
      /// </summary>
      public async Task getEntitlement_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getEntitlementArgs args = new getEntitlementArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getEntitlementResult result = new getEntitlementResult();
        try
        {
          // The boolean flag is forwarded unchanged alongside the name and version.
          result.Success = await _iAsync.getEntitlementAsync(args.ProductName, args.Version, args.AlwaysShowPoolSelection, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getEntitlement", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getEntitlement", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getEntitlementForScriptInstall. A single file name is forwarded, and the
      /// implementation's value is returned as Success.
      /// </summary>
      public async Task getEntitlementForScriptInstall_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getEntitlementForScriptInstallArgs args = new getEntitlementForScriptInstallArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getEntitlementForScriptInstallResult result = new getEntitlementForScriptInstallResult();
        try
        {
          // As with getEntitlement, there is no inner catch here, so the client gets either a
          // value or a generic internal error.
          result.Success = await _iAsync.getEntitlementForScriptInstallAsync(args.FileName, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getEntitlementForScriptInstall", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getEntitlementForScriptInstall", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles getLicenses for the applications listed in the request and returns the
      /// implementation's value as Success.
      /// </summary>
      public async Task getLicenses_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        getLicensesArgs args = new getLicensesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getLicensesResult result = new getLicensesResult();
        try
        {
          // The Applications argument is passed as read. Its empty or null handling is decided by
          // the implementation.
          result.Success = await _iAsync.getLicensesAsync(args.Applications, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getLicenses", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("getLicenses", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles acquireLicenses. Its argument and reply shape match getLicenses; only the
      /// implementation method and the reply name differ.
      /// </summary>
      public async Task acquireLicenses_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        acquireLicensesArgs args = new acquireLicensesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        acquireLicensesResult result = new acquireLicensesResult();
        try
        {
          // Any exception thrown while acquiring licences is reported to the client only as a
          // generic internal error, because this call declares no typed error.
          result.Success = await _iAsync.acquireLicensesAsync(args.Applications, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("acquireLicenses", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("acquireLicenses", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles releaseLicenses for the listed applications and returns the implementation's value
      /// as Success.
      /// </summary>
      public async Task releaseLicenses_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        releaseLicensesArgs args = new releaseLicensesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        releaseLicensesResult result = new releaseLicensesResult();
        try
        {
          // The handler does not check that the applications were acquired earlier through
          // acquireLicenses. It only relays the call.
          result.Success = await _iAsync.releaseLicensesAsync(args.Applications, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("releaseLicenses", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("releaseLicenses", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles checkinLicenses for the listed applications and returns the implementation's value
      /// as Success, with unexpected failures sent as an internal-error exception.
      /// </summary>
      public async Task checkinLicenses_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        checkinLicensesArgs args = new checkinLicensesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkinLicensesResult result = new checkinLicensesResult();
        try
        {
          // Like the other licence calls, this call has no inner catch, so a QualeRoError here
          // would also become an internal error.
          result.Success = await _iAsync.checkinLicensesAsync(args.Applications, cancellationToken);
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkinLicenses", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("checkinLicenses", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Handles logActivity. It forwards the event class, type, name, version, parameters and file
      /// names. The call returns no value, so its result struct carries at most an Error.
      /// </summary>
      public async Task logActivity_ProcessAsync(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot, CancellationToken cancellationToken)
      {
        logActivityArgs args = new logActivityArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        logActivityResult result = new logActivityResult();
        try
        {
          try
          {
            // The awaited call produces no value to store. Success is never set, and a normal
            // completion is answered with an empty result.
            await _iAsync.logActivityAsync(args.EventClass, args.EventType, args.EventName, args.Version, args.Parameters, args.Filenames, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // A QualeRoError from logging is sent back as a typed error inside a normal reply.
            result.Error = cex;
          }
          // A Reply is still written after a void call, so the client waits for and receives an
          // acknowledgement even when nothing is returned.
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("logActivity", Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (Thrift.Transport.TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new Thrift.Protocol.Entities.TMessage("logActivity", Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        // As in every handler, the message end and flush here send either the acknowledgement or
        // the internal-error exception.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

    }

  }
}
