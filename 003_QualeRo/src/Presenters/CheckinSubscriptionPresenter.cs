/*
 * Passes the licence list to the view on construction. It exposes IsValid, IsClosedByUser and
 * SelectedLicenses for the dialog's outcome; the presenter assigns none of these itself.
 */
using System;
using System.Collections.Generic;

using QualeRo.Views;

namespace QualeRo.Presenters
{
    internal class CheckinSubscriptionPresenter : PresenterBase<CheckinSubscriptionView>
    {
        private CheckinSubscriptionView view;

        internal CheckinSubscriptionPresenter(CheckinSubscriptionView view, List<Tuple<string, string, string, bool, DateTime>> licenses) : base(view)
        {
            this.view = view;
            view.ShowInitialState(licenses);
        }

        internal bool IsValid { get; set; }
        internal bool IsClosedByUser { get; set; }
        internal Dictionary<string, string> SelectedLicenses { get; set; }
    }
}
