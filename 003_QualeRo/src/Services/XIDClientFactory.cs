/*
 * Resolves per-environment endpoints, identifiers and email subjects from the configured service
 * stack, and builds XID clients from them. Most getters load the config settings, branch on the
 * stack choice (Development, Staging, or anything else) and pass URLs through
 * Entitlements.LocalAddress before returning them. MakeClient invokes the static XIDFactory
 * delegate, and its default lambda reads ServiceUrl and NotificationsUri afresh on each call, so a
 * new client reflects the settings at the moment it is made. Only ServiceUrl uses the log and the
 * stackLogged flag. Literal strings are wrapped in _n, which returns its argument unchanged.
 */
using System;
using Ixritra.Id.Client.API;
using Ixritra.Services.Config;
using log4net;

namespace QualeRo.Services
{
    /// <summary>
    /// Creates XIDClient's
    /// </summary>
    internal class XIDClientFactory
    {
        /// <summary>
        /// Shared logger for the class; only ServiceUrl writes to it.
        /// </summary>
        static private readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(XIDClientFactory));

        /// <summary>
        /// Set the first time ServiceUrl resolves on the Development or Staging stack, so the stack
        /// message is logged once for the lifetime of the type rather than on every access; the
        /// production branch never reads or sets it.
        /// </summary>
        static private bool stackLogged = false;

        #region Properties


