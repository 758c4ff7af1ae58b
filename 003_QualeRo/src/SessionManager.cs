/*
 * Decides whether the current user has a usable session and access by combining a license check, a
 * cached authorization lookup and a stored session token. The state lives in static fields shared
 * by all calls: hasAccess and lastAccessCheck cache the authorization result for three hours, and
 * lastSessionCheck spaces full token checks at least two hours apart. ValidateSession tries a
 * session file from the data folder first, then the token held in Store, and then has a token
 * reader validate or renew it and compare its external ID and email with the stored ones. Changes
 * are persisted through Store.Save.
 */
using QualeRo.Settings;
using log4net;
using System;
using System.IO;
using System.Text;
using System.Windows;

internal sealed class SessionManager
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(SessionManager));
    private static bool hasAccess = false;
    /// <summary>
    /// MinValue makes the first elapsed-time comparison exceed any threshold, so the first call
    /// always does a full check.
    /// </summary>
    private static DateTime lastSessionCheck = DateTime.MinValue;
    private static DateTime lastAccessCheck = DateTime.MinValue;

    public static string GetSetting()
    {
        return GetSetting(StringTable.Get(-194669627));
    }

    public static bool EnsureSignedIn()
    {
        if (!SessionManager.CheckSession())
        {
            // Shows a stop-icon box whose text and caption come from GetSetting, then reports
            // failure.
            MessageBox.Show(SessionManager.GetSetting(), SessionManager.GetSetting(StringTable.Get(-194650406)), MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }
        return true;
    }

    public static bool CheckSession()
    {
        LicenseGate.AccessLevel level = LicenseGate.AccessLevel.None;
        // When this fails, the cache is neither read nor updated.
        if (!LicenseGate.CheckAccess(ref level, 0))
        {
            Log.Warn(SessionManager.Literal(StringTable.Get(-194670000)));
            return false;
        }
        // The cached result is returned even if it was false; a lookup that failed at hour 0 keeps
        // returning false until hour 3.
        if ((DateTime.UtcNow - lastAccessCheck).TotalHours < 3.0)
        {
            return hasAccess;
        }
        // Reset and time-stamped before the lookup, so an exception leaves false cached for three
        // hours instead of retrying on every call.
        hasAccess = false;
        lastAccessCheck = DateTime.UtcNow;
        string email = GetSetting(StringTable.Get(-194670186));
        string externalId = GetSetting(StringTable.Get(-194670092));
        try
        {
            using (ISessionTokenReader reader = SessionTokenReaderFactory.Create())
            {
                hasAccess = reader.IsAuthorized(email, externalId);
            }
        }
        catch (Exception exception)
        {
            hasAccess = false;
            Log.Warn(SessionManager.Literal(StringTable.Get(-194670289)), exception);
        }
        return hasAccess;
    }

    /// <summary>
    /// Returns false for a null or already expired token and true otherwise. With under three hours
    /// left, e.g. expiry 2.5 hours away, it refreshes and stores the new session ID; a failed
    /// refresh is only logged and still returns true.
    /// </summary>
    public static bool TryRefreshToken(StoredSessionToken token)
    {
        DateTime time4;
        DateTime time;
        if (token == null)
        {
            return false;
        }
        using (ISessionTokenReader reader = SessionTokenReaderFactory.Create())
        {
            time4 = reader.GetExpiry(token);
            time = DateTime.UtcNow;
            if (time4 < time)
            {
                return false;
            }
            TimeSpan span = time4 - time;
            if (span.TotalHours < 3.0)
            {
                try
                {
                    StoredSessionToken token2 = reader.Refresh(token);
                    // Only SessionId is copied, and Store.Instance.SessionToken is dereferenced,
                    // so it must be non-null when a refresh happens.
                    Store.Instance.SessionToken.SessionId = token2.SessionId;
                    Store.Save();
                }
                catch (Exception exception)
                {
                    Log.Warn(SessionManager.Literal(StringTable.Get(-194670310)), exception);
                }
            }
            return true;
        }
    }

    public static bool ValidateSession(ref bool emailChanged)
    {
        string email;
        // Reset first; it becomes true only when a valid token reports an email different from the
        // stored one.
        emailChanged = false;
        // A session loaded from file ends the check before any token or access test.
        if (SessionManager.LoadSessionFromFile())
        {
            return true;
        }
        if ((Store.Instance.SessionToken == null) || string.IsNullOrWhiteSpace(Store.Instance.SessionToken.SessionId))
        {
            Log.Debug(SessionManager.Literal(StringTable.Get(-194670271)));
            return false;
        }
        if (!SessionManager.CheckSession())
        {
            Log.Debug(SessionManager.Literal(StringTable.Get(-194670418)));
            return true;
        }
        DateTime utcNow = DateTime.UtcNow;
        // lastSessionCheck moves only on a successful check, so after a sign-out the next call
        // checks again.
        if ((utcNow - lastSessionCheck).TotalHours < 2.0)
        {
            return true;
        }
        try
        {
            using (ISessionTokenReader reader = SessionTokenReaderFactory.Create())
            {
                // TryRenew runs only when IsValid fails.
                if (reader.IsValid(Store.Instance.SessionToken) || reader.TryRenew(Store.Instance.SessionToken))
                {
                    email = reader.GetEmail(Store.Instance.SessionToken);
                    // A token that belongs to another external ID signs the user out.
                    if (reader.GetExternalId(Store.Instance.SessionToken) != Store.Instance.ExternalId)
                    {
                        SessionManager.SignOut();
                        Log.Info(SessionManager.Literal(StringTable.Get(-194670387)));
                        return false;
                    }
                    if (Store.Instance.Email != email)
                    {
                        emailChanged = true;
                        Store.Instance.Email = email;
                        Store.Save();
                        Log.Info(SessionManager.Literal(StringTable.Get(-194670533)));
                    }
                    lastSessionCheck = utcNow;
                    return true;
                }
                SessionManager.SignOut();
                Log.Info(SessionManager.Literal(StringTable.Get(-194670486)));
                return false;
            }
        }
        catch (Exception exception)
        {
            Log.Warn(SessionManager.Literal(StringTable.Get(-194670511)), exception);
            return true;
        }
    }

    internal static void SignOut()
    {
        // A session loaded from file is left in place; only a stored sign-in is cleared.
        if (Store.IsSignedInByFile)
        {
            return;
        }
        Log.Debug(SessionManager.Literal(StringTable.Get(-194666564)));
        Store.Instance.ExternalId = string.Empty;
        Store.Instance.SessionToken = null;
        Store.Save();
    }

    internal static bool LoadSessionFromFile()
    {
        try
        {
            // If a file exists at this first path, it is used instead of the second.
            string path = Path.Combine(AppDataPaths.GetDataFolder(), SessionManager.Literal(StringTable.Get(-194666607)));
            string sessionFile = Path.Combine(AppDataPaths.GetDataFolder(), SessionManager.Literal(StringTable.Get(-194666507)));
            if (File.Exists(path))
            {
                sessionFile = path;
            }
            if (File.Exists(sessionFile))
            {
                // The file holds protected bytes; they are unprotected and decoded as UTF-8 before
                // being wrapped as a token.
                byte[] bytes = SessionDataProtector.Unprotect(File.ReadAllBytes(sessionFile));
                StoredSessionToken token = new StoredSessionToken(Encoding.UTF8.GetString(bytes));
                using (ISessionTokenReader reader = SessionTokenReaderFactory.Create())
                {
                    // A file session replaces the stored token, email and external ID, and sets
                    // HasGeoFilesSharePermission to false.
                    Store.Instance.HasGeoFilesSharePermission = false;
                    Store.Instance.SessionToken = token;
                    Store.Instance.Email = reader.GetEmail(token);
                    Store.Instance.ExternalId = reader.GetExternalId(token);
                    Log.Info(SessionManager.Literal(StringTable.Get(-194666552)));
                    return true;
                }
            }
        }
        catch (Exception exception)
        {
            Log.Warn(SessionManager.Literal(StringTable.Get(-194666701)), exception);
        }
        return false;
    }

    public static string GetSetting(string value)
    {
        // Each setting name is passed to StringCipher.Decrypt with the key from
        // StringCipher.GetKey.
        return StringCipher.Decrypt(value, StringCipher.GetKey());
    }

    private static string Literal(string text)
    {
        return text;
    }

    internal static string GetSessionId()
    {
        string output = null;
        using (ISessionTokenReader reader = SessionTokenReaderFactory.Create())
        {
            // Reads from whatever token Store currently holds, whether set from file or by
            // sign-in.
            string sessionId = reader.GetSessionId(Store.Instance.SessionToken);
            output = sessionId;
        }
        return output;
    }
}
