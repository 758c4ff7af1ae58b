/*
 * Carries the outcome of a message dialog. Buttons names the button sets a dialog can offer, and
 * Result holds the choice made.
 */
namespace QualeRo.Presenters
{
    internal class MessagePresenter
    {
        internal enum Buttons
        {
            OK,
            OKCancel,
            YesNo,
            YesNoCancel,
            SignOutCancel,
            SwitchNo,
            ContinueCancel
        }
        internal enum ResultTypes
        {
            OK,
            Yes,
            No,
            Cancel,
            SignOut,
            Continue
        }

        internal MessagePresenter()
        {
            // Default, so Result reads Cancel until something assigns it.
            Result = ResultTypes.Cancel;
        }

        internal ResultTypes Result { get; set; }
    }
}