        /// <summary>
        /// Base address handed to XIDClient by the default XIDFactory; it is worked out on every
        /// read, and nothing is cached in this class.
        /// </summary>
        internal static string ServiceUrl
        {
            get
            {
                // Load runs before Instance is read, here and in the other stack-dependent
                // getters, so the stack choice is read after loading on each access.
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    // Both non-production branches share one flag, so whichever is hit first also
                    // suppresses the message for the other.
                    if (!stackLogged)
                    {
                        log.Info("Terra Connector is setup to use the development stack.");
                        stackLogged = true;
                    }
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n(@"https://xid-dev.orbis.example/"));
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    if (!stackLogged)
                    {
                        log.Info("Terra Connector is setup to use the staging stack.");
                        stackLogged = true;
                    }
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n(@"https://xid-stage.orbis.example/"));
                }
                else
                {
                    // Any stack choice other than Development or Staging lands here, and no
                    // message is logged.
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n(@"https://xid.orbis.example/"));
                }
            }
        }

        internal static string MyIxritraUrl
        {
            get
            {
                Ixritra.Services.Config.Settings.Load();
                // Stays empty for any stack other than Development or Staging, so the
                // interpolation inserts nothing; Staging, for example, puts the stage suffix
                // straight after the my prefix of the host name.
                var euStack = string.Empty;

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    euStack = ".dev";
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    euStack = ".stage";
                }

                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n($@"https://my{euStack}.orbis.example/"));
            }
        }

        /// <summary>
        /// Same three-way choice, but each stack maps to a wholly different host rather than a
        /// suffix, so the whole literal is picked per branch.
        /// </summary>
        internal static string MyGarsaviaUrl
        {
            get
            {
                Ixritra.Services.Config.Settings.Load();
                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n("https://dev-myterra-app.example/"));
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n("https://stage-myterra-app.example/"));
                }
                else
                {
                    return Ixritra.Service.Common.Config.Entitlements.LocalAddress(_n("https://my.terra.example/"));
                }
            }
        }

        internal static string EntitlementEmailSubject
        {
            get
            {
                // The subject starts from a stack-tagged base (DEV or STAGE prefix, none
                // otherwise) and may gain a language suffix below.
                string subject = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    subject = _n("[DEV] TerraID Sign In Request");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    subject = _n("[STAGE] TerraID Sign In Request");
                }
                else
                {
                    subject = _n("TerraID Sign In Request");
                }

                // string.Equals compares the current language code with the English code
                // ordinally; when they differ, the code is appended in brackets. For example, a
                // current code of de on Staging yields the STAGE subject followed by a space and
                // [de], while English users get the base subject alone.
                if (!string.Equals(Translate.GetCurrentLanguage(), Translate.GetLanguageCode(Language.English)))
                {
                    subject = string.Format(_n("{0} [{1}]"), subject, Translate.GetCurrentLanguage());
                }

                return subject;
            }
        }

        /// <summary>
        /// Mirrors EntitlementEmailSubject for sign-out mail, with the same stack prefixes and the
        /// same bracketed suffix for non-English languages, so the two subjects stay parallel only
        /// if both are edited together.
        /// </summary>
        internal static string SignOutEmailSubject
        {
            get
            {
                string subject = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    subject = _n("[DEV] TerraID Sign Out Request");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    subject = _n("[STAGE] TerraID Sign Out Request");
                }
                else
                {
                    subject = _n("TerraID Sign Out Request");
                }

                if (!string.Equals(Translate.GetCurrentLanguage(), Translate.GetLanguageCode(Language.English)))
                {
                    subject = string.Format(_n("{0} [{1}]"), subject, Translate.GetCurrentLanguage());
                }

                return subject;
            }
        }

        /// <summary>
        /// Authorization endpoint of the identity provider; Development and Staging share one test
        /// address, and any other stack gets the production address.
        /// </summary>
        internal static string IdentityProviderSignin
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/authz");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/authz");
                }
                else
                {
                    stack = _n(@"https://id.terra.example/oauth2/authz");
                }

                // Each branch only picks the literal, and the single LocalAddress call is applied
                // once after the choice.
                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(stack);
            }
        }

        /// <summary>
        /// Logout endpoint; the consumer key is written into the query string of each literal
        /// rather than taken from ClientId.
        /// </summary>
        internal static string IdentityProviderSignout
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    stack = _n(@"https://uat-id.test.terra.example/logout?oauthConsumerKey=YOUR_CLIENT_ID");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"https://uat-id.test.terra.example/logout?oauthConsumerKey=YOUR_CLIENT_ID");
                }
                else
                {
                    stack = _n(@"https://id.terra.example/logout?oauthConsumerKey=YOUR_CLIENT_ID");
                }

                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(stack);
            }
        }

        /// <summary>
        /// Fixed custom-scheme redirect, identical on every stack, so this getter skips both
        /// Settings.Load and LocalAddress.
        /// </summary>
        internal static string IdentityProviderRedirectUri
        {
            get
            {
                return _n(@"com.garsavia.connector://auth/login");
            }
        }

        /// <summary>
        /// Token endpoint; like the other identity-provider getters, it falls back to the
        /// production address for any stack other than Development or Staging.
        /// </summary>
        internal static string IdentityProviderTokenUri
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/access");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/access");
                }
                else
                {
                    stack = _n(@"https://id.terra.example/oauth2/access");
                }

                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(stack);
            }
        }
                
        /// <summary>
        /// Returns the same address as IdentityProviderTokenUri for each stack choice; editing one
        /// without the other sends token and refresh calls to different hosts.
        /// </summary>
        internal static string IdentityProviderRefreshUri
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/access");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"https://uat-id.test.terra.example/oauth2/access");
                }
                else
                {
                    stack = _n(@"https://id.terra.example/oauth2/access");
                }

                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(stack);
            }
        }

        internal static string ClientId
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                // Both branches assign the same literal, so the result does not depend on the
                // stack; unlike the URL getters, it is returned without LocalAddress.
                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development || Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"YOUR_CLIENT_ID");
                }
                else
                {
                    stack = _n(@"YOUR_CLIENT_ID");
                }

                return stack;
            }
        }

        internal static string ClientSecret
        {
            get
            {
                Ixritra.Services.Config.Settings.Load();
                // Chosen per stack by a conditional rather than if/else, with Development and
                // Staging sharing one branch, and returned as is, not through LocalAddress.
                var clientSecret = Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development || Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging
                                   ? _n(@"")
                                   : _n(@"");
                return clientSecret;
            }
        }

        internal static string Scope
        {
            get
            {
                // Spaces are already percent-encoded as %20, so the value can go straight into a
                // query string; encoding it again would turn each %20 into %2520.
                return _n(@"openid%20profile%20email%20address");
            }
        }

        internal static string AzureMapsClientId
        {
            get
            {
                Ixritra.Services.Config.Settings.Load();
                // Development and Staging share the test identifier, and other stacks get the
                // other one; it is an identifier, not an address, so it skips LocalAddress.
                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    return _n("YOUR_AZURE_MAPS_CLIENT_ID_TEST");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    return _n("YOUR_AZURE_MAPS_CLIENT_ID_TEST");
                }
                else
                {
                    return _n("YOUR_AZURE_MAPS_CLIENT_ID");
                }
            }
        }

        /// <summary>
        /// Notifications base address, the fourth argument the default XIDFactory passes to
        /// XIDClient; Development and Staging share one host.
        /// </summary>
        internal static string NotificationsUri
        {
            get
            {
                string stack = string.Empty;
                Ixritra.Services.Config.Settings.Load();

                if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
                {
                    stack = _n(@"https://uat1.notifications.terra-systems.example");
                }
                else if (Ixritra.Services.Config.Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
                {
                    stack = _n(@"https://uat1.notifications.terra-systems.example");
                }
                else
                {
                    stack = _n(@"https://notifications.terra-systems.example");
                }

                return Ixritra.Service.Common.Config.Entitlements.LocalAddress(stack);
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Delegate to create an <see cref="XIDClient"/>
        /// </summary>
        internal static Func<IXIDClient> XIDFactory = () => new XIDClient(ServiceUrl, Ixritra.Service.Common.Config.Entitlements.EntitlementsServiceUrl, Ixritra.Service.Common.Config.Entitlements.IdentityProviderBaseUrl, NotificationsUri);

        /// <summary>
        /// Make an <see cref="IXIDClient" />
        /// </summary>
        /// <returns></returns>
        public static IXIDClient MakeClient()
        {
            // Invokes whatever delegate XIDFactory holds at call time, and because that static
            // field is assignable, replacing it changes what every later call returns. The default
            // lambda builds a new XIDClient on each call and reads ServiceUrl, NotificationsUri
            // and the two Entitlements addresses at that moment, so ServiceUrl's Settings.Load and
            // one-time logging run as part of it.
            return XIDFactory();
        }


        /// <summary>
        /// Translates the specified text.
        /// The tooling for localisation needs an 'n' method in the namespace,
        /// It is used for localisation tagging purposes only.
        /// </summary>
        /// <param name="text">The text to translate.</param>
        public static string _n(string text)
        {
            // Identity function: text comes back unchanged, so wrapping a literal in _n has no
            // runtime effect and no translation happens here; Translate is used separately for the
            // language check in the subject getters.
            return text;
        }

        #endregion
    }
}
