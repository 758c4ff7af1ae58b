/*
 * Fetches notifications, refreshes the session token and sends keep-alive calls through a lazily
 * created API client, passing the token held in the settings store each time. Update clears the
 * message, then sets it from the reply. A null reply sets a fallback text, and a thrown call sets
 * an error text. RefreshToken and KeepAlive log failures instead of throwing, and RefreshToken
 * returns 0 on failure or when sign-in is not ensured.
 */
using log4net;
using System;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using Settings = QualeRo.Settings;

/// <summary>
///     Polls the service for notifications and keeps the session alive
/// </summary>
internal sealed class NotificationPoller : PanelUpdater, IDisposable
{
	private LockHandle _client;
	private static ILog logger = LogManager.GetLogger(typeof(NotificationPoller));

	private LockHandle Client
	{
		get
		{
			// Created from ClientFactory on first read and reused afterwards.
			if (_client == null)
			{
				_client = ClientFactory.CreateLockHandle();
			}
			return _client;
		}
		set
		{
			_client = value;
		}
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	protected void Dispose3(bool disposing)
	{
		if (disposing)
		{
			// Only a client of type DisposableApiClient is disposed, and other client types are
			// left alone.
			DisposableApiClient client = Client as DisposableApiClient;
			if (client != null)
			{
				client.Dispose();
			}
		}
	}

	public override async Task Update()
	{
		UpdateMessage(string.Empty);
		try
		{
			NotificationMessage message = await Client.GetNotificationsAsync(Settings.Store.Instance.Token);
			if (message == null)
			{
				UpdateMessage(Unprotect(StringTable.Get(-270947569)));
			}
			else
			{
				UpdateMessage(message.Notifications);
			}
		}
		catch (Exception ex)
		{
			UpdateMessage(string.Format(Unprotect(StringTable.Get(-270947364)), ex.Message));
			// Logs the error text that UpdateMessage has just stored, read back through
			// GetMessage.
			logger.Error(GetMessage(), ex);
		}
	}

	public override async Task<int> RefreshToken()
	{
		UpdateMessage(string.Empty);
		if (!await ConnectCredentials.EnsureSignedInAsync())
		{
			// Returns 0 without contacting the service.
			return 0;
		}
		try
		{
			return await Client.RefreshTokenAsync(Settings.Store.Instance.Token);
		}
		catch (Exception ex)
		{
			logger.Error(Resolve(StringTable.Get(-270947544)), ex);
			return 0;
		}
	}

	public override void KeepAlive()
	{
		try
		{
			Client.KeepAlive(Settings.Store.Instance.Token, DateTime.UtcNow);
		}
		catch (Exception ex)
		{
			logger.Error(Resolve(StringTable.Get(-270947448)), ex);
		}
	}

	public string Unprotect(string text)
	{
		return CryptoHelper.Decrypt(text, CryptoHelper.Key());
	}

	public string Resolve(string text)
	{
		return text;
	}
}
