/*
 * The direction of an Evo transfer batch: publishing objects to Evo, or importing them from it.
 */
namespace QualeRo.Utils.Evo
{
    internal enum EvoOperationType
    {
        Upload,
        Download
    }
}
