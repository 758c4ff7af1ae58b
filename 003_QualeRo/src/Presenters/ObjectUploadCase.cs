/*
 * How a local object would be published into the chosen workspace and path; Unknown until a
 * workspace is chosen.
 */
namespace QualeRo.Presenters
{
    internal enum ObjectUploadCase
    {
        Unknown,
        PathConflict,
        NewObject,
        UpdatingRemote,
        UnrecognizedObjectReference
    }
}
