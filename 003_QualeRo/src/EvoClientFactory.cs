/*
 * Creates cloud data clients through a replaceable delegate, which returns null unless the tray
 * presenter exists and reports a connection.
 */
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using log4net;
using Garsavia.Evo.Client.API;
using System;

namespace QualeRo
{
    public class EvoClientFactory
    {
        /// <summary>
        /// Assignable so that another construction can be substituted; each call makes a fresh
        /// token from the stored session.
        /// </summary>
        internal static Func<string, IEvoClient> EvoFactory = userAgent =>
        {
            SystemTrayPresenter presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter == null || !presenter.IsConnected)
                return null;

            return new EvoClient(Store.Instance.Token.CreateToken(), userAgent);
        };

        private static readonly ILog log = LogManager.GetLogger(typeof(EvoClientFactory));

        public static IEvoClient MakeClient(string userAgent = "")
        {
            return EvoFactory(userAgent);
        }
    }
}
