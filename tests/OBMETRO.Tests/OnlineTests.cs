using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BRARIVEL.API;
using OBMETRO.BRARIVEL.API;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.Readers;
using OBMETRO.BRARIVEL.API.WebService;
using VirtualCard;
using Xunit;

// The online jobs behind the public API's Trusted and licence checks, against the stand-in card
// service (stubs/CardService), which the tests start in this process on a free port, and the
// stand-in card in pcscd's virtual readers.
public partial class CardTests
{
	const string NoService = "http://127.0.0.1:9/v2";

	static FieldInfo Field(string name) => typeof(BRARIVELSmartCardAPI).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

	static bool Sync(BRARIVELSmartCardAPI api, SCCard card, SCReader reader, Online online) =>
		(bool)typeof(BRARIVELSmartCardAPI).GetMethod("SyncroniseCard", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(api, new object[] { card, reader, online });

	// Starts the service and points the API at it (SetRemoteUrl, what RemoteUrl does after its
	// check); afterwards stops it and points the API at an address where nothing answers.
	static void WithService(Action<CardService> use)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
		probe.Stop();
		CardService service = new CardService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cardservice.txt"));
		using (service.Listen(url))
		{
			BRARIVELSmartCardAPI.SetRemoteUrl(url + "v2");
			try
			{
				use(service);
			}
			finally
			{
				BRARIVELSmartCardAPI.SetRemoteUrl(NoService);
			}
		}
	}

	[Fact]
	public void RemoteUrlRebuildsTheATRListFromTheService()
	{
		WithService(service =>
		{
			// Management cards, then the service's cards, then the BRARIVEL cards.
			byte[][] served = service.GetCardATRData();
			List<RegisteredATR> atrs = (List<RegisteredATR>)Field("_registeredATRs").GetValue(null);
			Assert.Equal(served.Length + 4, atrs.Count);
			Assert.Equal(served, atrs.Skip(2).Take(served.Length).Select(a => a.RawData));

			BRARIVELSmartCardAPI.SetRemoteUrl(NoService);
			Assert.Equal(4, ((List<RegisteredATR>)Field("_registeredATRs").GetValue(null)).Count);
		});
	}

	// ReadAndSyncBRARIVELCard after its checks: the sync registers the station and runs the
	// service's conversation to its end; with the service down it fails and the read still completes.
	[Theory]
	[InlineData(true, true)]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void SyncRunsTheServicesConversationAndTheReadFollows(bool serviceUp, bool isT1)
	{
		Card card = LoadCard("card.txt");
		card.IsT1 = isT1;
		WithService(service =>
		{
			if (!serviceUp)
				BRARIVELSmartCardAPI.SetRemoteUrl(NoService);
			WithCard(card, (api, opened) =>
			{
				SCReader reader = Readers(api).First(r => r.Name == Reader);

				Assert.Equal(serviceUp, Sync(api, opened, reader, null));
				Assert.Equal(serviceUp, service.Records.Any(r => r.StartsWith("heartbeat " + BRARIVELSmartCardAPI.StationID) && r.Contains(Reader)));
				Assert.Equal(serviceUp, service.Records.Contains(string.Format("synchronised card 479050407173123456789ABC47907176 station {0} reader {1}", BRARIVELSmartCardAPI.StationID, reader.ID)));
				BRARIVELPayload payload = ReadData(api, opened);
				Assert.True(payload.IsDone && !payload.IsError);
				Assert.Equal("Mr J Smith", payload.brarivelData.NameOnCard);
			});
		});
	}

	// DoAppletActions after its Trusted and licence checks: the station in the applet's mode, a
	// sync on each reader with a card, the station back to "none".
	static bool AppletAction(BRARIVELSmartCardAPI api, string action, string appletName)
	{
		string token = Field("_token").GetValue(api).ToString();
		Guid appletID = ((Dictionary<Guid, string>)Field("_applets").GetValue(api)).First(a => a.Value == appletName).Key;
		Online online = new Online();
		online.RegisterStationAndReaders(BRARIVELSmartCardAPI.StationID, Readers(api).Select(r => r.Name).ToArray(), Readers(api).Select(r => r.ID).ToArray(), "");
		bool result = false;
		Assert.True(online.SetStationMode(BRARIVELSmartCardAPI.StationID, token, action, appletID.ToString()));
		foreach (SCReader reader in Readers(api))
		{
			SCCard card = (SCCard)Call(api, "OpenCard", reader.Name);
			if (card != null)
			{
				result = Sync(api, card, reader, online);
				card.Close();
			}
		}
		online.SetStationMode(BRARIVELSmartCardAPI.StationID, token, "none", string.Empty);
		return result;
	}

