/*
 * Contract for a subscription checkout window whose dropdowns are filled in separate calls:
 * organizations as string pairs, licenses grouped under string keys, and checkout durations as
 * time spans.
 */
using System;
using System.Collections.Generic;
using Ixritra.Id.Client.API.DataContracts;

namespace QualeRo.Views
{
    /// <summary>
    /// PopulateDurationsDropdowns has an optional disabled flag that defaults to false. Because an
    /// optional default is compiled into each call site, changing it does not affect callers that
    /// were already built.
    /// </summary>
    internal interface CheckoutSubscriptionView
    {
        /**
         * \brief Exit the CheckoutSubscription view.
         */
        void Exit();

        /**
         * \brief Intialize the view to its initial state.
         */
        void ShowInitialState();

        /**
         * \brief Populate the organization dropdown list.
         *
         * \param[in] orgs Collection of organization information details.
         */
        void PopulateOrganizationDropdown(List<Tuple<string, string>> orgs);

        /**
         * \brief Populate the available licenses dropdown list.
         *
         * \param[in] licenses Dictionary of available license information details.
         */
        void PopulateLicenseDropdowns(Dictionary<string, List<Tuple<string, string>>> licenses);

        /**
         * \brief Populate the available checkout durations dropdown list.
         *
         * \param[in] times List of checkout durations for the selected license.
         */
        void PopulateDurationsDropdowns(List<TimeSpan> times, bool disabled = false);
    }
}
