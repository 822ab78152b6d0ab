/*
 * Serves card reads from a remote web service. A single static service client, whose address comes
 * from a setting, is shared by all instances. A static cache of registered ATRs, filled by
 * RegisteredATRs, decides in CanProcess which cards are taken. CardInserted opens a transaction
 * and ProcessCommandList relays each later round trip. Reading Proxy probes the service through
 * the Windows proxy with no credentials, then default credentials, then saved credentials, then
 * typed ones, and disables the provider if all fail.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace OBMETRO.BRARIVEL.API.Data
{
	internal class Online : IDataProvider
	{
		private const string INTERNET_SETTINGS_KEY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
		private const string PROXY_ENABLE_NAME = "ProxyEnable";
		private const string PROXY_SERVER_NAME = "ProxyServer";
		private const string PROXY_SETTINGS_KEY = @"Software\Reference Point\SmartcardClient\Proxy";
		private const string PROXY_SETTINGS_NAME = "ProxySettings";

		/// <summary>
		/// Created once at type load and shared, so setting Url changes the endpoint for every
		/// instance.
		/// </summary>
		private static WebService.LockingWebService _svc = MakeWebService();
		/// <summary>
		/// Only grows through RegisteredATRs until ClearATRs empties it; CanProcess reads nothing
		/// else.
		/// </summary>
		private static List<byte[]> _atrs = new List<byte[]>();
		private ProxyType _proxyType = ProxyType.None;
		private string _proxyServer = string.Empty;
		private bool _enabled = true;

		#region Proxy Support
		private IWebProxy _proxy;
		private NetworkCredential _proxyCredentials;

		/// <summary>
		/// Leaves _proxy, _proxyType and possibly _proxyCredentials set for the first stage whose
		/// ping succeeds.
		/// </summary>
		private void DetermineProxy()
		{
			// first establish if we have the windows environment proxy settings available
			bool systemProxyAvailable = false;
			// A registry error before ProxyEnable is read leaves the system proxy treated as
			// unavailable.
			try
			{
				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey reader = currentUser.OpenSubKey(INTERNET_SETTINGS_KEY, false);
				if (reader != null)
				{
					systemProxyAvailable = Helpers.RegReadBool(reader, PROXY_ENABLE_NAME, false);
					if (systemProxyAvailable)
					{
						_proxyServer = (string)reader.GetValue(PROXY_SERVER_NAME);
					}
					reader.Close();
				}
				currentUser.Close();
			}
			catch
			{
				// allow the proxy helper to fail.
			}

			// if the windows settings aren't available then something else must be...
			if (!systemProxyAvailable)
			{
				// Without a system proxy, all proxy state is cleared and no probe is sent.
				_proxy = null;
				_proxyServer = string.Empty;
				_proxyCredentials = null;
				_proxyType = ProxyType.None;
				return;
			}

			// create a quick and dirty webservice
			WebService.ManagementService ms = new OBMETRO.BRARIVEL.API.WebService.ManagementService();
			// The probe client uses the shared service's address, so each test reaches the real
			// endpoint.
			ms.Url = _svc.Url;

			// create a delay counter
			int timeout = 200000;

			// get the proxy object to use with this web request
			_proxy = WebRequest.GetSystemWebProxy();

			// test 1: no authentication
			bool authenticationException = false;
			try
			{
				ms.Proxy = _proxy;
				// Each stage passes the previous Ping result plus a growing increment (1, 10,
				// 1000, 10000) and keeps the new result.
				timeout = ms.Ping(timeout + 1);

				// yay!... so we've finished early.
				_proxyType = ProxyType.NoAuthentication;
			}
			catch (WebException we)
			{
				// Only failures that Helpers.IsProxyException accepts move on to the next stage;
				// any other WebException is rethrown to the caller.
				authenticationException = Helpers.IsProxyException(we);
				if (!authenticationException) throw we;	// bubble up the original exception
			}
			if (!authenticationException) return;

			// test 2: windows authentication
			_proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
			ms.PreAuthenticate = true;
			try
			{
				timeout = ms.Ping(timeout + 10);
				_proxyType = ProxyType.WindowsAuthentication;
			}
			catch (WebException we)
			{
				authenticationException = Helpers.IsProxyException(we);
				if (!authenticationException) throw we;	// bubble up the original exception
			}
			// Past this point both earlier stages failed at the proxy. Saved credentials are
			// loaded only if none are held from an earlier detection.
			if (!authenticationException) return;

			// test 3: stored proxy credentials
			if (_proxyCredentials == null)
			{
				// read the registry loacations where the proxy username/password is cached
				_proxyCredentials = RetrieveStoredCredentials();
			}

			// if we have new credential details then try the webservice again
			if (_proxyCredentials != null)
			{
				_proxy.Credentials = _proxyCredentials;
				try
				{
					timeout = ms.Ping(timeout + 1000);
					_proxyType = ProxyType.IntegratedAuthentication;
				}
				catch (WebException we)
				{
					authenticationException = Helpers.IsProxyException(we);
					if (!authenticationException) throw we;	// bubble up the original exception
				}
				if (!authenticationException) return;
			}

			// test 4: manual proxy credentials
			using (UI.ProxyForm pform = new OBMETRO.BRARIVEL.API.UI.ProxyForm())
			{
				pform.tbUrl.Text = ms.Url;

				// Cancelling the dialog, or a ping that fails with any WebException, falls through
				// to marking the proxy as failed.
				if (pform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// read the responses
					if (string.IsNullOrEmpty(pform.tbDomain.Text))
						_proxyCredentials = new NetworkCredential(pform.tbUserName.Text, pform.tbPassword.Text);
					else
						_proxyCredentials = new NetworkCredential(pform.tbUserName.Text, pform.tbPassword.Text, pform.tbDomain.Text);
					_proxy.Credentials = _proxyCredentials;
					try
					{
						// Typed credentials are saved to the registry only when the persist box is
						// ticked and this ping succeeded.
						timeout = ms.Ping(timeout + 10000);
						_proxyType = ProxyType.IntegratedAuthentication;

						// persist these credentials
						if (pform.cbPersist.Checked) StoreCredentials(pform.tbUserName.Text, pform.tbPassword.Text, pform.tbDomain.Text);

						return;
					}
					catch (WebException)
					{}
				}
			}

			// if we get here then we've failed.... 
			// ...disable any further requests being sent to the webservice for the lifetime of the calling application
			_proxyType = ProxyType.Failed;
			// The provider stays disabled until a caller sets Enabled back to true.
			_enabled = false;
		}

		/// <summary>
		/// Returns null when the key or value is missing or any step throws. The blob holds three
		/// length bytes for seed, domain and user name, then those fields, then the password as the
		/// remainder. With lengths 0, 2 and 3, the domain is bytes 3-4, the user name bytes 5-7 and
		/// the password starts at byte 8.
		/// </summary>
		private NetworkCredential RetrieveStoredCredentials()
		{
			NetworkCredential cachedCredentials = null;
			try
			{
				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey reader = currentUser.OpenSubKey(PROXY_SETTINGS_KEY, false);
				if (reader != null)
				{
					string hexProxySettings = (string)reader.GetValue(PROXY_SETTINGS_NAME, null);
					if (!string.IsNullOrEmpty(hexProxySettings))
					{
						byte[] settings = UnprotectSettings(Helpers.HexStringToByteArray(hexProxySettings));

						// get the lengths
						byte lenSeed     = settings[0];
						byte lenDomain   = settings[1];
						byte lenUsername = settings[2];

						// get each array item
						byte[] initialisation = Helpers.ByteSubArray(settings, 3, lenSeed);
						byte[] domainName = Helpers.ByteSubArray(settings, 3 + lenSeed, lenDomain);
						byte[] userName = Helpers.ByteSubArray(settings, 3 + lenSeed + lenDomain, lenUsername);
						byte[] password = Helpers.ByteSubArray(settings, 3 + lenSeed + lenDomain + lenUsername);

						ASCIIEncoding ascii = new ASCIIEncoding();
						if (string.IsNullOrEmpty(ascii.GetString(domainName)))
						{
							cachedCredentials = new NetworkCredential(ascii.GetString(userName), ascii.GetString(password));
						}
						else
						{
							cachedCredentials = new NetworkCredential(ascii.GetString(userName), ascii.GetString(password), ascii.GetString(domainName));
						}
					}
					reader.Close();
				}
				currentUser.Close();
			}
			catch
			{ }	// ignore

			return cachedCredentials;
		}

		/// <summary>
		/// A blob that DPAPI cannot unprotect for the current user is used as it is, so a blob
		/// stored unprotected still reads.
		/// </summary>
		private static byte[] UnprotectSettings(byte[] settings)
		{
			try
			{
				return ProtectedData.Unprotect(settings, null, DataProtectionScope.CurrentUser);
			}
			catch (CryptographicException)
			{
				// settings written in the earlier unprotected layout
				return settings;
			}
		}

		/// <summary>
		/// Writes the layout that RetrieveStoredCredentials reads, protected with DPAPI for the
		/// current user and stored as a hex string. Failures are ignored, so nothing may be saved.
		/// </summary>
		private void StoreCredentials(string userName, string password, string domainName)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();

			byte[] seed = ascii.GetBytes("");

			byte[] domain = ascii.GetBytes(
				domainName);
			byte[] username = ascii.GetBytes(
				userName);
			byte[] passwd = ascii.GetBytes(
				password);

			byte[] settings = Helpers.ByteArrayCombine(
				new byte[] {(byte)seed.Length}, new byte[] {(byte)domain.Length}, new byte[] {(byte)username.Length},
				seed, domain, username, passwd);

			try
			{
				string hexProxySettings = Helpers.ByteArrayToHexString(
					ProtectedData.Protect(settings, null, DataProtectionScope.CurrentUser));

				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey reader = currentUser.OpenSubKey(PROXY_SETTINGS_KEY, true);
				if (reader == null)
				{
					reader = currentUser.CreateSubKey(PROXY_SETTINGS_KEY);
				}
				if (reader != null)
				{
					reader.SetValue(PROXY_SETTINGS_NAME, hexProxySettings);
					reader.Close();
				}
				currentUser.Close();
			}
			catch
			{ }	// ignore
		}
		#endregion

		// Web methods

		private static WebService.LockingWebService MakeWebService()
		{
			WebService.LockingWebService svc = new OBMETRO.BRARIVEL.API.WebService.LockingWebService();
			svc.Url = Helpers.ReadStringSetting(global::BRARIVEL.API.BRARIVELSmartCardAPI.REG_ROOT, "APIConnection", "Url", "https://mk1.cardreader.example/v2");
			return svc;
		}

		private string Version
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
		}

		#region IDataProvider Members

		public byte[][] RegisteredATRs
		{
			get
			{
				byte[][] svcValues;
				// Merges the service's list into the static cache and returns the whole cache. If
				// the call or the merge throws, it returns an array holding one empty ATR, even
				// when the cache already has entries.
				try
				{
					svcValues = _svc.GetCardATRData();
					foreach (byte[] item in svcValues)
					{
						if (!_atrs.Contains(item)) _atrs.Add(item);
					}
					return _atrs.ToArray();
				}
				catch (Exception)
				{
					// return an empty list
					return new byte[][] {new byte[] {} };
				}
			}
		}

		public void RegisterStationAndReaders(Guid stationID, string[] readerNames, Guid[] readerIDs, string userData)
		{
			try
			{
				// Heartbeat failures are swallowed, so registration does not throw.
				_svc.DoHeartbeat(stationID, "BRARIVELSmartCardAPIv" + Version, readerIDs, readerNames, userData);
			}
			catch (Exception)
			{ }	// don't bother.
		}

		#endregion

		#region IDataProvider Members

		public bool CanProcess(byte[] serial, byte[] atr)
		{
			// Only cached ATRs are consulted, so this returns false until RegisteredATRs has been
			// read, and again after ClearATRs. Each entry is reduced by
			// Helpers.GetSmallATRFromRegistered before the comparison.
			foreach (byte[] item in _atrs)
			{
				if (Helpers.ByteArrayCompare(atr, Helpers.GetSmallATRFromRegistered(item))) return true;
			}
			return false;
		}

		public DataPayload CardInserted(byte[] serial, byte[] atr, Guid readerID)
		{
			OnlinePayload payload = new OnlinePayload();
			payload.IsT1 = Helpers.IsT1(atr);
			payload.CardSerial = serial;

			// TransactionID is saved before CommandList is assigned and written back afterwards,
			// so the payload keeps the ID it had.
			Guid temp = payload.TransactionID;
			payload.CommandList = _svc.CardInserted(serial, atr, global::BRARIVEL.API.BRARIVELSmartCardAPI.StationID, readerID);
			payload.TransactionID = temp;

			payload.StageAt  = 1; 
			payload.StageMax = 1; 
			return payload;
		}

		public DataPayload ProcessCommandList(DataPayload incomingPayload, Guid readerID)
		{
			Guid temp = incomingPayload.TransactionID;
			incomingPayload.CommandList = _svc.ProcessCommandListResponse(incomingPayload.CommandList, global::BRARIVEL.API.BRARIVELSmartCardAPI.StationID, readerID);
			incomingPayload.TransactionID = temp;

			// Each round trip advances StageAt by one; StageMax is not changed here.
			incomingPayload.StageAt++;
			return incomingPayload;
		}

		#endregion

		#region IDataProvider Members

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		internal IWebProxy Proxy
		{
			// Every read reruns the whole detection, which may ping the service several times,
			// show the credentials dialog or throw.
			get
			{
				// Determine whether user has set up a proxy settings
				DetermineProxy();

				return _proxy;
			}
		}

		internal static void ClearATRs()
		{
			_atrs.Clear();
		}

		internal static string Url
		{
			// Drops the last path segment, so a/b/svc reads as a/b. The setter takes a full
			// address and changes it for every instance.
			get { return _svc.Url.Substring(0, _svc.Url.LastIndexOf('/')); }
			set { _svc.Url = value; }
		}

		#endregion
		/// <summary>
		/// Direct calls to the shared service; any exception they raise reaches the caller.
		/// </summary>
		public string[] SelectApplets(byte[] managementSerial, Guid stationID, string username, string passwordHash)
		{
			return _svc.SelectAppletsByManagementCard(managementSerial, stationID, username, passwordHash);
		}

		public bool SetStationMode(Guid stationID, string token, string mode, string data)
		{
			return _svc.SetStationMode(stationID, token, mode, data);
		}
	}
}
