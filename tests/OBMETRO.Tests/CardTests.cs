using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
using VirtualCard;
using OBMETRO.BRARIVEL.API;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.Readers;
using OBMETRO.BRARIVEL.API.WebService;
using OBMETRO.CardRendering.BRARIVEL;
using Xunit;

// The rules the card jobs rest on, through the library's own classes, behind the licence and
// Trusted checks of the public API.
public partial class CardTests
{
	// The test card (test data of the stand-in card in stubs/VirtualCard): its keys, card XML and schema.
	static readonly Card CardFile = LoadCard("card.txt");
	static readonly byte[] EncKey = CardFile.SessionTDESKey, MacKey = CardFile.MACTDESKey;

	static CardTests()
	{
		// The API's settings: the online service on this machine, where nothing answers, and the
		// test card's keys. Written before the API type reads them.
		const string root = @"Software\Northwind Labs\BRARIVELSmartcardAPI";
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(root + @"\APIConnection"))
			key.SetValue("Url", "http://127.0.0.1:9/v2");
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(root + @"\CardKeys"))
		{
			key.SetValue("SessionTDESKey", BitConverter.ToString(EncKey).Replace("-", ""));
			key.SetValue("MACTDESKey", BitConverter.ToString(MacKey).Replace("-", ""));
		}
	}

	static Card LoadCard(string name) => Card.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cards", name));

	static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

	[Fact]
	public void CleanATRKeepsProtocolMarkerAndHistoricalBytes()
	{
		// TS, T0 (TA1 TC1 TD1, 9 historical bytes), TA1, TC1, TD1 (TD2, T=1), TD2 (TA3 TB3), TA3, TB3.
		byte[] raw = new byte[] { 0x3B, 0xD9, 0x18, 0x00, 0x81, 0x31, 0xFE, 0x45 }.Concat(Ascii("232CSCS36")).Concat(new byte[] { 0x99 }).ToArray();
		SCCard card = new SCCard();

		Assert.Equal(new byte[] { 0x81 }.Concat(Ascii("232CSCS36")), card.CleanATR(PCSCImports.T1, raw));
		Assert.Equal(0x80, card.CleanATR(PCSCImports.T0, raw)[0]);
		raw[0] = 0x3F;
		Assert.Null(card.CleanATR(PCSCImports.T1, raw));
	}

	[Fact]
	public void RegisteredATRMatchesSignatureAndReadsSerialBlocks()
	{
		RegisteredATR t1 = new RegisteredATR(new BRARIVELRead().RegisteredATRs[1]);
		byte[] cleaned = new byte[] { 0x81 }.Concat(Ascii("232CSCS36")).ToArray();

		Assert.Equal(cleaned, t1.ATR);
		Assert.True(t1.Matches(cleaned, PCSCImports.T1));
		Assert.True(t1.Matches(new byte[] { 0x81 }.Concat(Ascii("xx232CSCS36y")).ToArray(), PCSCImports.T1));
		Assert.False(t1.Matches(cleaned, PCSCImports.T0));
		Assert.False(t1.Matches(new byte[] { 0x81 }.Concat(Ascii("232MGMT36")).ToArray(), PCSCImports.T1));

		// Select the card manager, then three CPLC reads whose blocks make the 16-byte serial.
		APDU[] apdus = t1.APDUs;
		Assert.Equal(4, apdus.Length);
		Assert.Equal(new byte[] { 0xA0, 0, 0, 0, 0x03, 0, 0, 0 }, apdus[0].TXData);
		byte[] cplc = Enumerable.Range(100, 42).Select(i => (byte)i).ToArray();
		byte[] serial = apdus.Skip(1).SelectMany(a =>
		{
			a.RawRXData = new byte[] { 0x9F, 0x7F, 0x2A }.Concat(cplc).Concat(new byte[] { 0x90, 0x00 }).ToArray();
			Assert.True(a.Okay);
			return a.BlockData;
		}).ToArray();
		Assert.Equal(cplc.Take(4).Concat(cplc.Skip(10).Take(10)).Concat(cplc.Skip(28).Take(2)), serial);
	}

	[Fact]
	public void CardDataParsesTheCardXml()
	{
		BRARIVELData data = new BRARIVELData(CardFile.CardData);

		Assert.Equal("01234567", data.RegNo);
		Assert.Equal("Mr J Smith", data.NameOnCard);
		Assert.Equal(new DateTime(2027, 4, 1), data.ExpiryDate);
		Assert.Equal(new[] { "Scaffolder", "Supervisor" }, data.BackItems);
		Assert.Equal("HSE", data.Foil);
		Assert.True(data.IsHSTested);
		Assert.Equal(string.Empty, data.GetItem("Card:Missing").Value);
		Assert.Equal("Card:Back:Line", data.GetItem("Card:Back:Line").FullName);
		Assert.Equal(new DateTime(2027, 4, 1), new BRARIVELData("<Card><ExpiryDate>Mar 2027</ExpiryDate></Card>").ExpiryDate);
	}

	[Fact]
	public void CardSchemaParsesLinesAndRendersTheCardData()
	{
		CardSchema schema = new CardSchema(CardFile.Schema);
		schema.DataList = new CardData(CardFile.CardData);

		Assert.Equal(4, schema.Count);
		CardSchemaItem first = schema.schemaList[0];
		Assert.Equal(new[] { 1, 2, 3 }, new[] { first.Column, first.Row, first.Group });
		Assert.Equal(new Version(1, 2), schema.SchemaVersion);
		Assert.Equal("  Mr Smith", schema.ParseData(first));
		Assert.Equal(new[] { "Mr Smith" }, schema.RenderAsLines(3));
		Assert.Equal(new[] { "Reg: 01234567", "Scaffolder", "Supervisor" }, schema.RenderAsLines(1));
		// A version with no dot falls back to 0.1; an all-zero header with a short text is an item.
		Assert.Equal(new Version(0, 1), new CardSchema("000000Ver:3\n000000Ver").SchemaVersion);

		// As XML: a label line becomes an element named by its label, a section its elements.
		schema = new CardSchema("020301Reg: <Card:RegNo>\n000401<Card:Back>");
		schema.DataList = new CardData(CardFile.CardData);
		XElement xml = XElement.Parse("<Group>" + schema.RenderAsXML(1) + "</Group>");
		Assert.Equal("01234567", xml.Element("Reg").Value);
		Assert.Equal(new[] { "Scaffolder", "Supervisor" }, xml.Element("Back").Elements("Line").Select(e => e.Value));
	}

	// The two faces that MakeDataFromPayload draws from the card's data when the licence shows cards.
	[Fact]
	public void CardFacesAreDrawnInTheCardsColourWithRoundedCorners()
	{
		BRARIVELData data = new BRARIVELData(CardFile.CardData);
		BRARIVELCardData cd = new BRARIVELCardData { CardType = data.Type, ExpiryDate = data.ExpiryDate.AddMonths(-1), Foil = data.Foil, FooterText = data.BottomText, HeaderText = data.TopText, Initials = data.Initial, IsValid = true, LogoID = data.BackLogoID, Photo = CardFile.Photo, Qualifications = data.BackItems, RegNo = data.RegNo, Surname = data.Surname, Title = data.Title, PrintDate = data.PrintDate };

		foreach (string colour in new[] { data.Colour, "Red" })
		{
			cd.Colour = colour;
			foreach (Bitmap face in new[] { BRARIVELCardBuilder.DrawFront(cd, true, true), BRARIVELCardBuilder.DrawBack(cd, true, true) })
			{
				Assert.Equal(new Size(1012, 638), face.Size);
				Assert.Equal(Color.FromName(colour).ToArgb(), face.GetPixel(1000, 319).ToArgb());
				Assert.Equal(0, face.GetPixel(0, 0).A);
			}
		}
	}

	[Fact]
	public void AuthenticationStage2SendsHostCryptogramAndMac()
	{
		byte[] host = { 9, 8, 7, 6, 5, 4, 3, 2 }, seq = { 0x00, 0x2A }, cardChallenge = { 1, 2, 3, 4, 5, 6 };
		byte[] answer = Scp02.InitializeUpdateAnswer(EncKey, host, seq, cardChallenge).Concat(new byte[] { 0x90, 0x00 }).ToArray();
		DataPayload payload = new DataPayload { HostChallenge = host };
		payload.CommandList = new[] { new SmartcardCommand { Message = "AUTHENTICATION_READ_CARD_CHALLENGE", Done = true, APDU = new APDUCommand { RXData = answer } } };

		APDUCommand extAuth = CommandFactory.AuthenticationStage2(payload, EncKey, MacKey).Last().APDU;

		byte[] hostCryptogram = Scp02.Cryptogram(Scp02.SessionKey(EncKey, 0x82, seq), seq, cardChallenge, host);
		byte[] header = { 0x84, 0x82, 0x01, 0x00, 0x10 };
		byte[] mac = Scp02.RetailMac(Scp02.SessionKey(MacKey, 0x01, seq), header.Concat(hostCryptogram).Concat(new byte[] { 0x80, 0, 0 }).ToArray());
		Assert.Equal(header.Take(4), new[] { extAuth.Class, extAuth.Instruction, extAuth.Parameter1, extAuth.Parameter2 });
		Assert.Equal(hostCryptogram.Concat(mac), extAuth.TXData);
		// Single DES, as the MAC's first steps use it, keeps the key's first eight bytes both ways.
		Assert.Equal(hostCryptogram, DES.DESDecrypt(DES.DESEncrypt(hostCryptogram, MacKey), MacKey));

		answer[27] ^= 0x01;
		SmartcardCommand[] refused = CommandFactory.AuthenticationStage2(payload, EncKey, MacKey);
		Assert.Contains(refused, c => c.CommandType == SmardCardCommandType.Message_Error && c.Message == "Card Cryptogram Authentication Failed");
	}
}
