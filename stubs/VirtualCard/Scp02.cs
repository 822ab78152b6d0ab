// Part of the stand-in card (a device stand-in, not the card's real software): the card's side of
// the GlobalPlatform SCP02 secure channel, written from the specification apart from the library's
// own DES and CommandFactory code. The tests also check the library's secure channel against it.
using System.Linq;
using System.Security.Cryptography;
using DES = System.Security.Cryptography.DES;

namespace VirtualCard
{
    public static class Scp02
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

        /// <summary>
        /// A session key: 3DES-CBC of 01 purpose seq 00×12 (purpose 82 for S-ENC, 01 for S-MAC).
        /// </summary>
        public static byte[] SessionKey(byte[] staticKey, byte purpose, byte[] seq) =>
            Crypt(TripleDES.Create(), staticKey, new byte[] { 0x01, purpose, seq[0], seq[1] }.Concat(new byte[12]).ToArray());

        public static byte[] Cryptogram(byte[] sEnc, params byte[][] parts) =>
            Last8(Crypt(TripleDES.Create(), sEnc, parts.SelectMany(p => p).Concat(Pad).ToArray()));

        /// <summary>
        /// ISO 9797-1 MAC algorithm 3: single DES CBC with K1, then decrypt with K2, encrypt with K1.
        /// </summary>
        public static byte[] RetailMac(byte[] key, byte[] data)
        {
            byte[] k1 = key.Take(8).ToArray(), k2 = key.Skip(8).Take(8).ToArray();
            byte[] h = Last8(Crypt(DES.Create(), k1, data));
            return Crypt(DES.Create(), k1, Crypt(DES.Create(), k2, h, false));
        }

        /// <summary>
        /// The INITIALIZE UPDATE answer: diversification data, key info, sequence counter, card
        /// challenge, card cryptogram.
        /// </summary>
        public static byte[] InitializeUpdateAnswer(byte[] encKey, byte[] hostChallenge, byte[] seq, byte[] cardChallenge) =>
            new byte[10].Concat(new byte[] { 0xFF, 0x02 }).Concat(seq).Concat(cardChallenge)
                .Concat(Cryptogram(SessionKey(encKey, 0x82, seq), hostChallenge, seq, cardChallenge)).ToArray();
    }
}
