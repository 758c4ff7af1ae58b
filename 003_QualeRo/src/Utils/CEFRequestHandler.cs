/*
 * Connects a CefSharp browser to the app's sign-on flow. Proxy authentication challenges are
 * answered from BaseClient's stored credentials, with a prompt first when those are blank.
 * Navigating to one of the owning window's single sign-out addresses rewrites matching cookies and
 * returns to the app login. Every resource request goes through a header-rewriting handler.
 */
using System;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Handler;
using CefSharp.Wpf;
using Ixritra.Id.Client.API;
using QualeRo.Config;
using QualeRo.Control;
using QualeRo.Translation;
using QualeRo.Views;
using log4net;
using Clipboard = System.Windows.Forms.Clipboard;

namespace QualeRo.Utils
{
    public class CEFRequestHandler : RequestHandler
    {
        SingleSignOutWindow parent;
        internal CEFRequestHandler(SingleSignOutWindow parent)
        {
            this.parent = parent;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(CEFRequestHandler));
        /// <summary>
        /// Only proxy challenges are answered here, and only when BaseClient holds a credentials
        /// object; all others fall through to CefSharp's default handling.
        /// </summary>
        protected override bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, 
            string originUrl, bool isProxy, string host, int port, string realm, string scheme, 
            IAuthCallback callback)
        {
            if (isProxy && BaseClient.credentials != null)
            {
                logger.Warn("Base Client credentials");
                if (string.IsNullOrWhiteSpace(BaseClient.credentials.UserName) || string.IsNullOrWhiteSpace(BaseClient.credentials.Password))
                {

                    string t = ProcessText("ENCRYPTED_USERNAME_TITLE");
                    string tm = ProcessText("ENCRYPTED_USERNAME_TEXT");
                    // This runs only when the user name or password is blank, and the two strings
                    // passed to the prompt are first decrypted by ProcessText.
                    int i = 2;
                    BaseClient.GetUserNamePassword(new Uri(originUrl), ref i, t, tm);
                }
                
                // The credentials are read after the optional prompt, and returning true once
                // Continue is called tells CEF the challenge is handled.
                callback.Continue(BaseClient.credentials.UserName, BaseClient.credentials.Password);
                return true;
            }
            return base.GetAuthCredentials(chromiumWebBrowser, browser, originUrl, isProxy, host, port, realm, scheme, callback);
        }

        protected override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            Uri u = new Uri(request.Url);
            
            if (parent != null)
            {
                if (parent.SingleSignOutURIs().Contains(u.GetLeftPart(UriPartial.Path).TrimEnd('/')))
                {
                    ICookieManager cookieMan = Cef.GetGlobalCookieManager();
                    // CookieCleanupVisitor is handed each cookie before the window goes back to
                    // login, and the navigation is still passed on to the base handler.
                    cookieMan.VisitAllCookies(new CookieCleanupVisitor(cookieMan));                                
                    parent.BackToAppLogin();
                }
            }            
            return base.OnBeforeBrowse(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);
        }

        protected override IResourceRequestHandler GetResourceRequestHandler(
                                                         IWebBrowser chromiumWebBrowser,
                                                         IBrowser browser,
                                                         IFrame frame,
                                                         IRequest request,
                                                         bool isNavigation,
                                                         bool isDownload,
                                                         string requestInitiator,
                                                         ref bool disableDefaultHandling)
        {
            // Each request gets a new handler, so no state is shared between requests.
            return new HeaderRewritingResourceHandler();
        }
        /// <summary>
        /// Decrypts the given text with CryptoHelper's key.
        /// </summary>
        public static string ProcessText(string text)
        {
            return CryptoHelper.Decrypt(text, CryptoHelper.GetKey());
        }

        private sealed class CookieCleanupVisitor : ICookieVisitor, IDisposable
        {
            private readonly ICookieManager cooManager;

            public CookieCleanupVisitor(ICookieManager cooManager)
            {
                this.cooManager = cooManager;
            }

            public void Dispose()
            {
            }

            public bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie)
            {
                // Because this is a substring match, any cookie whose domain contains the
                // configured cookie domain qualifies. deleteCookie is never set, so the visited
                // cookie itself stays.
                if (cookie.Domain.Contains(ClientFactory.GetCookieDomain()))
                {
                    Cookie newCookie = new Cookie
                    {
                        Creation = cookie.Creation,
                        Expires = cookie.Expires,
                        HttpOnly = cookie.HttpOnly,
                        LastAccess = cookie.LastAccess,
                        Name = cookie.Name,
                        Path = cookie.Path,
                        Secure = cookie.Secure,
                        Value = cookie.Value
                    };
                    cooManager.DeleteCookies(string.Concat(@"https://www.", ClientFactory.GetIdSubDomain()), cookie.Name, null);  
                    cooManager.SetCookie(string.Concat(@"https://www.", ClientFactory.GetIdSubDomain()), newCookie, null);
                }
                // Returning true keeps the visit going over the remaining cookies.
                return true;
            }
        }
    }
}
