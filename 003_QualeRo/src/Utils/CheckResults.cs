/*
 * Collects endpoint results from one or more checks. AddResults appends another set's results, and
 * the set fails when any result has passed set to false.
 */
using System.Collections.Generic;
using System.Linq;

namespace QualeRo.Utils
{
    /// <summary>
    /// The results of one group of start-up checks.
    /// </summary>
    internal class CheckResults
    {
        internal CheckResults(List<EndpointResult> results)
        {
            Results = results;
        }

        internal List<EndpointResult> Results { get; }

        /// <summary>
        /// Evaluated again on each read, so results added later are included.
        /// </summary>
        internal IEnumerable<EndpointResult> FailedChecks => Results.Where(x => !x.passed);

        internal bool IsFailed => FailedChecks.Any();

        internal void AddResults(CheckResults other)
        {
            Results.AddRange(other.Results);
        }
    }
}
