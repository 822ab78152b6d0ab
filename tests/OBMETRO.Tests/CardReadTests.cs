using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRARIVEL.API;
using OBMETRO.BRARIVEL.API;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.Readers;
using OBMETRO.BRARIVEL.API.WebService;
using VirtualCard;
using Xunit;

// The tests share pcscd's virtual readers, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The card jobs through pcscd and its virtual readers, with the stand-in card (stubs/VirtualCard)
// in the first one, on the API's private steps just behind its licence and Trusted checks.
public partial class CardTests
{
	const string Reader = "Virtual PCD 00 00", EmptyReader = "Virtual PCD 00 01";

	static object Call(BRARIVELSmartCardAPI api, string method, params object[] args) =>
		typeof(BRARIVELSmartCardAPI).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(api, args);

	static List<SCReader> Readers(BRARIVELSmartCardAPI api) =>
		(List<SCReader>)typeof(BRARIVELSmartCardAPI).GetField("_readers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(api);

	// What Initialise does behind the licence check: a context, its reader groups and the readers
	// of each group, into the API's reader list.
	static BRARIVELSmartCardAPI Api()
	{
		BRARIVELSmartCardAPI api = new BRARIVELSmartCardAPI();
		IntPtr context = IntPtr.Zero;
		Assert.Equal(PCSCImports.SCARD_S_SUCCESS, PCSCImports.SCardEstablishContext(0, 0, 0, ref context));
		foreach (string group in PCSCImports.GetReaderGroups(context.ToInt64()).data.Where(g => g.Length > 0))
			foreach (string name in PCSCImports.GetReaderNames(context.ToInt64(), group).data)
				Readers(api).Add(new SCReader(name, Readers(api).Count));
		PCSCImports.SCardReleaseContext(context);
		return api;
	}

	// Inserts the card in the first reader and opens it as ReadBRARIVELCard does; closes the card
	// and the readers after use.
	static void WithCard(Card card, Action<BRARIVELSmartCardAPI, SCCard> use)
	{
		BRARIVELSmartCardAPI api = Api();
		using (Vpcd.Insert(card))
		{
			SCCard opened = (SCCard)Call(api, "OpenCard", Reader);
			try
			{
				use(api, opened);
			}
			finally
			{
				opened.Close();
				Readers(api).ForEach(r => r.Close());
			}
		}
	}

	static BRARIVELPayload ReadData(BRARIVELSmartCardAPI api, SCCard card) =>
		(BRARIVELPayload)Call(api, "ReadData", card, Readers(api).First(r => r.Name == Reader));

	[Fact]
	public void ReaderEnumerationFindsTheVirtualReadersAndAnEmptyReaderOpensNoCard()
	{
		BRARIVELSmartCardAPI api = Api();

		Assert.Contains(Reader, Readers(api).Select(r => r.Name));
		Assert.Contains(EmptyReader, Readers(api).Select(r => r.Name));
		Assert.Null(Call(api, "OpenCard", EmptyReader));
		Assert.Null(Call(api, "OpenCard", "No such reader"));
		Readers(api).ForEach(r => r.Close());
	}

	[Theory]
	[InlineData(true, "1.0")]
	[InlineData(false, "1.0")]
	[InlineData(true, "2.0")]
	[InlineData(false, "2.0")]
	public void ReadTakesTheCardDataOverTheSecureChannel(bool isT1, string appletVersion)
	{
		Card card = LoadCard("card.txt");
		card.IsT1 = isT1;
		card.AppletVersion = appletVersion.Split('.').Select(byte.Parse).ToArray();
		WithCard(card, (api, opened) =>
		{
			BRARIVELPayload payload = ReadData(api, opened);

			Assert.True(payload.IsDone);
			Assert.False(payload.IsError);
			// The serial: CPLC bytes 0-3, 10-19 and 28-29.
			Assert.Equal(Helpers.HexStringToByteArray("479050407173123456789ABC47907176"), payload.CardSerial);
			BRARIVELData data = payload.brarivelData;
			Assert.Equal(new[] { "01234567", "Mr J Smith", "Blue", "Skilled Worker", "CSCS", "HSE" }, new[] { data.RegNo, data.NameOnCard, data.Colour, data.Type, data.Scheme, data.Foil });
			Assert.Equal(new DateTime(2027, 4, 1), data.ExpiryDate);
			Assert.Equal(new[] { "Scaffolder", "Supervisor" }, data.BackItems);
			Assert.Equal(card.Photo, typeof(BRARIVELPayload).GetField("_brarivelImage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(payload));
			Assert.Equal(new[] { 0x123456u, 0xABCDEF01u }, new[] { payload.MiFareID0, payload.MiFareID1 });
			if (isT1)
			{
				Assert.Equal(0xDEADBEEFu, payload.MiFareUID);
				// Applets from 1.1 on give the UID through a read of MIFARE block 0, not the UID command.
				Assert.Equal(appletVersion == "1.0", opened.ApduList.Any(a => a.Instruction == CommandInstructions.INS_READ_MIFARE_UID));
			}
		});
	}

	[Theory]
	[InlineData("other keys", "Card Cryptogram Authentication Failed")]
	[InlineData("no schema", "This BRARIVEL card contains no data. Return it to BRARIVEL.")]
	[InlineData("empty card data", "This BRARIVEL card is NOT personalised. Return it to BRARIVEL.")]
	[InlineData("no applet", "This card is NOT a valid BRARIVEL card. Remove card.")]
	[InlineData("no name", "This card is NOT a valid BRARIVEL card. Remove card.")]
	public void ReadEndsWithItsErrorText(string fault, string error)
	{
		Card card = LoadCard("card.txt");
		if (fault == "other keys")
			card.SessionTDESKey = card.MACTDESKey;
		if (fault == "no schema")
			card.Schema = "";
		if (fault == "empty card data")
			card.CardData = "";
		if (fault == "no applet")
			card.Aid = null;
		if (fault == "no name")
		{
			card.AppletName = null;
			card.AppletVersion = null;
		}
		WithCard(card, (api, opened) =>
		{
			BRARIVELPayload payload = ReadData(api, opened);

			Assert.Equal(error, payload.CommandList.First(c => c.CommandType == SmardCardCommandType.Message_Error).Message);
			Assert.True(payload.IsError);
		});
	}

	// ReadBRARIVELCard tells a card without a serial: unknown when no registered ATR matches it,
	// terminated when it matches but gives no CPLC.
	[Theory]
	[InlineData("other historical bytes", true)]
	[InlineData("TS not 3B", true)]
	[InlineData("no CPLC", false)]
	public void CardWithoutSerialIsUnknownOrTerminated(string fault, bool unknown)
	{
		Card card = LoadCard("card.txt");
		if (fault == "other historical bytes")
			card.Historical = "JCOP41V22";
		if (fault == "TS not 3B")
			card.TS = 0x3F;
		if (fault == "no CPLC")
			card.Cplc = null;
		WithCard(card, (api, opened) =>
		{
			Assert.Null(opened.SerialNumber);
			Assert.Equal(unknown, opened.UnknownCard);
		});
	}

	[Theory]
	[InlineData("management.txt", "479050407173876543210DEF47907176")]
	[InlineData("card.txt", "")]
	public void ReadMgmCardFindsTheManagementCardSerial(string cardFile, string serial)
	{
		BRARIVELSmartCardAPI api = Api();
		using (Vpcd.Insert(LoadCard(cardFile)))
			Assert.Equal(Helpers.HexStringToByteArray(serial), Call(api, "ReadMgmCard"));
		Readers(api).ForEach(r => r.Close());
	}

	[Fact]
	public void ProcessCommandsEndsTheReadInErrorWhenACommandCannotBeSent()
	{
		BRARIVELRead read = new BRARIVELRead();
		DataPayload payload = read.CardInserted(new byte[16], Helpers.GetSmallATRFromRegistered(read.RegisteredATRs[1]), Guid.Empty);

		// A card that is not connected: SendAPDU throws, with the error it recorded.
		SCCard card = new SCCard();
		Assert.False((bool)Call(new BRARIVELSmartCardAPI(), "ProcessCommands", payload, read, card));
		Assert.True(payload.IsError);
		Assert.Equal(card.LastError, Assert.Throws<Exception>(() => card.SendAPDU(0x80, 0xCA, 0, 0, 0, 2, 2, new byte[0])).Message);
	}
}
