/*
 * One listed subscription: its ids and names, the owning organization, its kind and billing as
 * enums, and a rights map. Expiry and MaintenanceExpiry are nullable. The caller may pick a
 * checkout length from AvailableCheckoutDurations.
 */
using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One subscription the signed-in user may check out.
    /// </summary>
    public class SubscriptionGet
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public SubscriptionType Type { get; set; }
        public string OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public BillingType Billing { get; set; }
        public Dictionary<string, string> Rights { get; set; }
        public DateTime? Expiry { get; set; }
        public DateTime? MaintenanceExpiry { get; set; }
        public List<TimeSpan> AvailableCheckoutDurations { get; set; }
    }
}
