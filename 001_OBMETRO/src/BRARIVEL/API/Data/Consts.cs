namespace OBMETRO.BRARIVEL.API.Data
{
    internal static class Consts
    {
        /// <summary>
        /// Status word 90 00: command done.
        /// </summary>
        public static readonly byte[] CommandReturnOkay = new byte[] { 0x90, 0x00 };
        /// <summary>
        /// MIFARE key A of an open sector: the factory transport key.
        /// </summary>
        public static readonly byte[] OpenMiFareKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// MIFARE key A of sector 15, which holds the unique ids: the well-known key A0 A1 A2 A3 A4 A5.
        /// </summary>
        public static readonly byte[] MiFareBlock15Key = new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 };
    }
}
