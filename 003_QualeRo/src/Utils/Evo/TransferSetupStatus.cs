/*
 * The outcome of a publish or import dialog: Proceed when the user confirmed, Cancel otherwise.
 */
namespace QualeRo.Utils.Evo
{
    internal enum TransferSetupStatus
    {
        Cancel,
        Proceed
    }
}
