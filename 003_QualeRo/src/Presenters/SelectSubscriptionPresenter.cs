/*
 * Holds the state of the pool selection dialog: the pool typed in, whether to remember it as the
 * default, and a validity flag. The view reference is stored but not used here.
 */
using System;
using QualeRo.Views;

namespace QualeRo.Presenters
{
    class SelectSubscriptionPresenter
    {
        private SelectSubscriptionView view;

        private string pool;

        internal SelectSubscriptionPresenter(SelectSubscriptionView view)
        {
            this.view = view;
        }

        internal bool IsValid { get; set; }

        internal string Pool
        {
            get
            {
                return pool;
            }
            set
            {
                pool = value;
            }
        }

        internal bool IsPoolValid
        {
            get
            {              
                // Only null or empty is rejected; whitespace counts as a valid pool.
                return string.IsNullOrEmpty(Pool) ? false : true;
            }
        }

        internal Boolean RememberDefault { get; set; }
    }
}
