/*
 * Carries out an offline entitlement exchange by e-mail. SendRequest builds a JSON request, passes
 * it through PayloadCipher.Encrypt and Base64-encodes it. It then starts a process from a format
 * filled with address, subject and wrapped body, and saves a copy to a file in the app data
 * folder. ProcessResponse takes the reply text and cuts the payload out with ExtractPayload. It
 * restores Base64 padding with FixFormat, decodes two nested gzip layers and checks the request
 * identifier. It then stores the user in the settings and, for a named product, releases the
 * entitlement. The saved request file is deleted after every processing attempt.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using QualeRo.Utils;
using Newtonsoft.Json;
using Settings = QualeRo.Settings;

/// <summary>
/// Requests entitlements by e-mail and applies the returned response
/// </summary>
internal sealed class EntitlementEmailer : Session, IDisposable
{
	/// <summary>
	/// Set only by ExtractPayload when a marker is missing, and ProcessResponse then returns false
	/// before decoding.
	/// </summary>
	private bool panelError;
	private static ILog logger = LogManager.GetLogger(typeof(EntitlementEmailer));
	private static string requestFileName = StringTable.Get(-270948213);

	private string RequestFilePath()
	{
		return Path.Combine(AppDataPaths.DataFolder(), requestFileName);
	}

	public void Dispose()
	{
		Dispose4(true);
		GC.SuppressFinalize(this);
	}

	protected void Dispose4(bool disposing)
	{
	}

	public override void SendRequest(string product, string version, List<string> licenseKeysToSurrender, string requestIdentifier)
	{
		string address = Resolve(StringTable.Get(-270947992));
		string subject = ClientFactory.EmailSubject();
		string request = BuildRequest(product, version, licenseKeysToSurrender, requestIdentifier);
		// Breaks the encoded request into lines of width 70 before it is placed into the body
		// format.
		string wrappedRequest = TextFormatter.WrapLines(request, 70);
		string body = string.Format(Unprotect(StringTable.Get(-270948012)), wrappedRequest);
		Process.Start(string.Format(Resolve(StringTable.Get(-270946567)), address, subject, body));
		try
		{
			// Opens with append set to false, so any earlier request file is overwritten. Write
			// failures are ignored and SendRequest returns normally.
			using (StreamWriter writer = new StreamWriter(RequestFilePath(), false))
			{
				writer.WriteLine(address);
				writer.WriteLine(subject);
				writer.WriteLine(StringTable.Get(-270946649), request);
			}
		}
		catch
		{
		}
	}

	private string BuildRequest(string product, string version, List<string> licenseKeysToSurrender, string requestIdentifier)
	{
		JsonSerializerSettings settings = new JsonSerializerSettings();
		// Null properties are left out of the JSON, so a blank product never produces a Product
		// key.
		settings.NullValueHandling = NullValueHandling.Ignore;
		EntitlementEmailRequest request = new EntitlementEmailRequest();
		request.Request = new EntitlementRequestMessage() { MachineId = MachineIdentity.GetMachineId() };
		request.ListOfLicenseKeysToSurrender = licenseKeysToSurrender;
		request.RequestIdentifier = requestIdentifier;
		if (!string.IsNullOrWhiteSpace(product))
		{
			request.Request.Product = product;
		}
		if (!string.IsNullOrWhiteSpace(version))
		{
			request.Request.Versions.Add(version);
		}
		string json = JsonConvert.SerializeObject(request, settings);
		// Trailing '=' padding is removed here and restored by FixFormat on the way back. For
		// example, 16 encrypted bytes encode to 24 characters ending in '==', and 22 remain after
		// trimming.
		return Convert.ToBase64String(PayloadCipher.Encrypt(Encoding.UTF8.GetBytes(json))).TrimEnd('=');
	}

	public override async Task<bool> ProcessResponse(string product, string version, string requestIdentifier, string response)
	{
		// Token and user are cleared first, so any failed response leaves the session without them
		// until a later success sets them.
		UpdateToken(null);
		UpdateUser(null);
		try
		{
			string textResult = ExtractPayload(response);
			if (panelError)
			{
				return false;
			}
			textResult = FixFormat(textResult);

			// The outer layer is Base64 of gzipped JSON whose Data field holds another Base64
			// string. That inner string is decrypted and gunzipped into the payload object.
			byte[] buffer = Convert.FromBase64String(textResult);
			JSONResponse encryptedData = JsonConvert.DeserializeObject<JSONResponse>(Ionic.Zlib.GZipStream.UncompressString(buffer));

			byte[] buffer0 = PayloadCipher.Decrypt(Convert.FromBase64String(encryptedData.Data));
			JSONEncryptedDataObject data = JsonConvert.DeserializeObject<JSONEncryptedDataObject>(Ionic.Zlib.GZipStream.UncompressString(buffer0));
			// A reply made for a different request is rejected before any setting is changed.
			if (data.RequestIdentifier != requestIdentifier)
			{
				logger.Error(Resolve(StringTable.Get(-270948245)));
				UpdateErrorInformation(Resolve(StringTable.Get(-270948269)));
				return false;
			}
			Settings.Store.Instance.HasGeoFilesSharePermission = false; // reset this value as it might not exist in their entitlements
			// The stored token gets empty strings and the current UTC time, and it is saved before
			// UpdateToken publishes it.
			Settings.Store.Instance.Token = new Settings.SessionToken(string.Empty, string.Empty, string.Empty, DateTime.UtcNow);
			Settings.Store.Instance.Email = data.UserToken.email;
			Settings.Store.Instance.ExternalId = data.UserToken.sub;
			Settings.Store.Instance.Name = ConnectCredentials.UserFullName(data.UserToken.email, data.UserToken.given_name, data.UserToken.family_name);
			Settings.Store.Save();
			UpdateToken(Settings.Store.Instance.Token);
			UpdateUser(Settings.Store.Instance.Email);
			if (!string.IsNullOrWhiteSpace(product))
			{
				// Any status other than Ok is turned into an error message and false.
				var resultRelease = await EntitlementReleaser.Instance().Release(product, version, data.Entitlement);
				if (resultRelease.Item1 != IDService.LicenseStatus.Ok)
				{
					UpdateErrorInformation(IDService.GetMessageFromLicenseStatus(resultRelease.Item1));
					return false;
				}
			}
			logger.Info(Resolve(StringTable.Get(-270948125)));
			return true;
		}
		catch (Exception ex)
		{
			// Bad Base64, gzip, JSON or decryption all end here. They are logged, reported through
			// UpdateErrorInformation, and fall through to return false.
			logger.Error(Resolve(StringTable.Get(-270948137)), ex);
			UpdateErrorInformation(string.Format(Resolve(StringTable.Get(-270948192)), ex.Message));
		}
		finally
		{
			// The request file is not needed anymore.
			try
			{
				// Runs on every exit path, including the early returns, and delete errors are
				// ignored.
				if (File.Exists(RequestFilePath()))
				{
					File.Delete(RequestFilePath());
				}
			}
			catch
			{
			}
		}
		return false;
	}

	private string ExtractPayload(string response)
	{
		// Four fragments are removed throughout the reply. The text from the first
		// case-insensitive match of the marker is then kept, with leading '=' characters trimmed,
		// and cut at the next match.
		string text = response.Replace(Resolve(StringTable.Get(-270946665)), string.Empty).Replace(Resolve(StringTable.Get(-270946657)), string.Empty).Replace(Resolve(StringTable.Get(-270946457)), string.Empty).Replace(Resolve(StringTable.Get(-270946449)), string.Empty).Trim();
		int start = text.IndexOf(Resolve(StringTable.Get(-270946441)), StringComparison.InvariantCultureIgnoreCase);
		if (start == -1)
		{
			// On failure the flag and error message are set and an empty string is returned, which
			// ProcessResponse detects through the flag.
			panelError = true;
			UpdateErrorInformation(Unprotect(StringTable.Get(-270946437)));
			logger.Error(Resolve(StringTable.Get(-270946465)));
			return string.Empty;
		}
		text = text.Substring(start);
		text = text.TrimStart('=');
		int end = text.IndexOf(Resolve(StringTable.Get(-270946441)), StringComparison.InvariantCultureIgnoreCase);
		if (end == -1)
		{
			panelError = true;
			UpdateErrorInformation(Unprotect(StringTable.Get(-270946437)));
			logger.Error(Resolve(StringTable.Get(-270946554)));
			return string.Empty;
		}
		text = text.Substring(0, end);
		text = text.TrimEnd('=');
		text = text.Trim();
		return text;
	}

	private string FixFormat(string text)
	{
		int lenght = text.Length;
		int mod4 = lenght % 4;
		string finalText = text;

		// Chooses padding from the length mod 4: remainders 3 and 2 get a suffix appended, while 1
		// and 0 are returned unchanged. A 22-character payload, for example, has remainder 2.
		switch (mod4)
		{
			case 3:
				finalText += Resolve(StringTable.Get(-270946314));
				break;
			case 2:
				finalText += Resolve(StringTable.Get(-270946321));
				break;
			case 1:
			case 0:
				break;
			default:
				logger.Error(Resolve(StringTable.Get(-270946306)));
				throw new ApplicationException(Resolve(StringTable.Get(-270946337)));
		}
		return finalText;
	}

	/// <summary>
	/// Decrypts a table string with CryptoHelper's key, whereas Resolve below returns its argument
	/// unchanged.
	/// </summary>
	public string Unprotect(string text)
	{
		return CryptoHelper.Decrypt(text, CryptoHelper.Key());
	}

	public string Resolve(string text)
	{
		return text;
	}
}
