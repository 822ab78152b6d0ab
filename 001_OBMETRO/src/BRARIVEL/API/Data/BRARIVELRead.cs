/*
 * Reads a smartcard through a stage machine. CardInserted queues the first commands, and each
 * answered batch comes back through ProcessCommandList, which reads the replies for the current
 * StageAt and builds the next batch. All progress lives on the BRARIVELPayload: stage, applet
 * counter, current applet, block size lists and MiFare values. The class itself holds only static
 * tables, so a payload's batches must be processed in the order they were answered. The stages
 * select an applet, read its name and version, authenticate, read MiFare values, query the sizes
 * of three data stores, then read and parse those stores. T0 cards take a detour through stage 10
 * for their MiFare reads.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace OBMETRO.BRARIVEL.API.Data
{
    using OBMETRO.BRARIVEL.API.WebService;

    /// <summary>
    /// Keeps no per-card fields of its own, since every stage reads and writes only the payload it
    /// is given; card recognition rests on exact byte matches against the shortened ATR tables.
    /// </summary>
    internal class BRARIVELRead:IDataProvider
    {
        #region BRARIVEL Storage
		//Standard max block size of 240bytes
        //Store 0 is for the XML data storage with a maximum of 8 blocks (1920 bytes)
        private const byte XML_STORE = 0;
        private const byte XML_BLOCKS_MAX = 8;
        //Store 1 is for the Images with a maximum of 24 blocks (5760 bytes)
        private const byte IMAGE_STORE = 1;
        private const byte IMAGE_BLOCKS_MAX = 24;
        //Store 2 is for the xml data schema with a maximum of 8 blocks (1920 bytes)
        private const byte SCHEMA_STORE = 2;
        private const byte SCHEMA_BLOCKS_MAX = 8;
        private const byte SCHEMA_DISPLAY_GROUP = 1;
        private const byte SCHEMA_SAVE_GROUP = 2;

        /// <summary>
        /// Key set number handed to AuthenticationStage1 when stage 2 succeeds.
        /// </summary>
        private const byte P_READ_KEY_SET = 3;
        /// <summary>
        /// StageAt values that have names; stages 2 to 5 and 7 appear as literals in
        /// ProcessCommandList.
        /// </summary>
        private const byte STAGE_INIT = 1;
        /// <summary>
        /// Also reached from the T0 MiFare path, which sets StageAt to 5 so that the closing
        /// increment lands here.
        /// </summary>
        private const byte STAGE_GET_DATA_SIZES = 6;
        /// <summary>
        /// Only T0 cards get here: ReadMiFare sets StageAt to 9, and the increment at the end of
        /// ProcessCommandList makes it 10.
        /// </summary>
        private const byte STAGE_READ_MIFARE_T0 = 10;
        /// <summary>
        /// Sent with the first applet SELECT; ProcessAppletSelection compares the sent TXData with
        /// this array to tell that select apart from later ones.
        /// </summary>
        private static byte[] BRARIVEL_AID = new byte[10] {
			0xa0, 
		    0x00, 
		    0x00, 
		    0x03,
		    0x75, 
		    0x00, 
                        0x01,
                        0x00,
                        0x02, 
                        0x01 };

        /// <summary>
        /// Equal to the first seven bytes of BRARIVEL_AID; SelectNextApplet uses it for every
        /// select after the first applet.
        /// </summary>
        private static byte[] NEXT_AID = new byte[7] { 0xA0, 0x00, 0x00, 0x03, 0x75, 0x00, 0x01 };
        #endregion

        #region BRARIVEL Extended
        /// <summary>
        /// Followed by the applet name in stage 7 when the first applet has no schema.
        /// </summary>
        private const string ERR_NO_SCHEMA_DATA = "Error No Data in Data Store 2 for applet ";
        /// <summary>
        /// Extended API Error Messages
        /// </summary>
        private const string ERR_INVALID_BRARIVEL_CARD = "This card is NOT a valid BRARIVEL card. Remove card.";
        private const string ERR_VERSION_FAILURE = "The plugin does not meet the cards minimum verison requirement. See the website for more up to date software.";
        private const string ERR_NOT_PERSONALISED = "This BRARIVEL card is NOT personalised. Return it to BRARIVEL.";
        private const string ERR_CARD_EMPTY = "This BRARIVEL card contains no data. Return it to BRARIVEL.";
        private const string WATER_MARK_TEXT = "BRARIVEL Saved Image";
        private const string DISABLE_TEXT = "Disabling this plugin will stop BRARIVEL smartcards from being displayed on screen.";
        #endregion

        /// <summary>
        /// returns an array of all the ATR string that this reader provider handles.
        /// This is used primarily by the PC/SC smartcard reader system so that the 
        /// </summary>
        private static byte[] Full_T0_ATR = new byte[110] { 
            /* 0 */ 0x00, 0x6c, 0x0a, 0x80, 0x32, 0x33, 0x32, 0x43, 0x53, 0x43,
            /* 10 */ 0x53, 0x33, 0x36, 0x08, 0x00, 0x00, 0x00, 0xa4, 0x04, 0x00,
            /* 20 */ 0x08, 0x00, 0x02, 0x61, 0x67, 0xa0, 0x00, 0x00, 0x00, 0x03,
            /* 30 */ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xc0, 0x00, 0x00, 0x00,
            /* 40 */ 0x67, 0x02, 0x90, 0x00, 0x00, 0x00, 0x80, 0xca, 0x9f, 0x7f,
            /* 50 */ 0x00, 0x00, 0x02, 0x6c, 0x2d, 0x03, 0x04, 0x80, 0xca, 0x9f,
            /* 60 */ 0x7f, 0x00, 0x2d, 0x02, 0x90, 0x00, 0x00, 0x00, 0x80, 0xca,
            /* 70 */ 0x9f, 0x7f, 0x00, 0x00, 0x02, 0x6c, 0x2d, 0x0d, 0x0a, 0x80,
            /* 80 */ 0xca, 0x9f, 0x7f, 0x00, 0x2d, 0x02, 0x90, 0x00, 0x00, 0x00,
            /* 90 */ 0x80, 0xca, 0x9f, 0x7f, 0x00, 0x00, 0x02, 0x6c, 0x2d, 0x1f,
            /* 100 */ 0x02, 0x80, 0xca, 0x9f, 0x7f, 0x00, 0x2d, 0x02, 0x90, 0x00
        };
        /// <summary>
        /// Besides being reported through RegisteredATRs, slices of this table and of Full_T0_ATR
        /// are turned into APDUs by GetCPLCData, so changing their bytes also changes those
        /// commands.
        /// </summary>
        private static byte[] Full_T1_ATR = new byte[66] {
            /* 0 */ 0x00, 0x42, 0x0a, 0x81, 0x32, 0x33, 0x32, 0x43, 0x53, 0x43,
            /* 10 */ 0x53, 0x33, 0x36, 0x04, 0x00, 0x00, 0x00, 0xa4, 0x04, 0x00,
            /* 20 */ 0x08, 0x00, 0x02, 0x90, 0x00, 0xa0, 0x00, 0x00, 0x00, 0x03,
            /* 30 */ 0x00, 0x00, 0x00, 0x03, 0x04, 0x80, 0xca, 0x9f, 0x7f, 0x00,
            /* 40 */ 0x00, 0x02, 0x90, 0x00, 0x0d, 0x0a, 0x80, 0xca, 0x9f, 0x7f,
            /* 50 */ 0x00, 0x00, 0x02, 0x90, 0x00, 0x1f, 0x02, 0x80, 0xca, 0x9f,
            /* 60 */ 0x7f, 0x00, 0x00, 0x02, 0x90, 0x00
        };
        
		//Small ATRs return in Reader Handshakes (with truncated historical data)
        private static byte[] Mini_T0_ATR = Helpers.GetSmallATRFromRegistered(Full_T0_ATR);
        /// <summary>
        /// Static field initializers run in text order, so both full tables are filled before these
        /// shortened copies are computed; placing the Mini fields above them would hand null arrays
        /// to GetSmallATRFromRegistered.
        /// </summary>
        private static byte[] Mini_T1_ATR = Helpers.GetSmallATRFromRegistered(Full_T1_ATR);
        /// <summary>
        /// This function returns an array of all the possible 
        /// </summary>
        private byte[][] GetAllATRs()
        {
            // Index 0 holds the T0 form and index 1 the T1 form; a card counts as valid only when
            // its ATR equals one of these shortened arrays byte for byte.
            byte[][] atrs = new byte[2][];
            atrs[0] = Mini_T0_ATR;
            atrs[1] = Mini_T1_ATR;
            return atrs;
        }
        /// <summary>
        /// This function returns an array of the full registered 
        /// </summary>
        private byte[][] GetRegisteredATRs()
        {
            // Same index order as GetAllATRs but with the full tables; RegisteredATRs exposes
            // this.
            byte[][] atrs = new byte[2][];
            atrs[0] = Full_T0_ATR;
            atrs[1] = Full_T1_ATR;
            return atrs;
        }
        /// <summary>
        /// Enumerates an ATR to determine if it's a T0 card in a T1 slot
        /// </summary>
        private bool IsT0(byte[] ATR)
        {
            /* Is this a T0 card? */
            return Helpers.ByteArrayCompare(ATR, Mini_T0_ATR);
        }
        /// <summary>
        /// Determins if an ATR is either a T0 or T1
        /// </summary>
        private bool IsValidATR(byte[] ATR)
        {
            // Stops at the first match; an ATR that matches neither shortened form is refused by
            // CanProcess.
            foreach (byte[] knownATR in GetAllATRs())
            {
                if (Helpers.ByteArrayCompare(ATR, knownATR))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Writes one hex line per shortened ATR, T0 first, each ended by AppendLine.
        /// </summary>
        private string GetATRsAsString()
        {
            StringBuilder TheString = new StringBuilder();
            foreach (byte[] bts in GetAllATRs())
            {
                TheString.AppendLine(Helpers.ByteArrayToHexString(bts));
            }
            return TheString.ToString();
        }

        #region IDataProvider Members

        /// <summary>
        /// A new outer array is built on each read, but its elements are the shared static tables
        /// themselves, so writing into them would change every later comparison and command slice.
        /// </summary>
        public byte[][] RegisteredATRs
        {
            get { return GetRegisteredATRs(); }
        }

        /// <summary>
        /// Takes no action; this provider stores nothing per station or reader.
        /// </summary>
        public void RegisterStationAndReaders(Guid stationID, string[] readerNames, Guid[] readerIDs, string userData)
        {
        }

        /// <summary>
        /// Decides on the ATR alone; the serial number is not consulted.
        /// </summary>
        public bool CanProcess(byte[] serial, byte[] atr)
        {
            return this.IsValidATR(atr);
        }

        /// <summary>
        /// Starts a conversation. Any ATR other than the exact shortened T0 form is treated as T1,
        /// which decides whether an applet-name read is queued behind the SELECT. StageAt starts at
        /// 1, so the first ProcessCommandList call hands the replies to ProcessAppletSelection.
        /// </summary>
        public DataPayload CardInserted(byte[] serial, byte[] atr, Guid readerID)
        {
            BRARIVELPayload payload = new BRARIVELPayload();
            payload.IsT1 = !IsT0(atr);
            payload.CardSerial = serial;

            List<SmartcardCommand> commandList = new List<SmartcardCommand>();
            SmartcardCommand msgCommand = new SmartcardCommand();
            msgCommand.CommandType = SmardCardCommandType.Message_Info;
            msgCommand.LeaveCardOpen = false;
            msgCommand.Message = "Selecting first applet";
            msgCommand.SerialNumber = payload.CardSerial;
            msgCommand.TransactionID = payload.TransactionID;
            commandList.Add(msgCommand);
            commandList.AddRange(SelectBRARIVELApplet(payload));

            payload.CommandList = commandList.ToArray();
            // AppletNo starts at 0; stage 2 raises it before anything else reads it.
            payload.AppletNo = 0;
            payload.StageAt = STAGE_INIT;
            payload.StageMax = 7;
            payload.CurrentApplet = null;
            return payload;
        }

        /// <summary>
        /// Reads the answered CommandList according to StageAt and replaces it with the next
        /// commands. A case may move StageAt, and the single increment at the end then moves it
        /// once more: -1 becomes 0, which has no case, 0 becomes 1 to restart applet selection, 9
        /// becomes 10, and 5 becomes 6 for the T0 MiFare detour.
        /// </summary>
        public DataPayload ProcessCommandList(DataPayload incomingPayload, Guid readerID)
        {
            // The cast assumes the payload was created by CardInserted; any other DataPayload type
            // throws InvalidCastException.
            BRARIVELPayload payload = (BRARIVELPayload)incomingPayload;
            List<SmartcardCommand> commandList = new List<SmartcardCommand>();
            switch (incomingPayload.StageAt)
            {
                case STAGE_INIT:
                    commandList.AddRange(ProcessAppletSelection(payload));
                    break;
                case 2:
                    commandList.AddRange(ProcessAppletName(payload));
                    break;
                case 3:
                    // Stage 3 passes the session and MAC keys from KeyMangler to the second
                    // authentication step; an empty result is reported as an invalid card with the
                    // character '3' appended.
                    commandList.AddRange(CommandFactory.AuthenticationStage2(payload, KeyMangler.GetSessionTDESKey(), KeyMangler.GetMACTDESKey()));
                    if (commandList.Count == 0)
                    {                      
                        commandList.AddRange(CommandFactory.ErrorCommands(payload, ERR_INVALID_BRARIVEL_CARD + '3'));
                        payload.StageAt = -1;
                    }
                    break;
                case 4:
                    // Stage 4: when the third authentication step yields commands, the MiFare
                    // reads are queued behind them in the same batch, so the card receives both
                    // before the next call.
                    commandList.AddRange(CommandFactory.AuthenticationStage3(payload));
                    if (commandList.Count == 0)
                    {
                        commandList.AddRange(CommandFactory.ErrorCommands(payload, "Failed Authentication Stage 3"));
                        payload.StageAt = -1;
                    }
                    else
                    {
                        commandList.AddRange(this.ReadMiFare(payload));
                    }
                    break;
                case 5:
                    // Stage 5 collects the MiFare values from the T1 replies and queues the data
                    // store size requests.
                    commandList.AddRange(ProcessMiFareData(payload));
                    if (commandList.Count == 0)
                    {
                        commandList.AddRange(
                            CommandFactory.ErrorCommands(
                                payload, ERR_INVALID_BRARIVEL_CARD + "-MiFare"));
                        payload.StageAt = -1;
                    }
                    break;
                case STAGE_GET_DATA_SIZES:
                    
                    // Stage 6 goes on only when all three stores reported sizes. The reads are
                    // queued schema, XML, image, and stage 7 pulls each store out by its store
                    // number with the same size list.
                    if (ProcessDataSizeRequests(payload))
                    {
                            commandList.AddRange(
                                CommandFactory.ReadBlockData(
                                    payload,
                                    payload.SchemaBlockSizes, SCHEMA_STORE, "."));
                            commandList.AddRange(
                                CommandFactory.ReadBlockData(
                                    payload,
                                    payload.TextBlockSizes, XML_STORE, ".."));
                            commandList.AddRange(
                                CommandFactory.ReadBlockData(
                                    payload,
                                    payload.ImageBlockSizes, IMAGE_STORE, "..."));
                    }
                    else
                    {                       
                        commandList.AddRange(
                            CommandFactory.ErrorCommands(
                            payload, "Failed Data Size Requests"));
                        payload.StageAt = -1;
                    }
                    break;
                case 7:
                    try
                    {
                        // Stage 7 takes text and schema from the replies to the block reads queued
                        // in stage 6, using the size lists that requested them.
                        string text = CommandFactory.ExtractRXDataAsString(payload, XML_STORE, payload.TextBlockSizes);
                        string schema = CommandFactory.ExtractRXDataAsString(payload, SCHEMA_STORE, payload.SchemaBlockSizes);
                        // Only the first applet must carry a schema. Its text, schema and image
                        // are kept as the BRARIVEL record, and a missing schema is reported as an
                        // error.
                        if (payload.AppletNo == 1)
                        {
                            if (string.IsNullOrEmpty(schema))
                            {
                                commandList.AddRange(
                                    CommandFactory.ErrorCommands(payload, ERR_NO_SCHEMA_DATA + payload.CurrentApplet.Name));
                            }
                            else
                            {
                                // The schema object is shared by the applet and
                                // payload.brarivelSchema. The text is parsed twice, once as
                                // CardData for the applet and once as BRARIVELData for the
                                // payload.
                                payload.CurrentApplet.Schema = new CardSchema(schema);
                                payload.CurrentApplet.Data = new CardData(text);
                                payload.CurrentApplet.IsBRARIVEL = true;
                                payload.brarivelData = new BRARIVELData(text);
                                payload.brarivelSchema = payload.CurrentApplet.Schema;
                                // The image is kept as raw bytes.
                                payload.brarivelImage = CommandFactory.ExtractRXDataAsByteArray(payload, IMAGE_STORE, payload.ImageBlockSizes);
                                payload.Applets.Add(payload.CurrentApplet);
                            }
                        }
                        else
                        {
                            // Other applets keep the raw text when they have no schema and parsed
                            // CardData otherwise; their schema itself is not stored.
                            if (string.IsNullOrEmpty(schema))
                            {
                                payload.CurrentApplet.TextData = text;
                                payload.Applets.Add(payload.CurrentApplet);
                            }
                            else
                            {
                                payload.CurrentApplet.Data = new CardData(text);
                                payload.Applets.Add(payload.CurrentApplet);
                            }
                        }
                        // A BRARIVEL applet whose parsed data has no entries counts as an
                        // unpersonalised card, and the conversation stops instead of moving to the
                        // next applet.
                        if (payload.CurrentApplet.IsBRARIVEL && payload.CurrentApplet.Data.Count == 0)
                        {
                            commandList.AddRange(CommandFactory.ErrorCommands(payload, ERR_NOT_PERSONALISED));
                        }
                        else
                        {
                            // SelectNextApplet queues the NEXT_AID select, and StageAt 0 plus the
                            // closing increment gives 1, so its reply goes to
                            // ProcessAppletSelection. AppletNo rises again here, so the first
                            // applet leaves with 2 and any later applet reaches 3 or more in stage
                            // 2, never 1.
                            commandList.AddRange(SelectNextApplet(payload));
                            payload.AppletNo++;
                            payload.StageAt = 0;
                            payload.CurrentApplet = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from extraction or parsing becomes error commands carrying
                        // its message. StageAt is left at 7, so the closing increment moves it to
                        // 8, which has no case.
                        commandList.AddRange(
                            CommandFactory.ErrorCommands(payload, "Error in stage 6 of applet " + payload.CurrentApplet.Name + " (" + ex.Message + ")"));
                    }
                    break;
                case STAGE_READ_MIFARE_T0://locked MiFare stage 2
                    // Only T0 cards reach stage 10; see ReadMiFare.
                    commandList.AddRange(ProcessMifareT0RequestID(payload));
                    break;
            }
            // An unmatched stage still advances: after an error set -1, the next call finds 0,
            // returns no commands and leaves StageAt at 1.
            payload.StageAt++;
            payload.CommandList = commandList.ToArray();
            return payload;
        }
        #region Card insertion Response processing/command generation
        /// <summary>
        /// Stage 2 reads the name and version replies from the successful CardAccess commands of
        /// the previous batch. Either reply alone is enough to go on, and CurrentApplet is created
        /// on first use so the two replies can come in either order.
        /// </summary>
        private SmartcardCommand[] ProcessAppletName(BRARIVELPayload payload)//stage 2
        {
            bool AppletFound = false;
            foreach (SmartcardCommand comm in payload.CommandList)
            {
                if (comm.Done && comm.CommandType == SmardCardCommandType.CardAccess && Helpers.WasCommandSuccessful(comm))
                {
                    if (comm.APDU.Instruction == CommandInstructions.INS_READ_APPLET_NAME)
                    {
                        ASCIIEncoding encoder = new ASCIIEncoding();
                        if (payload.CurrentApplet == null)
                        {
                            payload.CurrentApplet = new CardApplet();
                        }
                        // The name is the reply minus its trailing NumReturnBytes bytes, decoded
                        // as ASCII; for example 10 reply bytes with NumReturnBytes 2 give an
                        // 8-character name.
                        payload.CurrentApplet.Name = encoder.GetString(comm.APDU.RXData, 0, comm.APDU.RXData.Length - comm.APDU.NumReturnBytes);

                        AppletFound = true;
                    }
                    if (comm.APDU.Instruction == CommandInstructions.INS_READ_APPLET_VERSION)
                    {
                        if (payload.CurrentApplet == null)
                        {
                            payload.CurrentApplet = new CardApplet();
                        }
                        // The version comes from the first two reply bytes; ReadMiFare later
                        // compares it against 1.1.
                        payload.CurrentApplet.VersionMajor = comm.APDU.RXData[0];
                        payload.CurrentApplet.VersionMinor = comm.APDU.RXData[1];
                        AppletFound = true;
                    }

                }
            }
            // The applet counter is bumped here, before authentication. Because of this the first
            // applet read has AppletNo 1, which stage 7 uses to tell BRARIVEL data apart from other
            // applets.
            if (AppletFound)
            {
                payload.AppletNo++;
                return CommandFactory.AuthenticationStage1(payload, P_READ_KEY_SET);
            }
            else
            {
                // Without a name or version reply the card is rejected; -1 plus the closing
                // increment leaves StageAt at 0.
                payload.StageAt = -1;
                return CommandFactory.EndConversation(payload, ERR_INVALID_BRARIVEL_CARD);
            }
        }
        /// <summary>
        /// Stage 5 for T1 cards identifies each reply by instruction and by the Message text set in
        /// ReadMiFare, so those strings must stay identical in both places. Whether or not any
        /// value was found, it returns the size-request batch from ReadDataSizes.
        /// </summary>
        private SmartcardCommand[] ProcessMiFareData(BRARIVELPayload payload)//stage 5
        {
            foreach (SmartcardCommand comm in payload.CommandList)
            {
                if (comm.CommandType == SmardCardCommandType.CardAccess && comm.Done)
                {
                    if (comm.APDU.Instruction == CommandInstructions.INS_READ_MIFARE_UID)
                    {
                        // Older T1 applets answer the UID instruction, and the whole reply goes to
                        // ByteArrayToUInt32.
                        payload.MiFareUID = Helpers.ByteArrayToUInt32(comm.APDU.RXData);
                    }
                    // Newer T1 applets read block 0 under the message "Reading MiFare UID", which
                    // this prefix test picks out.
                    if (comm.APDU.Instruction == CommandInstructions.INS_SET_MIFARE
                        && comm.Message.StartsWith("Reading MiFare UID"))
                    {
                        payload.MiFareUID = Helpers.ByteArrayToUInt32(comm.APDU.RXData);
                    }
                    if (comm.APDU.Instruction == CommandInstructions.INS_SET_MIFARE
                        && comm.Message.Equals("Reading MiFare Block Data #0"))
                    {
                        // Only the first three reply bytes form MiFareID0, while MiFareID1 below
                        // takes four.
                        payload.MiFareID0 = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 0, 3));
                    }
                    if (comm.APDU.Instruction == CommandInstructions.INS_SET_MIFARE
                        && comm.Message.Equals("Reading MiFare Block Data #1"))
                    {
                        payload.MiFareID1 = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 0, 4));
                    }
                }
            }
            return ReadDataSizes(payload);
        }
        /// <summary>
        /// Stage 1 runs after each applet SELECT and decides whether to read the applet's name and
        /// version, report an error, or end the conversation. It leaves the loop at the first
        /// command that ends the scan, so later commands in that batch are not examined.
        /// </summary>
        private SmartcardCommand[] ProcessAppletSelection(BRARIVELPayload payload)//stage 1
        {
            bool exitLoop = false;
            bool completeLoop = false;
            bool isBRARIVELCard = false;
            // Length announced by a more-data reply to an applet-name read; it stays 0 when none
            // arrives and is passed to SelectAppletNameVersion either way.
            byte expectedLength = 0;
            foreach (SmartcardCommand comm in payload.CommandList)
            {
                if (comm.Done && comm.CommandType == SmardCardCommandType.CardAccess)
                {
                    if (comm.APDU.Instruction == CommandInstructions.INS_SELECT_APPLET)
                    {
                        // Only the first applet's SELECT carries the full BRARIVEL_AID. Later
                        // selects use NEXT_AID, so they compare false and take the end-of-card
                        // path below.
                        isBRARIVELCard = Helpers.ByteArrayCompare(comm.APDU.TXData, BRARIVEL_AID);
                    }
                    // Last two reply bytes; they stay zero when the reply is shorter than two
                    // bytes.
                    byte[] lastBytes = new byte[2];
                    if (comm.APDU.RXData.Length > 1)
                    {
                        Array.Copy(comm.APDU.RXData, comm.APDU.RXData.Length - 2, lastBytes, 0, 2);
                    }

                    // A failed applet SELECT ends the scan. For a card whose first SELECT used the
                    // BRARIVEL AID this is reported as an invalid card. Otherwise it is read as
                    // having run out of applets.
                    if (comm.APDU.Instruction == CommandInstructions.INS_SELECT_APPLET
                        && !Helpers.ByteArrayCompare(lastBytes, Consts.CommandReturnOkay)
                        && !Helpers.WasCommandSuccessful(comm))
                    {
                        exitLoop = true;
                        break;
                    }
                    else if (Helpers.WasCommandSuccessful(comm))
                    {
                        // A successful reply from a command that is not a BRARIVEL select also ends
                        // the loop here. Once the applet pass has moved past the BRARIVEL applet,
                        // that finishes the card.
                        if (!isBRARIVELCard)
                        {
                            exitLoop = true;
                            completeLoop = false;
                            break;
                        }
                        if (comm.APDU.Instruction == CommandInstructions.INS_SELECT_APPLET)
                        {
                            // completeLoop is tested before exitLoop below, so once a BRARIVEL
                            // select has succeeded it wins even if a later failed SELECT in the
                            // batch breaks the loop.
                            completeLoop = true;
                        }
                        if (comm.APDU.Instruction == CommandInstructions.INS_GET_CPLC
                            && !string.IsNullOrEmpty(comm.Message)
                            && comm.Message.Equals("GET_CPLC_RETURN", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // CPLC bytes are kept only from the reply whose Message is
                            // GET_CPLC_RETURN, the text GetCPLCData gives its CPLC command.
                            payload.CPLC = comm.APDU.RXData;
                        }
                    }
                    else
                    {
                        // An applet-name reply that did not succeed but starts with the more-data
                        // marker carries the full length in its second byte.
                        if (comm.APDU.Instruction == CommandInstructions.INS_READ_APPLET_NAME
                            && comm.APDU.RXData[0] == CommandInstructions.CMD_ReturnMoreData)
                        {
                            expectedLength = comm.APDU.RXData[1];
                        }
                    }
                }
            }
            if (completeLoop)
            {
                // The start time is stamped when the name and version reads for the applet are
                // queued.
                payload.StartedAt = DateTime.Now;
                return CommandFactory.SelectAppletNameVersion(payload, expectedLength);
            }
            else if (exitLoop)
            {
                payload.StageAt = -1;// Stop any progression to the next stage.
                if (isBRARIVELCard)
                {
                    return CommandFactory.ErrorCommands(
                        payload, ERR_INVALID_BRARIVEL_CARD);
                }
                else
                {
                    // When AppletsContainNoData is set the card is reported as empty; otherwise
                    // the card is finished and marked done.
                    if (payload.AppletsContainNoData)
                    {                        
                        return CommandFactory.ErrorCommands(payload, ERR_CARD_EMPTY);
                    }
                    payload.IsDone = true;
                    return CommandFactory.EndConversation(payload);
                }
            }
            else
            {
                // Reached when no SELECT failed and no successful reply arrived, for example a
                // batch with no completed CardAccess commands.
                payload.StageAt = -1;//just in case,stop the card conversation
                return CommandFactory.EndConversation(payload);
            }
        }
        /// <summary>
        /// Stage 6 rebuilds each store's block size list from its status reply, chosen by
        /// Parameter1. It reports success only when all three lists are set afterwards.
        /// </summary>
        private bool ProcessDataSizeRequests(BRARIVELPayload payload)//Stage 6
        {
            foreach (SmartcardCommand comm in payload.CommandList)
            {
                if (comm.Done
                    && comm.CommandType == SmardCardCommandType.CardAccess
                    && comm.APDU != null
                    && Helpers.WasCommandSuccessful(comm)
                    && comm.APDU.Instruction == CommandInstructions.INS_DATASTORE_GETSTATUS)
                {
                    switch (comm.APDU.Parameter1)
                    {
                        case SCHEMA_STORE:
                            payload.SchemaBlockSizes = new List<ushort>();
                            // Each reply byte except the trailing two describes one block. A
                            // non-zero byte is combined with its index as (index << 8) | byte, so
                            // the byte 0xF0 at index 2 gives 0x02F0 = 752. A zero byte adds
                            // nothing and does not shift the later indexes.
                            for (byte n = 0; n < comm.APDU.RXData.Length - 2; n++)
                            {
                                byte MSB = comm.APDU.RXData[n];
                                if (MSB != 0)
                                {
                                    ushort Size = (ushort)(n << 8 | MSB);
                                    payload.SchemaBlockSizes.Add(Size);
                                }
                            }
                            break;
                        case XML_STORE:
                            payload.TextBlockSizes = new List<ushort>();
                            // Same encoding as the schema store.
                            for (byte n = 0; n < comm.APDU.RXData.Length - 2; n++)
                            {
                                byte MSB = comm.APDU.RXData[n];
                                if (MSB != 0)
                                {
                                    ushort Size = (ushort)(n << 8 | MSB);
                                    payload.TextBlockSizes.Add(Size);
                                }
                            }
                            break;
                        case IMAGE_STORE:
                            payload.ImageBlockSizes = new List<ushort>();
                            // Same encoding as the schema store; the image store may report up to
                            // 24 blocks.
                            for (byte n = 0; n < comm.APDU.RXData.Length - 2; n++)
                            {
                                byte MSB = comm.APDU.RXData[n];
                                if (MSB != 0)
                                {
                                    ushort Size = (ushort)(n << 8 | MSB);
                                    payload.ImageBlockSizes.Add(Size);
                                }
                            }
                            break;
                    }
                }
            }
            return payload.TextBlockSizes != null && payload.ImageBlockSizes != null && payload.SchemaBlockSizes != null;
        }
        /// <summary>
        /// Stage 10 for T0 cards. Each SET_MIFARE reply names its block through the number at the
        /// end of its Message, and the GET_RESPONSE after it is read for that block, so the pairs
        /// must stay in that order. A Message without a number there makes the parse throw.
        /// </summary>
        private SmartcardCommand[] ProcessMifareT0RequestID(BRARIVELPayload payload)
        {
            int BlockNumber = -1;
            foreach (SmartcardCommand comm in payload.CommandList)
            {
                if (comm.Done && Helpers.WasCommandSuccessful(comm) && comm.CommandType == SmardCardCommandType.CardAccess && comm.APDU != null)
                {
                    if (comm.APDU.Instruction == CommandInstructions.INS_SET_MIFARE)
                    {
                        BlockNumber = int.Parse(comm.Message.Substring("Reading MiFare Block Data #".Length));
                    }
                    if (comm.APDU.Instruction == CommandInstructions.INS_GET_RESPONSE)
                    {
                        if (BlockNumber == 0)
                        {
                            // Block 0 gives the UID from reply bytes 4 to 7.
                            payload.MiFareUID = Helpers.ByteArrayToUInt32(
                                Helpers.ByteSubArray(comm.APDU.RXData, 4, 4));
                        }
                        if (BlockNumber == 60)
                        {
                            payload.MiFareID0 = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 0, 3));
                            // If block 0 gave no UID, bytes 6 to 9 of this reply fill it in; block
                            // 61 does the same while the UID is still zero.
                            if (payload.MiFareUID == 0)
                                payload.MiFareUID = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 6, 4));
                        }
                        if (BlockNumber == 61)
                        {
                            payload.MiFareID1 = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 0, 4));
                            if (payload.MiFareUID == 0)
                                payload.MiFareUID = Helpers.ByteArrayToUInt32(
                            Helpers.ByteSubArray(comm.APDU.RXData, 6, 4));
                        }
                    }
                }
            }
            // StageAt 5 plus the closing increment gives 6, so the size replies go to
            // ProcessDataSizeRequests just as on T1 cards.
            payload.StageAt = STAGE_GET_DATA_SIZES - 1;
            return this.ReadDataSizes(payload);
        }
        #endregion
        #region BRARIVEL Command Generation
        /// <summary>
        /// Queues a progress message and one status request per store, in the order schema, XML,
        /// image, each with its block maximum (8, 8, 24). ProcessDataSizeRequests sorts the replies
        /// by store number, so it does not depend on this order.
        /// </summary>
        private SmartcardCommand[] ReadDataSizes(BRARIVELPayload payload)
        {
            List<SmartcardCommand> commands = new List<SmartcardCommand>();
            SmartcardCommand msgCommand = new SmartcardCommand();
            msgCommand.CommandType = SmardCardCommandType.Message_Info;
            msgCommand.LeaveCardOpen = true;
            msgCommand.Message = "Reading Data Sizes";
            msgCommand.SerialNumber = payload.CardSerial;
            msgCommand.TransactionID = payload.TransactionID;
            commands.Add(msgCommand);
            commands.AddRange(
                CommandFactory.RequestDataStoreSize(
                    payload, SCHEMA_STORE, SCHEMA_BLOCKS_MAX));
            commands.AddRange(
                CommandFactory.RequestDataStoreSize(
                    payload, XML_STORE, XML_BLOCKS_MAX));
            commands.AddRange(
                CommandFactory.RequestDataStoreSize(
                    payload, IMAGE_STORE, IMAGE_BLOCKS_MAX));
            return commands.ToArray();
        }

        /// <summary>
        /// Builds a general command whose Message holds a fixed prefix followed by the registration
        /// number and the surname with nothing between them. payload.brarivelData must already be
        /// set in stage 7, or reading RegNo throws NullReferenceException.
        /// </summary>
        private SmartcardCommand RegNoIDCommand(BRARIVELPayload payload)
        {
            SmartcardCommand rtnComm = new SmartcardCommand();
            rtnComm.CommandType = SmardCardCommandType.Command_General;
            rtnComm.LeaveCardOpen = true;
            rtnComm.Message = "DISPLAY_REG_NO_DATA:RegNo|" + payload.brarivelData.RegNo + payload.brarivelData.Surname;
            rtnComm.SerialNumber = payload.CardSerial;
            rtnComm.TransactionID = payload.TransactionID;
            return rtnComm;
        }
        /// <summary>
        /// Builds the MiFare reads for stage 4. T1 replies are read in stage 5 by their Message
        /// text; on T0 each block read is followed by a 16-byte GET_RESPONSE, and the replies go to
        /// stage 10.
        /// </summary>
        private SmartcardCommand[] ReadMiFare(BRARIVELPayload payload)
        {
            List<SmartcardCommand> commands = new List<SmartcardCommand>();
            // On T1 cards, applets at version 1.1 or later take the block-0 read command for the
            // UID, and older applets the UID instruction. T0 cards use raw T0 block reads, whatever
            // the applet version.
            if (payload.IsT1 && (payload.CurrentApplet.VersionMajor > 1 || (payload.CurrentApplet.VersionMajor == 1 && payload.CurrentApplet.VersionMinor >= 1)))
            {
                SmartcardCommand set = new SmartcardCommand();
                set.APDU = APDUFactory.ReadMiFareBlockT1(0, 0, Consts.OpenMiFareKey);
                set.CommandType = SmardCardCommandType.CardAccess;
                set.LeaveCardOpen = true;
                set.Message = "Reading MiFare UID";
                set.SerialNumber = payload.CardSerial;
                set.TransactionID = payload.TransactionID;
                commands.Add(set);
            }
            else
            {
                if (payload.IsT1)
                {
                    SmartcardCommand read = new SmartcardCommand();
                    read.APDU = APDUFactory.ReadMiFareUID();
                    read.CommandType = SmardCardCommandType.CardAccess;
                    read.LeaveCardOpen = true;
                    read.Message = "Reading MiFare UID";
                    read.SerialNumber = payload.CardSerial;
                    read.TransactionID = payload.TransactionID;
                    commands.Add(read);
                }
                else
                {
                    // T0 reads blocks (0,0), (15,0) and (15,1) with the same keys that T1 uses,
                    // each followed by its GET_RESPONSE.
                    commands.Add(CommandFactory.ReadT0MifareBlock(payload, 0, 0, Consts.OpenMiFareKey));
                    commands.Add(CommandFactory.GetResponse(payload, 16));

                    commands.Add(CommandFactory.ReadT0MifareBlock(payload, 15, 0, Consts.MiFareBlock15Key));
                    commands.Add(CommandFactory.GetResponse(payload, 16));

                    commands.Add(CommandFactory.ReadT0MifareBlock(payload, 15, 1, Consts.MiFareBlock15Key));
                    commands.Add(CommandFactory.GetResponse(payload, 16));
                }
            }

            // Every T1 card, whatever its applet version, also reads (15,0) and (15,1) with
            // MiFareBlock15Key; the "#0" and "#1" suffixes must match the Equals tests in
            // ProcessMiFareData.
            if (payload.IsT1)
            {
                SmartcardCommand set = new SmartcardCommand();
                set.APDU = APDUFactory.ReadMiFareBlockT1(15, 0, Consts.MiFareBlock15Key);
                set.CommandType = SmardCardCommandType.CardAccess;
                set.LeaveCardOpen = true;
                set.Message = "Reading MiFare Block Data #0";
                set.SerialNumber = payload.CardSerial;
                set.TransactionID = payload.TransactionID;
                commands.Add(set);
                set = new SmartcardCommand();
                set.APDU = APDUFactory.ReadMiFareBlockT1(15, 1, Consts.MiFareBlock15Key);
                set.CommandType = SmardCardCommandType.CardAccess;
                set.LeaveCardOpen = true;
                set.Message = "Reading MiFare Block Data #1";
                set.SerialNumber = payload.CardSerial;
                set.TransactionID = payload.TransactionID;
                commands.Add(set);
            }
            else
            {
                // 9 plus the closing increment gives 10, which routes the replies to
                // ProcessMifareT0RequestID.
                payload.StageAt = STAGE_READ_MIFARE_T0 - 1;
            }
            return commands.ToArray();
        }
        #region T1
        /// <summary>
        /// The order of these commands will be different for the HID card (000localATR[]) and the gemPlus/Axalto(000gemATR[]) cards
        /// </summary>
        private SmartcardCommand[] GetCPLCData(BRARIVELPayload payload)
        {
            // Builds the card-manager SELECT and CPLC commands from byte slices of the ATR tables
            // rather than through APDUFactory. The GET_CPLC_RETURN Message is what
            // ProcessAppletSelection looks for before storing the CPLC reply.
            List<SmartcardCommand> commands = new List<SmartcardCommand>();
            SmartcardCommand msgCommand = new SmartcardCommand();
            msgCommand.CommandType = SmardCardCommandType.Message_Info;
            msgCommand.LeaveCardOpen = false;
            msgCommand.Message = "Getting CPLC data";
            msgCommand.SerialNumber = payload.CardSerial;
            msgCommand.TransactionID = payload.TransactionID;
            commands.Add(msgCommand);
            if (payload.IsT1)
            {
                SmartcardCommand selectSP = new SmartcardCommand();
                // T1 uses 17 bytes from offset 16 and 9 bytes from offset 35 of Full_T1_ATR.
                selectSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T1_ATR, 16, 17));
                selectSP.CommandType = SmardCardCommandType.CardAccess;
                selectSP.LeaveCardOpen = true;
                selectSP.Message = "SELECT_CARD_MANAGER";
                selectSP.SerialNumber = payload.CardSerial;
                selectSP.TransactionID = payload.TransactionID;
                commands.Add(selectSP);
                SmartcardCommand cplcSP = new SmartcardCommand();
                cplcSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T1_ATR, 35, 9));
                cplcSP.CommandType = SmardCardCommandType.CardAccess;
                cplcSP.LeaveCardOpen = true;
                cplcSP.Message = "GET_CPLC_RETURN";
                cplcSP.SerialNumber = payload.CardSerial;
                cplcSP.TransactionID = payload.TransactionID;
                commands.Add(cplcSP);
            }
            else
            {
                SmartcardCommand selectSP = new SmartcardCommand();
                // T0 uses four slices of Full_T0_ATR, at offsets 16, 35, 46 and 57, and tags only
                // the last one GET_CPLC_RETURN.
                selectSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T0_ATR, 16, 17));
                selectSP.CommandType = SmardCardCommandType.CardAccess;
                selectSP.LeaveCardOpen = true;
                selectSP.Message = "SELECT_CARD_MANAGER";
                selectSP.SerialNumber = payload.CardSerial;
                selectSP.TransactionID = payload.TransactionID;
                commands.Add(selectSP);

                //HID specific          
                selectSP = new SmartcardCommand();
                selectSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T0_ATR, 35, 9));
                selectSP.CommandType = SmardCardCommandType.CardAccess;
                selectSP.LeaveCardOpen = true;
                selectSP.Message = "SELECT_CARD_MANAGER2";
                selectSP.SerialNumber = payload.CardSerial;
                selectSP.TransactionID = payload.TransactionID;
                commands.Add(selectSP);
                
                selectSP = new SmartcardCommand();
                selectSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T0_ATR, 46, 9));
                selectSP.CommandType = SmardCardCommandType.CardAccess;
                selectSP.LeaveCardOpen = true;
                selectSP.SerialNumber = payload.CardSerial;
                selectSP.TransactionID = payload.TransactionID;
                // This command has no Message, so no Message test picks out its reply.
                commands.Add(selectSP);

                selectSP = new SmartcardCommand();
                selectSP.APDU = Helpers.MakeAPDUFromByteArray(Helpers.ByteSubArray(Full_T0_ATR, 57, 9));
                selectSP.CommandType = SmardCardCommandType.CardAccess;
                selectSP.LeaveCardOpen = true;
                selectSP.Message = "GET_CPLC_RETURN";
                selectSP.SerialNumber = payload.CardSerial;
                selectSP.TransactionID = payload.TransactionID;
                commands.Add(selectSP);
            }
            return commands.ToArray();
        }
        #endregion
        /// <summary>
        /// First SELECT of a conversation, carrying the full AID that ProcessAppletSelection
        /// compares against. On T0 the applet-name read follows in the same batch, and both card
        /// types get SelectAppletNameVersion after stage 1.
        /// </summary>
        private SmartcardCommand[] SelectBRARIVELApplet(BRARIVELPayload payload)
        {
            List<SmartcardCommand> commands = new List<SmartcardCommand>();
            SmartcardCommand selectApplet = new SmartcardCommand();
            selectApplet.APDU = APDUFactory.SelectApplet(BRARIVEL_AID);
            selectApplet.CommandType = SmardCardCommandType.CardAccess;
            selectApplet.LeaveCardOpen = true;
            selectApplet.Message = "SELECT_APPLET_BRARIVEL";
            selectApplet.SerialNumber = payload.CardSerial;
            selectApplet.TransactionID = payload.TransactionID;
            commands.Add(selectApplet);

            if (!payload.IsT1)
            {
                SmartcardCommand readAppletName = new SmartcardCommand();
                readAppletName.APDU = APDUFactory.SelectAppletName();
                readAppletName.CommandType = SmardCardCommandType.CardAccess;
                readAppletName.LeaveCardOpen = true;
                readAppletName.Message = "READ_APPLET_NAME_T0";
                readAppletName.SerialNumber = payload.CardSerial;
                readAppletName.TransactionID = payload.TransactionID;
                commands.Add(readAppletName);
            }
            return commands.ToArray();
        }
        /// <summary>
        /// Same shape as SelectBRARIVELApplet but with the seven-byte NEXT_AID through
        /// APDUFactory.SelectNextApplet; its reply is read by ProcessAppletSelection once stage 7
        /// has reset StageAt.
        /// </summary>
        private SmartcardCommand[] SelectNextApplet(BRARIVELPayload payload)
        {
            List<SmartcardCommand> commands = new List<SmartcardCommand>();
            SmartcardCommand selectApplet = new SmartcardCommand();
            selectApplet.APDU = APDUFactory.SelectNextApplet(NEXT_AID);
            selectApplet.CommandType = SmardCardCommandType.CardAccess;
            selectApplet.LeaveCardOpen = true;
            selectApplet.Message = "SELECT_NEXT_APPLET";
            selectApplet.SerialNumber = payload.CardSerial;
            selectApplet.TransactionID = payload.TransactionID;
            commands.Add(selectApplet);

            if (!payload.IsT1)
            {
                SmartcardCommand readAppletName = new SmartcardCommand();
                readAppletName.APDU = APDUFactory.SelectAppletName();
                readAppletName.CommandType = SmardCardCommandType.CardAccess;
                readAppletName.LeaveCardOpen = true;
                readAppletName.Message = "READ_APPLET_NAME_T0";
                readAppletName.SerialNumber = payload.CardSerial;
                readAppletName.TransactionID = payload.TransactionID;
                commands.Add(readAppletName);
            }
            return commands.ToArray();
        }
        #endregion

        #endregion
    }
}
