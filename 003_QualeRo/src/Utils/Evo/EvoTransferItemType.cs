/*
 * What a transfer item moves: an object's JSON file, or one of the data blobs an object refers to.
 */
namespace QualeRo.Utils.Evo
{
    internal enum EvoTransferItemType
    {
        ObjectFile,
        BlobFile
    }
}
