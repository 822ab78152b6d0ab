using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BRARIVEL.API;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.Readers;
using OBMETRO.BRARIVEL.API.WebService;
using Xunit;


// The online jobs behind the public API's Trusted and licence checks, against the stand-in card
// service (stubs/CardService) that each test starts in this process on a free port.
public class OnlineTests : IDisposable
{
	const string DownUrl = "http://127.0.0.1:9/v2";
	static readonly byte[] ManagementSerial = { 0x4D, 0x47, 0x4D, 0x54, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0xF0, 0x0D };
	readonly CardService service = new CardService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cardservice.txt"));
	readonly IDisposable listener;
	readonly string url;
	readonly BRARIVELSmartCardAPI api = new BRARIVELSmartCardAPI();

	public OnlineTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
		probe.Stop();
		listener = service.Listen(url);
		BRARIVELSmartCardAPI.SetRemoteUrl(url + "v2");
	}

	public void Dispose()
	{
		listener.Dispose();
		BRARIVELSmartCardAPI.SetRemoteUrl(DownUrl);
	}

	static object Call(object api, string method, params object[] args) =>
		typeof(BRARIVELSmartCardAPI).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(api, args);

	static FieldInfo Field(string name) => typeof(BRARIVELSmartCardAPI).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

	[Fact]
	public void RemoteUrlRebuildsTheATRListFromTheService()
	{
		// Management cards, then the service's cards, then the BRARIVEL cards.
		byte[][] served = service.GetCardATRData();
		List<RegisteredATR> atrs = (List<RegisteredATR>)Field("_registeredATRs").GetValue(null);
		Assert.Equal(served.Length + 4, atrs.Count);
		Assert.Equal(served, atrs.Skip(2).Take(served.Length).Select(a => a.RawData));

		BRARIVELSmartCardAPI.SetRemoteUrl(DownUrl);
		Assert.Equal(4, ((List<RegisteredATR>)Field("_registeredATRs").GetValue(null)).Count);
	}

	[Fact]
	public void GetAvailableAppletsListsTheManagementCardUsersApplets()
	{
		Field("_mgmtCard").SetValue(api, ManagementSerial);

		Assert.Equal(new[] { "SiteAccess", "Canteen" }, api.GetAvailableApplets("siteadmin", "Manager1"));
		Assert.NotEqual(Guid.Empty, Field("_token").GetValue(api));
		Assert.Equal(2, ((Dictionary<Guid, string>)Field("_applets").GetValue(api)).Count);

		Assert.Empty(api.GetAvailableApplets("siteadmin", "manager1"));
		Assert.Equal(Guid.Empty, Field("_token").GetValue(api));
	}

	[Fact]
	public void SyncWithTheServiceDownReportsFailure()
	{
		BRARIVELSmartCardAPI.SetRemoteUrl(DownUrl);
		Assert.False((bool)Call(api, "SyncroniseCard", new SCCard(), new SCReader("Virtual PCD 00 00", 0), null));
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

		Assert.Equal(again, Call(api, "ProcessCommands", payload, new Online(), null));
		Assert.Equal(done, payload.IsDone);
		Assert.Equal(error, payload.IsError);
	}
}
