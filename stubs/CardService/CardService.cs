// Stand-in for the online card service (not the real service): the web methods the smart card
// API calls (LockingWebService, ManagementService), each doing its small job from its inputs and
// from its data file (cardservice.txt). Usage: CardService.exe [data file] [url prefix]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Services;
using OBMETRO.BRARIVEL.API.WebService;

public class CardService
{
	// The card's identity: SELECT of the card manager, then GET DATA of the 42-byte CPLC.
	static readonly byte[][] IdentityCommands = { Hex("00A4040008A000000003000000"), Hex("80CA9F7F2D") };

	/// <summary>What the service has done, in order, as text.</summary>
	public readonly List<string> Records = new List<string>();
	readonly List<byte[]> _atrs = new List<byte[]>();
	readonly List<string[]> _managers = new List<string[]>();
	readonly Dictionary<string, string> _applets = new Dictionary<string, string>();
	readonly Dictionary<string, byte[][]> _modeCommands = new Dictionary<string, byte[][]>();
	readonly Dictionary<Guid, Guid> _tokens = new Dictionary<Guid, Guid>();
	readonly Dictionary<Guid, string> _stationModes = new Dictionary<Guid, string>();
	readonly Dictionary<Guid, Conversation> _conversations = new Dictionary<Guid, Conversation>();
	string _url;

	class Conversation
	{
		public byte[] Serial;
		public string Mode;
	}

	public CardService(string dataFile)
	{
		foreach (string line in File.ReadAllLines(dataFile))
		{
			string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (f.Length < 2 || f[0].StartsWith("#"))
				continue;
			if (f[0] == "atr")
				_atrs.Add(Hex(f[1]));
			else if (f[0] == "manager")
				_managers.Add(new[] { f[1].ToUpperInvariant(), f[2], f[3] });
			else if (f[0] == "applet")
				_applets[f[1].ToLowerInvariant()] = f[2];
			else
				_modeCommands[ModeKey(f[0], f[1])] = f.Skip(2).Select(Hex).ToArray();
		}
	}

	static byte[] Hex(string hex) => Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();

	static string Hex(byte[] bytes) => BitConverter.ToString(bytes ?? new byte[0]).Replace("-", "");

	static string ModeKey(string mode, string applet) => mode.ToUpperInvariant() + " " + applet.ToLowerInvariant();

	void Record(string format, params object[] args)
	{
		string text = string.Format(format, args);
		Records.Add(text);
		Console.WriteLine(text);
	}

	/// <summary>Answers on prefix (e.g. "http://127.0.0.1:8731/") until the result is disposed.</summary>
	public IDisposable Listen(string prefix)
	{
		_url = prefix;
		return new SoapListener(this, prefix);
	}

