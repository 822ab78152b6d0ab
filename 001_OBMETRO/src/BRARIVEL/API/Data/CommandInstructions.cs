namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// Instruction bytes of the APDUs sent to a card: the ISO 7816 and GlobalPlatform ones, then
    /// those of the card's own applet.
    /// </summary>
    internal static class CommandInstructions
    {
        public const byte INS_SELECT_APPLET = 0xA4;
        public const byte INS_GET_CPLC = 0xCA;
        public const byte INS_GET_RESPONSE = 0xC0;
        public const byte INS_INITIALIZE_UPDATE = 0x50;
        public const byte INS_EXTERNAL_AUTHENTICATE = 0x82;
        /// <summary>
        /// SW1 of a T=0 answer whose data waits for a GET RESPONSE; SW2 gives its length.
        /// </summary>
        public const byte CMD_ReturnMoreData = 0x61;

        public const byte INS_READ_APPLET_NAME = 0x10;
        public const byte INS_READ_APPLET_VERSION = 0x12;
        public const byte INS_READ_MIFARE_UID = 0x20;
        public const byte INS_SET_MIFARE = 0x22;
        public const byte INS_DATASTORE_GETSTATUS = 0x30;
        public const byte INS_DATASTORE_READ = 0x32;
        public const byte INS_DATASTORE_WRITE = 0x34;
        public const byte INS_DATASTORE_WRITE_FINAL = 0x36;
    }
}
