using OBMETRO.BRARIVEL.API.WebService;

namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// Builds the APDUs of a card read. Each expects a two-byte status word back
    /// (NumReturnBytes = 2) and lists the status words that count as success. On T=0 a command
    /// may send data or ask for data, never both (SCCard.SendAPDU refuses case 4), so the answers
    /// that need both come through GET RESPONSE.
    /// </summary>
    internal static class APDUFactory
    {
        private const byte CLA_ISO = 0x00;
        private const byte CLA_PROPRIETARY = 0x80;
        private const byte SELECT_BY_NAME = 0x04;
        private const byte SELECT_FIRST = 0x00;
        private const byte SELECT_NEXT = 0x02;
        private const byte CARD_CHALLENGE_LENGTH = 28;
        private const byte APPLET_VERSION_LENGTH = 2;
        private const byte MIFARE_UID_LENGTH = 4;
        private const byte MIFARE_BLOCK_LENGTH = 16;
        /// <summary>
        /// The largest store, the image store, holds 24 blocks.
        /// </summary>
        private const byte MAX_STORE_BLOCKS = 24;

        private static APDUCommand Make(byte cla, byte ins, byte p1, byte p2, byte[] data, byte lengthExpected, params byte[][] positiveReturnValues)
        {
            APDUCommand apdu = new APDUCommand();
            apdu.Class = cla;
            apdu.Instruction = ins;
            apdu.Parameter1 = p1;
            apdu.Parameter2 = p2;
            apdu.TXData = (data == null) ? new byte[0] : data;
            apdu.LengthIn = (byte)apdu.TXData.Length;
            apdu.LengthExpected = lengthExpected;
            apdu.NumReturnBytes = 2;
            apdu.PositiveReturnValues = (positiveReturnValues.Length == 0) ? new byte[][] { Consts.CommandReturnOkay } : positiveReturnValues;
            return apdu;
        }

        public static APDUCommand SelectApplet(byte[] aid)
        {
            return Make(CLA_ISO, CommandInstructions.INS_SELECT_APPLET, SELECT_BY_NAME, SELECT_FIRST, aid, 0);
        }

        /// <summary>
        /// Selects the next applet whose AID starts with the given bytes.
        /// </summary>
        public static APDUCommand SelectNextApplet(byte[] aid)
        {
            return Make(CLA_ISO, CommandInstructions.INS_SELECT_APPLET, SELECT_BY_NAME, SELECT_NEXT, aid, 0);
        }

        /// <summary>
        /// Asks for the applet name without a length: a T=0 card answers 61 and the name's length.
        /// </summary>
        public static APDUCommand SelectAppletName()
        {
            return SelectAppletName(0);
        }

        public static APDUCommand SelectAppletName(byte length)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_READ_APPLET_NAME, 0, 0, null, length);
        }

        public static APDUCommand SelectAppletVersion()
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_READ_APPLET_VERSION, 0, 0, null, APPLET_VERSION_LENGTH);
        }

        /// <summary>
        /// GlobalPlatform INITIALIZE UPDATE with the payload's host challenge. On T=1 the 28-byte
        /// answer comes back at once; on T=0 the card answers 61 1C and T0HostChallenge fetches it.
        /// </summary>
        public static APDUCommand InitialiseUpdate(DataPayload payload, byte keySet)
        {
            if (payload.IsT1)
                return Make(CLA_PROPRIETARY, CommandInstructions.INS_INITIALIZE_UPDATE, keySet, 0, payload.HostChallenge, CARD_CHALLENGE_LENGTH);

            return Make(CLA_PROPRIETARY, CommandInstructions.INS_INITIALIZE_UPDATE, keySet, 0, payload.HostChallenge, 0,
                new byte[] { CommandInstructions.CMD_ReturnMoreData, CARD_CHALLENGE_LENGTH }, Consts.CommandReturnOkay);
        }

        public static APDUCommand T0HostChallenge()
        {
            return GetResponse(CARD_CHALLENGE_LENGTH);
        }

        public static APDUCommand GetResponse(byte length)
        {
            return Make(CLA_ISO, CommandInstructions.INS_GET_RESPONSE, 0, 0, null, length);
        }

        public static APDUCommand ReadMiFareUID()
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_READ_MIFARE_UID, 0, 0, null, MIFARE_UID_LENGTH);
        }

        /// <summary>
        /// Sends the sector key and gets the 16 bytes of the block in the answer.
        /// </summary>
        public static APDUCommand ReadMiFareBlockT1(byte block, byte sector, byte[] key)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_SET_MIFARE, block, sector, key, MIFARE_BLOCK_LENGTH);
        }

        /// <summary>
        /// Sends the sector key only; the card answers 61 10 and a GET RESPONSE reads the block.
        /// </summary>
        public static APDUCommand ReadMiFareBlockT0(byte block, byte sector, byte[] key)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_SET_MIFARE, block, sector, key, 0,
                new byte[] { CommandInstructions.CMD_ReturnMoreData, MIFARE_BLOCK_LENGTH }, Consts.CommandReturnOkay);
        }

        /// <summary>
        /// Asks for one size byte per block of a store, 0 for an unused block. A case 2 command, so
        /// it is the same on T=0 and T=1.
        /// </summary>
        public static APDUCommand GetDataStoreStatus(byte store, byte maxBlocks, bool isT1)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_DATASTORE_GETSTATUS, store, 0, null, maxBlocks);
        }

        public static APDUCommand GetDataStoreStatus(byte store, bool isT1)
        {
            return GetDataStoreStatus(store, MAX_STORE_BLOCKS, isT1);
        }

        public static APDUCommand ReadDataBlock(byte store, byte block, byte size)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_DATASTORE_READ, store, block, null, size);
        }

        public static APDUCommand WriteDataBlock(byte block, byte store, byte[] data)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_DATASTORE_WRITE, store, block, data, 0);
        }

        /// <summary>
        /// Marks lastBlock as the last block in use in the store.
        /// </summary>
        public static APDUCommand WriteFinalBlock(byte store, byte lastBlock)
        {
            return Make(CLA_PROPRIETARY, CommandInstructions.INS_DATASTORE_WRITE_FINAL, store, lastBlock, null, 0);
        }
    }
}