	// GetAvailableApplets after its Trusted check: the service's token, then one "id:name" entry per applet.
	static string[] ListApplets(BRARIVELSmartCardAPI api, string userName, string password)
	{
		string[] answer = new Online().SelectApplets((byte[])Field("_mgmtCard").GetValue(api), BRARIVELSmartCardAPI.StationID, userName, Helpers.EncodePasswordToBase64(password)) ?? new string[0];
		Dictionary<Guid, string> applets = (Dictionary<Guid, string>)Field("_applets").GetValue(api);
		applets.Clear();
		Field("_token").SetValue(api, answer.Length > 0 ? new Guid(answer[0]) : Guid.Empty);
		foreach (string applet in answer.Skip(1))
			applets[new Guid(applet.Substring(0, applet.IndexOf(':')))] = applet.Substring(applet.IndexOf(':') + 1);
		return applets.Values.ToArray();
	}

	[Fact]
	public void ManagementCardUserListsAndDeploysApplets()
	{
		Card card = LoadCard("card.txt");
		WithService(service =>
		{
			BRARIVELSmartCardAPI api = Api();
			using (Vpcd.Insert(LoadCard("management.txt")))
			using (Vpcd.Insert(card, Vpcd.FirstReaderPort + 1))
			{
				Field("_mgmtCard").SetValue(api, Call(api, "ReadMgmCard"));

				Assert.Throws<UnauthorizedAccessException>(() => api.GetAvailableApplets("siteadmin", "Manager1"));
				Assert.Equal(new[] { "SiteAccess", "Canteen" }, ListApplets(api, "siteadmin", "Manager1"));
				Assert.NotEqual(Guid.Empty, Field("_token").GetValue(api));
				Assert.Throws<UnauthorizedAccessException>(() => api.DeployApplet("SiteAccess"));
				Assert.Throws<UnauthorizedAccessException>(() => api.UnDeployApplet("SiteAccess"));

				Assert.True(AppletAction(api, "APPLET_LOAD", "SiteAccess"));
				Assert.Equal(new[] { "A0-00-00-03-75-00-02-01" }, card.Installed);
				Assert.True(AppletAction(api, "APPLET_REMOVE", "SiteAccess"));
				Assert.Empty(card.Installed);
				Assert.False(AppletAction(api, "APPLET_REMOVE", "SiteAccess"));
				string[] jobs = service.Records.Where(r => r.StartsWith("APPLET_")).ToArray();
				Assert.Equal(new[] { "APPLET_LOAD SiteAccess card 479050407173123456789ABC47907176", "APPLET_REMOVE SiteAccess card 479050407173123456789ABC47907176" }, jobs.Select(r => r.Substring(0, r.IndexOf(" station"))));

				Assert.Empty(ListApplets(api, "siteadmin", "manager1"));
				Assert.Equal(Guid.Empty, Field("_token").GetValue(api));
			}
			Readers(api).ForEach(r => r.Close());
		});
	}

	// The service's card commands list their accepted status words; the card's answer ends in its
	// status word, however many are accepted.
	[Fact]
	public void ACardCommandSucceedsWhenTheAnswerEndsInAnAcceptedStatusWord()
	{
		SmartcardCommand cmd = new SmartcardCommand { Done = true, APDU = Helpers.MakeAPDUFromByteArray(new byte[] { 0x80, 0xCA, 0, 0, 0, 2, 4, 0x90, 0x00, 0x63, 0x10 }) };

		cmd.APDU.RXData = new byte[] { 0x12, 0x34, 0x63, 0x10 };
		Assert.True(Helpers.WasCommandSuccessful(cmd));
		cmd.APDU.RXData = new byte[] { 0x90, 0x00 };
		Assert.True(Helpers.WasCommandSuccessful(cmd));
		cmd.APDU.RXData = new byte[] { 0x63, 0x10, 0x6A, 0x82 };
		Assert.False(Helpers.WasCommandSuccessful(cmd));
	}

	// A round goes on (true) only after MOVE_ON or card commands; EndConversation and
	// ProductionJobOK finish it; an error message flags the payload unless it is non fatal.
	[Theory]
	[InlineData(SmardCardCommandType.EndConversation, "Card synchronised", false, true, false)]
	[InlineData(SmardCardCommandType.ProductionJobOK, "Applet job done", false, true, false)]
	[InlineData(SmardCardCommandType.Message_Error, "The card refused 80 E6", false, false, true)]
	[InlineData(SmardCardCommandType.Message_Error, "Old applet version, Non Fatal", false, false, false)]
	[InlineData(SmardCardCommandType.Command_General, "MOVE_ON:next", true, false, false)]
	[InlineData(SmardCardCommandType.Command_General, "WAIT", false, false, false)]
	public void ProcessCommandsFollowsTheServicesMessages(SmardCardCommandType type, string message, bool again, bool done, bool error)
	{
		DataPayload payload = new DataPayload { CommandList = new[] { new SmartcardCommand { CommandType = type, Message = message } } };

		Assert.Equal(again, Call(new BRARIVELSmartCardAPI(), "ProcessCommands", payload, new Online(), new SCCard()));
		Assert.Equal(done, payload.IsDone);
		Assert.Equal(error, payload.IsError);
	}
}
