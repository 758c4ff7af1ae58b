/*
 * Runs a web sign-on flow in an embedded browser, picked by the session's state, and passes the
 * outcome back to the session before closing. On load it takes the URL from the session. In Saml
 * state it inflates one query parameter and posts it, with the "request" parameter, as a form to
 * the URL's scheme, host and path; in other states it simply navigates to the URL. The navigating
 * and load-completed handlers act only when the session's __n42435a128b81a15989743f26 check
 * accepts the page path. They read a result from the page in a way that depends on the state, hand
 * it or any exception message to the session, and close the window. SetSession must be called
 * before the window loads, because every handler dereferences m_model without a null check.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;

using log4net;


namespace QualeRo.Views
{
    /// <summary>
    /// SingleSignOnWindow
    /// </summary>
    internal sealed partial class SingleSignOnWindow : Window, IAuthView
    {
        #region private - constants       
        private static readonly ILog s_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion constants


        #region private - fields first letter is lowercase
        private AuthSession m_model;
        private string m_redirectLocation;
        #endregion

    

        #region public - methods

        /// <summary>
        /// Hands back whatever SetSsoUrl stored; nothing else in this class reads
        /// m_redirectLocation.
        /// </summary>
        public string GetSsoUrl()
        {
            return m_redirectLocation;
        }


        public void SetSsoUrl(string url)
        {
            m_redirectLocation = url;
        }


        /// <summary>
        /// Returns its argument unchanged; the error handlers wrap their log messages with it.
        /// </summary>
        public static string WithLogContext(string text)
        {
            return text;
        }


        public static string PassThroughText(string text)
        {
            return text;
        }

        #endregion

        #region internal - methods

        internal AuthSession GetSession()
        {
            return m_model;
        }


        internal void SetSession(AuthSession model)
        {
            m_model = model;
        }


        #endregion


        #region private - methods

        /// <summary>
        /// Base64-decodes the input, inflates it as raw DEFLATE data and decodes the bytes as
        /// UTF-8. Invalid base64 or corrupt data throws, and nothing here catches it, so the error
        /// propagates out of Window_Loaded.
        /// </summary>
        private string SSODecoder(string response)
        {
            var compressed = Convert.FromBase64String(response);
            var output = new MemoryStream();

            using (var compressStream = new MemoryStream(compressed))
            using (var deflateStream = new DeflateStream(compressStream, CompressionMode.Decompress))
                deflateStream.CopyTo(output);

            output.Position = 0;

            return Encoding.UTF8.GetString(output.ToArray());

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string url = m_model.ate();
            string responseBody = string.Empty;

            LicenseGate.bfg(IntPtr.Zero, 42, IntPtr.Zero, 0);

            if (m_model.cah() == AuthSession.AuthState.Saml)
            {
                // Throws if the session URL is not absolute and well-formed.
                Uri uri = new Uri(url);
                NameValueCollection qscoll = HttpUtility.ParseQueryString(uri.Query);
                responseBody = qscoll[StringTable.aox(-194660166)];
                string request = qscoll["request"];
                // A missing parameter gives null, and Convert.FromBase64String then throws
                // ArgumentNullException.
                string responseWoSignature = SSODecoder(responseBody);
                // The inflated text is base64-encoded again, without compression, and URL-encoded
                // into wresult; the raw request value goes into wctx.
                string postData = "wresult=" + HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(responseWoSignature))) + "&wctx=" + HttpUtility.UrlEncode(request);
                // The query string is left out of the post target; its values travel in the form
                // body instead.
                string href = uri.Scheme + "://" + uri.Host + uri.LocalPath;
                webBrowser.Navigate(href, string.Empty, System.Text.Encoding.UTF8.GetBytes(postData), "Content-Type: application/x-www-form-urlencoded");
            }
            else
            {
                webBrowser.Navigate(url);
            }
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Acts only in Saml state and only on paths the session accepts; every other
            // navigation proceeds untouched.
            if (m_model.cah() != AuthSession.AuthState.Saml || !m_model.__n42435a128b81a15989743f26(e.Uri.LocalPath))
                return;

            try
            {
                dynamic document = webBrowser.Document;

                string scriptName = "onPreRenderScript";

                // Document is dynamic, so a missing script or element fails at runtime and lands
                // in the catch below.
                string result = document.InvokeScript(scriptName)[StringTable.aox(-194660281)].InnerHtml as string;

                m_model.atb(result);
                // Cancelling keeps the browser from leaving the page that held the result.
                e.Cancel = true;
            }
            catch (Exception exc)
            {
                m_model.atc(exc.Message);
                s_logger.Error(WithLogContext(StringTable.aox(-194660272)), exc);
            }
            // Runs after both success and failure, but not after the early return.
            Close();

        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (!m_model.__n42435a128b81a15989743f26(e.Uri.LocalPath))
                return;

            string responseBody = String.Empty;
            try
            {
                // States other than these three report nothing and fall through to Close.
                if (m_model.cah() == AuthSession.AuthState.Ixritra)
                {
                    var qscoll = HttpUtility.ParseQueryString(e.Uri.Query);

                    // For Ixritra both values are handed on as read. A parameter that is absent
                    // gives null.
                    m_model.atb(qscoll["authenticationResultToken"]);
                    m_model.atc(qscoll["errormessage"]);
                }
                else if (m_model.cah() == AuthSession.AuthState.Microsoft)
                {
                    dynamic doc = webBrowser.Document;
                    XDocument xdoc = XDocument.Parse(doc.InvokeScript("onPreRenderScript")[StringTable.aox(-194664547)].InnerHtml);

                    XNamespace dc = (XNamespace)XmlNames.biu();
                    var claims = xdoc.Descendants(dc + XmlNames.biv());
                    // First throws InvalidOperationException when no matching element exists, and
                    // the catch turns that into an error message for the session.
                    m_model.atb(claims.Select(x => x.Value).First());
                }
                else if (m_model.cah() == AuthSession.AuthState.Google)
                {
                    dynamic doc = webBrowser.Document;
                    responseBody = doc.body;
                    m_model.atd(responseBody);
                    m_model.__n42435a128b81a15989743f26();
                }

            }
            catch (Exception exc)
            {
                m_model.atc(exc.Message);
                s_logger.Error(WithLogContext(StringTable.aox(-194660272)), exc);
            }

            // The window also closes when no branch matched.
            Close();
        }

        #endregion
        #region interface IAuthView

        public void CloseOnUiThread()
        {
            Action action = () => Close();

            // Dispatcher.Invoke runs Close synchronously on the window's UI thread, so other
            // threads can close the window and wait until it is done.
            this.Dispatcher.Invoke((Action)action);
        }
        #endregion

    }
}
