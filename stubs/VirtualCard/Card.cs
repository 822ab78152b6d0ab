// The stand-in card: a stand-in for a device (a smart card holding the card applet), not the
// card's real software. It plays one card described by a card file and computes every answer from
// that file and its own state: the ATR (T=1 or T=0), the card manager's FCI and CPLC, the applet's
// name and version, the GlobalPlatform SCP02 secure channel with the file's static keys, MIFARE
// blocks, the three data stores and the card manager's INSTALL and DELETE. On T=0 an answer to a command without Le waits behind 61 xx
// for GET RESPONSE. Vpcd.cs puts it into a reader of pcscd's virtual reader driver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VirtualCard
{
    public class Card
    {
        public const int BlockSize = 240;
        public static readonly byte[] CardManagerAid = { 0xA0, 0x00, 0x00, 0x00, 0x03, 0x00, 0x00, 0x00 };
        static readonly byte[] Ok = { 0x90, 0x00 };

        // What the card file says; a test may change them on a card it holds.
        public bool IsT1 = true;
        public byte TS = 0x3B;
        public string Historical = "";
        /// <summary>Null for a card that gives no CPLC.</summary>
        public byte[] Cplc;
        /// <summary>The applet's AID; null for a card without the applet.</summary>
        public byte[] Aid;
        /// <summary>Null when the applet does not answer it.</summary>
        public string AppletName;
        /// <summary>Major and minor; null when the applet does not answer it.</summary>
        public byte[] AppletVersion;
        public byte[] SessionTDESKey = new byte[16], MACTDESKey = new byte[16];
        /// <summary>MIFARE blocks by number (sector × 4 + block); those missing read as zeros.</summary>
        public Dictionary<int, byte[]> MifareBlocks = new Dictionary<int, byte[]>();
        public string Schema = "", CardData = "";
        public byte[] Photo = new byte[0];

        /// <summary>The AIDs (hex) of the applications the card manager installed and has not deleted.</summary>
        public readonly List<string> Installed = new List<string>();

        bool appletSelected, authenticated;
        byte[] pending = new byte[0];
        byte[] hostChallenge, cardChallenge, sequence = { 0x00, 0x01 }, sEnc, sMac;
        readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        /// <summary>
        /// Reads a card file: Name=value lines (# starts a comment line), then the sections
        /// [Schema] and [CardData], each the text up to the next section. Hex values without spaces;
        /// Photo names a file beside the card file.
        /// </summary>
        public static Card Load(string path)
        {
            Card card = new Card();
            Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>();
            List<string> section = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                    sections[line.Trim('[', ']')] = section = new List<string>();
                else if (section != null)
                    section.Add(line);
                else if (line.Contains("=") && !line.StartsWith("#"))
                    card.Set(line.Substring(0, line.IndexOf('=')).Trim(), line.Substring(line.IndexOf('=') + 1).Trim(), Path.GetDirectoryName(Path.GetFullPath(path)));
            }
            List<string> text;
            card.Schema = sections.TryGetValue("Schema", out text) ? string.Join("\n", text).Trim() : "";
            card.CardData = sections.TryGetValue("CardData", out text) ? string.Join("\n", text).Trim() : "";
            return card;
        }

        void Set(string name, string value, string folder)
        {
            switch (name)
            {
                case "Protocol": IsT1 = value == "T1"; break;
                case "TS": TS = Hex(value)[0]; break;
                case "Historical": Historical = value; break;
                case "CPLC": Cplc = Hex(value); break;
                case "AID": Aid = Hex(value); break;
                case "AppletName": AppletName = value; break;
                case "AppletVersion": AppletVersion = value.Split('.').Select(byte.Parse).ToArray(); break;
                case "SessionTDESKey": SessionTDESKey = Hex(value); break;
                case "MACTDESKey": MACTDESKey = Hex(value); break;
                case "Photo": Photo = File.ReadAllBytes(Path.Combine(folder, value)); break;
                default:
                    if (!name.StartsWith("MifareBlock"))
                        throw new FormatException("Unknown card file entry " + name);
                    MifareBlocks[int.Parse(name.Substring("MifareBlock".Length))] = Hex(value);
                    break;
            }
        }

        static byte[] Hex(string s) => Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(2 * i, 2), 16)).ToArray();

        /// <summary>
        /// T=1: TS, T0 (TD1, historical byte count), TD1 (TD2, T=1), TD2 (TA3 TB3, T=1), IFSC 254,
        /// BWI/CWI, the historical bytes and TCK. T=0: TS, T0 with no interface bytes, the
        /// historical bytes.
        /// </summary>
        public byte[] Atr
        {
            get
            {
                byte[] historical = Encoding.ASCII.GetBytes(Historical);
                if (!IsT1)
                    return new byte[] { TS, (byte)historical.Length }.Concat(historical).ToArray();
                byte[] atr = new byte[] { TS, (byte)(0x80 | historical.Length), 0x81, 0x31, 0xFE, 0x45 }.Concat(historical).ToArray();
                return atr.Concat(new[] { atr.Skip(1).Aggregate((byte)0, (x, b) => (byte)(x ^ b)) }).ToArray();
            }
        }

        /// <summary>
        /// Power off, power on and reset: nothing selected, no secure channel, nothing waiting.
        /// </summary>
        public void Reset()
        {
            appletSelected = authenticated = false;
            hostChallenge = null;
            pending = new byte[0];
        }

        /// <summary>
        /// The response APDU (data and status word) to a command APDU.
        /// </summary>
        public byte[] Process(byte[] apdu)
        {
            byte ins = apdu[1], p1 = apdu[2], p2 = apdu[3];
            // Five bytes: P3 is Le. Longer: P3 is Lc, the data, then Le if one byte is left.
            byte[] data = apdu.Skip(5).Take(apdu.Length > 5 ? apdu[4] : 0).ToArray();
            int le = apdu.Length == 5 ? apdu[4] : apdu.Length > 5 + data.Length ? apdu[5 + data.Length] : 0;
            byte[] held = pending;
            pending = new byte[0];
            switch (ins)
            {
                case 0xC0: // GET RESPONSE
                    return held.Length == 0 ? Sw(0x69, 0x85) : held.Take(le == 0 ? held.Length : le).Concat(Ok).ToArray();
                case 0xA4: // SELECT by AID or its first bytes; P2 02 asks for the next one after the selected applet
                    if (data.SequenceEqual(CardManagerAid))
                    {
                        Reset();
                        return Reply(Fci(), le);
                    }
                    if (Aid == null || data.Length > Aid.Length || !Aid.Take(data.Length).SequenceEqual(data) || (p2 == 0x02 && appletSelected))
                        return Sw(0x6A, 0x82);
                    Reset();
                    appletSelected = true;
                    return Ok;
                case 0xCA: // GET DATA: the CPLC; on T=0 a wrong Le gets the right one
                    if (Cplc == null || p1 != 0x9F || p2 != 0x7F)
                        return Sw(0x6A, 0x88);
                    byte[] cplc = new byte[] { 0x9F, 0x7F, (byte)Cplc.Length }.Concat(Cplc).ToArray();
                    return !IsT1 && le != cplc.Length ? Sw(0x6C, (byte)cplc.Length) : Reply(cplc, le);
                case 0x50: // INITIALIZE UPDATE
                    hostChallenge = data;
                    cardChallenge = new byte[6];
                    random.GetBytes(cardChallenge);
                    sEnc = Scp02.SessionKey(SessionTDESKey, 0x82, sequence);
                    sMac = Scp02.SessionKey(MACTDESKey, 0x01, sequence);
                    authenticated = false;
                    return Reply(Scp02.InitializeUpdateAnswer(SessionTDESKey, hostChallenge, sequence, cardChallenge), le);
                case 0x82: // EXTERNAL AUTHENTICATE: host cryptogram and C-MAC over the command
                    if (hostChallenge == null)
                        return Sw(0x69, 0x85);
                    byte[] expected = Scp02.Cryptogram(sEnc, sequence, cardChallenge, hostChallenge);
                    expected = expected.Concat(Scp02.RetailMac(sMac, apdu.Take(5).Concat(expected).Concat(new byte[] { 0x80, 0x00, 0x00 }).ToArray())).ToArray();
                    hostChallenge = null;
                    if (!data.SequenceEqual(expected))
                        return Sw(0x63, 0x00);
                    authenticated = true;
                    int next = (sequence[0] << 8 | sequence[1]) + 1;
                    sequence = new[] { (byte)(next >> 8), (byte)next };
                    return Ok;
                case 0x10: // READ APPLET NAME
                    return !appletSelected || AppletName == null ? Sw(0x6D, 0x00) : Reply(Encoding.ASCII.GetBytes(AppletName), le);
                case 0x12: // READ APPLET VERSION
                    return !appletSelected || AppletVersion == null ? Sw(0x6D, 0x00) : Reply(AppletVersion, le);
                case 0x20: // READ MIFARE UID
                    return Secured(() => Reply(Block(0).Take(4).ToArray(), le));
                case 0x22: // MIFARE block read with the sector key: P1 sector, P2 block
                    return Secured(() => Reply(Block(p1 * 4 + p2), le));
                case 0x30: // DATA STORE STATUS: one size byte per block, Le blocks
                    return Secured(() =>
                    {
                        byte[] store = Store(p1), status = new byte[le];
                        for (int n = 0; store != null && n < le && n * BlockSize < store.Length; n++)
                            status[n] = (byte)Math.Min(BlockSize, store.Length - n * BlockSize);
                        return store == null ? Sw(0x6A, 0x86) : Reply(status, le);
                    });
                case 0x32: // DATA STORE READ: P1 store, P2 block
                    return Secured(() =>
                    {
                        byte[] store = Store(p1);
                        return store == null || p2 * BlockSize >= store.Length ? Sw(0x6A, 0x83) : Reply(store.Skip(p2 * BlockSize).Take(BlockSize).ToArray(), le);
                    });
                case 0xE6: // INSTALL to the card manager; [for install] (P1 04) installs the application of the third AID
                    if (appletSelected)
                        return Sw(0x6D, 0x00);
                    if ((p1 & 0x04) != 0)
                    {
                        int at = 2 + data[0] + data[1 + data[0]];
                        Installed.Add(BitConverter.ToString(data, at + 1, data[at]));
                    }
                    return Ok;
                case 0xE4: // DELETE 4F <AID> by the card manager: 6A 88 when no such application is installed
                    return appletSelected ? Sw(0x6D, 0x00) : Installed.Remove(BitConverter.ToString(data, 2, data[1])) ? Ok : Sw(0x6A, 0x88);
                default:
                    return Sw(0x6D, 0x00);
            }
        }

        /// <summary>
        /// Data with 90 00, or on T=0 for a command without Le: 61 and the length, the data held for
        /// GET RESPONSE.
        /// </summary>
        byte[] Reply(byte[] data, int le)
        {
            if (!IsT1 && le == 0 && data.Length > 0)
            {
                pending = data;
                return Sw(0x61, (byte)data.Length);
            }
            return data.Take(le == 0 ? data.Length : le).Concat(Ok).ToArray();
        }

        /// <summary>
        /// The applet's own commands need the applet selected and, for its data, the secure channel.
        /// </summary>
        byte[] Secured(Func<byte[]> answer) => !appletSelected ? Sw(0x6D, 0x00) : !authenticated ? Sw(0x69, 0x82) : answer();

        byte[] Block(int number) => (MifareBlocks.ContainsKey(number) ? MifareBlocks[number] : new byte[0]).Concat(new byte[16]).Take(16).ToArray();

        /// <summary>
        /// Store 0: the card XML, 1: the photo, 2: the schema text.
        /// </summary>
        byte[] Store(byte store) => store == 0 ? Encoding.ASCII.GetBytes(CardData) : store == 1 ? Photo : store == 2 ? Encoding.ASCII.GetBytes(Schema) : null;

        /// <summary>
        /// The card manager's FCI: its AID and, as proprietary data (9F 6E), the CPLC padded to the
        /// 103-byte FCI this kind of card answers.
        /// </summary>
        byte[] Fci()
        {
            byte[] proprietary = new byte[] { 0x9F, 0x6E, 86 }.Concat((Cplc ?? new byte[0]).Concat(new byte[86]).Take(86)).ToArray();
            return Tlv(0x6F, Tlv(0x84, CardManagerAid).Concat(Tlv(0xA5, proprietary)));
        }

        static byte[] Tlv(byte tag, IEnumerable<byte> value)
        {
            byte[] v = value.ToArray();
            return new[] { tag, (byte)v.Length }.Concat(v).ToArray();
        }

        static byte[] Sw(byte sw1, byte sw2) => new[] { sw1, sw2 };
    }
}
