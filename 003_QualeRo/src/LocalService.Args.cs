/*
 * The argument structs of the local service calls, one a call. Arguments are numbered from 1 in the
 * order the call takes them; the processor only reads them, so each has ReadAsync alone.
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
    /// The call takes no arguments, so ReadAsync only consumes the incoming argument struct: every
    /// field, whatever its id, is skipped until the stop marker. The arguments share one stream
    /// with whatever follows, so a stray field left unread would shift every later read.
    /// </summary>
    public class isSiteOnlineArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        // Pairs with DecrementRecursionDepth in the finally block, so the nesting count on the
        // shared protocol is restored even when a read throws or the token cancels.
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          // The loop has no count and no early exit of its own; reading goes on until the stop
          // marker arrives or a read throws.
          while (true)
          {
            // The returned header gives the field's wire type and id; for the stop marker only the
            // type is meaningful.
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            // The skip uses the declared wire type to step over the whole value, including nested
            // maps, lists and structs, so an unexpected field of any shape is passed over in full.
            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            // Closes the skipped field before the next header is read.
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          // Called once, after the stop marker, to close the argument struct.
          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments here either. ReadAsync skips every field up to the stop marker, which keeps the
    /// stream aligned for the next message even when a caller does send fields.
    /// </summary>
    public class isSignedInArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            // Field ids are not looked at in this loop, so id 1 and id 99 are skipped alike.
            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Any incoming fields are read and dropped up to the stop marker, so the
    /// instance holds no state afterwards.
    /// </summary>
    public class forceSignInArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          // The decrement sits in finally, so an exception while skipping still undoes the
          // increment made on entry.
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Two string arguments: ProductName at id 1 and Version at id 2. Nothing records whether a
    /// field arrived, so after ReadAsync a null property means either absent or sent with another
    /// wire type.
    /// </summary>
    public class forceSignInForProductAndVersionArgs
    {
      /// <summary>
      /// Stays null unless id 1 arrives as a string. If id 1 arrives twice, the second value
      /// replaces the first.
      /// </summary>
      public string ProductName { get; set; }
      public string Version { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            // Dispatch is by id first, then by wire type. A known id with the wrong type is
            // skipped rather than read, so Version sent as an I32 leaves Version null and raises
            // no error.
            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              // Ids this struct does not know are skipped whole, so a caller sending extra
              // arguments can still be read.
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            // Runs after every field, whether read or skipped, to close it before the next header.
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Carries Email at id 1 and Pwd at id 2, both strings. Either stays null if missing or sent
    /// with another type, so code using them has to handle null.
    /// </summary>
    public class signInAsAServiceArgs
    {
      public string Email { get; set; }
      /// <summary>
      /// Holds the value exactly as read from the stream; this struct does not transform it.
      /// </summary>
      public string Pwd { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                // Only TType.String is accepted under id 1; any other wire type is stepped over
                // and Email keeps its previous value.
                if (field.Type == TType.String) Email = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Pwd = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// The product and version strings of the plain sign-in call, plus id 3, a list of key strings.
    /// Omitting id 3 leaves the list null, while sending an empty list yields an empty List, so the
    /// two cases can be told apart.
    /// </summary>
    public class forceSignInForProductAndVersionWithLicenseSurrenderArgs
    {
      public string ProductName { get; set; }
      public string Version { get; set; }
      /// <summary>
      /// Order is kept exactly as sent, and duplicate keys stay as separate entries.
      /// </summary>
      public List<string> ListOfLicenseKeysToSurrender { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                // Only a list header is accepted for id 3; a set or a map under that id is
                // skipped, leaving the property null.
                if (field.Type == TType.List)
                {
                  List<string> _listOfLicenseKeysToSurrender;
                  {
                    // The header gives the element count, and the loop reads exactly that many
                    // strings before the list end.
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    // Capacity is taken from the count, so the list does not regrow while filling.
                    // Example: count 3 reads three strings, then the list end.
                    _listOfLicenseKeysToSurrender = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      _listOfLicenseKeysToSurrender.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  // The list is built in a local and assigned only once complete, so an exception
                  // in the middle of the list leaves the property as it was.
                  ListOfLicenseKeysToSurrender = _listOfLicenseKeysToSurrender;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Every incoming field is skipped, so the stream stays in step with the caller.
    /// </summary>
    public class signInArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            // Each skipped field is closed before the next header, the same sequence as for a
            // field that is read.
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The same skip-all read leaves the instance with no state.
    /// </summary>
    public class signOutArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          // Restores the nesting count whether the loop ended at the stop marker or through an
          // exception.
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. ReadAsync walks the struct to its stop marker and keeps nothing.
    /// </summary>
    public class getExternalIdArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Fields of any type are stepped over by the skip helper, nested containers
    /// included.
    /// </summary>
    public class getEmailArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          // Reached only after the stop marker, so the struct end is read exactly once per call.
          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The read consumes the struct so the next message starts at the right place.
    /// </summary>
    public class getNameArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Anything sent is discarded field by field until the stop marker.
    /// </summary>
    public class getAPIKeyArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            // The wire type alone decides how many bytes the skip consumes; the field id plays no
            // part.
            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The skip-all loop leaves no state on the instance.
    /// </summary>
    public class getViewUrlArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The read consumes the argument struct up to its stop marker and discards every
    /// field.
    /// </summary>
    public class getViewServiceUrlArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The skip-all read keeps the protocol positioned just after the struct end.
    /// </summary>
    public class getOAuth2TokenArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Fields are skipped until the stop marker, then the struct is closed.
    /// </summary>
    public class getCentralServersArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          // The finally block keeps the increment and decrement paired across cancellation as well
          // as errors.
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// CentralUrl at id 1 and Entitlement_id at id 2, both strings. A missing or mistyped field
    /// leaves its property null, and the struct keeps no record of which case happened.
    /// </summary>
    public class authorizeCentralInstanceArgs
    {
      public string CentralUrl { get; set; }
      public string Entitlement_id { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) CentralUrl = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                // Entitlement_id is read as text; no parsing happens here.
                if (field.Type == TType.String) Entitlement_id = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Five arguments: three strings at ids 1 to 3, a nested metadata struct at id 4 and a string
    /// at id 5. Each id is handled on its own, so a missing metadata struct does not stop
    /// ParentEventId from being read.
    /// </summary>
    public class publishCentralProjectArgs
    {
      public string InstanceUUID { get; set; }
      public string ProjectUUID { get; set; }
      public string ProjectName { get; set; }
      public CentralProjectMetadata Metadata { get; set; }
      public string ParentEventId { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) InstanceUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) ProjectName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                // Id 4 must arrive as a struct. A new CentralProjectMetadata fills itself from the
                // same protocol and consumes everything up to its own stop marker before this loop
                // resumes.
                if (field.Type == TType.Struct)
                {
                  CentralProjectMetadata _metadata;
                  _metadata = new CentralProjectMetadata();
                  await _metadata.ReadAsync(iprot, cancellationToken);
                  // Assigned only after the nested read returns, so a failure inside it leaves
                  // Metadata unchanged.
                  Metadata = _metadata;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              case 5:
                // The loop takes fields in whatever order they arrive, so id 5 may come before id
                // 4 and still lands in ParentEventId.
                if (field.Type == TType.String) ParentEventId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// One argument, ProjectUUID at id 1 as a string; any other field is skipped.
    /// </summary>
    public class getCentralPublishPathArgs
    {
      public string ProjectUUID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                // A value sent under id 1 with a non-string type leaves ProjectUUID null.
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// InstanceUUID at id 1 and ProjectUUID at id 2. The ids, not the order on the wire, decide
    /// which property a string fills, so swapping the ids swaps the values.
    /// </summary>
    public class selectAndDownloadCentralProjectArgs
    {
      public string InstanceUUID { get; set; }
      public string ProjectUUID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) InstanceUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Two strings (ids 1 and 2) and two signed 32-bit ints (ids 3 and 4). The ints default to 0,
    /// so an absent BranchID and a BranchID sent as 0 read the same.
    /// </summary>
    public class getCentralRevisionArgs
    {
      public string InstanceUUID { get; set; }
      public string ProjectUUID { get; set; }
      public int BranchID { get; set; }
      public int RevisionID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) InstanceUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                // Only TType.I32 is read. A 64-bit value under id 3 is skipped, and BranchID stays
                // 0 rather than being narrowed.
                if (field.Type == TType.I32) BranchID = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                if (field.Type == TType.I32) RevisionID = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// DownloadPath at id 1 as a string, stored as received; nothing else is kept.
    /// </summary>
    public class checkCentralDownloadCompletedArgs
    {
      public string DownloadPath { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) DownloadPath = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ServerUUID and ProjectUUID (ids 1 and 2), plus EventID at id 3 as a signed 32-bit int.
    /// EventID is 0 both when absent and when sent as 0.
    /// </summary>
    public class checkCentralUploadCompleteArgs
    {
      public string ServerUUID { get; set; }
      public string ProjectUUID { get; set; }
      public int EventID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ServerUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                // Negative values pass through unchanged; the range is that of int.
                if (field.Type == TType.I32) EventID = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Any fields sent are skipped up to the stop marker, leaving the instance empty.
    /// </summary>
    public class getAvailableTokensArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ServiceName at id 1 and Parameters at id 2, a map from string keys to lists of strings, read
    /// into a Dictionary of Lists.
    /// </summary>
    public class getQuoteCostArgs
    {
      public string ServiceName { get; set; }
      public Dictionary<string, List<string>> Parameters { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ServiceName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                // Id 2 is accepted only as a map; anything else is skipped whole and Parameters
                // stays null.
                if (field.Type == TType.Map)
                {
                  Dictionary<string, List<string>> _parameters;
                  {
                    // The map header gives the entry count. Each entry is a key string followed by
                    // a complete list with its own header and count. Example: count 2 with "a" →
                    // ["x", "y"] and "b" → [] reads two keys, two list headers and two element
                    // strings.
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _parameters = new Dictionary<string, List<string>>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      List<string> _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      {
                        var _list1 = await iprot.ReadListBeginAsync(cancellationToken);
                        _val0 = new List<string>(_list1.Count);
                        for (int _i1 = 0; _i1 < _list1.Count; ++_i1)
                        {
                          string _elem1;
                          _elem1 = await iprot.ReadStringAsync(cancellationToken);
                          _val0.Add(_elem1);
                        }
                        await iprot.ReadListEndAsync(cancellationToken);
                      }
                      // The indexer overwrites, so a key repeated on the wire keeps only its last
                      // list, and the dictionary can end with fewer entries than the header count.
                      // Example: keys "a", "b", "a" give two entries, with "a" holding the third
                      // list.
                      _parameters[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  // Assigned once the map end has been read, so a partly read map is not stored.
                  Parameters = _parameters;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Same layout as the quote-cost arguments: ServiceName at id 1 and a map of string to list of
    /// strings at id 2, so one set of parameters reads the same way into either struct.
    /// </summary>
    public class acceptQuoteAndGetTicketIdArgs
    {
      public string ServiceName { get; set; }
      public Dictionary<string, List<string>> Parameters { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ServiceName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, List<string>> _parameters;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _parameters = new Dictionary<string, List<string>>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      List<string> _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      {
                        var _list1 = await iprot.ReadListBeginAsync(cancellationToken);
                        // An empty list under a key gives an empty List, not null, so every value
                        // stored in the dictionary is a non-null List.
                        _val0 = new List<string>(_list1.Count);
                        for (int _i1 = 0; _i1 < _list1.Count; ++_i1)
                        {
                          string _elem1;
                          _elem1 = await iprot.ReadStringAsync(cancellationToken);
                          _val0.Add(_elem1);
                        }
                        await iprot.ReadListEndAsync(cancellationToken);
                      }
                      // For a duplicate key, the last list read wins.
                      _parameters[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Parameters = _parameters;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ServiceName at id 1 and the string-to-list map at id 2 once more. Absent fields stay null,
    /// and an empty map yields an empty Dictionary.
    /// </summary>
    public class getTicketArgs
    {
      public string ServiceName { get; set; }
      public Dictionary<string, List<string>> Parameters { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ServiceName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, List<string>> _parameters;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _parameters = new Dictionary<string, List<string>>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      List<string> _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      {
                        var _list1 = await iprot.ReadListBeginAsync(cancellationToken);
                        // Capacity comes from the wire count, and the loop then reads exactly that
                        // many strings for this key.
                        _val0 = new List<string>(_list1.Count);
                        for (int _i1 = 0; _i1 < _list1.Count; ++_i1)
                        {
                          string _elem1;
                          _elem1 = await iprot.ReadStringAsync(cancellationToken);
                          _val0.Add(_elem1);
                        }
                        await iprot.ReadListEndAsync(cancellationToken);
                      }
                      _parameters[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Parameters = _parameters;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProductName at id 1 only. Any other id is skipped, so extra fields from a caller do not
    /// break the read.
    /// </summary>
    public class getRightsArgs
    {
      public string ProductName { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProductCode at id 1 and ComputerId at id 2, both strings kept as received.
    /// </summary>
    public class registerAsCurrentArgs
    {
      public string ProductCode { get; set; }
      public string ComputerId { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductCode = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ComputerId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// The same ProductCode (id 1) and ComputerId (id 2) as the registration arguments, plus
    /// SessionId at id 3. A missing SessionId leaves null, not an empty string.
    /// </summary>
    public class checkIfStillCurrentArgs
    {
      public string ProductCode { get; set; }
      public string ComputerId { get; set; }
      public string SessionId { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductCode = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ComputerId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) SessionId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProductName and Version at ids 1 and 2, and AlwaysShowPoolSelection at id 3 as a bool. The
    /// bool is false when absent, so only an explicit true changes it.
    /// </summary>
    public class getEntitlementArgs
    {
      public string ProductName { get; set; }
      public string Version { get; set; }
      public bool AlwaysShowPoolSelection { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                // Only TType.Bool is accepted; a 0 or 1 sent as an integer is skipped and the flag
                // stays false.
                if (field.Type == TType.Bool) AlwaysShowPoolSelection = await iprot.ReadBoolAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// FileName at id 1 as a string; the name is stored as sent and is not resolved here.
    /// </summary>
    public class getEntitlementForScriptInstallArgs
    {
      public string FileName { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) FileName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Applications at id 1, a list of strings. Null means the field was absent or not a list; an
    /// empty list on the wire gives an empty List.
    /// </summary>
    public class getLicensesArgs
    {
      public List<string> Applications { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<string> _applications;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    // Example: a header with count 2 followed by "A" and "B" gives ["A", "B"] in
                    // that order.
                    _applications = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      _applications.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Applications at id 1, a map from string to string read into a Dictionary.
    /// </summary>
    public class acquireLicensesArgs
    {
      public Dictionary<string, string> Applications { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _applications;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _applications = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      // Indexer assignment, so a repeated key keeps its last value. Example: ("x",
                      // "1") then ("x", "2") leaves one entry, x → "2".
                      _applications[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Same shape as the acquire arguments: a string-to-string map at id 1, null if absent.
    /// </summary>
    public class releaseLicensesArgs
    {
      public Dictionary<string, string> Applications { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _applications;
                  {
                    // The count in the map header drives the loop; each pass reads a key and then
                    // its value, in that order.
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _applications = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      _applications[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Also a string-to-string map at id 1 named Applications. The read matches the acquire and
    /// release forms, so the same encoded map reads identically in all three.
    /// </summary>
    public class checkinLicensesArgs
    {
      public Dictionary<string, string> Applications { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _applications;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    // A map with count 0 gives an empty Dictionary, not null.
                    _applications = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      _applications[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Six arguments: four strings at ids 1 to 4, a string-to-string map at id 5 and a string list
    /// at id 6. Each is read independently, so any subset may arrive and the rest stay null.
    /// </summary>
    public class logActivityArgs
    {
      public string EventClass { get; set; }
      public string EventType { get; set; }
      public string EventName { get; set; }
      public string Version { get; set; }
      public Dictionary<string, string> Parameters { get; set; }
      public List<string> Filenames { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) EventClass = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) EventType = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) EventName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 5:
                // Parameters here holds one string per key, not a list as in the quote and ticket
                // arguments.
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _parameters;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _parameters = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      // A key repeated on the wire keeps its last value.
                      _parameters[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Parameters = _parameters;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              case 6:
                if (field.Type == TType.List)
                {
                  List<string> _filenames;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    _filenames = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      // Filenames keeps wire order and keeps duplicates.
                      _filenames.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  Filenames = _filenames;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProductCode at id 1 and a string-to-string Parameters map at id 2; absent fields stay null.
    /// </summary>
    public class logApplicationIsAliveArgs
    {
      public string ProductCode { get; set; }
      public Dictionary<string, string> Parameters { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductCode = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _parameters;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _parameters = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      // A repeated key keeps its last value, so the entry count can end below the
                      // header count.
                      _parameters[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Parameters = _parameters;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The read skips whatever is sent and stops at the stop marker.
    /// </summary>
    public class getProfileUrlArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The skip-all read leaves the stream just past this struct.
    /// </summary>
    public class getSubscriptionsUrlArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Rights at id 1 is a single string here, not a map; it stays null when missing.
    /// </summary>
    public class getPurchaseUrlArgs
    {
      public string Rights { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) Rights = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Url at id 1, read as a plain string; this struct does no parsing.
    /// </summary>
    public class authenticateAndNavigateArgs
    {
      public string Url { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) Url = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Three strings: ProgID at id 1, AppExeFile at id 2 and GeoDistDll at id 3. Each is stored as
    /// sent; a mistyped one stays null while the others still fill.
    /// </summary>
    public class getExternalAppRunPermissionArgs
    {
      public string ProgID { get; set; }
      public string AppExeFile { get; set; }
      public string GeoDistDll { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProgID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) AppExeFile = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) GeoDistDll = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Eleven arguments: three strings (ids 1 to 3), four doubles for a box (ids 4 to 7, in the
    /// order Minx, Miny, Maxx, Maxy), two more strings (ids 8 and 9) and two ints for the image
    /// size (ids 10 and 11). Absent numbers read as 0, so a missing Width and an explicit 0 look
    /// the same.
    /// </summary>
    public class renderServerImageArgs
    {
      public string Type { get; set; }
      public string Url { get; set; }
      public string LayerId { get; set; }
      public double Minx { get; set; }
      public double Miny { get; set; }
      public double Maxx { get; set; }
      public double Maxy { get; set; }
      public string CoordSystem { get; set; }
      public string ImageType { get; set; }
      public int Width { get; set; }
      public int Height { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) Type = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Url = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) LayerId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                // Only TType.Double is read. An integer coordinate under id 4 is skipped, and Minx
                // stays 0.0 rather than being converted.
                if (field.Type == TType.Double) Minx = await iprot.ReadDoubleAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 5:
                if (field.Type == TType.Double) Miny = await iprot.ReadDoubleAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 6:
                if (field.Type == TType.Double) Maxx = await iprot.ReadDoubleAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 7:
                if (field.Type == TType.Double) Maxy = await iprot.ReadDoubleAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 8:
                if (field.Type == TType.String) CoordSystem = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 9:
                if (field.Type == TType.String) ImageType = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 10:
                // Width and Height are signed 32-bit, and both default to 0 when absent or
                // mistyped.
                if (field.Type == TType.I32) Width = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 11:
                if (field.Type == TType.I32) Height = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// InstallCode and Version (ids 1 and 2) as strings, and Silent at id 3 as a bool that is false
    /// unless sent as true.
    /// </summary>
    public class checkForSoftwareUpdatesArgs
    {
      public string InstallCode { get; set; }
      public string Version { get; set; }
      public bool Silent { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) InstallCode = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.Bool) Silent = await iprot.ReadBoolAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ApplicationName (id 1), ApplicationVersion (id 2), Pid as a 32-bit int (id 3) and a
    /// string-to-string Metadata map (id 4). Pid is 0 when absent, so a 0 cannot be told from a
    /// missing value.
    /// </summary>
    public class openComplianceArgs
    {
      public string ApplicationName { get; set; }
      public string ApplicationVersion { get; set; }
      public int Pid { get; set; }
      public Dictionary<string, string> Metadata { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ApplicationName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.I32) Pid = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _metadata;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _metadata = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      // A repeated metadata key keeps its last value.
                      _metadata[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Metadata = _metadata;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// The list form: id 1 carries a list of ComplianceApplication structs, and id 2 the same kind
    /// of string map as Metadata in the single form.
    /// </summary>
    public class openComplianceExArgs
    {
      public List<ComplianceApplication> Applications { get; set; }
      public Dictionary<string, string> Metadata { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<ComplianceApplication> _applications;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    _applications = new List<ComplianceApplication>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      ComplianceApplication _elem0;
                      // A fresh instance for each element, read by its own ReadAsync from the same
                      // protocol; elements keep wire order. Example: count 2 reads two whole
                      // structs, each up to its own stop marker.
                      _elem0 = new ComplianceApplication();
                      await _elem0.ReadAsync(iprot, cancellationToken);
                      _applications.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  // Assigned only after the list end has been read.
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              case 2:
                if (field.Type == TType.Map)
                {
                  Dictionary<string, string> _metadata;
                  {
                    var _map0 = await iprot.ReadMapBeginAsync(cancellationToken);
                    _metadata = new Dictionary<string, string>(_map0.Count);
                    for (int _i0 = 0; _i0 < _map0.Count; ++_i0)
                    {
                      string _key0;
                      string _val0;
                      _key0 = await iprot.ReadStringAsync(cancellationToken);
                      _val0 = await iprot.ReadStringAsync(cancellationToken);
                      _metadata[_key0] = _val0;
                    }
                    await iprot.ReadMapEndAsync(cancellationToken);
                  }
                  Metadata = _metadata;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ApplicationName at id 1 and Pid at id 2, whereas the open form puts Pid at id 3. Ids are set
    /// per struct, so the same argument can carry a different id in each call.
    /// </summary>
    public class closeComplianceArgs
    {
      public string ApplicationName { get; set; }
      public int Pid { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ApplicationName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.I32) Pid = await iprot.ReadI32Async(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Id 1 is a list of ComplianceApplication structs read element by element; absent gives null,
    /// and an empty list gives an empty List.
    /// </summary>
    public class closeComplianceExArgs
    {
      public List<ComplianceApplication> Applications { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<ComplianceApplication> _applications;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    _applications = new List<ComplianceApplication>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      ComplianceApplication _elem0;
                      _elem0 = new ComplianceApplication();
                      // Each element's read must finish before the next begins, because the
                      // elements follow one another on the same stream.
                      await _elem0.ReadAsync(iprot, cancellationToken);
                      _applications.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  Applications = _applications;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ApplicationName at id 1 as a single string; any other field is skipped.
    /// </summary>
    public class checkIsCompliantArgs
    {
      public string ApplicationName { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ApplicationName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ApplicationName here is a List of strings at id 1, not a single string as in the non-list
    /// form. A plain string under id 1 is skipped and the property stays null.
    /// </summary>
    public class checkIsCompliantExArgs
    {
      public List<string> ApplicationName { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<string> _applicationName;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    _applicationName = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      _applicationName.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  ApplicationName = _applicationName;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ListOfLicenseKeys at id 1 as a list of strings, in wire order, with duplicates kept.
    /// </summary>
    public class surrenderLicenseKeysArgs
    {
      public List<string> ListOfLicenseKeys { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<string> _listOfLicenseKeys;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    // Count 0 reads no elements and yields an empty list, distinct from the null
                    // left by an absent field.
                    _listOfLicenseKeys = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      _listOfLicenseKeys.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  ListOfLicenseKeys = _listOfLicenseKeys;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProductName (id 1) and Version (id 2) as strings, at the same ids as the product and version
    /// sign-in arguments.
    /// </summary>
    public class getMXDepositInfoArgs
    {
      public string ProductName { get; set; }
      public string Version { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Adds Type (id 3) and Id (id 4) to the product and version pair. All four are strings, and
    /// each is null if absent.
    /// </summary>
    public class navigateToMXDepositArgs
    {
      public string ProductName { get; set; }
      public string Version { get; set; }
      public string Type { get; set; }
      public string Id { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProductName = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) Version = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                // Type here is a plain string, stored as received.
                if (field.Type == TType.String) Type = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 4:
                if (field.Type == TType.String) Id = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Features at id 1 as a list of strings, then HardwareId (id 2) and AppVersion (id 3) as
    /// strings. The list is read whole before the next field header.
    /// </summary>
    public class selectLeapfrogEntitlementArgs
    {
      public List<string> Features { get; set; }
      public string HardwareId { get; set; }
      public string AppVersion { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.List)
                {
                  List<string> _features;
                  {
                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                    _features = new List<string>(_list0.Count);
                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                    {
                      string _elem0;
                      _elem0 = await iprot.ReadStringAsync(cancellationToken);
                      // Feature strings are kept in wire order, duplicates included.
                      _features.Add(_elem0);
                    }
                    await iprot.ReadListEndAsync(cancellationToken);
                  }
                  Features = _features;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              case 2:
                if (field.Type == TType.String) HardwareId = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 3:
                if (field.Type == TType.String) AppVersion = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. Every field is skipped until the stop marker, and the instance keeps nothing.
    /// </summary>
    public class getSelectedLeapfrogEntitlementArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Request at id 1 and RedirectUri at id 2, both stored as received strings.
    /// </summary>
    public class sendGenericRequestToBrowserArgs
    {
      public string Request { get; set; }
      public string RedirectUri { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) Request = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) RedirectUri = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Only RedirectUri, here at id 1 rather than at id 2 as in the send arguments, so a sender
    /// must use this struct's id.
    /// </summary>
    public class getResponseForGenericRequestArgs
    {
      public string RedirectUri { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) RedirectUri = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// MetricsBody at id 1 and MetricsHMAC at id 2, both strings. This struct stores them as sent
    /// and does not compare them.
    /// </summary>
    public class leapfrogStartupChecksArgs
    {
      public string MetricsBody { get; set; }
      public string MetricsHMAC { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) MetricsBody = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              case 2:
                if (field.Type == TType.String) MetricsHMAC = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// No arguments. The read consumes and discards the argument struct.
    /// </summary>
    public class getGeoscienceObjectServiceArgs
    {
      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// OrganizationUUID at id 1 as a string; other ids are skipped.
    /// </summary>
    public class checkGeoscienceObjectServiceHealthArgs
    {
      public string OrganizationUUID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) OrganizationUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// The same single OrganizationUUID at id 1; the read matches the health-check arguments field
    /// for field.
    /// </summary>
    public class isGeoscienceObjectServiceUserAuthenticatedArgs
    {
      public string OrganizationUUID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) OrganizationUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// ProjectUUID at id 1 as a string, null if absent or mistyped.
    /// </summary>
    public class getGeoscienceObjectPublishCachePathArgs
    {
      public string ProjectUUID { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) ProjectUUID = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Metadata at id 1, a nested GeoscienceObjectUploadMetadata struct; null if absent or not sent
    /// as a struct.
    /// </summary>
    public class uploadGeoscienceObjectArgs
    {
      public GeoscienceObjectUploadMetadata Metadata { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.Struct)
                {
                  GeoscienceObjectUploadMetadata _metadata;
                  // A new instance for each occurrence, so if id 1 appears twice, the second
                  // struct replaces the first.
                  _metadata = new GeoscienceObjectUploadMetadata();
                  await _metadata.ReadAsync(iprot, cancellationToken);
                  Metadata = _metadata;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// UploadPath at id 1 as a string, stored as received.
    /// </summary>
    public class checkGeoscienceObjectUploadCompletedArgs
    {
      public string UploadPath { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) UploadPath = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Metadata at id 1 is a GeoscienceObjectDownloadMetadata, a different type from the one in the
    /// upload arguments, read by that type's own ReadAsync.
    /// </summary>
    public class selectAndDownloadGeoscienceObjectsArgs
    {
      public GeoscienceObjectDownloadMetadata Metadata { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.Struct)
                {
                  GeoscienceObjectDownloadMetadata _metadata;
                  _metadata = new GeoscienceObjectDownloadMetadata();
                  // The nested read consumes its whole struct from the shared protocol before this
                  // loop reads the next header.
                  await _metadata.ReadAsync(iprot, cancellationToken);
                  Metadata = _metadata;
                }
                else
                {
                  await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// DownloadPath at id 1 as a string; any other field is skipped.
    /// </summary>
    public class checkGeoscienceObjectDownloadCompletedArgs
    {
      public string DownloadPath { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                if (field.Type == TType.String) DownloadPath = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }

    /// <summary>
    /// Organization_uuid at id 1 as a string. A missing or mistyped field leaves it null.
    /// </summary>
    public class getWorkspacesArgs
    {
      public string Organization_uuid { get; set; }

      public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
      {
        iprot.IncrementRecursionDepth();
        try
        {
          TField field;
          await iprot.ReadStructBeginAsync(cancellationToken);
          while (true)
          {
            field = await iprot.ReadFieldBeginAsync(cancellationToken);
            if (field.Type == TType.Stop)
            {
              break;
            }

            switch (field.ID)
            {
              case 1:
                // Only a string under id 1 fills the property; any other wire type is stepped over
                // by the skip below.
                if (field.Type == TType.String) Organization_uuid = await iprot.ReadStringAsync(cancellationToken);
                else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
              default:
                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                break;
            }

            await iprot.ReadFieldEndAsync(cancellationToken);
          }

          await iprot.ReadStructEndAsync(cancellationToken);
        }
        finally
        {
          iprot.DecrementRecursionDepth();
        }
      }
    }
  }
}
