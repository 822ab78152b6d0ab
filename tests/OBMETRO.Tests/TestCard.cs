using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DES = System.Security.Cryptography.DES;
using System.Text;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.WebService;

// GlobalPlatform SCP02 written from the specification, apart from the library's own DES and
// CommandFactory code, to check the secure channel against.
static class Scp02
{
	static readonly byte[] Pad = { 0x80, 0, 0, 0, 0, 0, 0, 0 };

	static byte[] Crypt(SymmetricAlgorithm alg, byte[] key, byte[] data, bool encrypt = true)
	{
		alg.Mode = CipherMode.CBC;
		alg.Padding = PaddingMode.None;
		alg.Key = key;
		alg.IV = new byte[8];
		using (ICryptoTransform t = encrypt ? alg.CreateEncryptor() : alg.CreateDecryptor())
			return t.TransformFinalBlock(data, 0, data.Length);
	}

	static byte[] Last8(byte[] b) => b.Skip(b.Length - 8).ToArray();

	public static byte[] SessionKey(byte[] staticKey, byte purpose, byte[] seq) =>
		Crypt(TripleDES.Create(), staticKey, new byte[] { 0x01, purpose, seq[0], seq[1] }.Concat(new byte[12]).ToArray());

	public static byte[] Cryptogram(byte[] sEnc, params byte[][] parts) =>
		Last8(Crypt(TripleDES.Create(), sEnc, parts.SelectMany(p => p).Concat(Pad).ToArray()));

	// ISO 9797-1 MAC algorithm 3: single DES CBC with K1, then decrypt with K2, encrypt with K1.
	public static byte[] RetailMac(byte[] key, byte[] data)
	{
		byte[] k1 = key.Take(8).ToArray(), k2 = key.Skip(8).Take(8).ToArray();
		byte[] h = Last8(Crypt(DES.Create(), k1, data));
		return Crypt(DES.Create(), k1, Crypt(DES.Create(), k2, h, false));
	}

	// The INITIALIZE UPDATE answer: diversification data, key info, sequence counter, card
	// challenge, card cryptogram.
	public static byte[] InitializeUpdateAnswer(byte[] encKey, byte[] hostChallenge, byte[] seq, byte[] cardChallenge) =>
		new byte[10].Concat(new byte[] { 0xFF, 0x02 }).Concat(seq).Concat(cardChallenge)
			.Concat(Cryptogram(SessionKey(encKey, 0x82, seq), hostChallenge, seq, cardChallenge)).ToArray();
}

// A card holding the applet, answering the APDUs of a read from its own data. On T=0 an answer
// with data to a command without Le is held back behind 61 xx until GET RESPONSE.
class TestCard
{
	public const int BlockSize = 240;
	public bool IsT1 = true, HasApplet = true, AnswersName = true;
	public byte[] EncKey = CardTests.EncKey, MacKey = CardTests.MacKey;
	public string Xml = CardTests.CardXml, Schema = CardTests.CardSchemaText;
	public byte[] Photo = Enumerable.Range(0, 500).Select(i => (byte)i).ToArray();
	public static readonly byte[] Uid = { 0xDE, 0xAD, 0xBE, 0xEF };
	public static readonly byte[] Block60 = { 0x12, 0x34, 0x56, 0x78 }, Block61 = { 0xAB, 0xCD, 0xEF, 0x01 };
	public readonly List<APDUCommand> Received = new List<APDUCommand>();
	byte[] pending = new byte[0];

	byte[] Store(byte store) => store == 0 ? Encoding.ASCII.GetBytes(Xml) : store == 1 ? Photo : Encoding.ASCII.GetBytes(Schema);

	byte[] MiFareBlock(byte block, byte sector) =>
		(block == 0 ? Uid : block == 15 ? (sector == 0 ? Block60 : Block61) : new byte[4]).Concat(new byte[12]).ToArray();

	public byte[] Answer(APDUCommand apdu)
	{
		Received.Add(apdu);
		if (!AnswersName && (apdu.Instruction == CommandInstructions.INS_READ_APPLET_NAME || apdu.Instruction == CommandInstructions.INS_READ_APPLET_VERSION))
			return Sw(0x6D, 0x00);
		byte[] data;
		switch (apdu.Instruction)
		{
			case CommandInstructions.INS_SELECT_APPLET:
				return HasApplet && apdu.Parameter2 == 0 ? Sw(0x90, 0x00) : Sw(0x6A, 0x82);
			case CommandInstructions.INS_READ_APPLET_NAME:
				data = Encoding.ASCII.GetBytes("BRARIVEL");
				break;
			case CommandInstructions.INS_READ_APPLET_VERSION:
				data = new byte[] { 1, 0 };
				break;
			case CommandInstructions.INS_INITIALIZE_UPDATE:
				data = Scp02.InitializeUpdateAnswer(EncKey, apdu.TXData, new byte[] { 0x00, 0x2A }, new byte[] { 1, 2, 3, 4, 5, 6 });
				break;
			case CommandInstructions.INS_GET_RESPONSE:
				data = pending.Take(apdu.LengthExpected).ToArray();
				return data.Concat(Sw(0x90, 0x00)).ToArray();
			case CommandInstructions.INS_READ_MIFARE_UID:
				data = Uid;
				break;
			case CommandInstructions.INS_SET_MIFARE:
				data = MiFareBlock(apdu.Parameter1, apdu.Parameter2);
				break;
			case CommandInstructions.INS_DATASTORE_GETSTATUS:
				byte[] store = Store(apdu.Parameter1);
				data = new byte[apdu.LengthExpected];
				for (int n = 0; n * BlockSize < store.Length; n++)
					data[n] = (byte)Math.Min(BlockSize, store.Length - n * BlockSize);
				break;
			case CommandInstructions.INS_DATASTORE_READ:
				data = Store(apdu.Parameter1).Skip(apdu.Parameter2 * BlockSize).Take(apdu.LengthExpected).ToArray();
				break;
			default:
				data = new byte[0];
				break;
		}
		if (!IsT1 && apdu.LengthExpected == 0 && data.Length > 0)
		{
			pending = data;
			return Sw(0x61, (byte)data.Length);
		}
		return data.Concat(Sw(0x90, 0x00)).ToArray();
	}

	static byte[] Sw(byte sw1, byte sw2) => new[] { sw1, sw2 };
}
