using System;
using System.Collections.Generic;
using System.Text;
using OBMETRO.BRARIVEL.API.WebService;

namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// Builds the SmartcardCommand lists a terminal runs against a card. Every command copies
    /// CardSerial and TransactionID from the payload, so each result stays tied to the session that
    /// made it. LeaveCardOpen is false only on the commands that end a conversation.
    /// </summary>
    internal static class CommandFactory
    {
        /// <summary>
        /// Uses a list of block size / block id pairs to return the a block's size, based on the block's ID.
        /// </summary>
        /// <param name="blockList"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        private static Byte GetBlockSize(List<ushort> blockList, Byte blockID)
        {
            // Each entry packs a block ID in the high byte and a block size in the low byte. For
            // example, 0x0310 is block 3 with 16 bytes. The first entry with a matching ID wins.
            foreach (ushort u in blockList)
            {
                Byte z = (Byte)((u & 0xFF00) >> 8);
                if (z == blockID)
                {
                    return (Byte)(u & 0xFF);
                }
            }
            // An unknown block ID gives size 0, so that block adds no bytes when the received data
            // is put together.
            return 0;
        }
        /// <summary>
        /// From a given data payload, generates a command to read a particular block.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <param name="blockNumber"></param>
        /// <param name="blockSize"></param>
        /// <returns></returns>
        private static SmartcardCommand ReadBlockDataCommand(DataPayload payload, Byte dataStore, Byte blockNumber, Byte blockSize)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.APDU = APDUFactory.ReadDataBlock(dataStore, blockNumber, blockSize);
            sc.CommandType = SmardCardCommandType.CardAccess;
            sc.LeaveCardOpen = true;
            // The label holds the store and block numbers, e.g. READ_BLOCK_2_5 for store 2, block
            // 5. This keeps each read apart from the others in the command list.
            sc.Message = "READ_BLOCK_" + dataStore.ToString() + "_" + blockNumber.ToString();
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// From a given data payload, generates a command to select an application name
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="appletNameLength"></param>
        /// <returns></returns>
        private static SmartcardCommand[] SelectAppletName(DataPayload payload, Byte appletNameLength)
        {
            SmartcardCommand[] sca = new SmartcardCommand[1];
            sca[0] = new SmartcardCommand();
            sca[0].APDU = APDUFactory.SelectAppletName(appletNameLength);
            sca[0].CommandType = SmardCardCommandType.CardAccess;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = "READ_APPLET_NAME";
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            return sca;
        }
        /// <summary>
        /// From a given data payload, generates a command to select the application version
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static SmartcardCommand[] SelectAppletVersion(DataPayload payload)
        {
            SmartcardCommand[] sca = new SmartcardCommand[1];
            sca[0] = new SmartcardCommand();
            sca[0].APDU = APDUFactory.SelectAppletVersion();
            sca[0].CommandType = SmardCardCommandType.CardAccess;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = "READ_APPLET_VERSION";
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            return sca;
        }
        /// <summary>
        /// Writes a command to end conversation, prompting the card to be removed.
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static SmartcardCommand[] EndConversation(DataPayload payload)
        {
            // This text must match the string checked in the three-argument overload exactly,
            // apart from case. Otherwise the display refresh is not put in front of the final
            // message.
            return EndConversation(payload, "Reading done. Remove card when ready");
        }
        /// <summary>
        /// Includes a message to decide whether or not to refresh the console display, and will also
        /// try to discover from the tone of the message if it indicates an error.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static SmartcardCommand[] EndConversation(DataPayload payload, String message)
        {
                // Whether the message counts as an error is judged here. The three-argument
                // overload checks it again, so the result is an error if either the flag or the
                // message says so.
                return EndConversation(payload, message, CommandMessages.IsMessageAnError(message));
        }
        /// <summary>
        /// Contains a message display refresh if required, and explicitly sets whether the message
        /// type will be for error or information.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="message"></param>
        /// <param name="isError"></param>
        /// <returns></returns>
        public static SmartcardCommand[] EndConversation(DataPayload payload, String message, Boolean isError)
        {
            List<SmartcardCommand> scl = new List<SmartcardCommand>();
            // Only the default end message adds a display refresh, and the refresh comes before
            // the message. The refresh closes the card, and the refresh, message and end commands
            // all have LeaveCardOpen false.
            if (message.Equals("Reading done. Remove card when ready", StringComparison.OrdinalIgnoreCase))
            {
                scl.Add(RefreshDisplayCommand(payload, false));
            }
            SmartcardCommand sc = new SmartcardCommand();
            // An error message is shown as an error whenever the caller's flag or IsMessageAnError
            // says so. A message that looks like an error cannot be forced to show as information.
            if (isError || CommandMessages.IsMessageAnError(message))
            {
                sc.CommandType = SmardCardCommandType.Message_Error;
            }
            else
            {
                sc.CommandType = SmardCardCommandType.Message_Info;
            }
            sc.LeaveCardOpen = false;
            sc.Message = message;
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            scl.Add(sc);
            // The EndConversation command always comes last, so the operator sees the message
            // before the session closes.
            sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.EndConversation;
            sc.LeaveCardOpen = false;
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            scl.Add(sc);
            return scl.ToArray();
        }
        /// <summary>
        /// Creates a standard stop in the workflow to indicate an error, and closes communication with the smartcard.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static SmartcardCommand[] ErrorCommands(DataPayload payload, String message)
        {
            // The error message keeps the card open, and only the EndConversation command that
            // follows closes it. This keeps the message ahead of the close.
            SmartcardCommand[] sca = new SmartcardCommand[2];
            sca[0] = new SmartcardCommand();
            sca[0].CommandType = SmardCardCommandType.Message_Error;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = message;
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            sca[1] = new SmartcardCommand();
            sca[1].CommandType = SmardCardCommandType.EndConversation;
            sca[1].LeaveCardOpen = false;
            sca[1].SerialNumber = payload.CardSerial;
            sca[1].TransactionID = payload.TransactionID;
            return sca;
        }
        /// <summary>
        /// Allows a more detailed error message to be provided if required.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="message1"></param>
        /// <param name="message2"></param>
        /// <returns></returns>
        public static SmartcardCommand[] ErrorCommands(DataPayload payload, String message1, String message2)
        {
            // Same pattern as the two-message overload above, with both messages shown before the
            // close, in the order given.
            SmartcardCommand[] sca = new SmartcardCommand[3];
            sca[0] = new SmartcardCommand();
            sca[0].CommandType = SmardCardCommandType.Message_Error;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = message1;
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            sca[1] = new SmartcardCommand();
            sca[1].CommandType = SmardCardCommandType.Message_Error;
            sca[1].LeaveCardOpen = true;
            sca[1].Message = message2;
            sca[1].SerialNumber = payload.CardSerial;
            sca[1].TransactionID = payload.TransactionID;
            sca[2] = new SmartcardCommand();
            sca[2].CommandType = SmardCardCommandType.EndConversation;
            sca[2].LeaveCardOpen = false;
            sca[2].SerialNumber = payload.CardSerial;
            sca[2].TransactionID = payload.TransactionID;
            return sca;
        }
        /// <summary>
        /// Extracts data from a data payload's command response set, using the block data from a specific
        /// block list set, and returns the concatenated received data for a specific data store as a byte[].
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <param name="blockList"></param>
        /// <returns></returns>
        public static Byte[] ExtractRXDataAsByteArray(DataPayload payload, Byte dataStore, List<ushort> blockList)
        {
            // Each command adds at most 255 bytes, because len is a Byte. A buffer of 256 bytes
            // per command in the list is therefore always big enough.
            Byte[] bos = new Byte[payload.CommandList.Length*256];
            int iCountLength = 0;
            foreach (SmartcardCommand sc in payload.CommandList)
            {
                // Only finished read commands for the requested store count. Reads of other
                // stores, and commands that were never run, add nothing.
                if (sc.Done
                    && sc.CommandType == SmardCardCommandType.CardAccess
                    && sc.APDU.Instruction == CommandInstructions.INS_DATASTORE_READ
                    && sc.APDU.Parameter1 == dataStore)
                {
                    // Parameter2 of a read APDU carries the block ID, so it looks up the size
                    // expected for that block.
                    Byte len = GetBlockSize(blockList, sc.APDU.Parameter2);
                    // The last two received bytes are the status word, not data, so they are never
                    // copied. For example, if the block size is 200 and RXData holds 130 bytes,
                    // only 128 bytes are copied.
                    if (len > sc.APDU.RXData.Length-2)
                    {
                        len = (Byte)(sc.APDU.RXData.Length-2);
                    }
                    // Blocks are joined in command-list order, not block-ID order. Reads must be
                    // queued in the order the data should come out.
                    Buffer.BlockCopy(sc.APDU.RXData, 0, bos, iCountLength, len);
                    iCountLength += len;
                }
            }
            // note that a T0 read data block result *always* returns 256 bytes, so we need to cut that down.
            Byte[] ret = new Byte[iCountLength];
            // The result has exactly the bytes copied. If no read matches, it is an empty array.
            Buffer.BlockCopy(bos, 0, ret, 0, iCountLength);
            return ret;
        }
        /// <summary>
        /// Extracts data from a data payload's command response set, using the block data from a specific
        /// block list set, and returns the concatenated received data for a particular data store as a string
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <param name="blockList"></param>
        /// <returns></returns>
        public static String ExtractRXDataAsString(DataPayload payload, Byte dataStore, List<ushort> blockList)
        {
            Byte[] res = ExtractRXDataAsByteArray(payload, dataStore, blockList);
            ASCIIEncoding enc = new ASCIIEncoding();
            // ASCIIEncoding decodes only 7-bit text. Any byte above 0x7F becomes '?', so binary
            // store contents do not survive this path.
            return enc.GetString(res);
        }
        /// <summary>
        /// Creates a get response command to read a specific number of bytes.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="amountOfData"></param>
        /// <returns></returns>
        public static SmartcardCommand GetResponse(DataPayload payload, Byte amountOfData)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.APDU = APDUFactory.GetResponse(amountOfData);
            sc.CommandType = SmardCardCommandType.CardAccess;
            sc.LeaveCardOpen = true;
            sc.Message = "GetResponse";
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Creates a command to move on from the current conversation to the next stage.
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static SmartcardCommand MoveOnCommand(DataPayload payload)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Command_General;
            sc.LeaveCardOpen = true;
            sc.Message = "MOVE_ON:";
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Creates a command to launch a URL in the front end console.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static SmartcardCommand OpenUrl(DataPayload payload, String url)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Command_LaunchURL;
            sc.LeaveCardOpen = true;
            sc.Message = url;
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Reads the data from a data store, based on a list of known block sizes.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="blockSizes"></param>
        /// <param name="dataStore"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static SmartcardCommand[] ReadBlockData(DataPayload payload, List<ushort> blockSizes, byte dataStore, string description)
        {
            List<SmartcardCommand> lsc = new List<SmartcardCommand>();
            // The trace always comes first. A null block list then gives the trace plus the
            // error-and-end commands. An empty list gives only the trace.
            lsc.Add(CommandFactory.TraceCommand(payload, "Reading Data From Store" + description));
            if (blockSizes == null)
            {
                lsc.AddRange(ErrorCommands(payload, "Undefined block data to read"));
            }
            else
            {
                Byte id, len;
                foreach (ushort usBlockInfo in blockSizes)
                {
                    // Same packing as GetBlockSize: high byte is the block ID, low byte is the
                    // length to read.
                    id = (Byte)((usBlockInfo & 0xFF00) >> 8);
                    len = (Byte)(usBlockInfo & 0xFF);
                    lsc.Add(ReadBlockDataCommand(payload, dataStore, id, len));
                }
            }
            return lsc.ToArray();
        }
        /// <summary>
        /// Uses a field to derive the number to use as the data store
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="blockSizes"></param>
        /// <param name="dataStore"></param>
        /// <returns></returns>
        public static SmartcardCommand[] ReadBlockData(DataPayload payload, List<ushort> blockSizes, byte dataStore)
        {
            // Store 5 gives the description " #5", so the trace reads "Reading Data From Store
            // #5".
            return ReadBlockData(payload, blockSizes, dataStore, " #" + dataStore.ToString());
        }
        /// <summary>
        /// Use this to read any MiFare Block other than the first block using T=0
        /// Reading the first block in any sector with this command invokes command messages!
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="block"></param>
        /// <param name="sector"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static SmartcardCommand ReadT0MifareBlock(DataPayload payload, byte block, byte sector, byte[] key)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.APDU = APDUFactory.ReadMiFareBlockT0(block, sector, key);
            sc.CommandType = SmardCardCommandType.CardAccess;
            sc.LeaveCardOpen = true;
            // The number shown is block times four plus sector. For example, block 2 and sector 1
            // show #9.
            sc.Message = "Reading MiFare Block Data #" + ((block * 4) + sector).ToString();
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Explicit GUI display – outputs card contents to display where applicable.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="leaveCardOpen"></param>
        /// <returns></returns>
        public static SmartcardCommand RefreshDisplayCommand(DataPayload payload, Boolean leaveCardOpen)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Command_LaunchURL;
            sc.LeaveCardOpen = leaveCardOpen;
            // This marker goes out as a LaunchURL command instead of a real address.
            sc.Message = "|TABDISPLAY|";
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Creates a request command to see how many blocks are in a specific data store.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <param name="maxBlocks"></param>
        /// <returns></returns>
        public static SmartcardCommand[] RequestDataStoreSize(DataPayload payload, byte dataStore, byte maxBlocks)
        {
            SmartcardCommand[] sca = new SmartcardCommand[1];
            sca[0] = new SmartcardCommand();
            // The maxBlocks value and the T=1 flag are passed through, so the same request suits
            // both protocols.
            sca[0].APDU = APDUFactory.GetDataStoreStatus(dataStore, maxBlocks, payload.IsT1);
            sca[0].CommandType = SmardCardCommandType.CardAccess;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = "READ_DATA_STORE_SIZES_" + dataStore.ToString();
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            return sca;
        }
        /// <summary>
        /// From a given data payload, generates a command to select the application name and version.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="appletNameLength"></param>
        /// <returns></returns>
        public static SmartcardCommand[] SelectAppletNameVersion(DataPayload payload, Byte appletNameLength)
        {
            List<SmartcardCommand> sca = new List<SmartcardCommand>();
            // The name is selected before the version, and the sequence keeps that order.
            sca.AddRange(SelectAppletName(payload, appletNameLength));
            sca.AddRange(SelectAppletVersion(payload));
            return sca.ToArray();
        }
        /// <summary>
        /// Creates a harmless command that, if left running through to the console, will be 
        /// preceded by similar messages on the console. These messages are used to mark
        /// out stages in the reading process and are also shown as the background reading text.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static SmartcardCommand TraceCommand(DataPayload payload, String message)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Message_Info;
            sc.LeaveCardOpen = true;
            sc.Message = message;
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Creates a command to update the stage gauge's maximum value by a specific amount downwards
        /// or upwards.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="maxDelta"></param>
        /// <returns></returns>
        public static SmartcardCommand UpdateStageMaxBy(DataPayload payload, int maxDelta)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Command_General;
            sc.LeaveCardOpen = true;
            // maxDelta may be negative to lower the gauge maximum. It is written as a signed
            // decimal, e.g. STAGE_MAXIMUM_INCREMENT:-2.
            sc.Message = "STAGE_MAXIMUM_INCREMENT:" + maxDelta.ToString();
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Creates a command to update the stage gauge's maximum value to a specific amount.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="newMax"></param>
        /// <returns></returns>
        public static SmartcardCommand UpdateStageMaxTo(DataPayload payload, int newMax)
        {
            SmartcardCommand sc = new SmartcardCommand();
            sc.CommandType = SmardCardCommandType.Command_General;
            sc.LeaveCardOpen = true;
            // Unlike the increment command, this sets an absolute value, e.g. MAXIMUM_STAGES:7.
            sc.Message = "MAXIMUM_STAGES:" + newMax.ToString();
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Write a section of the given data to a block.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <param name="blockNo"></param>
        /// <param name="dataStore"></param>
        /// <returns></returns>
        public static SmartcardCommand[] WriteDataBlock(DataPayload payload, Byte[] data, int start, int length, Byte blockNo, Byte dataStore)
        {
            SmartcardCommand[] scaReturn = new SmartcardCommand[2];
            // The trace comes just before the write, so a failing write is shown against its block
            // number.
            scaReturn[0] = CommandFactory.TraceCommand(payload, "Writing block #" + blockNo.ToString());
            scaReturn[1] = new SmartcardCommand();
            // Only data[start .. start+length) is sent. The caller splits a larger buffer into
            // block-sized slices and calls this once for each block.
            scaReturn[1].APDU = APDUFactory.WriteDataBlock(blockNo, dataStore, Helpers.ByteSubArray(data, start, length));
            scaReturn[1].CommandType = SmardCardCommandType.CardAccess;
            scaReturn[1].LeaveCardOpen = true;
            scaReturn[1].Message = "WRITE_BLOCK";
            scaReturn[1].SerialNumber = payload.CardSerial;
            scaReturn[1].TransactionID = payload.TransactionID;
            return scaReturn;
        }
        /// <summary>
        /// Write the final block marker, such that it is known where the last useful datablock is.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <param name="lastBlockID"></param>
        /// <returns></returns>
        public static SmartcardCommand WriteFinalBlock(DataPayload payload, Byte dataStore, Byte lastBlockID)
        {
            SmartcardCommand sc = new SmartcardCommand();
            // This marks lastBlockID as the last useful block in the store. It should follow the
            // data writes it marks.
            sc.APDU = APDUFactory.WriteFinalBlock(dataStore, lastBlockID);
            sc.CommandType = SmardCardCommandType.CardAccess;
            sc.LeaveCardOpen = true;
            sc.Message = "WRITE_FINAL";
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            return sc;
        }
        /// <summary>
        /// Begin the secure channel creation process. Writes a set of commands that authenticate.
        /// </summary>
        /// <param name="payload">An open data payload associated with a card.</param>
        /// <param name="keySetNo">The keyset # to use</param>
        /// <returns>Array of key negotiation Smartcard Commands</returns>
        public static SmartcardCommand[] AuthenticationStage1(DataPayload payload, byte keySetNo)
        {
            List<SmartcardCommand> scl = new List<SmartcardCommand>();
            scl.Add(TraceCommand(payload, "Authenticating with keyset #" + keySetNo));
            scl.Add(TraceCommand(payload, "Authenticating... Stage 1 of 3"));
            SmartcardCommand sc = new SmartcardCommand();
            sc.APDU = APDUFactory.InitialiseUpdate(payload, keySetNo);
            sc.CommandType = SmardCardCommandType.CardAccess;
            sc.LeaveCardOpen = true;
            // Under T=1 this reply already carries the card challenge, so the command itself gets
            // the label that AuthenticationStage2 searches for. Under T=0 it does not, and the
            // label moves to the second command.
            sc.Message = ((payload.IsT1) ? "AUTHENTICATION_READ_CARD_CHALLENGE" : "HOST_CHALLENGE");
            sc.SerialNumber = payload.CardSerial;
            sc.TransactionID = payload.TransactionID;
            scl.Add(sc);
            // T=0 needs a second command to fetch the challenge data. Only that command carries
            // the AUTHENTICATION_READ_CARD_CHALLENGE label.
            if (!payload.IsT1) // T=1 result has card challenge attached but T=0 doesn't...
            {
                sc = new SmartcardCommand();
                sc.APDU = APDUFactory.T0HostChallenge();
                sc.CommandType = SmardCardCommandType.CardAccess;
                sc.LeaveCardOpen = true;
                sc.Message = "AUTHENTICATION_READ_CARD_CHALLENGE";
                sc.SerialNumber = payload.CardSerial;
                sc.TransactionID = payload.TransactionID;
                scl.Add(sc);
            }
            return scl.ToArray();
        }
        /// <summary>
        /// Use the information read from the card and the host to generate an external authenticate command channel.
        /// </summary>
        /// <param name="payload">An open data payload associated with a card.</param>
        /// <param name="ksession">A key that stays with the payload and may be used to authenticate commands in a session</param>
        /// <param name="kmac">A key that stays with the payload and may be used to authenticate commands in a session</param>
        /// <returns><i>Either</i> a SmardCardCommand Error set <i>or</i> NEW additions to a payload's command list including the Authentication Stage message tracer and the AUTHENTICATION_EXT_AUTH command itself.</returns>
        public static SmartcardCommand[] AuthenticationStage2(DataPayload payload, byte[] ksession, byte[] kmac)
        {
            // This flag is never set here, so P1 of the external authenticate is always 1.
            Boolean use3CardIdentityString = false;
            List<SmartcardCommand> scl = new List<SmartcardCommand>();
            try
            {
                // Every command labelled AUTHENTICATION_READ_CARD_CHALLENGE is handled. With no
                // such command, the result is an empty array. With more than one finished one,
                // each adds its own external authenticate.
                foreach (SmartcardCommand sc in payload.CommandList)
                {
                    if ((!String.IsNullOrEmpty(sc.Message)) && sc.Message.Equals("AUTHENTICATION_READ_CARD_CHALLENGE", StringComparison.OrdinalIgnoreCase))
                    {
                        if (sc.Done)
                        {
                            // The response must hold at least 28 bytes: 10 bytes cryptogram, 2
                            // bytes display, 2 bytes sequence counter, 6 bytes card unique data
                            // and 8 bytes check value. These sit at offsets 0, 10, 12, 14 and 20.
                            // Any extra bytes are ignored.
                            if (sc.APDU.RXData.Length < 28)
                            {
                                payload.StageAt = -1;
                                return ErrorCommands(payload, "Card Challenge data length insufficient. 28 bytes expected - " + sc.APDU.RXData.Length.ToString() + " returned",
                                    "Failed Authentication Stage 2");
                            }
                            else
                            {
                                // pull the components out of the RX data. There seems to be some kind of cryptogram bundled in with this, in the 
                                // first 10 bytes, but we don't need them right now...
                                Byte[] cardCryptogram = new Byte[10];
                                Byte[] displayString = new Byte[2];
                                Byte[] sequenceCounter = new Byte[2];
                                Byte[] cardUniqueData = new Byte[6];
                                Byte[] keyDivData = new Byte[8];
                                Array.Copy(sc.APDU.RXData, cardCryptogram, 10);
                                Array.Copy(sc.APDU.RXData, 10, displayString, 0, 2);
                                Array.Copy(sc.APDU.RXData, 12, sequenceCounter, 0, 2);
                                Array.Copy(sc.APDU.RXData, 14, cardUniqueData, 0, 6);
                                Array.Copy(sc.APDU.RXData, 20, keyDivData, 0, 8);
                                // The session key derivation block is 16 bytes: two fixed bytes,
                                // the 2-byte sequence counter at offsets 2 and 3, then twelve zero
                                // bytes.
                                Byte[] dataToDivideKSession = new Byte[16];
                                dataToDivideKSession[0] = 0x01;
                                dataToDivideKSession[1] = 0x82;
                                Array.Copy(sequenceCounter, 0, dataToDivideKSession, 2, 2);
                                for (int i = 4; i < 16; i++)
                                {
                                    dataToDivideKSession[i] = 0;
                                }
                                Byte[] ksessionDivOutput = DES.TDESEncrypt(dataToDivideKSession, ksession);
                                // The 16-byte result is stretched to a 24-byte triple-DES key by
                                // repeating its first 8 bytes at the end, giving K1 K2 K1.
                                Byte[] ksessionUpperTriple = new Byte[24];
                                Array.Copy(ksessionDivOutput, 0, ksessionUpperTriple, 0, 16);
                                Array.Copy(ksessionDivOutput, 0, ksessionUpperTriple, 16, 8);
                                // The same derivation block is reused with only its second byte
                                // changed, so the MAC key comes from the same counter. This must
                                // run after the session key derivation above.
                                dataToDivideKSession[1] = 0x01;
                                Byte[] kmacDivOutput = DES.TDESEncrypt(dataToDivideKSession, kmac);
                                Byte[] kmacUpperTriple = new Byte[24];
                                Array.Copy(kmacDivOutput, 0, kmacUpperTriple, 0, 16);
                                Array.Copy(kmacDivOutput, 0, kmacUpperTriple, 16, 8);
                                // The check input is 24 bytes: host challenge at 0 to 7, sequence
                                // counter at 8 and 9, card unique data at 10 to 15, and padding
                                // 0x80 followed by zeros at 16 to 23. HostChallenge must hold at
                                // least 8 bytes.
                                Byte[] forActualDivToCompareCardCryptogram = new Byte[24];
                                Array.Copy(payload.HostChallenge, forActualDivToCompareCardCryptogram, 8);
                                Array.Copy(sequenceCounter, 0, forActualDivToCompareCardCryptogram, 8, 2);
                                Array.Copy(cardUniqueData, 0, forActualDivToCompareCardCryptogram, 10, 6);
                                Byte[] padding = {0x80, 0, 0, 0, 0, 0, 0, 0 };
                                Array.Copy(padding, 0, forActualDivToCompareCardCryptogram, 16, 8);
                                forActualDivToCompareCardCryptogram = DES.TDESEncrypt(forActualDivToCompareCardCryptogram, ksessionUpperTriple);
                                // Only the last 8 bytes of the encrypted output are compared. They
                                // must equal the 8 bytes at response offset 20.
                                for (int j = 0; j < 8; j++)
                                {
                                    if (keyDivData[j] != forActualDivToCompareCardCryptogram[j + 16])
                                    {
                                        // The first mismatching byte stops the process. Only the
                                        // error-and-end commands are returned, and no external
                                        // authenticate is queued.
                                        return ErrorCommands(payload, "Card Cryptogram Authentication Failed");
                                    }
                                }
                                // The host cryptogram uses the same fields in a different order:
                                // counter, card unique data, then host challenge, with the same
                                // padding. Its value is bytes 16 to 23 of the encrypted result.
                                Byte[] againReversed = new Byte[24];
                                Array.Copy(sequenceCounter, 0, againReversed, 0, 2);
                                Array.Copy(cardUniqueData, 0, againReversed, 2, 6);
                                Array.Copy(payload.HostChallenge, 0, againReversed, 8, 8);
                                Array.Copy(padding, 0, againReversed, 16, 8);
                                againReversed = DES.TDESEncrypt(againReversed, ksessionUpperTriple);
                                Byte[] hostCryptogram = new Byte[8];
                                Array.Copy(againReversed, 16, hostCryptogram, 0, 8);
                                // This 16-byte buffer is only the MAC input. It holds the 5 header
                                // bytes, the 8-byte host cryptogram, then 0x80 and two zeros as
                                // padding. The header bytes must match the APDU built below, or
                                // the card will reject the MAC.
                                Byte[] externalAuthenticateSingleDES = new Byte[16];
                                externalAuthenticateSingleDES[0] = 0x84;
                                externalAuthenticateSingleDES[1] = CommandInstructions.INS_EXTERNAL_AUTHENTICATE;
                                if (use3CardIdentityString)
                                {
                                    externalAuthenticateSingleDES[2] = 0x03; // t1=3. see PDF of commands
                                }
                                else
                                {
                                    externalAuthenticateSingleDES[2] = 0x01; // t1=1. see PDF of commands
                                }
                                externalAuthenticateSingleDES[3] = 0x00; // t2 reserved, see above.
                                externalAuthenticateSingleDES[4] = 0x10; // 16 encrypted message length of command to follow.
                                Array.Copy(hostCryptogram, 0, externalAuthenticateSingleDES, 5, 8);
                                externalAuthenticateSingleDES[13] = 0x80;
                                externalAuthenticateSingleDES[14] = 0x00; // the first two bytes of the 16 on the next line are "traded" back to the card...
                                externalAuthenticateSingleDES[15] = 0x00;
                                // The MAC is built in two steps. The first 8 bytes are encrypted
                                // with single DES, and that result is fed with the last 8 bytes
                                // into triple DES under the MAC key.
                                Byte[] partialInput = new Byte[8];
                                Array.Copy(externalAuthenticateSingleDES, 0, partialInput, 0, 8);
                                partialInput = DES.DESEncrypt(partialInput, kmacUpperTriple);
                                Byte[] rightTriDesfinalDataToTradeKmac = new Byte[8];
                                Array.Copy(externalAuthenticateSingleDES, 8, rightTriDesfinalDataToTradeKmac, 0, 8);
                                Byte[] dbMAC16 = DES.TDESEncrypt(rightTriDesfinalDataToTradeKmac, kmacUpperTriple, partialInput);
                                // The MAC is stored on the payload so later secure-channel
                                // commands can chain from it.
                                payload.PreviousMAC = dbMAC16;
                                // The command data is the host cryptogram followed by the MAC,
                                // which makes 16 bytes and matches LengthIn.
                                Byte[] payloadToExternalAuthenticate = new Byte[16];
                                Array.Copy(hostCryptogram, 0, payloadToExternalAuthenticate, 0, 8);
                                Array.Copy(dbMAC16, 0, payloadToExternalAuthenticate, 8, 8);
                                scl.Add(TraceCommand(payload, "Authenticating... Stage 2 of 3"));
                                SmartcardCommand scExtAuth = new SmartcardCommand();
                                // clear out the state machine junk that gets loaded when we create a smartcard command
                                scExtAuth.APDU = new APDUCommand();
                                // Class, instruction and P1/P2 here must stay equal to bytes 0 to
                                // 3 of the MAC input above. Change the P1 choice in both places
                                // together.
                                scExtAuth.APDU.Class = 0x84;
                                scExtAuth.APDU.Instruction = CommandInstructions.INS_EXTERNAL_AUTHENTICATE;
                                if (use3CardIdentityString)
                                {
                                    scExtAuth.APDU.Parameter1 = 3;
                                }
                                else
                                {
                                    scExtAuth.APDU.Parameter1 = 1;
                                }
                                scExtAuth.APDU.Parameter2 = 0;
                                scExtAuth.APDU.LengthIn = 16;
                                scExtAuth.APDU.LengthExpected = 0;
                                // Only the plain success status counts as a pass. Two status bytes
                                // are expected back and no data.
                                scExtAuth.APDU.PositiveReturnValues = new Byte[][] { Consts.CommandReturnOkay };
                                scExtAuth.APDU.TXData = payloadToExternalAuthenticate;
                                scExtAuth.APDU.NumReturnBytes = 2;
                                scExtAuth.CommandType = SmardCardCommandType.CardAccess;
                                scExtAuth.LeaveCardOpen = true;
                                scExtAuth.Message = "AUTHENTICATION_EXT_AUTH";
                                scExtAuth.SerialNumber = payload.CardSerial;
                                scExtAuth.TransactionID = payload.TransactionID;
                                scl.Add(scExtAuth);
                            }
                        }
                        else
                        {
                            // Finding the challenge command before it has run means the card
                            // challenge was never read, so the process stops.
                            return ErrorCommands(payload, "Failed to read Card Challenge data.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception adds the error-and-end commands after anything already queued. The
                // text includes the stack trace, so the operator sees it.
                scl.AddRange(ErrorCommands(payload, String.Format("AU2Error: msg[{0}] st[{1}] src[{2}]", e.Message, e.StackTrace, e.Source)));
            }
            return scl.ToArray();
        }
            
        /// <summary>
        /// Use the external authenticate command to finish the secure channel creation process.
        /// </summary>
        /// <param name="payload">An open data payload associated with a card.</param>
        /// <returns>Command updates</returns>
        public static SmartcardCommand[] AuthenticationStage3(DataPayload payload)
        {
            List<SmartcardCommand> scl = new List<SmartcardCommand>();
            Boolean worked = false;
            scl.Add(TraceCommand(payload, "Authenticating... Stage 3 of 3"));
            foreach (SmartcardCommand sc in payload.CommandList)
            {
                // Any finished, successful external authenticate in the list is enough for
                // success.
                if ((sc.Done) && sc.Message.Equals("AUTHENTICATION_EXT_AUTH", StringComparison.OrdinalIgnoreCase) && Helpers.WasCommandSuccessful(sc))
                {
                    worked = true;
                }
            }
            if (worked)
            {
                scl.Add(TraceCommand(payload, "Authenticated Okay."));
                return scl.ToArray();
            }
            else
            {
                // On failure, nothing is returned, not even the stage trace. The caller must treat
                // an empty array as a failed authentication.
                return new SmartcardCommand[0];
            }
        }
        /// <summary>
        /// Requests the status of the data, to check on how many blocks are present
        /// in a specific data store type.
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="dataStore"></param>
        /// <returns></returns>
        public static SmartcardCommand[] RequestDataStoreCount(DataPayload payload, byte dataStore)
        {
            SmartcardCommand[] sca = new SmartcardCommand[1];
            sca[0] = new SmartcardCommand();
            // Unlike RequestDataStoreSize, no block limit is passed here. The command label is the
            // same, so both replies are found under one name.
            sca[0].APDU = APDUFactory.GetDataStoreStatus(dataStore, payload.IsT1);
            sca[0].CommandType = SmardCardCommandType.CardAccess;
            sca[0].LeaveCardOpen = true;
            sca[0].Message = "READ_DATA_STORE_SIZES_" + dataStore.ToString();
            sca[0].SerialNumber = payload.CardSerial;
            sca[0].TransactionID = payload.TransactionID;
            return sca;
        }
    }
}
