/*
 * Pairs the central terms window with the base presenter, keeping a typed reference to it and a
 * settable Accepted flag.
 */
namespace QualeRo.Presenters
{
    internal class AcceptCentralTermsAndConditionsPresenter : PresenterBase<QualeRo.Views.AcceptCentralTermsAndConditionsWindow>
    {
        private QualeRo.Views.AcceptCentralTermsAndConditionsWindow view;

        internal AcceptCentralTermsAndConditionsPresenter(QualeRo.Views.AcceptCentralTermsAndConditionsWindow view) : base(view)
        {
            this.view = view;
        }

        /// <summary>
        /// Starts false; nothing in this class sets it.
        /// </summary>
        internal bool Accepted { get; set; }
    }
}
