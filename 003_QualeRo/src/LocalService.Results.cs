/*
 * The result structs of the two-way local service calls. The return value is field 0 and a declared
 * QualeRoError field 1; the processor only writes them, so each has WriteAsync alone, and it sends the
 * value when it was set, else the error.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
  internal partial class LocalService
  {
    /// <summary>
    /// Reply for isSiteOnline: a bool return value plus an optional QualeRoError. Each value is
    /// paired with a flag in __isset, so WriteAsync can tell an assigned value from one left at its
    /// default.
    /// </summary>
    public class isSiteOnlineResult
    {
      /// <summary>
      /// Defaults to false. False alone can't show whether a result was assigned, so
      /// __isset.success carries that fact.
      /// </summary>
      private bool _success;
      private QualeRoError _error;

      /// <summary>
      /// This is a public field, not a property, so callers can change its flags in place. Clearing
      /// __isset.success after setting Success keeps field 0 off the wire.
      /// </summary>
      public Isset __isset;
      /// <summary>
      /// A mutable struct of presence flags, one per value field. All flags start false when the
      /// result object is constructed.
      /// </summary>
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// The setter raises the flag before storing, so even an assigned false counts as a result.
      /// The getter leaves the flag alone, so reading Success never marks it present.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      /// <summary>
      /// Assigning null still raises __isset.error. The Error != null test in WriteAsync is what
      /// then keeps a null error from being written.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      /// <summary>
      /// Writes one struct to the given protocol in a fixed order: struct begin, at most one field,
      /// the stop marker, struct end. The byte layout itself belongs to the protocol object passed
      /// in.
      /// </summary>
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Depth is raised before anything is written and lowered in the finally block. A failure
        // in the protocol or in Error.WriteAsync therefore still leaves the counter where it was
        // for the next message on this protocol.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("isSiteOnline_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A bool has no null, so the flag alone decides. With both Success and Error assigned,
          // only field 0 goes out, because the error branch is an else. For example, Success =
          // true and Error = e gives one bool field and no error.
          if (__isset.success)
          {
            // Id 0 with type Bool is how the reading side recognises the return value. Changing
            // either the id or the type would make a reader skip or reject the field.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Reached only when no result was flagged. The error struct writes its own fields
            // through QualeRoError.WriteAsync between this field's begin and end markers.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // The stop marker is written on each path that doesn't throw, so a reply with neither
          // flag raised still forms a complete, empty struct.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          // Runs whether the writes succeeded or threw, pairing with the increment above.
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for isSignedIn, built like isSiteOnlineResult: a bool result in field 0 and an
    /// optional QualeRoError in field 1.
    /// </summary>
    public class isSignedInResult
    {
      /// <summary>
      /// A false here is indistinguishable from "not set" without __isset.success.
      /// </summary>
      private bool _success;
      private QualeRoError _error;

      /// <summary>
      /// Flags live outside the properties, so writing to __isset directly changes what WriteAsync
      /// emits without touching the stored values.
      /// </summary>
      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = false sets __isset.success, and WriteAsync then writes field 0 with
      /// false rather than omitting it.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      /// <summary>
      /// Error presence depends on both the flag and a non-null reference; the setter alone sets
      /// only the flag.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Balanced by the decrement in finally; nested Error.WriteAsync calls manage their own
        // depth on the same protocol.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("isSignedIn_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Checked before the error, so a flagged result wins over a flagged error.
          if (__isset.success)
          {
            // Field header, value, field end must stay in this order for the protocol to frame the
            // field.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error field id 1 of type Struct; only written when Success was never assigned.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // Ends the field list; without it a reader would keep reading fields past this struct.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          // Restores the depth even when cancellation or an I/O error aborts a write.
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for forceSignIn with the same bool-or-error layout: field 0 when a result was
    /// assigned, otherwise field 1 when a non-null error was assigned.
    /// </summary>
    public class forceSignInResult
    {
      /// <summary>
      /// Only meaningful together with __isset.success; the default false is never written on its
      /// own.
      /// </summary>
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assigning any value, true or false, commits the reply to sending field 0.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      /// <summary>
      /// Setting Error after Success has no effect on output, since the success branch is taken
      /// first.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Each WriteAsync is one depth level; the protocol uses the counter to bound nesting.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("forceSignIn_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Example: neither property assigned, so both flags are false and the struct holds only
          // the stop marker.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError is serialised as a nested struct inside field 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // Always follows whichever branch ran, or none.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          // Keeps the depth counter balanced for any later writes on this protocol.
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for forceSignInForProductAndVersion: bool result or QualeRoError, with the
    /// flag-and-else rule deciding which one goes out.
    /// </summary>
    public class forceSignInForProductAndVersionResult
    {
      /// <summary>
      /// Backing store read only through the Success property in WriteAsync.
      /// </summary>
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// The setter is the only place in this class that raises __isset.success.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // The increment happens outside try, so the finally's decrement runs only once it has
        // succeeded.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("forceSignInForProductAndVersion_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Flag-only test; there is no null case for a bool.
          if (__isset.success)
          {
            // Writes the bool under id 0, as the other bool replies in this file do.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Falls here only when __isset.success is false and Error is a non-null reference with
            // its flag raised.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          // Paired decrement; runs on success and on failure alike.
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for signInAsAService, again a bool result with an optional QualeRoError.
    /// </summary>
    public class signInAsAServiceResult
    {
      /// <summary>
      /// False by default; assignment through Success is what marks it as sent.
      /// </summary>
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = true leads to field 0 (Bool) carrying true, then stop and struct end.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Depth bookkeeping wraps the entire struct, including the nested error write.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("signInAsAService_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Success takes precedence; a caller that wants the error sent must leave Success
          // unassigned or clear its flag.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Nested QualeRoError struct, written only in the else branch.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for forceSignInForProductAndVersionWithLicenseSurrender. The result is a ForceSignIn
    /// struct, so both a flag and a non-null reference are needed before field 0 is written.
    /// </summary>
    public class forceSignInForProductAndVersionWithLicenseSurrenderResult
    {
      /// <summary>
      /// Reference type: may be null even when __isset.success is true.
      /// </summary>
      private ForceSignIn _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assigning null still raises the flag, but WriteAsync's null test then skips field 0.
      /// </summary>
      public ForceSignIn Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      /// <summary>
      /// Optional error; it is considered only when the success field is not written.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Depth covers this struct and the nested ForceSignIn or QualeRoError struct written
        // inside it.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("forceSignInForProductAndVersionWithLicenseSurrender_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Both parts must hold. Example: Success = null and Error = e means the first test fails
          // on null and the else writes field 1 with e.
          if (Success != null && __isset.success)
          {
            // Type Struct at id 0; the nested struct follows between field begin and field end.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            // Delegates to ForceSignIn.WriteAsync, which writes its own begin, fields, stop and
            // end.
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Reached when the result is unset or null.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getExternalId: a string result in field 0, or a QualeRoError in field 1 when no
    /// non-null string is flagged.
    /// </summary>
    public class getExternalIdResult
    {
      /// <summary>
      /// Null until assigned; a null string is treated as absent even when flagged.
      /// </summary>
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = "x" raises the flag and stores "x", so field 0 is written as a String.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getExternalId_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A flagged null string falls through to the error branch rather than writing a null
          // value.
          if (Success != null && __isset.success)
          {
            // String-typed field id 0; WriteStringAsync encodes the text for the protocol.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error struct written only when the string result is not sent.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getEmail: a string result or a QualeRoError, chosen by the flag-plus-null test on
    /// the string first.
    /// </summary>
    public class getEmailResult
    {
      /// <summary>
      /// Null means "no value" to WriteAsync, whatever the flag says.
      /// </summary>
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Setting the property is the normal way to mark the reply as carrying a result.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getEmail_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Checks the reference before the flag; either one failing sends control to the error
          // test.
          if (Success != null && __isset.success)
          {
            // Field 0 header announces a String so the reader knows how to decode the value that
            // follows.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // The QualeRoError nests as its own struct under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getName, laid out as a string-or-error struct like getEmailResult.
    /// </summary>
    public class getNameResult
    {
      /// <summary>
      /// Stored only through the Success setter, which also raises __isset.success.
      /// </summary>
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: leaving Success unassigned and setting Error = e results in field 1 only.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getName_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When both a non-null string and a non-null error are flagged, only the string is
          // written.
          if (Success != null && __isset.success)
          {
            // Id 0, type String.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error branch; the null test guards the nested WriteAsync call.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getAPIKey: a string result or QualeRoError, with field 0 taking precedence.
    /// </summary>
    public class getAPIKeyResult
    {
      /// <summary>
      /// The string value, sent only when non-null and flagged.
      /// </summary>
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assignment marks presence; the value is written as given.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getAPIKey_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Null or unflagged results fall through to the error test.
          if (Success != null && __isset.success)
          {
            // String field with id 0.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Writes QualeRoError as a nested struct under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getViewUrl: a string result or a QualeRoError.
    /// </summary>
    public class getViewUrlResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = "u" produces field 0 with "u" and no error field, even if Error was
      /// also set.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getViewUrl_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Result present only when both the reference and the flag agree.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error path, taken only when no string was written.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getViewServiceUrl, with the same string-or-error selection.
    /// </summary>
    public class getViewServiceUrlResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Raising the flag here is what lets WriteAsync consider the value at all.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getViewServiceUrl_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A flagged null string counts as absent here.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError nested under id 1 when the string result is not sent.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getOAuth2Token: an OAuth2Token struct result or a QualeRoError.
    /// </summary>
    public class getOAuth2TokenResult
    {
      /// <summary>
      /// Reference-typed result; null means nothing is written for field 0.
      /// </summary>
      private OAuth2Token _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assigning a token raises the flag; the token writes itself later through its own
      /// WriteAsync.
      /// </summary>
      public OAuth2Token Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getOAuth2Token_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Example: Success = token and Error = e gives field 0 only, since the error is in the
          // else.
          if (Success != null && __isset.success)
          {
            // Declared as Struct so the reader parses a nested struct under id 0.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error struct under id 1, sent only without a result.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getCentralServers: a CentralServers struct or a QualeRoError.
    /// </summary>
    public class getCentralServersResult
    {
      private CentralServers _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Setter marks presence; null stays unwritten.
      /// </summary>
      public CentralServers Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getCentralServers_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Both reference and flag are required before the nested write.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            // The nested struct brackets itself with begin and stop/end inside this field.
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error written only when the result branch was skipped.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for authorizeCentralInstance: a CentralAthorization struct or a QualeRoError.
    /// </summary>
    public class authorizeCentralInstanceResult
    {
      /// <summary>
      /// Typed as CentralAthorization; a null reference is never serialised.
      /// </summary>
      private CentralAthorization _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Raises __isset.success on any assignment, null included.
      /// </summary>
      public CentralAthorization Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("authorizeCentralInstance_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Null or unflagged result sends control to the error test.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError nested under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for publishCentralProject. It has no error field, so the struct holds either field 0
    /// with a CentralRevision or nothing but the stop marker.
    /// </summary>
    public class publishCentralProjectResult
    {
      /// <summary>
      /// Only value this reply can carry.
      /// </summary>
      private CentralRevision _success;

      /// <summary>
      /// Single-flag Isset, since there is only one value field.
      /// </summary>
      public Isset __isset;
      /// <summary>
      /// One flag for the single success field.
      /// </summary>
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Example: Success = null raises the flag, but WriteAsync still writes an empty struct
      /// because of the null check.
      /// </summary>
      public CentralRevision Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("publishCentralProject_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // No else branch here: when this test fails, the struct is empty.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // Closes the field list whether or not field 0 was written.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getCentralPublishPath: an optional string in field 0 and no error field.
    /// </summary>
    public class getCentralPublishPathResult
    {
      /// <summary>
      /// A null path is treated as absent.
      /// </summary>
      private string _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// The flag is raised on assignment; WriteAsync still checks the value for null.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getCentralPublishPath_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When this fails, the reply carries no fields at all.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // Terminates the struct in both cases.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for selectAndDownloadCentralProject: an optional CentralDownloadReceipt, no error
    /// field.
    /// </summary>
    public class selectAndDownloadCentralProjectResult
    {
      private CentralDownloadReceipt _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Raises the flag; the receipt writes its own fields when sent.
      /// </summary>
      public CentralDownloadReceipt Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("selectAndDownloadCentralProject_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Requires a non-null receipt and a raised flag.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            // The receipt struct is written between field 0's begin and end markers.
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getCentralRevision: an optional CentralRevision struct and nothing else.
    /// </summary>
    public class getCentralRevisionResult
    {
      private CentralRevision _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Assignment marks presence; a null value is never written.
      /// </summary>
      public CentralRevision Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getCentralRevision_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Empty struct when the revision is null or was never assigned.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkCentralDownloadCompleted: a bool result only, written whenever it was
    /// assigned.
    /// </summary>
    public class checkCentralDownloadCompletedResult
    {
      /// <summary>
      /// False by default; only the flag shows whether false was assigned.
      /// </summary>
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Example: Success = false raises the flag, so field 0 carries false.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkCentralDownloadCompleted_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // No null test for a bool; the flag alone decides.
          if (__isset.success)
          {
            // Bool-typed field with id 0.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkCentralUploadComplete: an optional CentralTransferStatus struct.
    /// </summary>
    public class checkCentralUploadCompleteResult
    {
      private CentralTransferStatus _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Setter marks presence; the status object writes itself.
      /// </summary>
      public CentralTransferStatus Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkCentralUploadComplete_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // No error fallback; a failed test leaves an empty struct.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getAvailableTokens: a 32-bit integer result or a QualeRoError.
    /// </summary>
    public class getAvailableTokensResult
    {
      /// <summary>
      /// Defaults to 0, so 0 and "not set" differ only by __isset.success.
      /// </summary>
      private int _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = 0 raises the flag, and field 0 is written with the value 0.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getAvailableTokens_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Value type, so only the flag is checked; an assigned int always beats the error.
          if (__isset.success)
          {
            // Declared as I32 and written with WriteI32Async, so the full int range fits as is.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.I32, 0), cancellationToken);
            await oprot.WriteI32Async(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error nested under id 1 when no integer was assigned.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getQuoteCost: an int result or a QualeRoError.
    /// </summary>
    public class getQuoteCostResult
    {
      /// <summary>
      /// Zero by default; presence is tracked separately.
      /// </summary>
      private int _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Any assignment, including 0 or a negative number, marks the result for sending.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getQuoteCost_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Flag-only test for the int result.
          if (__isset.success)
          {
            // I32 field with id 0.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.I32, 0), cancellationToken);
            await oprot.WriteI32Async(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for acceptQuoteAndGetTicketId: an int result or a QualeRoError.
    /// </summary>
    public class acceptQuoteAndGetTicketIdResult
    {
      private int _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Raising the flag here makes WriteAsync send the int and ignore Error.
      /// </summary>
      public int Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("acceptQuoteAndGetTicketId_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Example: Error = e with Success never assigned skips this branch and writes field 1.
          if (__isset.success)
          {
            // Field 0 is typed I32 to match WriteI32Async below.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.I32, 0), cancellationToken);
            await oprot.WriteI32Async(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getTicket: a Ticket struct or a QualeRoError.
    /// </summary>
    public class getTicketResult
    {
      private Ticket _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Null is a possible value; WriteAsync treats it as absent.
      /// </summary>
      public Ticket Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getTicket_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The Ticket is written only when non-null and flagged; otherwise the error is
          // considered.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error struct sent when no ticket was written.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getRights: a Rights struct or a QualeRoError.
    /// </summary>
    public class getRightsResult
    {
      private Rights _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assignment raises the flag; the value writes itself later.
      /// </summary>
      public Rights Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getRights_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Null or unflagged rights fall through to the error test.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError nested under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for registerAsCurrent: a string result or a QualeRoError.
    /// </summary>
    public class registerAsCurrentResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Flag raised on assignment; null values still stay unwritten.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("registerAsCurrent_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Example: Success = "r" gives field 0 as a String, even if an error was also assigned.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error branch, guarded against a null reference.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkIfStillCurrent: a bool result or a QualeRoError.
    /// </summary>
    public class checkIfStillCurrentResult
    {
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// An assigned false is sent; only an unassigned result lets the error through.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkIfStillCurrent_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A bool has no null, so the flag alone decides.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error struct under id 1 when no bool was assigned.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getEntitlement: an optional Entitlement struct, no error field.
    /// </summary>
    public class getEntitlementResult
    {
      private Entitlement _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Null entitlement is treated as absent by WriteAsync.
      /// </summary>
      public Entitlement Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getEntitlement_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A failed test produces an empty struct.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getEntitlementForScriptInstall: an optional Entitlement, laid out like
    /// getEntitlementResult.
    /// </summary>
    public class getEntitlementForScriptInstallResult
    {
      private Entitlement _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Assignment raises the flag; a null value is still never written.
      /// </summary>
      public Entitlement Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getEntitlementForScriptInstall_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Writes the nested Entitlement only when non-null and flagged.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getLicenses: an optional list of License structs, written as one list field.
    /// </summary>
    public class getLicensesResult
    {
      /// <summary>
      /// The list is held by reference; WriteAsync iterates the caller's list as it stands at write
      /// time.
      /// </summary>
      private List<License> _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Assigning a list, even an empty one, raises the flag.
      /// </summary>
      public List<License> Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getLicenses_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A null list means no field at all. An empty list is non-null and so is written with a
          // count of 0.
          if (Success != null && __isset.success)
          {
            // Field 0 is typed List; the element type and count follow in the list header.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.List, 0), cancellationToken);
            // The count is read once here. Example: three licenses write a header of (Struct, 3)
            // followed by three struct encodings. The loop must emit exactly this many elements
            // for a reader to stay aligned.
            await oprot.WriteListBeginAsync(new TList(TType.Struct, Success.Count), cancellationToken);
            // Changing the list while these awaited writes run makes the List enumerator throw
            // InvalidOperationException.
            foreach (License _iter0 in Success)
            {
              // Each element writes itself as a struct; a null element would throw here.
              await _iter0.WriteAsync(oprot, cancellationToken);
            }
            // List end, then field end, close field 0.
            await oprot.WriteListEndAsync(cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for acquireLicenses: an optional list of LicenseCheckout structs.
    /// </summary>
    public class acquireLicensesResult
    {
      private List<LicenseCheckout> _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Raises the flag for any assigned list, including an empty one.
      /// </summary>
      public List<LicenseCheckout> Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("acquireLicenses_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Null list writes nothing; an empty list writes a header with count 0.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.List, 0), cancellationToken);
            // Element type Struct and the list's current Count form the header.
            await oprot.WriteListBeginAsync(new TList(TType.Struct, Success.Count), cancellationToken);
            foreach (LicenseCheckout _iter0 in Success)
            {
              // One nested struct per element, in list order.
              await _iter0.WriteAsync(oprot, cancellationToken);
            }
            await oprot.WriteListEndAsync(cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for releaseLicenses: a bool result only.
    /// </summary>
    public class releaseLicensesResult
    {
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Example: Success = false is still sent as field 0 with false.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("releaseLicenses_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Flag-only test, with no error fallback.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkinLicenses: a bool result only.
    /// </summary>
    public class checkinLicensesResult
    {
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// The flag, not the value, decides whether field 0 appears.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkinLicenses_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When the flag is down, the struct is empty.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for logActivity. It carries no return value, only an optional QualeRoError in field 1.
    /// </summary>
    public class logActivityResult
    {
      /// <summary>
      /// The only field; null and unflagged both mean normal completion.
      /// </summary>
      private QualeRoError _error;

      /// <summary>
      /// Single flag, for the error field.
      /// </summary>
      public Isset __isset;
      public struct Isset
      {
        public bool error;
      }

      /// <summary>
      /// Setting a non-null error is the only way this reply carries data.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("logActivity_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When this test fails, the reply is an empty struct, which the reading side treats as a
          // void return.
          if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          // Written whether or not the error was included.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for logApplicationIsAlive. It has no fields at all, so every write is an empty struct.
    /// </summary>
    public class logApplicationIsAliveResult
    {
      /// <summary>
      /// No state to check: the method writes begin, stop and end.
      /// </summary>
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        // Depth is still tracked, so this write nests the same way as the others.
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("logApplicationIsAlive_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The stop marker alone forms the empty field list.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getProfileUrl: a string result or a QualeRoError.
    /// </summary>
    public class getProfileUrlResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = null with Error = e raises both flags, but only field 1 is written
      /// because the string is null.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getProfileUrl_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A non-null flagged string wins over any error.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error field written only without a string result.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getSubscriptionsUrl, with the same string-or-error selection.
    /// </summary>
    public class getSubscriptionsUrlResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// The setter is the only place in this class that raises the success flag.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getSubscriptionsUrl_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Both the reference and the flag must hold for field 0.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Fallback to the error struct.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getPurchaseUrl: a string result or a QualeRoError.
    /// </summary>
    public class getPurchaseUrlResult
    {
      private string _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assigning marks the URL present; a null URL is still skipped.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getPurchaseUrl_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // String branch first, error second.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError nested under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for authenticateAndNavigate: an error-only reply, so an empty struct means the call
    /// completed.
    /// </summary>
    public class authenticateAndNavigateResult
    {
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool error;
      }

      /// <summary>
      /// Raises the flag even for null; WriteAsync's null check governs output.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("authenticateAndNavigate_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Only a non-null, flagged error adds field 1.
          if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getExternalAppRunPermission: a RunPermission struct or a QualeRoError.
    /// </summary>
    public class getExternalAppRunPermissionResult
    {
      private RunPermission _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Reference result; the null check in WriteAsync treats null as absent.
      /// </summary>
      public RunPermission Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getExternalAppRunPermission_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The RunPermission is written when non-null and flagged, and the error otherwise.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error nested under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for renderServerImage: a byte array result or a QualeRoError.
    /// </summary>
    public class renderServerImageResult
    {
      /// <summary>
      /// Raw bytes, held by reference; WriteAsync writes their contents at write time.
      /// </summary>
      private byte[] _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Assigning an array, even a zero-length one, raises the flag.
      /// </summary>
      public byte[] Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("renderServerImage_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A null array falls through to the error test; a zero-length array is non-null and is
          // written.
          if (Success != null && __isset.success)
          {
            // Thrift carries binary data under the String wire type, so the header says String
            // while the value goes through WriteBinaryAsync.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            // The protocol writes the length followed by the raw bytes.
            await oprot.WriteBinaryAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error field when no image bytes were written.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkForSoftwareUpdates: error-only, like authenticateAndNavigateResult.
    /// </summary>
    public class checkForSoftwareUpdatesResult
    {
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool error;
      }

      /// <summary>
      /// The only assignable value; leaving it unset reports completion.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkForSoftwareUpdates_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Empty struct unless a non-null error was assigned.
          if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for openCompliance: no fields, so it always writes an empty struct.
    /// </summary>
    public class openComplianceResult
    {
      /// <summary>
      /// Struct begin, stop marker, struct end, with depth tracking around them.
      /// </summary>
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("openCompliance_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Stop marker straight after begin: zero fields.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for openComplianceEx: an empty struct with no state.
    /// </summary>
    public class openComplianceExResult
    {
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("openComplianceEx_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // No fields precede the stop marker.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for closeCompliance: an empty struct.
    /// </summary>
    public class closeComplianceResult
    {
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("closeCompliance_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Marks the end of an empty field list.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for closeComplianceEx: an empty struct.
    /// </summary>
    public class closeComplianceExResult
    {
      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("closeComplianceEx_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The struct carries only the stop marker.
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkIsCompliant: a bool result or a QualeRoError.
    /// </summary>
    public class checkIsCompliantResult
    {
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Example: Success = true sends field 0 with true and ignores any assigned Error.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkIsCompliant_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A bool has no null, so the flag alone decides.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError under id 1 when no bool was assigned.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkIsCompliantEx, with the same bool-or-error layout as checkIsCompliantResult.
    /// </summary>
    public class checkIsCompliantExResult
    {
      private bool _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Any assignment marks the result present.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkIsCompliantEx_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The success flag takes precedence over the error.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // Error branch, guarded against null.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for surrenderLicenseKeys: an optional LicenseMigration struct, no error field.
    /// </summary>
    public class surrenderLicenseKeysResult
    {
      private LicenseMigration _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Setter raises the flag; a null value still stays unwritten.
      /// </summary>
      public LicenseMigration Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("surrenderLicenseKeys_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Empty struct when the migration is null or unassigned.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getMXDepositInfo: an MXDepositInfo struct or a QualeRoError.
    /// </summary>
    public class getMXDepositInfoResult
    {
      private MXDepositInfo _success;
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
        public bool error;
      }

      /// <summary>
      /// Reference result; assigning it raises __isset.success.
      /// </summary>
      public MXDepositInfo Success { get { return _success; } set { __isset.success = true; this._success = value; } }
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getMXDepositInfo_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A non-null flagged result wins; otherwise the error test runs.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          else if (Error != null && __isset.error)
          {
            // QualeRoError nested under id 1.
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for navigateToMXDeposit: error-only, so an empty struct means completion.
    /// </summary>
    public class navigateToMXDepositResult
    {
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool error;
      }

      /// <summary>
      /// The only field; presence needs both the flag and a non-null value.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("navigateToMXDeposit_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Writes field 1 only for a non-null, flagged error.
          if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for selectLeapfrogEntitlement: a bool result only.
    /// </summary>
    public class selectLeapfrogEntitlementResult
    {
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Example: Success = false still produces field 0 with false.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("selectLeapfrogEntitlement_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Flag-only test; no error fallback exists here.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getSelectedLeapfrogEntitlement: an optional LeapfrogEntitlement struct.
    /// </summary>
    public class getSelectedLeapfrogEntitlementResult
    {
      private LeapfrogEntitlement _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Null is accepted and treated as "nothing to send".
      /// </summary>
      public LeapfrogEntitlement Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getSelectedLeapfrogEntitlement_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A failed test leaves an empty struct.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for sendGenericRequestToBrowser: error-only.
    /// </summary>
    public class sendGenericRequestToBrowserResult
    {
      private QualeRoError _error;

      public Isset __isset;
      public struct Isset
      {
        public bool error;
      }

      /// <summary>
      /// Leaving Error unassigned yields a reply with no fields.
      /// </summary>
      public QualeRoError Error { get { return _error; } set { __isset.error = true; this._error = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("sendGenericRequestToBrowser_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Field 1 is written only for a non-null, flagged error.
          if (Error != null && __isset.error)
          {
            await oprot.WriteFieldBeginAsync(new TField("error", TType.Struct, 1), cancellationToken);
            await Error.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getResponseForGenericRequest: an optional string result, no error field.
    /// </summary>
    public class getResponseForGenericRequestResult
    {
      private string _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// The flag is raised on assignment; a null string is still skipped.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getResponseForGenericRequest_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // With the string null or unflagged, the reply holds only the stop marker.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for leapfrogStartupChecks: a bool result only.
    /// </summary>
    public class leapfrogStartupChecksResult
    {
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// The flag distinguishes an assigned false from no result.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("leapfrogStartupChecks_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When the flag is down, nothing but the stop marker is written.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getGeoscienceObjectService: an optional GeoscienceObjectGetServiceResult struct.
    /// </summary>
    public class getGeoscienceObjectServiceResult
    {
      private GeoscienceObjectGetServiceResult _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Setter raises the flag; the nested value writes itself when non-null.
      /// </summary>
      public GeoscienceObjectGetServiceResult Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getGeoscienceObjectService_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Requires both the reference and the flag; otherwise the struct is empty.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkGeoscienceObjectServiceHealth: an optional GeoscienceObjectCheckHealthResult
    /// struct.
    /// </summary>
    public class checkGeoscienceObjectServiceHealthResult
    {
      private GeoscienceObjectCheckHealthResult _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Null stays unwritten even though assigning it raises the flag.
      /// </summary>
      public GeoscienceObjectCheckHealthResult Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkGeoscienceObjectServiceHealth_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Nested health struct under id 0 when present.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for isGeoscienceObjectServiceUserAuthenticated: a bool result only.
    /// </summary>
    public class isGeoscienceObjectServiceUserAuthenticatedResult
    {
      private bool _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Example: Success = false raises the flag, so false is sent explicitly.
      /// </summary>
      public bool Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("isGeoscienceObjectServiceUserAuthenticated_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A bool has no null, so the flag alone decides.
          if (__isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Bool, 0), cancellationToken);
            await oprot.WriteBoolAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getGeoscienceObjectPublishCachePath: an optional string.
    /// </summary>
    public class getGeoscienceObjectPublishCachePathResult
    {
      private string _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Assignment marks the path; a null path stays unwritten.
      /// </summary>
      public string Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getGeoscienceObjectPublishCachePath_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // The string is written only when non-null and flagged.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.String, 0), cancellationToken);
            await oprot.WriteStringAsync(Success, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for uploadGeoscienceObject: an optional GeoscienceObjectUploadReceipt struct.
    /// </summary>
    public class uploadGeoscienceObjectResult
    {
      private GeoscienceObjectUploadReceipt _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Raises the flag; the receipt writes its own fields.
      /// </summary>
      public GeoscienceObjectUploadReceipt Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("uploadGeoscienceObject_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Empty struct when the receipt is null or unassigned.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkGeoscienceObjectUploadCompleted: an optional GeoscienceObjectTransferStatus
    /// struct.
    /// </summary>
    public class checkGeoscienceObjectUploadCompletedResult
    {
      private GeoscienceObjectTransferStatus _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Same status type as the download check below; only the struct name differs.
      /// </summary>
      public GeoscienceObjectTransferStatus Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkGeoscienceObjectUploadCompleted_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Both the reference and the flag are needed before the nested write.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for selectAndDownloadGeoscienceObjects: an optional GeoscienceObjectDownloadReceipt
    /// struct.
    /// </summary>
    public class selectAndDownloadGeoscienceObjectsResult
    {
      private GeoscienceObjectDownloadReceipt _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// A null receipt is treated as absent by WriteAsync.
      /// </summary>
      public GeoscienceObjectDownloadReceipt Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("selectAndDownloadGeoscienceObjects_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // When this test fails, the struct holds no fields.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for checkGeoscienceObjectDownloadCompleted: an optional GeoscienceObjectTransferStatus
    /// struct.
    /// </summary>
    public class checkGeoscienceObjectDownloadCompletedResult
    {
      private GeoscienceObjectTransferStatus _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Assignment raises the flag; a null value is still skipped.
      /// </summary>
      public GeoscienceObjectTransferStatus Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("checkGeoscienceObjectDownloadCompleted_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // Nested status struct under id 0 when present.
          if (Success != null && __isset.success)
          {
            await oprot.WriteFieldBeginAsync(new TField("success", TType.Struct, 0), cancellationToken);
            await Success.WriteAsync(oprot, cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Reply for getWorkspaces: an optional list of EvoWorkspace structs written as one list field.
    /// </summary>
    public class getWorkspacesResult
    {
      private List<EvoWorkspace> _success;

      public Isset __isset;
      public struct Isset
      {
        public bool success;
      }

      /// <summary>
      /// Any assigned list, empty included, raises the flag.
      /// </summary>
      public List<EvoWorkspace> Success { get { return _success; } set { __isset.success = true; this._success = value; } }

      public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
      {
        oprot.IncrementRecursionDepth();
        try
        {
          var struc = new TStruct("getWorkspaces_result");
          await oprot.WriteStructBeginAsync(struc, cancellationToken);
          // A null list omits field 0; an empty list writes a header with count 0 and no elements.
          if (Success != null && __isset.success)
          {
            // Field 0 is typed List; element type and count follow.
            await oprot.WriteFieldBeginAsync(new TField("success", TType.List, 0), cancellationToken);
            // Example: two workspaces write a header of (Struct, 2) and then two struct encodings.
            // The count must equal the number of elements the loop writes.
            await oprot.WriteListBeginAsync(new TList(TType.Struct, Success.Count), cancellationToken);
            // Changing the list during these awaited writes makes the enumerator throw.
            foreach (EvoWorkspace _iter0 in Success)
            {
              // Each workspace writes itself as a nested struct; a null entry would throw here.
              await _iter0.WriteAsync(oprot, cancellationToken);
            }
            // Closes the list, then field 0.
            await oprot.WriteListEndAsync(cancellationToken);
            await oprot.WriteFieldEndAsync(cancellationToken);
          }
          await oprot.WriteFieldStopAsync(cancellationToken);
          await oprot.WriteStructEndAsync(cancellationToken);
        }
        finally
        {
          oprot.DecrementRecursionDepth();
        }
      }
    }
  }
}
