/*
 * Drives the checkout dialog in three steps: it fills an organisation dropdown from the licences
 * passed in, then one licence dropdown per product for the chosen organisation, then the durations
 * that all chosen leased licences share. Each property setter pushes its result to the view.
 * Setting SelectedOrganization rebuilds _selection, which the SelectedLicenses setter and
 * UserSelection then read. That is why the constructor sets the organisation before the licences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixritra.Id.Client.API;
using QualeRo.Views;

namespace QualeRo.Presenters
{
    class CheckoutSubscriptionPresenter : PresenterBase<CheckoutSubscriptionView>
    {
        private readonly CheckoutSubscriptionView view;

        /// <summary>
        /// Every licence given to the constructor; it is assigned only there.
        /// </summary>
        private List<SubscriptionGet> _subscriptions;
        /// <summary>
        /// Licences of the selected organisation plus those with no organisation id; rebuilt each
        /// time SelectedOrganization is set.
        /// </summary>
        private List<SubscriptionGet> _selection;
        private SubscriptionType _selectedSubscriptionType;
        private Tuple<string, string> _selectedOrganization;
        private Dictionary<string, string> _selectedLicenses;
        private TimeSpan _selectedDuration;

        internal CheckoutSubscriptionPresenter(CheckoutSubscriptionView view, List<SubscriptionGet> licenses) : base(view)
        {
            this.view = view;
            _subscriptions = licenses;

            // Populate organization dropdown
            view.ShowInitialState();
            // Tuple equality is by value, so Distinct merges repeated (id, name) pairs. At least
            // one licence must carry an organisation id, since First throws on an empty list.
            var organizations = _subscriptions.Where(x => !string.IsNullOrEmpty(x.OrganizationId)).Select(x => Tuple.Create(x.OrganizationId, x.OrganizationName)).Distinct().ToList();
            view.PopulateOrganizationDropdown(organizations);
            SelectedOrganization = organizations.First();

            // Defaults each product to the Id of its first licence. Setting SelectedLicenses then
            // fills the duration dropdowns.
            var SelectionPerProduct = _selection.GroupBy(k => k.ProductName)
                .ToDictionary(g => g.Key, g => g.ToList().Select(y => Tuple.Create(y.Id, y.Name)).ToList());

            SelectedLicenses = SelectionPerProduct.ToDictionary(x => x.Key, x => x.Value.First().Item1);
        }

        internal Boolean IsValid { get; set; }

        public SubscriptionType SelectedSubscriptionType
        {
            get
            {
                return _selectedSubscriptionType;
            }
            set
            {
                _selectedSubscriptionType = value;
                OnPropertyChanged("SelectedSubscriptionType");
            }
        }


        public Tuple<string, string> SelectedOrganization
        {
            get
            {
                return _selectedOrganization;
            }
            set
            {
                _selectedOrganization = value;
                // Licences without an organisation id are kept under every organisation.
                _selection = _subscriptions.Where(x => x.OrganizationId == SelectedOrganization.Item1 ||
                    string.IsNullOrEmpty(x.OrganizationId)).ToList();

                var licensesPerProduct = _selection.GroupBy(k => k.ProductName)
                    .ToDictionary(g => g.Key, g => g.ToList().Select(y => Tuple.Create(y.Id, y.Name)).ToList());
                view.PopulateLicenseDropdowns(licensesPerProduct);
                OnPropertyChanged("SelectedOrganizationName");
            }
        }

        /// <summary>
        /// Maps product name to the chosen licence Id; the setter recomputes validity and the
        /// offered durations.
        /// </summary>
        public Dictionary<string, string> SelectedLicenses
        {
            get
            {
                return _selectedLicenses;
            }
            set
            {
                _selectedLicenses = value;
                var selectedSubscriptions = _selection.Where(x => LicenseSelected(x.ProductName, x.Id)).ToList();
                // All is also true for an empty selection, so choosing nothing counts as valid and
                // offers no durations.
                if (selectedSubscriptions.All(x => x.Type == SubscriptionType.Floating))
                {
                    IsValid = true;
                    view.PopulateDurationsDropdowns(null, true);
                }
                else
                {
                    IsValid = false;
                    // Only leased licences limit the duration; floating ones in a mixed selection
                    // add no constraint.
                    var durationSets = selectedSubscriptions.Where(x => x.Type == SubscriptionType.Leased)
                        .Select(y => y.AvailableCheckoutDurations);
                    var possibleTimes = GetAvaliableCheckoutDurations(durationSets);
                    view.PopulateDurationsDropdowns(possibleTimes, false);
                }
                OnPropertyChanged("SelectedLicenses");
            }
        }

        public TimeSpan SelectedCheckoutDuration
        {
            get => _selectedDuration;
            set
            {
                _selectedDuration = value;
                OnPropertyChanged("SelectedCheckoutDuration");
            }
        }

        /// <summary>
        /// Callers pass the subscription Id, which is what SelectedLicenses stores per product.
        /// </summary>
        private bool LicenseSelected(string productName, string licenseName)
        {
            return _selectedLicenses.ContainsKey(productName) && _selectedLicenses[productName] == licenseName;
        }

        /// <summary>
        /// Seeds a set from the first list and intersects it with each of the others, e.g. {1d, 7d,
        /// 30d} and {7d, 30d} give {7d, 30d}. The input needs at least one list, or First throws.
        /// </summary>
        public static List<TimeSpan> GetAvaliableCheckoutDurations(IEnumerable<List<TimeSpan>> times)
        {
            return times
                .Skip(1)
                .Aggregate(
                    new HashSet<TimeSpan>(times.First()),
                    (set, list) => { set.IntersectWith(list); return set; }
                )
                .ToList();
        }

        /// <summary>
        /// Returns a tuple with the selected organization id,
        /// a list of selected subscriptions,
        /// and the selected checkout duration
        /// </summary>
        public Tuple<string, List<SubscriptionGet>, TimeSpan> UserSelection
        {
            get
            {
                // The chosen licences are recomputed from _selection on every read.
                return Tuple.Create(SelectedOrganization.Item1,
                                    _selection.Where(x => LicenseSelected(x.ProductName, x.Id)).ToList(),
                                    SelectedCheckoutDuration);
            }
        }
    }
}
