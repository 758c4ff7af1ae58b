using System;
using System.Net.Http;

namespace QualeRo.Utils
{
    /// <summary>
    /// The outcome of one start-up check of a web service. The lower-case names are the field
    /// names of the report that LogErrorsToSalesforce posts.
    /// </summary>
    internal class EndpointResult
    {
        /// <param name="name">Name of the check</param>
        /// <param name="url">Address that was asked</param>
        /// <param name="method">HTTP method used</param>
        /// <param name="response">The response, or null when the request could not be sent</param>
        /// <param name="passRule">Decides from the response whether the check passed</param>
        /// <param name="text">The response body, or the error when there is no response</param>
        internal EndpointResult(string name, string url, string method, HttpResponseMessage response, Func<HttpResponseMessage, bool> passRule, string text)
        {
            this.name = name;
            this.url = url;
            this.method = method;
            status = response == null ? 0 : (int)response.StatusCode;
            passed = response != null && passRule(response);
            error = passed ? string.Empty : text;
        }

        public string name { get; }

        public string url { get; }

        public string method { get; }

        /// <summary>
        /// HTTP status code, 0 when there was no response.
        /// </summary>
        public int status { get; }

        public bool passed { get; }

        /// <summary>
        /// Why the check failed: the response body or the error; empty when it passed.
        /// </summary>
        public string error { get; }
    }
}
