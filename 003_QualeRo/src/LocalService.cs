/*
 * Dispatches incoming Thrift calls for the local service: each method reads its call's argument
 * struct from the input protocol, awaits the matching operation on the _iAsync handler, and writes
 * a reply that carries the same sequence id to the output protocol. A QualeRoError from the
 * handler usually travels back inside the result struct as a declared error. Other exceptions are
 * logged to standard error and turned into a TApplicationException reply, and transport failures
 * are rethrown to whatever drives the processor. The message header must already have been read
 * before a method is called, since each one starts at the argument struct and uses the seqid it
 * was given.
 */
namespace QualeRo {
  internal partial class LocalService {
    public partial class AsyncProcessor : global::Thrift.Processor.ITAsyncProcessor {
      /// <summary>
      /// Handles a call that takes no arguments and answers with a bool. The empty argument struct
      /// is still read, so its stop marker is consumed from the input.
      /// </summary>
      public async System.Threading.Tasks.Task forceSignIn_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.forceSignInArgs forceSignInArgs = new LocalService.forceSignInArgs();
        await forceSignInArgs.ReadAsync(iprot, cancellationToken);
        // Finishing the request read before the handler runs leaves the input protocol at the end
        // of this message, whether the handler later succeeds or throws.
        await iprot.ReadMessageEndAsync(cancellationToken);
        // A new result struct is created for each call and holds the outcome that is written back
        // to the client.
        LocalService.forceSignInResult result = new LocalService.forceSignInResult();
        // The outer try covers both the handler call and the writing of the reply, so a
        // non-transport failure in either step ends in an internal-error message.
        try {
          try {
            // The cancellation token goes straight to the handler. An OperationCanceledException
            // is not a QualeRoError, so a cancelled call falls through to the general catch and
            // becomes an internal error.
            result.Success = await _iAsync.forceSignInAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          // The reply reuses the method name and the request's seqid, so the client can pair it
          // with the call it is waiting on.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignIn", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          // An Exception-type header with the same seqid tells the client that the call failed
          // rather than returned a value.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignIn", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // Closing the message and flushing come after both branches, so a Reply and an Exception
        // message are finished and pushed out the same way. Without the flush, the reply could
        // stay in a buffered transport and the client would keep waiting.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Follows the forceSignIn flow, but forwards a product name and a version from the request
      /// and answers with a bool.
      /// </summary>
      public async System.Threading.Tasks.Task forceSignInForProductAndVersion_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.forceSignInForProductAndVersionArgs args = new LocalService.forceSignInForProductAndVersionArgs();
        // Reading the arguments fills args, whose ProductName and Version are the only values used
        // from the request.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.forceSignInForProductAndVersionResult result = new LocalService.forceSignInForProductAndVersionResult();
        try {
          try {
            LocalService.forceSignInForProductAndVersionResult local = result;
            // ProductName and Version are passed exactly as read. Nothing here checks them, so any
            // validation happens in the handler.
            bool flag = await _iAsync.forceSignInForProductAndVersionAsync(args.ProductName, args.Version, cancellationToken);
            local.Success = flag;
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          // The method name in this header has to match the name the client used, or the client
          // cannot link the reply to its call.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignInForProductAndVersion", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignInForProductAndVersion", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // Runs for both the Reply and the Exception path, ending the message and making it visible
        // to the client.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards an email and a password from the request to the handler and answers with a bool.
      /// </summary>
      public async System.Threading.Tasks.Task signInAsAService_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.signInAsAServiceArgs args = new LocalService.signInAsAServiceArgs();
        await args.ReadAsync(iprot, cancellationToken);
        // The request is fully consumed before the credentials are used, so a handler failure
        // cannot leave unread bytes on the input.
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.signInAsAServiceResult result = new LocalService.signInAsAServiceResult();
        try {
          try {
            // The credentials go from the argument struct to the handler unchanged. No check for
            // empty or unset values is made here.
            result.Success = await _iAsync.signInAsAServiceAsync(args.Email, args.Pwd, cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          // This header is written only once the handler has finished, because the Reply is sent
          // as a single message after the work is done.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("signInAsAService", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("signInAsAService", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // Both outcomes end here, so the client always gets a complete message unless the
        // transport itself failed.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards a product name, a version and a list of licence keys to surrender. Unlike the
      /// plain forced sign-ins, the answer is a ForceSignIn struct rather than a bool.
      /// </summary>
      public async System.Threading.Tasks.Task forceSignInForProductAndVersionWithLicenseSurrender_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.forceSignInForProductAndVersionWithLicenseSurrenderArgs args = new LocalService.forceSignInForProductAndVersionWithLicenseSurrenderArgs();
        await args.ReadAsync(iprot, cancellationToken);
        // Finishing the read here, after the list field, leaves the whole request consumed before
        // the handler is awaited.
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.forceSignInForProductAndVersionWithLicenseSurrenderResult result = new LocalService.forceSignInForProductAndVersionWithLicenseSurrenderResult();
        try {
          try {
            LocalService.forceSignInForProductAndVersionWithLicenseSurrenderResult local = result;
            // The licence key list is forwarded as one collection. An empty list passes through
            // unchanged, because nothing here inspects it.
            ForceSignIn forceSignIn = await _iAsync.forceSignInForProductAndVersionWithLicenseSurrenderAsync(args.ProductName, args.Version, args.ListOfLicenseKeysToSurrender, cancellationToken);
            // The ForceSignIn object returned by the handler becomes the reply's success value as
            // it is.
            local.Success = forceSignIn;
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          // The reply is tagged with the request's seqid, which pairs this answer with the
          // surrender request that produced it.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignInForProductAndVersionWithLicenseSurrender", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("forceSignInForProductAndVersionWithLicenseSurrender", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Unlike the methods above, this one writes nothing to the output protocol: no reply, no
      /// message end and no flush. The client gets no answer, and seqid and oprot are not used.
      /// </summary>
      public async System.Threading.Tasks.Task signIn_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.signInArgs args = new LocalService.signInArgs();
        await args.ReadAsync(iprot, cancellationToken);
        // The request must still be read to its end, because the input stream holds the next
        // message right after this one.
        await iprot.ReadMessageEndAsync(cancellationToken);
        // Only the handler call is guarded. QualeRoError has no separate branch here, so it is
        // treated like any other non-transport exception.
        try {
          await _iAsync.signInAsync(cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
        }
      }

      /// <summary>
      /// Has the same shape as signIn: the argument struct is read, the handler is awaited, and no
      /// reply of any kind is written back.
      /// </summary>
      public async System.Threading.Tasks.Task signOut_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.signOutArgs args = new LocalService.signOutArgs();
        await args.ReadAsync(iprot, cancellationToken);
        // The empty argument struct and the message end are consumed before the handler runs, so a
        // handler failure cannot leave unread bytes on the input.
        await iprot.ReadMessageEndAsync(cancellationToken);
        try {
          // The handler's outcome is invisible to the client. Success and failure look the same
          // from the calling side.
          await _iAsync.signOutAsync(cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
        }
      }

      /// <summary>
      /// Asks the handler for a string and returns it in a normal Reply. A QualeRoError is
      /// returned as a declared error instead.
      /// </summary>
      public async System.Threading.Tasks.Task getExternalId_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getExternalIdArgs getExternalIdArgs = new LocalService.getExternalIdArgs();
        await getExternalIdArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getExternalIdResult result = new LocalService.getExternalIdResult();
        try {
          try {
            // The string is stored exactly as the handler returned it. No conversion or null check
            // is done here.
            result.Success = await _iAsync.getExternalIdAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getExternalId", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getExternalId", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's string for getEmail, using the same read, call, reply, then flush
      /// order as getExternalId.
      /// </summary>
      public async System.Threading.Tasks.Task getEmail_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getEmailArgs getEmailArgs = new LocalService.getEmailArgs();
        await getEmailArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getEmailResult result = new LocalService.getEmailResult();
        try {
          try {
            // The handler decides which value is returned. This method only copies it into the
            // result.
            result.Success = await _iAsync.getEmailAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getEmail", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getEmail", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // The end marker and the flush are shared by both outcomes, so no branch can leave the
        // message half written.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's string for getName through the same reply path as the other string
      /// getters.
      /// </summary>
      public async System.Threading.Tasks.Task getName_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getNameArgs getNameArgs = new LocalService.getNameArgs();
        await getNameArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getNameResult result = new LocalService.getNameResult();
        try {
          try {
            // The value is awaited before any output is written, so a slow handler delays the
            // reply but never produces a partial one.
            result.Success = await _iAsync.getNameAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getName", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getName", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // The flush runs after either branch, so the client is never left waiting on a buffered
        // reply.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's string for getAPIKey in a normal Reply, or a declared error when the
      /// handler throws a QualeRoError.
      /// </summary>
      public async System.Threading.Tasks.Task getAPIKey_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getAPIKeyArgs getAPIKeyArgs = new LocalService.getAPIKeyArgs();
        await getAPIKeyArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getAPIKeyResult result = new LocalService.getAPIKeyResult();
        try {
          try {
            // The value is placed in the result and nowhere else. It is not logged by this method.
            result.Success = await _iAsync.getAPIKeyAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getAPIKey", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getAPIKey", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's string for getViewUrl. The request has no arguments to read, but its
      /// empty struct must still be consumed.
      /// </summary>
      public async System.Threading.Tasks.Task getViewUrl_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getViewUrlArgs getViewUrlArgs = new LocalService.getViewUrlArgs();
        await getViewUrlArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getViewUrlResult result = new LocalService.getViewUrlResult();
        try {
          try {
            // Whatever string the handler produces, including an empty one, is passed through as
            // it is.
            result.Success = await _iAsync.getViewUrlAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getViewUrl", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getViewUrl", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the handler's string for getViewServiceUrl, using the same pattern as getViewUrl.
      /// </summary>
      public async System.Threading.Tasks.Task getViewServiceUrl_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getViewServiceUrlArgs getViewServiceUrlArgs = new LocalService.getViewServiceUrlArgs();
        await getViewServiceUrlArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getViewServiceUrlResult result = new LocalService.getViewServiceUrlResult();
        try {
          try {
            // The reply waits until this call completes, so the order is still read, then call,
            // then write.
            result.Success = await _iAsync.getViewServiceUrlAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getViewServiceUrl", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getViewServiceUrl", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns an OAuth2Token struct from the handler. Apart from the struct-valued result, the
      /// flow is the same as in the string getters.
      /// </summary>
      public async System.Threading.Tasks.Task getOAuth2Token_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getOAuth2TokenArgs getOAuth2TokenArgs = new LocalService.getOAuth2TokenArgs();
        await getOAuth2TokenArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getOAuth2TokenResult result = new LocalService.getOAuth2TokenResult();
        try {
          try {
            // The token object is handed to the result as it is and is serialized as a nested
            // struct when the result is written.
            result.Success = await _iAsync.getOAuth2TokenAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getOAuth2Token", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getOAuth2Token", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Returns the CentralServers struct from the handler, or a declared error, through the same
      /// flow as getOAuth2Token.
      /// </summary>
      public async System.Threading.Tasks.Task getCentralServers_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getCentralServersArgs getCentralServersArgs = new LocalService.getCentralServersArgs();
        await getCentralServersArgs.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getCentralServersResult result = new LocalService.getCentralServersResult();
        try {
          try {
            // The struct comes straight from the handler and is neither filtered nor changed here.
            result.Success = await _iAsync.getCentralServersAsync(cancellationToken);
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getCentralServers", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getCentralServers", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards a central URL and an entitlement id from the request and returns the handler's
      /// CentralAthorization struct.
      /// </summary>
      public async System.Threading.Tasks.Task authorizeCentralInstance_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.authorizeCentralInstanceArgs args = new LocalService.authorizeCentralInstanceArgs();
        // After this read, args holds CentralUrl and Entitlement_id, the only two request values
        // used.
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.authorizeCentralInstanceResult result = new LocalService.authorizeCentralInstanceResult();
        try {
          try {
            LocalService.authorizeCentralInstanceResult local = result;
            // Both arguments are passed as read, with no format or presence checks at this layer.
            CentralAthorization centralAthorization = await _iAsync.authorizeCentralInstanceAsync(args.CentralUrl, args.Entitlement_id, cancellationToken);
            local.Success = centralAthorization;
          }
          catch (QualeRoError ex) {
            result.Error = ex;
          }
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("authorizeCentralInstance", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("authorizeCentralInstance", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards five request fields to the handler and returns a CentralRevision. There is no
      /// inner catch for QualeRoError, so any handler exception, that type included, skips the
      /// Reply and ends as an InternalError message without the error's details.
      /// </summary>
      public async System.Threading.Tasks.Task publishCentralProject_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.publishCentralProjectArgs args = new LocalService.publishCentralProjectArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.publishCentralProjectResult result = new LocalService.publishCentralProjectResult();
        try {
          // The arguments are passed in the order InstanceUUID, ProjectUUID, ProjectName,
          // Metadata, ParentEventId, and the handler's parameter order has to match.
          result.Success = await _iAsync.publishCentralProjectAsync(args.InstanceUUID, args.ProjectUUID, args.ProjectName, args.Metadata, args.ParentEventId, cancellationToken);
          // The Reply header is written only after the handler returns successfully. On any
          // handler exception, only the Exception message is written.
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("publishCentralProject", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("publishCentralProject", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Asks the handler for a publish path for one ProjectUUID. Like publishCentralProject, it
      /// has no separate branch for QualeRoError.
      /// </summary>
      public async System.Threading.Tasks.Task getCentralPublishPath_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.getCentralPublishPathArgs args = new LocalService.getCentralPublishPathArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.getCentralPublishPathResult result = new LocalService.getCentralPublishPathResult();
        try {
          // ProjectUUID goes to the handler unchecked, and the returned string is used as it is.
          result.Success = await _iAsync.getCentralPublishPathAsync(args.ProjectUUID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getCentralPublishPath", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("getCentralPublishPath", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }

      /// <summary>
      /// Forwards an instance id and a project id to the handler and returns a
      /// CentralDownloadReceipt. Handler errors of every kind end as an InternalError reply.
      /// </summary>
      public async System.Threading.Tasks.Task selectAndDownloadCentralProject_ProcessAsync(
          int seqid,
          global::Thrift.Protocol.TProtocol iprot,
          global::Thrift.Protocol.TProtocol oprot,
          System.Threading.CancellationToken cancellationToken) {
        LocalService.selectAndDownloadCentralProjectArgs args = new LocalService.selectAndDownloadCentralProjectArgs();
        await args.ReadAsync(iprot, cancellationToken);
        await iprot.ReadMessageEndAsync(cancellationToken);
        LocalService.selectAndDownloadCentralProjectResult result = new LocalService.selectAndDownloadCentralProjectResult();
        try {
          // The call is awaited to completion before any reply is written, so the receipt is sent
          // only once the handler has returned it.
          result.Success = await _iAsync.selectAndDownloadCentralProjectAsync(args.InstanceUUID, args.ProjectUUID, cancellationToken);
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("selectAndDownloadCentralProject", global::Thrift.Protocol.Entities.TMessageType.Reply, seqid), cancellationToken);
          await result.WriteAsync(oprot, cancellationToken);
        }
        catch (global::Thrift.Transport.TTransportException) {
          throw;
        }
        catch (System.Exception ex) {
          System.Console.Error.WriteLine("Error occurred in processor:");
          System.Console.Error.WriteLine(ex.ToString());
          global::Thrift.TApplicationException ex2 = new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
          await oprot.WriteMessageBeginAsync(new global::Thrift.Protocol.Entities.TMessage("selectAndDownloadCentralProject", global::Thrift.Protocol.Entities.TMessageType.Exception, seqid), cancellationToken);
          await ex2.WriteAsync(oprot, cancellationToken);
        }
        // As in every reply-writing method, finishing and flushing here close whichever message
        // was started above.
        await oprot.WriteMessageEndAsync(cancellationToken);
        await oprot.Transport.FlushAsync(cancellationToken);
      }
    }
  }
}
