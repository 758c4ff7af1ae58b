/*
 * Contract for a check-in window that receives license rows as five-field tuples (three strings, a
 * flag and a date) and is closed with Exit.
 */
using System;
using System.Collections.Generic;

namespace QualeRo.Views
{
    internal interface CheckinSubscriptionView
    {
        /**
         * \brief Exit the CheckinSubscription view.
         */
        void Exit();

        /**
         * \brief Intialize the view to its initial state.
         *
         * \param[in] licenses Collection of license information details.
         */
        void ShowInitialState(List<Tuple<string, string, string, bool, DateTime>> licenses);
    }
}
