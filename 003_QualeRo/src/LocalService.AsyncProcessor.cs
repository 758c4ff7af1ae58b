/*
 * The core of the local service processor: the map from message name to process method, the
 * dispatch of each incoming message, and the process methods of the calls from isSiteOnline,
 * isSignedIn and logApplicationIsAlive on, written as those in LocalService.cs and
 * LocalService.StatusTokenAndLicenceCalls.cs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;

namespace QualeRo
{
  internal partial class LocalService
  {
    public partial class AsyncProcessor : ITAsyncProcessor
    {
      /// <summary>
      /// The handler that every process method below forwards its decoded arguments to. It is
      /// assigned once, in the constructor, and never replaced, so all calls served by one
      /// processor share one handler instance and whatever state that handler keeps.
      /// </summary>
      private readonly IAsync _iAsync;

      /// <summary>
      /// Reads one call's arguments and answers it under the given sequence id.
      /// </summary>
      protected delegate Task ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken);

      /// <summary>
      /// Maps each message name a client may send to the method that answers it.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Fills the whole dispatch table at construction, so ProcessAsync only ever reads
      /// processMap_ afterwards. The handler is stored without a null check; a null handler would
      /// first show up on a dispatched call, as a NullReferenceException that lands in that call's
      /// generic catch and reaches the client as an InternalError exception message.
      /// </summary>
      public AsyncProcessor(IAsync iAsync)
      {
        _iAsync = iAsync;
        // Keys must equal the wire message name exactly, because the dictionary uses the default
        // ordinal, case-sensitive comparer: a request named "IsSiteOnline" would miss this entry
        // and be answered as an unknown method. The indexer replaces the value on a repeated key
        // instead of throwing, so if a name were registered twice the later method would win
        // without any error.
        processMap_["isSiteOnline"] = isSiteOnline_ProcessAsync;
        processMap_["isSignedIn"] = isSignedIn_ProcessAsync;
        processMap_["forceSignIn"] = forceSignIn_ProcessAsync;
        processMap_["forceSignInForProductAndVersion"] = forceSignInForProductAndVersion_ProcessAsync;
        processMap_["signInAsAService"] = signInAsAService_ProcessAsync;
        processMap_["forceSignInForProductAndVersionWithLicenseSurrender"] = forceSignInForProductAndVersionWithLicenseSurrender_ProcessAsync;
        processMap_["signIn"] = signIn_ProcessAsync;
        processMap_["signOut"] = signOut_ProcessAsync;
        processMap_["getExternalId"] = getExternalId_ProcessAsync;
        processMap_["getEmail"] = getEmail_ProcessAsync;
        processMap_["getName"] = getName_ProcessAsync;
        processMap_["getAPIKey"] = getAPIKey_ProcessAsync;
        processMap_["getViewUrl"] = getViewUrl_ProcessAsync;
        processMap_["getViewServiceUrl"] = getViewServiceUrl_ProcessAsync;
        processMap_["getOAuth2Token"] = getOAuth2Token_ProcessAsync;
        processMap_["getCentralServers"] = getCentralServers_ProcessAsync;
        processMap_["authorizeCentralInstance"] = authorizeCentralInstance_ProcessAsync;
        processMap_["publishCentralProject"] = publishCentralProject_ProcessAsync;
        processMap_["getCentralPublishPath"] = getCentralPublishPath_ProcessAsync;
        processMap_["selectAndDownloadCentralProject"] = selectAndDownloadCentralProject_ProcessAsync;
        processMap_["getCentralRevision"] = getCentralRevision_ProcessAsync;
        processMap_["checkCentralDownloadCompleted"] = checkCentralDownloadCompleted_ProcessAsync;
        processMap_["checkCentralUploadComplete"] = checkCentralUploadComplete_ProcessAsync;
        processMap_["getAvailableTokens"] = getAvailableTokens_ProcessAsync;
        processMap_["getQuoteCost"] = getQuoteCost_ProcessAsync;
        processMap_["acceptQuoteAndGetTicketId"] = acceptQuoteAndGetTicketId_ProcessAsync;
        processMap_["getTicket"] = getTicket_ProcessAsync;
        processMap_["getRights"] = getRights_ProcessAsync;
        processMap_["registerAsCurrent"] = registerAsCurrent_ProcessAsync;
        processMap_["checkIfStillCurrent"] = checkIfStillCurrent_ProcessAsync;
        processMap_["getEntitlement"] = getEntitlement_ProcessAsync;
        processMap_["getEntitlementForScriptInstall"] = getEntitlementForScriptInstall_ProcessAsync;
        processMap_["getLicenses"] = getLicenses_ProcessAsync;
        processMap_["acquireLicenses"] = acquireLicenses_ProcessAsync;
        processMap_["releaseLicenses"] = releaseLicenses_ProcessAsync;
        processMap_["checkinLicenses"] = checkinLicenses_ProcessAsync;
        processMap_["logActivity"] = logActivity_ProcessAsync;
        processMap_["logApplicationIsAlive"] = logApplicationIsAlive_ProcessAsync;
        processMap_["getProfileUrl"] = getProfileUrl_ProcessAsync;
        processMap_["getSubscriptionsUrl"] = getSubscriptionsUrl_ProcessAsync;
        processMap_["getPurchaseUrl"] = getPurchaseUrl_ProcessAsync;
        processMap_["authenticateAndNavigate"] = authenticateAndNavigate_ProcessAsync;
        processMap_["getExternalAppRunPermission"] = getExternalAppRunPermission_ProcessAsync;
        processMap_["renderServerImage"] = renderServerImage_ProcessAsync;
        processMap_["checkForSoftwareUpdates"] = checkForSoftwareUpdates_ProcessAsync;
        processMap_["openCompliance"] = openCompliance_ProcessAsync;
        processMap_["openComplianceEx"] = openComplianceEx_ProcessAsync;
        processMap_["closeCompliance"] = closeCompliance_ProcessAsync;
        processMap_["closeComplianceEx"] = closeComplianceEx_ProcessAsync;
        processMap_["checkIsCompliant"] = checkIsCompliant_ProcessAsync;
        processMap_["checkIsCompliantEx"] = checkIsCompliantEx_ProcessAsync;
        processMap_["surrenderLicenseKeys"] = surrenderLicenseKeys_ProcessAsync;
        processMap_["getMXDepositInfo"] = getMXDepositInfo_ProcessAsync;
        processMap_["navigateToMXDeposit"] = navigateToMXDeposit_ProcessAsync;
        processMap_["selectLeapfrogEntitlement"] = selectLeapfrogEntitlement_ProcessAsync;
        processMap_["getSelectedLeapfrogEntitlement"] = getSelectedLeapfrogEntitlement_ProcessAsync;
        processMap_["sendGenericRequestToBrowser"] = sendGenericRequestToBrowser_ProcessAsync;
        processMap_["getResponseForGenericRequest"] = getResponseForGenericRequest_ProcessAsync;
        processMap_["leapfrogStartupChecks"] = leapfrogStartupChecks_ProcessAsync;
        processMap_["getGeoscienceObjectService"] = getGeoscienceObjectService_ProcessAsync;
        processMap_["checkGeoscienceObjectServiceHealth"] = checkGeoscienceObjectServiceHealth_ProcessAsync;
        processMap_["isGeoscienceObjectServiceUserAuthenticated"] = isGeoscienceObjectServiceUserAuthenticated_ProcessAsync;
        processMap_["getGeoscienceObjectPublishCachePath"] = getGeoscienceObjectPublishCachePath_ProcessAsync;
        processMap_["uploadGeoscienceObject"] = uploadGeoscienceObject_ProcessAsync;
        processMap_["checkGeoscienceObjectUploadCompleted"] = checkGeoscienceObjectUploadCompleted_ProcessAsync;
        processMap_["selectAndDownloadGeoscienceObjects"] = selectAndDownloadGeoscienceObjects_ProcessAsync;
        processMap_["checkGeoscienceObjectDownloadCompleted"] = checkGeoscienceObjectDownloadCompleted_ProcessAsync;
        // This is the last of the 68 registrations. ProcessAsync finds methods only through this
        // map and never by reflection, so a new call needs an entry here as well as its process
        // method, or it is answered as an unknown method.
        processMap_["getWorkspaces"] = getWorkspaces_ProcessAsync;
      }

      /// <summary>
      /// Reads one message header and hands the call to its method. A name with no method is skipped
      /// and answered with an UnknownMethod exception. Returns false once the connection is gone.
      /// </summary>
      public async Task<bool> ProcessAsync(TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        try
        {
          // Only the name and SeqID of the header are used below. The message type is not
          // inspected, so dispatch depends on the name alone.
          var msg = await iprot.ReadMessageBeginAsync(cancellationToken);
          // On a miss, TryGetValue leaves fn at its default of null, and the check below turns
          // that into the unknown-method reply.
          processMap_.TryGetValue(msg.Name, out ProcessFunction fn);
          if (fn == null)
          {
            // The argument struct of an unknown call must still be consumed. Otherwise, on a
            // connection that carries further messages, its bytes would be read as the start of
            // the next message header. SkipAsync walks the struct by its field type tags, so it
            // needs no schema for the call.
            await TProtocolUtil.SkipAsync(iprot, TType.Struct, cancellationToken);
            await iprot.ReadMessageEndAsync(cancellationToken);
            // The received name is put into the text so the client can see which call was
            // rejected. For example, a request named "fooBar" gives the text "Invalid method name:
            // 'fooBar'".
            var x = new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            // The header is written with the request's own name and SeqID and with type Exception,
            // so the client can match the failure to its pending call. Continuing the example, a
            // request "fooBar" with seqid 7 is answered by an Exception message "fooBar", 7.
            await oprot.WriteMessageBeginAsync(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID), cancellationToken);
            await x.WriteAsync(oprot, cancellationToken);
            await oprot.WriteMessageEndAsync(cancellationToken);
            await oprot.Transport.FlushAsync(cancellationToken);
            // True keeps the connection in service. An unknown name fails only that one call, and
            // the reply above has already been flushed.
            return true;
          }
          // The process method reads the rest of the message, runs the handler, and writes and
          // flushes its own reply. Nothing is left for this method to do after it returns.
          await fn(msg.SeqID, iprot, oprot, cancellationToken);
        }
        catch (IOException)
        {
          // An IOException while reading or writing means the connection can no longer be used, so
          // false tells the caller to stop serving it. Other exceptions are not caught here and
          // reach the caller. These include a TTransportException rethrown by a process method and
          // any error thrown while a process method reads its arguments.
          return false;
        }
        // Reached after a successful call and also after a call whose handler failed, because such
        // a failure has already been written to the client as a Reply or an Exception message.
        return true;
      }

      /// <summary>
      /// Decodes the call's arguments, awaits isSiteOnlineAsync on the handler and writes the
      /// outcome under the caller's seqid. The other process methods here follow the same read,
      /// call, write sequence. They differ only in which argument fields they pass and in whether a
      /// QualeRoError becomes a declared error inside a Reply or falls through to the generic
      /// InternalError path.
      /// </summary>
      public async Task isSiteOnline_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        // The arguments are read before any try block. A malformed or truncated request therefore
        // throws straight out of this method with no reply, and since nothing has been written to
        // oprot yet, the output stream is left untouched.
        isSiteOnlineArgs args = new isSiteOnlineArgs();
        // No field of args is used afterwards. The struct is read only to move the input past it,
        // so that ReadMessageEndAsync and the next message start at the right place.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        // The result struct is created up front. It is written on the normal path whether its
        // Success value or its Error field was filled.
        isSiteOnlineResult result = new isSiteOnlineResult();
        try
        {
          // Only QualeRoError is caught at this inner level. It is copied into result.Error and
          // the call still ends as an ordinary Reply, so the client receives the declared error
          // instead of an application exception.
          try
          {
            result.Success = await _iAsync.isSiteOnlineAsync(cancellationToken);
          }
          catch (QualeRoError cex)
          {
            // When this branch runs, Success was never assigned, because the awaited call threw
            // before the assignment.
            result.Error = cex;
          }
          // The Reply header is written only after the handler has finished. A handler failure can
          // therefore never leave a half-started Reply on the wire.
          await oprot.WriteMessageBeginAsync(new TMessage("isSiteOnline", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          // A broken transport cannot carry an error reply, so this exception is rethrown instead
          // of being reported as an internal error. ProcessAsync catches only IOException, so it
          // passes on to ProcessAsync's caller.
          throw;
        }
        catch (Exception ex)
        {
          // Every other failure is logged in full, with type, message and stack trace, to standard
          // error only. Examples are an unexpected exception type from the handler or an error
          // while serializing the result.
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          // The client receives only the generic InternalError type with the fixed text " Internal
          // error.", leading space included as written. None of the exception's details leave the
          // process.
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("isSiteOnline", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        // Both paths run this: the message is closed and the transport flushed whether a Reply or
        // an Exception was written. Without the flush, buffered bytes could stay in the transport
        // and the client would keep waiting.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Has the same shape as isSiteOnline_ProcessAsync. The handler's boolean or a QualeRoError
      /// travels back in one Reply, and any other non-transport exception becomes an InternalError
      /// exception message.
      /// </summary>
      public async Task isSignedIn_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        isSignedInArgs args = new isSignedInArgs();
        // The argument struct is consumed even though no field of it is passed on, which keeps the
        // input stream aligned for the next request.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        isSignedInResult result = new isSignedInResult();
        try
        {
          try
          {
            // The awaited value goes into Success only if the handler completes. If it throws a
            // QualeRoError, the catch below fills Error instead.
            result.Success = await _iAsync.isSignedInAsync(cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("isSignedIn", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("isSignedIn", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Unlike the two methods above, this one has no inner catch. Any exception from the handler,
      /// a QualeRoError included, skips the Reply and goes to the generic catch, so the client sees
      /// an InternalError exception message instead of a declared error. On success, nothing is set
      /// on result, and the Reply is an empty acknowledgement.
      /// </summary>
      public async Task logApplicationIsAlive_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        logApplicationIsAliveArgs args = new logApplicationIsAliveArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        logApplicationIsAliveResult result = new logApplicationIsAliveResult();
        try
        {
          // ProductCode and Parameters are passed on exactly as decoded, with no check here, so
          // null or empty values reach the handler unchanged. The handler's return is only
          // awaited, and nothing from it goes into result.
          await _iAsync.logApplicationIsAliveAsync(args.ProductCode, args.Parameters, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("logApplicationIsAlive", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("logApplicationIsAlive", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the string from getProfileUrlAsync in Success, or a thrown QualeRoError in Error.
      /// Both cases are sent as a normal Reply message.
      /// </summary>
      public async Task getProfileUrl_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getProfileUrlArgs args = new getProfileUrlArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getProfileUrlResult result = new getProfileUrlResult();
        try
        {
          try
          {
            // The call takes no argument fields. The args read above only consumes the request
            // body.
            result.Success = await _iAsync.getProfileUrlAsync(cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("getProfileUrl", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getProfileUrl", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Same pattern as getProfileUrl_ProcessAsync: the handler's value or its QualeRoError goes
      /// back in the Reply, and any other non-transport exception becomes an InternalError
      /// exception message.
      /// </summary>
      public async Task getSubscriptionsUrl_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getSubscriptionsUrlArgs args = new getSubscriptionsUrlArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getSubscriptionsUrlResult result = new getSubscriptionsUrlResult();
        try
        {
          try
          {
            // No argument fields are forwarded, so the reply depends only on the handler and the
            // state it keeps.
            result.Success = await _iAsync.getSubscriptionsUrlAsync(cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("getSubscriptionsUrl", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getSubscriptionsUrl", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Differs from the two URL calls above only in that it forwards one decoded argument,
      /// Rights, to the handler.
      /// </summary>
      public async Task getPurchaseUrl_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getPurchaseUrlArgs args = new getPurchaseUrlArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getPurchaseUrlResult result = new getPurchaseUrlResult();
        try
        {
          try
          {
            // Rights is passed on as read, without validation, so the handler receives whatever
            // the client sent, including null if that field was absent.
            result.Success = await _iAsync.getPurchaseUrlAsync(args.Rights, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("getPurchaseUrl", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getPurchaseUrl", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// The handler returns nothing, so result can carry only an Error. A Reply with no Error set
      /// tells the client the call completed, and a QualeRoError goes back in the same Reply as a
      /// declared error.
      /// </summary>
      public async Task authenticateAndNavigate_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        authenticateAndNavigateArgs args = new authenticateAndNavigateArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        authenticateAndNavigateResult result = new authenticateAndNavigateResult();
        try
        {
          try
          {
            // Only the Url field is forwarded. Whatever the handler does with it finishes before
            // the Reply is written, because the call is awaited.
            await _iAsync.authenticateAndNavigateAsync(args.Url, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("authenticateAndNavigate", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("authenticateAndNavigate", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards three string arguments and returns the handler's answer in Success. A
      /// QualeRoError comes back as a declared error in the Reply.
      /// </summary>
      public async Task getExternalAppRunPermission_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getExternalAppRunPermissionArgs args = new getExternalAppRunPermissionArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getExternalAppRunPermissionResult result = new getExternalAppRunPermissionResult();
        try
        {
          try
          {
            // The arguments are positional, ProgID, then AppExeFile, then GeoDistDll. Their order
            // must match the handler's parameter list, because swapping two arguments of the same
            // type would still compile.
            result.Success = await _iAsync.getExternalAppRunPermissionAsync(args.ProgID, args.AppExeFile, args.GeoDistDll, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("getExternalAppRunPermission", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getExternalAppRunPermission", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards the largest argument list in this class, eleven decoded values, and returns the
      /// handler's result in Success.
      /// </summary>
      public async Task renderServerImage_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        renderServerImageArgs args = new renderServerImageArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        renderServerImageResult result = new renderServerImageResult();
        try
        {
          try
          {
            // The values go on in this order: Type, Url, LayerId, the four bounds Minx, Miny,
            // Maxx, Maxy, then CoordSystem, ImageType, Width and Height. No range checks are done
            // here, so a box with Minx greater than Maxx, or a Width of zero, reaches the handler
            // unchanged, and the handler decides how such input is answered.
            result.Success = await _iAsync.renderServerImageAsync(args.Type, args.Url, args.LayerId, args.Minx, args.Miny, args.Maxx, args.Maxy, args.CoordSystem, args.ImageType, args.Width, args.Height, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("renderServerImage", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("renderServerImage", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// A call with no return value that keeps the declared-error path: the Reply either is empty
      /// or carries the QualeRoError the handler threw.
      /// </summary>
      public async Task checkForSoftwareUpdates_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkForSoftwareUpdatesArgs args = new checkForSoftwareUpdatesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkForSoftwareUpdatesResult result = new checkForSoftwareUpdatesResult();
        try
        {
          try
          {
            // InstallCode, Version and Silent are passed through. Whatever Silent changes is up to
            // the handler, since this method only waits for it to finish.
            await _iAsync.checkForSoftwareUpdatesAsync(args.InstallCode, args.Version, args.Silent, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("checkForSoftwareUpdates", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkForSoftwareUpdates", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Has no result value and no inner catch. The Reply is always empty, and any handler
      /// exception becomes an InternalError exception message.
      /// </summary>
      public async Task openCompliance_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        openComplianceArgs args = new openComplianceArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        openComplianceResult result = new openComplianceResult();
        try
        {
          // Four fields are forwarded: ApplicationName, ApplicationVersion, Pid and Metadata. A
          // QualeRoError thrown here is not kept as a declared error; it is logged and reported as
          // an internal error like any other exception.
          await _iAsync.openComplianceAsync(args.ApplicationName, args.ApplicationVersion, args.Pid, args.Metadata, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("openCompliance", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("openCompliance", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Does the same as openCompliance_ProcessAsync, but takes a collection of applications in
      /// one call instead of a single name, version and pid.
      /// </summary>
      public async Task openComplianceEx_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        openComplianceExArgs args = new openComplianceExArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        openComplianceExResult result = new openComplianceExResult();
        try
        {
          // Applications and Metadata are forwarded as decoded. An empty or null Applications
          // value is not rejected at this level.
          await _iAsync.openComplianceExAsync(args.Applications, args.Metadata, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("openComplianceEx", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("openComplianceEx", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes ApplicationName and Pid and returns an empty Reply. A handler exception of any type
      /// other than TTransportException becomes an InternalError exception message.
      /// </summary>
      public async Task closeCompliance_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        closeComplianceArgs args = new closeComplianceArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        closeComplianceResult result = new closeComplianceResult();
        try
        {
          // The Pid passed here is the field decoded from this request. This method does not check
          // it against any pid given to openCompliance.
          await _iAsync.closeComplianceAsync(args.ApplicationName, args.Pid, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("closeCompliance", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("closeCompliance", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Closes by collection, with the same reply behaviour as closeCompliance_ProcessAsync: an
      /// empty Reply on success and an InternalError exception message on any handler failure.
      /// </summary>
      public async Task closeComplianceEx_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        closeComplianceExArgs args = new closeComplianceExArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        closeComplianceExResult result = new closeComplianceExResult();
        try
        {
          // Only Applications is forwarded; unlike openComplianceEx, this call has no Metadata
          // argument.
          await _iAsync.closeComplianceExAsync(args.Applications, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("closeComplianceEx", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("closeComplianceEx", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's answer in Success. A QualeRoError is reported as a declared error,
      /// so a failed check is not mixed up with an internal error.
      /// </summary>
      public async Task checkIsCompliant_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkIsCompliantArgs args = new checkIsCompliantArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkIsCompliantResult result = new checkIsCompliantResult();
        try
        {
          try
          {
            // Only ApplicationName is used. The check concerns that name, with no pid or version
            // passed along.
            result.Success = await _iAsync.checkIsCompliantAsync(args.ApplicationName, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("checkIsCompliant", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkIsCompliant", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Has the same signature pattern as checkIsCompliant_ProcessAsync and also passes only
      /// ApplicationName. It differs in the handler method it calls and in its result type.
      /// </summary>
      public async Task checkIsCompliantEx_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkIsCompliantExArgs args = new checkIsCompliantExArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkIsCompliantExResult result = new checkIsCompliantExResult();
        try
        {
          try
          {
            // On a QualeRoError, Success stays unassigned and Error is set. The same Reply header
            // follows in both cases.
            result.Success = await _iAsync.checkIsCompliantExAsync(args.ApplicationName, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("checkIsCompliantEx", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkIsCompliantEx", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Has no declared-error path: the handler's value goes into Success, and every non-transport
      /// exception becomes an InternalError exception message.
      /// </summary>
      public async Task surrenderLicenseKeys_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        surrenderLicenseKeysArgs args = new surrenderLicenseKeysArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        surrenderLicenseKeysResult result = new surrenderLicenseKeysResult();
        try
        {
          // ListOfLicenseKeys is forwarded whole. Whether an empty list is accepted depends on the
          // handler, since nothing here checks its length.
          result.Success = await _iAsync.surrenderLicenseKeysAsync(args.ListOfLicenseKeys, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("surrenderLicenseKeys", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("surrenderLicenseKeys", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Passes ProductName and Version, and returns the handler's value or its QualeRoError inside
      /// a Reply.
      /// </summary>
      public async Task getMXDepositInfo_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getMXDepositInfoArgs args = new getMXDepositInfoArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getMXDepositInfoResult result = new getMXDepositInfoResult();
        try
        {
          try
          {
            // The assignment to Success runs only if the awaited call completes. After a
            // QualeRoError, only Error is set on the result that is written.
            result.Success = await _iAsync.getMXDepositInfoAsync(args.ProductName, args.Version, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("getMXDepositInfo", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getMXDepositInfo", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// A call with no return value and with a declared error: the Reply carries Error only if the
      /// handler threw a QualeRoError.
      /// </summary>
      public async Task navigateToMXDeposit_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        navigateToMXDepositArgs args = new navigateToMXDepositArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        navigateToMXDepositResult result = new navigateToMXDepositResult();
        try
        {
          try
          {
            // ProductName, Version, Type and Id are passed in this order, matching the handler's
            // parameter order.
            await _iAsync.navigateToMXDepositAsync(args.ProductName, args.Version, args.Type, args.Id, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("navigateToMXDeposit", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("navigateToMXDeposit", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Writes the handler's value in Success. Without an inner catch, a handler failure of any
      /// kind reaches the client as an InternalError exception message.
      /// </summary>
      public async Task selectLeapfrogEntitlement_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        selectLeapfrogEntitlementArgs args = new selectLeapfrogEntitlementArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        selectLeapfrogEntitlementResult result = new selectLeapfrogEntitlementResult();
        try
        {
          // Features, HardwareId and AppVersion are forwarded without any checks at this level.
          result.Success = await _iAsync.selectLeapfrogEntitlementAsync(args.Features, args.HardwareId, args.AppVersion, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("selectLeapfrogEntitlement", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("selectLeapfrogEntitlement", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes no argument fields and returns whatever the handler reports as selected. The args
      /// read only consumes the request body.
      /// </summary>
      public async Task getSelectedLeapfrogEntitlement_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getSelectedLeapfrogEntitlementArgs args = new getSelectedLeapfrogEntitlementArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getSelectedLeapfrogEntitlementResult result = new getSelectedLeapfrogEntitlementResult();
        try
        {
          // Any exception here skips the Reply header below, so the client receives either a
          // complete Reply or an Exception message, not both.
          result.Success = await _iAsync.getSelectedLeapfrogEntitlementAsync(cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("getSelectedLeapfrogEntitlement", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getSelectedLeapfrogEntitlement", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// No return value, but it keeps the declared-error path, so a QualeRoError from the handler
      /// reaches the client inside the Reply.
      /// </summary>
      public async Task sendGenericRequestToBrowser_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        sendGenericRequestToBrowserArgs args = new sendGenericRequestToBrowserArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        sendGenericRequestToBrowserResult result = new sendGenericRequestToBrowserResult();
        try
        {
          try
          {
            // Request and RedirectUri are passed on. The Reply is written only after the awaited
            // call finishes, so the client learns that the handler has completed, not whatever
            // later state the handler reports.
            await _iAsync.sendGenericRequestToBrowserAsync(args.Request, args.RedirectUri, cancellationToken);
          }
          catch (QualeRoError cex)
          {
            result.Error = cex;
          }
          await oprot.WriteMessageBeginAsync(new TMessage("sendGenericRequestToBrowser", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("sendGenericRequestToBrowser", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes only RedirectUri, the same field that sendGenericRequestToBrowser passes alongside
      /// its request. It returns the handler's value in Success.
      /// </summary>
      public async Task getResponseForGenericRequest_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getResponseForGenericRequestArgs args = new getResponseForGenericRequestArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getResponseForGenericRequestResult result = new getResponseForGenericRequestResult();
        try
        {
          // There is no inner catch here, so a failure in the handler reaches the client as an
          // InternalError exception message rather than as a declared error.
          result.Success = await _iAsync.getResponseForGenericRequestAsync(args.RedirectUri, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("getResponseForGenericRequest", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getResponseForGenericRequest", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards two values from the request and returns the handler's result. Any exception other
      /// than TTransportException is reported as an internal error.
      /// </summary>
      public async Task leapfrogStartupChecks_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        leapfrogStartupChecksArgs args = new leapfrogStartupChecksArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        leapfrogStartupChecksResult result = new leapfrogStartupChecksResult();
        try
        {
          // MetricsBody and MetricsHMAC are passed through unchanged. This method does no check on
          // them itself.
          result.Success = await _iAsync.leapfrogStartupChecksAsync(args.MetricsBody, args.MetricsHMAC, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("leapfrogStartupChecks", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("leapfrogStartupChecks", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes no argument fields and writes the handler's value in Success. Failures use only the
      /// generic InternalError path.
      /// </summary>
      public async Task getGeoscienceObjectService_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getGeoscienceObjectServiceArgs args = new getGeoscienceObjectServiceArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getGeoscienceObjectServiceResult result = new getGeoscienceObjectServiceResult();
        try
        {
          // If the handler throws, no Reply header has been written yet, so the catch below can
          // begin an Exception message cleanly.
          result.Success = await _iAsync.getGeoscienceObjectServiceAsync(cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("getGeoscienceObjectService", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getGeoscienceObjectService", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Passes OrganizationUUID and returns the handler's answer. Any handler exception, whatever
      /// its type, is reported only as an internal error.
      /// </summary>
      public async Task checkGeoscienceObjectServiceHealth_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkGeoscienceObjectServiceHealthArgs args = new checkGeoscienceObjectServiceHealthArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkGeoscienceObjectServiceHealthResult result = new checkGeoscienceObjectServiceHealthResult();
        try
        {
          // OrganizationUUID is forwarded as read. An empty or null value is the handler's to deal
          // with.
          result.Success = await _iAsync.checkGeoscienceObjectServiceHealthAsync(args.OrganizationUUID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectServiceHealth", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectServiceHealth", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes the same single field as checkGeoscienceObjectServiceHealth_ProcessAsync and calls a
      /// different handler method. Its error handling is identical.
      /// </summary>
      public async Task isGeoscienceObjectServiceUserAuthenticated_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        isGeoscienceObjectServiceUserAuthenticatedArgs args = new isGeoscienceObjectServiceUserAuthenticatedArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        isGeoscienceObjectServiceUserAuthenticatedResult result = new isGeoscienceObjectServiceUserAuthenticatedResult();
        try
        {
          // The handler's value is written in Success. Any failure skips the Reply entirely and
          // becomes an InternalError exception message.
          result.Success = await _iAsync.isGeoscienceObjectServiceUserAuthenticatedAsync(args.OrganizationUUID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("isGeoscienceObjectServiceUserAuthenticated", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("isGeoscienceObjectServiceUserAuthenticated", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards ProjectUUID and returns the path the handler gives back in Success.
      /// </summary>
      public async Task getGeoscienceObjectPublishCachePath_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getGeoscienceObjectPublishCachePathArgs args = new getGeoscienceObjectPublishCachePathArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getGeoscienceObjectPublishCachePathResult result = new getGeoscienceObjectPublishCachePathResult();
        try
        {
          // No path is built or checked here; the string in Success is exactly what the handler
          // returned.
          result.Success = await _iAsync.getGeoscienceObjectPublishCachePathAsync(args.ProjectUUID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("getGeoscienceObjectPublishCachePath", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getGeoscienceObjectPublishCachePath", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards Metadata to the handler and returns its result. Any exception other than
      /// TTransportException becomes an InternalError exception message.
      /// </summary>
      public async Task uploadGeoscienceObject_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        uploadGeoscienceObjectArgs args = new uploadGeoscienceObjectArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        uploadGeoscienceObjectResult result = new uploadGeoscienceObjectResult();
        try
        {
          // The Reply is written after the awaited handler call returns. What that call includes
          // of the upload itself is up to the handler, since only the result it returns is sent
          // here.
          result.Success = await _iAsync.uploadGeoscienceObjectAsync(args.Metadata, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("uploadGeoscienceObject", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("uploadGeoscienceObject", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes UploadPath, presumably the path a client got from an earlier call, and returns the
      /// handler's answer. This method does not connect the two calls itself.
      /// </summary>
      public async Task checkGeoscienceObjectUploadCompleted_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkGeoscienceObjectUploadCompletedArgs args = new checkGeoscienceObjectUploadCompletedArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkGeoscienceObjectUploadCompletedResult result = new checkGeoscienceObjectUploadCompletedResult();
        try
        {
          // UploadPath is not checked here. The handler's answer for an unknown or empty path is
          // sent back unchanged.
          result.Success = await _iAsync.checkGeoscienceObjectUploadCompletedAsync(args.UploadPath, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectUploadCompleted", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectUploadCompleted", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards Metadata to the handler and returns its result, with the same generic-only error
      /// handling as the upload call above.
      /// </summary>
      public async Task selectAndDownloadGeoscienceObjects_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        selectAndDownloadGeoscienceObjectsArgs args = new selectAndDownloadGeoscienceObjectsArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        selectAndDownloadGeoscienceObjectsResult result = new selectAndDownloadGeoscienceObjectsResult();
        try
        {
          // The handler's value goes into Success. An exception of any type other than
          // TTransportException is logged and sent as an internal error.
          result.Success = await _iAsync.selectAndDownloadGeoscienceObjectsAsync(args.Metadata, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("selectAndDownloadGeoscienceObjects", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("selectAndDownloadGeoscienceObjects", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Takes DownloadPath and returns the handler's answer, with the same structure as
      /// checkGeoscienceObjectUploadCompleted_ProcessAsync.
      /// </summary>
      public async Task checkGeoscienceObjectDownloadCompleted_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        checkGeoscienceObjectDownloadCompletedArgs args = new checkGeoscienceObjectDownloadCompletedArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        checkGeoscienceObjectDownloadCompletedResult result = new checkGeoscienceObjectDownloadCompletedResult();
        try
        {
          // DownloadPath is forwarded as decoded, with no existence or format check at this level.
          result.Success = await _iAsync.checkGeoscienceObjectDownloadCompletedAsync(args.DownloadPath, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectDownloadCompleted", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("checkGeoscienceObjectDownloadCompleted", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards the single field Organization_uuid and writes the handler's value in Success. A
      /// handler failure reaches the client only as an InternalError exception message.
      /// </summary>
      public async Task getWorkspaces_ProcessAsync(int seqid, TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
      {
        getWorkspacesArgs args = new getWorkspacesArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        getWorkspacesResult result = new getWorkspacesResult();
        try
        {
          // The field name Organization_uuid differs in form from the OrganizationUUID used by the
          // calls above. It is the field this call's args type exposes, and it is passed through
          // unchanged.
          result.Success = await _iAsync.getWorkspacesAsync(args.Organization_uuid, cancellationToken);
          await oprot.WriteMessageBeginAsync(new TMessage("getWorkspaces", TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (TTransportException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Console.Error.WriteLine("Error occurred in processor:");
          Console.Error.WriteLine(ex.ToString());
          var x = new TApplicationException(TApplicationException.ExceptionType.InternalError," Internal error.");
          await oprot.WriteMessageBeginAsync(new TMessage("getWorkspaces", TMessageType.Exception, seqid), cancellationToken);
          await x.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        // As in every process method here, the flush is the last step and runs on both the Reply
        // and the Exception path. A TTransportException thrown here or earlier is not caught
        // inside this method.
        await oprot.Transport.FlushAsync(cancellationToken);
      }
    }
  }
}
