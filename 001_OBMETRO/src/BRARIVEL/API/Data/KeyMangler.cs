using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// The card's static secure-channel keys (16-byte triple-DES, hex). They belong to the site
    /// that owns the cards, which puts them in the API's settings under REG_ROOT\CardKeys as
    /// SessionTDESKey and MACTDESKey. A missing or malformed key gives an empty array, and the
    /// authentication of the read then fails.
    /// </summary>
    internal static class KeyMangler
    {
        private const string KEYS_SUBKEY = "CardKeys";

        public static byte[] GetSessionTDESKey()
        {
            return ReadKey("SessionTDESKey");
        }

        public static byte[] GetMACTDESKey()
        {
            return ReadKey("MACTDESKey");
        }

        private static byte[] ReadKey(string settingName)
        {
            string hex = Helpers.ReadStringSetting(global::BRARIVEL.API.BRARIVELSmartCardAPI.REG_ROOT, KEYS_SUBKEY, settingName, String.Empty);
            try
            {
                return Helpers.HexStringToByteArray(hex.Trim());
            }
            catch (FormatException)
            {
                return new byte[0];
            }
        }
    }
}