	static void Main(string[] args)
	{
		string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8731/";
		CardService service = new CardService(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cardservice.txt"));
		using (service.Listen(prefix))
		{
			Console.WriteLine("Stand-in card service on {0}: set the API's APIConnection\\Url to {0}v2. Ctrl+C stops it.", prefix);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	// A card command as the API sends it: ISO 7816 case 1 to 3 from "CLA INS P1 P2 [Lc data | Le]",
	// successful on 90 00 or 61 xx.
	static SmartcardCommand CardAccess(Guid transaction, byte[] serial, byte[] apdu)
	{
		bool hasData = apdu.Length > 5;
		return new SmartcardCommand
		{
			TransactionID = transaction, SerialNumber = serial, CommandType = SmardCardCommandType.CardAccess,
			APDU = new APDUCommand
			{
				Class = apdu[0], Instruction = apdu[1], Parameter1 = apdu[2], Parameter2 = apdu[3],
				LengthIn = hasData ? apdu[4] : (byte)0, LengthExpected = apdu.Length == 5 ? apdu[4] : (byte)0,
				TXData = apdu.Skip(5).ToArray(), NumReturnBytes = 2,
				PositiveReturnValues = new[] { new byte[] { 0x90, 0x00 }, new byte[] { 0x61 } },
			},
		};
	}

	static SmartcardCommand Message(Guid transaction, byte[] serial, SmardCardCommandType type, string text) =>
		new SmartcardCommand { TransactionID = transaction, SerialNumber = serial, CommandType = type, Message = text };

	static SmartcardCommand[] Refuse(Guid transaction, byte[] serial, string error) => new[]
	{
		Message(transaction, serial, SmardCardCommandType.Message_Error, error),
		Message(transaction, serial, SmardCardCommandType.EndConversation, null),
	};

	static bool Positive(byte[] rx) => rx != null && rx.Length >= 2 && (rx[rx.Length - 2] == 0x61 || rx[rx.Length - 2] == 0x90 && rx[rx.Length - 1] == 0x00);

	[WebMethod]
	public byte[][] GetCardATRData() => _atrs.ToArray();

	[WebMethod]
	public HeartbeatInfo DoHeartbeat(Guid stationID, string clientVersion, Guid[] readerIDs, string[] readerNames, string userData)
	{
		Record("heartbeat {0} {1} readers [{2}] user [{3}]", stationID, clientVersion, string.Join(", ", readerNames ?? new string[0]), string.Join(" / ", (userData ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
		return new HeartbeatInfo { ServiceIsUp = true, NodeURLs = new[] { _url } };
	}

	// The station's mode picks the conversation: the card's identity, or the commands of the
	// applet load or removal.
	[WebMethod]
	public SmartcardCommand[] CardInserted(byte[] serial, byte[] atr, Guid stationID, Guid readerID)
	{
		Guid transaction = Guid.NewGuid();
		if (!_atrs.Any(a => a.Skip(3).Take(a[2]).SequenceEqual(atr ?? new byte[0])))
			return Refuse(transaction, serial, "This card is not served here");
		string mode;
		_stationModes.TryGetValue(stationID, out mode);
		_conversations[transaction] = new Conversation { Serial = serial, Mode = mode };
		return (mode == null ? IdentityCommands : _modeCommands[mode]).Select(a => CardAccess(transaction, serial, a)).ToArray();
	}

	[WebMethod]
	public SmartcardCommand[] ProcessCommandListResponse(SmartcardCommand[] commands, Guid stationID, Guid readerID)
	{
		Conversation c;
		Guid transaction = commands != null && commands.Length > 0 ? commands[0].TransactionID : Guid.Empty;
		if (!_conversations.TryGetValue(transaction, out c))
			return Refuse(transaction, null, "Unknown conversation");
		_conversations.Remove(transaction);
		SmartcardCommand refused = commands.FirstOrDefault(x => x.CommandType == SmardCardCommandType.CardAccess && !Positive(x.APDU.RXData));
		if (refused != null)
			return Refuse(transaction, c.Serial, string.Format("The card refused {0:X2} {1:X2}: {2}", refused.APDU.Class, refused.APDU.Instruction, Hex(refused.APDU.RXData)));
		if (c.Mode != null)
		{
			Record("{0} {1} card {2} station {3}", c.Mode.Split(' ')[0], _applets[c.Mode.Split(' ')[1]], Hex(c.Serial), stationID);
			return new[] { Message(transaction, c.Serial, SmardCardCommandType.ProductionJobOK, "Applet job done") };
		}
		// The serial is CPLC bytes 0-3, 10-19 and 28-29, after the 9F 7F 2A tag.
		byte[] cplc = commands.Last().APDU.RXData.Skip(3).ToArray();
		if (!cplc.Take(4).Concat(cplc.Skip(10).Take(10)).Concat(cplc.Skip(28).Take(2)).SequenceEqual(c.Serial ?? new byte[0]))
			return Refuse(transaction, c.Serial, "The card's CPLC does not match its serial");
		Record("synchronised card {0} station {1} reader {2}", Hex(c.Serial), stationID, readerID);
		return new[] { Message(transaction, c.Serial, SmardCardCommandType.EndConversation, "Card synchronised") };
	}

	// Answer: the session token, then "id:name" for each applet; nothing for anyone else.
	[WebMethod]
	public string[] SelectAppletsByManagementCard(byte[] managementSerial, Guid stationID, string userName, string passwordHash)
	{
		if (!_managers.Any(m => m[0] == Hex(managementSerial) && m[1] == userName && m[2] == passwordHash))
		{
			Record("refused management card {0} user {1}", Hex(managementSerial), userName);
			return new string[0];
		}
		Guid token = Guid.NewGuid();
		_tokens[token] = stationID;
		Record("management card {0} user {1} station {2}", Hex(managementSerial), userName, stationID);
		return new[] { token.ToString() }.Concat(_applets.Select(a => a.Key + ":" + a.Value)).ToArray();
	}

	[WebMethod]
	public bool SetStationMode(Guid stationID, string token, string mode, string data)
	{
		Guid t, station;
		if (!Guid.TryParse(token, out t) || !_tokens.TryGetValue(t, out station) || station != stationID)
			return false;
		if (mode.Equals("none", StringComparison.OrdinalIgnoreCase))
			_stationModes.Remove(stationID);
		else if (_modeCommands.ContainsKey(ModeKey(mode, data)))
			_stationModes[stationID] = ModeKey(mode, data);
		else
			return false;
		Record("station {0} mode {1} {2}", stationID, mode, data);
		return true;
	}

	// ManagementService: the caller's timeout comes back as the one to use.
	[WebMethod]
	public int Ping(int timeout) => timeout;
}
