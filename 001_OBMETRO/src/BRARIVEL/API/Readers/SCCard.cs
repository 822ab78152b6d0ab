/*
 * Wraps one PC/SC smart card connection. Open connects to a named reader, records the protocol,
 * state and raw ATR, and derives a cleaned ATR (a protocol marker plus the historical bytes)
 * through CleanATR. GetRawATR and ATRAndSerial first compare a fresh card status with those
 * recorded values. ATRAndSerial looks up the cleaned ATR among registered ATRs, sends that entry's
 * APDUs through SendAPDU and builds the serial from their block data; SerialNumber calls it when
 * no serial of at least ten bytes is stored. Each successful send is appended to a log, Close
 * disconnects and clears the card data, and most failures are reported through LastError.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

namespace OBMETRO.BRARIVEL.API.Readers
{
    /// <summary>
    /// Represents a smart card, held by a smart card reader
    /// </summary>
    class SCCard : SCObject
    {
        /// <summary>
        /// Set once, when the type is initialized: true only when the major version is above 6 and
        /// the minor is above 0, so 6.1 gives false (major not above 6) and 10.0 gives false (minor
        /// is 0).
        /// </summary>
        private static bool _useExclusive = ReadConfig();
        /// <summary>
        /// Static, so one lock is shared by every SCCard instance and ATRAndSerial calls on
        /// different cards run one at a time.
        /// </summary>
        private static readonly Object _locker = new object();

        /// <summary>
        /// Reader name given to Open; compared case-insensitively with the name the card status
        /// reports.
        /// </summary>
        private string _readerName;
        private IntPtr _cardHandle;
        private UInt32 _activeProtocol;
        /// <summary>
        /// Protocol, state and raw ATR recorded by Open are the reference values the presence check
        /// compares against.
        /// </summary>
        private UInt32 _state;
        private byte[] _atr;
        /// <summary>
        /// Output of CleanATR; null if the raw ATR did not start with TS=0x3B.
        /// </summary>
        private byte[] _cleanedATR;
        /// <summary>
        /// Set only when ATRAndSerial finds a registered match; Close does not clear it.
        /// </summary>
        private byte[] _matchedATR;
        /// <summary>
        /// Serial bytes built by ATRAndSerial from the hex of the APDU block data; Close resets it
        /// to an empty array.
        /// </summary>
        private byte[] _cardSerial;
        /// <summary>
        /// Starts true and is rewritten by each ATRAndSerial call that gets past the presence
        /// check.
        /// </summary>
        private bool _unknownCard = true;

        /// <summary>
        /// Every APDU that SendAPDU completes successfully is appended here, across opens and
        /// closes; nothing in the class removes entries.
        /// </summary>
        private List<APDU> _apduLog = new List<APDU>();

        /// <summary>
        /// Read machine configuration to determine if Exclusive context should be used.
        /// </summary>
        /// <returns>True if the OS major version is above 6 and its minor version above 0</returns>
        static private bool ReadConfig()
        {
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            // Assigns the field as well as returning the value, which the static initializer then
            // stores again.
            _useExclusive = (osInfo.Version.Major > 6) && (osInfo.Version.Minor > 0);
            return _useExclusive;
        }

        /// <summary>
        /// Create a SCCard object
        /// </summary>
        internal SCCard()
        {
            // Puts the inherited Handle and IsOpen into their closed values before any Open.
            Handle = 0;
            IsOpen = false;

            _state = 0;
            _activeProtocol = 0;
        }

        /// <summary>
        /// Returns one protocol marker byte followed by the K historical bytes of the ATR, skipping
        /// every interface byte; TCK is not included. Worked example: raw 3B 8F 80 01 then 15
        /// historical bytes under T=1 gives 0x81 followed by those 15 bytes, 16 bytes in all.
        /// </summary>
        internal byte[] CleanATR(UInt32 protocol, byte[] rawAtr)
        {
            List<Byte> cleanedAtr = new List<Byte>();

            byte b = 0;
            // TS is read before it is checked, so a null or one-byte array throws here rather than
            // returning null.
            byte TS = rawAtr[b++];
            byte T0 = rawAtr[b++];
            byte Y = T0;
            // The low nibble of T0 is the number of historical bytes; the high nibble of each Y
            // says which interface bytes follow.
            byte K = (byte)(T0 & 0x0F);

            // On failure LastError is set, and Open still records the null result without failing.
            if (TS != 0x3B)
            {
                LastError = "Invalid ATR (expected TS=0x3B)";
                return null;
            }

            // 0x80 marks T=0, 0x81 marks T=1 and 0x00 any other protocol, so the same historical
            // bytes give different cleaned ATRs per protocol.
            switch (protocol)
            {
                case PCSCImports.T0:
                    cleanedAtr.Add(0x80);
                    break;
                case PCSCImports.T1:
                    cleanedAtr.Add(0x81);
                    break;
                default:
                    cleanedAtr.Add(0x00);
                    break;
            }

            // In the example, T0=0x8F has only bit 0x80, so TD1 (0x80) is read at index 2; TD1
            // again has only 0x80, so TD2 (0x01) is read at index 3; its high nibble is 0, ending
            // the loop with b=4.
            while ((Y & 0xF0) != 0)
            {
                // Skip over TAi
                if ((Y & 0x10) != 0)
                    b++;
                // Skip over TBi
                if ((Y & 0x20) != 0)
                    b++;

                // Skip over TCi
                if ((Y & 0x40) != 0)
                    b++;

                // Read TDi
                if ((Y & 0x80) != 0)
                {
                    // A TDi byte becomes the new Y, so its high nibble drives the next round of
                    // skips.
                    Y = rawAtr[b++];
                }
                else
                {
                    // Without TDi there are no more interface bytes, and clearing Y ends the loop.
                    Y = 0;
                }
            }

            // Historical bytes make up the cleaned ATR
            for (byte j = 0; j < K; j++)
            {
                // Starts where the interface bytes ended, index 4 in the example.
                cleanedAtr.Add(rawAtr[b++]);
            }

            return cleanedAtr.ToArray();
        }

        /// <summary>
        /// Determine if the card's connection has been lost / terminated
        /// </summary>
        private bool OpenedCardStillPresent
        {
            get
            {
                UInt32 state = 0;
                UInt32 protocol = 0;
                PCSCImports.CardStatus status = PCSCImports.GetCardStatus(_cardHandle, state, protocol);

                // The reader name (ignoring case, as Open does), protocol, raw ATR and state must
                // all equal what Open recorded.
                // A change in state alone, for example after a reset, therefore counts as the card
                // no longer being present.
                return (status.readerName.Equals(_readerName, StringComparison.OrdinalIgnoreCase) && status.protocol == _activeProtocol && Helpers.ByteArrayCompare(status.atr, _atr) && status.state == _state);
            }
        }

        /// <summary>
        /// Connect to a smart card
        /// </summary>
        /// <param name="context">PCSC context held by the smart card reader</param>
        /// <param name="readerName">Name of the reader to which to connect</param>
        /// <returns>True if card connected</returns>
        internal bool Open(Int64 context, String readerName)
        {
            bool success = false;

            LastError = String.Empty;
            _readerName = readerName;
            _cardHandle = IntPtr.Zero;

            // Shared access, accepting either T=0 or T=1; the driver writes the handle and chosen
            // protocol into the fields.
            UInt32 status = PCSCImports.SCardConnect(new IntPtr(context), readerName, PCSCImports.SCARD_SHARE_SHARED, PCSCImports.T0 | PCSCImports.T1, ref _cardHandle, ref _activeProtocol);

            if (status == PCSCImports.SCARD_S_SUCCESS)
            {
                //Double-check. Some drivers can return success, but not really be connected. So get card status
                PCSCImports.CardStatus cardStatus = PCSCImports.GetCardStatus(_cardHandle, _activeProtocol, _state);

                // The recorded values are taken only when the status names the requested reader; a
                // mismatch disconnects the handle and fails.
                if (_readerName.Equals(cardStatus.readerName, StringComparison.OrdinalIgnoreCase))
                {
                    _activeProtocol = cardStatus.protocol;
                    _state = cardStatus.state;
                    _atr = cardStatus.atr;
                    _cleanedATR = CleanATR(_activeProtocol, _atr);
                    // Success still requires a non-zero handle even after SCardConnect reported
                    // success.
                    success = (_cardHandle != IntPtr.Zero);
                }
                else
                {
                    LastError = String.Format("Actual CardReader [{0}] does not match the one provided [{1}]", cardStatus.readerName, _readerName);
                    PCSCImports.SCardDisconnect(_cardHandle, 2u);
                    return false;
                }
            }
            else
            {
                LastError = PCSCImports.ErrorString(status);
                return false;
            }

            return success;
        }

        /// <summary>
        /// Disconnect card if it's connected
        /// </summary>
        /// <returns>True</returns>
        internal bool Close()
        {
            bool success = false;

            // A closed or never-opened card fails here without calling the driver.
            if (_cardHandle == IntPtr.Zero)
            {
                LastError = "Card not open";
                return false;
            }

            // Release card back to reader, unpowering it
            UInt32 status = PCSCImports.SCardDisconnect(_cardHandle, 2u);
            LastError = PCSCImports.ErrorString(status);

            // Fields are cleared whatever the disconnect status, and Close returns true even when
            // that status is an error.
            _cardHandle = IntPtr.Zero;
            _atr = new byte[0];
            _cleanedATR = new byte[0];
            _cardSerial = new byte[0];
            _activeProtocol = 0;
            _state = 0;

            success = true;

            return success;
        }

        /// <summary>
        /// Get the card's raw (unparsed) ATR
        /// </summary>
        /// <returns></returns>
        internal byte[] GetRawATR()
        {
            // Re-reads the card status, so any change since Open yields an empty array instead of
            // the stored ATR.
            if (OpenedCardStillPresent)
            {
                return _atr;
            }
            return new byte[0];
        }

        /// <summary>
        /// Get the ATR to which the currently inserted smart card was matched
        /// </summary>
        internal byte[] MatchedATR
        {
            get { return _matchedATR; }
        }

        /// <summary>
        /// Retrieve the card's ATR (plus the card's serial number for some older cards)
        /// </summary>
        /// <returns>ATR+Serial</returns>
        internal byte[] ATRAndSerial
        {
            get
            {
                // Every failure path returns an empty array, except the terminated-card case.
                byte[] result = new byte[0];

                lock (_locker)
                {
                    if (OpenedCardStillPresent)
                    {
                        // A null cleaned ATR skips the lookup and is handled like an unregistered
                        // card.
                        RegisteredATR regATR = _cleanedATR == null ? null : global::BRARIVEL.API.BRARIVELSmartCardAPI.FindATRMatch(_cleanedATR, _activeProtocol);

                        // Assignment inside the test, so UnknownCard reflects the outcome of this
                        // lookup.
                        if (_unknownCard = (regATR == null))
                        {
                            LastError = String.Format("No matched ATR [{0}]", Helpers.ByteArrayToHexString(_cleanedATR));
                            return new byte[0];
                        }

                        _matchedATR = regATR.ATR;

                        StringBuilder serialStr = new StringBuilder();


                        // The registered APDUs are sent in order; the first one that fails ends
                        // the whole read.
                        for (int apduIndex = 0; apduIndex < regATR.APDUs.Length; apduIndex++)
                        {
                            APDU apdu = regATR.APDUs[apduIndex];
                            APDU rxAPDU = SendAPDU(apdu);

                            if (rxAPDU != null)
                            {
                                if (rxAPDU.Okay)
                                {
                                    // Only APDUs marked as carrying block data contribute to the
                                    // serial, whose hex is concatenated in order.
                                    if (apdu.HasBlockData)
                                    {
                                        serialStr.Append(Helpers.ByteArrayToHexString(rxAPDU.BlockData));
                                    }
                                }
                                else
                                {
                                    // Status 6D 00 is handled as a terminated card and still
                                    // returns a result: 16 zero bytes followed by the registered
                                    // ATR.
                                    if (rxAPDU.StatusBytes[0] == 0x6D && rxAPDU.StatusBytes[1] == 0x00)
                                    {
                                        LastError = String.Format("APDU #{2} - {0} {1} - return values indicate that the card is TERMINATED", rxAPDU.StatusBytes[0].ToString("X2"), rxAPDU.StatusBytes[1].ToString("X2"), apduIndex);

                                        return Helpers.ByteArrayCombine(new byte[16], regATR.ATR);
                                    }
                                    else if (rxAPDU.StatusBytes[0] == 0x67 && rxAPDU.StatusBytes[1] == 0x00)
                                    {
                                        LastError = String.Format("APDU #{2} - {0} {1} - incorrect length specified", rxAPDU.StatusBytes[0].ToString("X2"), rxAPDU.StatusBytes[1].ToString("X2"), apduIndex);
                                    }
                                    else
                                    {
                                        LastError = String.Format("APDU #{2} - {0} {1} - return values do not match expected result", rxAPDU.StatusBytes[0].ToString("X2"), rxAPDU.StatusBytes[1].ToString("X2"), apduIndex);
                                    }

                                    // 67 00 and any other failing status give an empty result,
                                    // with the APDU index in LastError.
                                    return new byte[0];
                                }
                            }
                            else
                            {
                                LastError = String.Format("APDU #{0} - SendAPDU returned null", apduIndex);
                                return new byte[0];
                            }
                        }

                        LastError = String.Empty;

                        // _cardSerial is replaced only when every APDU succeeded, so earlier
                        // failures leave the previous serial in place.
                        _cardSerial = Helpers.HexStringToByteArray(serialStr.ToString());
                        // The result is serial bytes followed by the registered ATR, not the raw
                        // one. Example: block data 01 02 from the first APDU, none from the
                        // second, registered ATR AA BB gives 01 02 AA BB.
                        result = Helpers.ByteArrayCombine(Helpers.HexStringToByteArray(serialStr.ToString()), regATR.ATR);
                    }
                    else
                    {
                        LastError = "Card not present";
                        return new byte[0];
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Byte-level form of SendAPDU that returns only the raw response data.
        /// </summary>
        internal byte[] SendAPDU(byte cla, byte ins, byte p1, byte p2, byte li, byte le, byte lr, byte[] tx)
        {
            APDU apdu = new APDU(cla, ins, p1, p2, li, le, lr, tx);
            apdu = SendAPDU(apdu);
            // If the send fails, SendAPDU returns null, and the error it recorded is thrown.
            if (apdu == null) throw new Exception(LastError);
            return apdu.RawRXData;
        }

        /// <summary>
        /// Issue APDU to the card and return the response
        /// </summary>
        /// <param name="apdu"></param>
        /// <returns></returns>
        internal APDU SendAPDU(APDU apdu)
        {
            int txLen = 0;
            int rxLen = 0;
            // Fixed 512-byte buffer; the first four bytes are CLA, INS, P1 and P2, and byte 4 is
            // the length byte chosen per case below.
            byte[] tx = new byte[512];

            tx[0] = apdu.Class;
            tx[1] = apdu.Instruction;
            tx[2] = apdu.P1;
            tx[3] = apdu.P2;

            PCSCImports.SCARD_IO_REQUEST ioCmd = new PCSCImports.SCARD_IO_REQUEST();
            // The case is chosen from the input length (Li) and the expected length (Le) on the
            // protocol Open recorded.
            if (this._activeProtocol == PCSCImports.T0)
            {
                Console.WriteLine("{0}", apdu.ToString());
                // Case 1 sends a zero length byte and expects only the status bytes counted by
                // NumReturnBytes.
                if (apdu.LengthIn == 0 && apdu.LengthExpected == 0)
                {
                    tx[4] = 0;
                    txLen = 5;
                    rxLen = apdu.NumReturnBytes;
                    Console.Write("T=0 Case 1:");
                }
                else if (apdu.LengthIn == 0 && apdu.LengthExpected > 0)
                {
                    // Case 2: Le goes in the length byte and is added to the receive length, so
                    // Le=8 gives txLen 5 and rxLen NumReturnBytes+8.
                    tx[4] = apdu.LengthExpected;
                    txLen = 5;
                    rxLen = apdu.NumReturnBytes + apdu.LengthExpected;
                    Console.Write("T=0 Case 2:");
                }
                else if (apdu.LengthIn > 0 && apdu.LengthExpected == 0)
                {
                    // Case 3: Li=4 puts 4 in the length byte and the data at index 5, giving txLen
                    // 9.
                    tx[4] = apdu.LengthIn;
                    Array.Copy(apdu.TXData, 0, tx, 5, apdu.TXData.Length);
                    txLen = 5 + apdu.LengthIn;
                    rxLen = apdu.NumReturnBytes;
                    Console.Write("T=0 Case 3:");
                }
                else if (apdu.LengthIn > 0 && apdu.LengthExpected > 0)
                {
                    // Sending and receiving data in one T=0 command is refused; the throw is
                    // outside the try, so it reaches the caller.
                    Console.Write("T=0 Case 4:");
                    throw new System.InvalidOperationException("Invalid T=0 operation (case 4) you cannot send an recieve data in one command.\r\nPlease split your commands to use GetResponse");
                }

                // Console trace of the chosen lengths for each T=0 exchange.
                Console.Write(" Li={0} Le={1} l={2} TXL={3} RXL={4}", apdu.LengthIn, apdu.LengthExpected, tx[4], txLen, rxLen);
                ioCmd.dwProtocol = PCSCImports.T0;
                ioCmd.cbPciLength = 598;

                try
                {
                    // Exceptions from the send become a null result, with message, stack trace and
                    // source in LastError.
                    PCSCImports.OBMETROByteA data = PCSCImports.SendAPDU(this._cardHandle, tx, PCSCImports.T0, txLen, rxLen);
                    Console.WriteLine(" rv={0}", data.returnValue.ToString("X8"));
                    if (data.returnValue == PCSCImports.SCARD_S_SUCCESS)
                    {
                        // The response is stored on the caller's APDU object, which is also the
                        // instance returned and logged.
                        apdu.RawRXData = data.data;
                        _apduLog.Add(apdu);
                    }
                    else
                    {
                        this.LastError = PCSCImports.ErrorString(data.returnValue);
                        return null;
                    }
                }
                catch (Exception e)
                {
                    this.LastError = String.Format("Error sending T0 APDU: msg[{0}] st[{1}] src[{2}]", e.Message, e.StackTrace, e.Source);
                    return null;
                }
            }
            else if (this._activeProtocol == PCSCImports.T1)
            {
                // Cases 1 and 3 allow up to 0xFF response bytes under T=1 rather than a computed
                // length.
                if (apdu.LengthIn == 0 && apdu.LengthExpected == 0)
                {
                    tx[4] = apdu.LengthIn;
                    txLen = 5;
                    rxLen = 0xFF;
                }
                else if (apdu.LengthIn == 0 && apdu.LengthExpected > 0)
                {
                    tx[4] = apdu.LengthExpected;
                    txLen = 5;
                    rxLen = apdu.NumReturnBytes + apdu.LengthExpected;
                }
                else if (apdu.LengthIn > 0 && apdu.LengthExpected == 0)
                {
                    tx[4] = apdu.LengthIn;
                    Array.Copy(apdu.TXData, 0, tx, 5, apdu.TXData.Length);
                    txLen = 5 + apdu.LengthIn;
                    rxLen = 0xFF;
                }
                // Case 4, allowed under T=1: Li=3 and Le=16 put 3 at index 4, the data at 5 to 7
                // and 16 at index 8, giving txLen 9 and rxLen NumReturnBytes+16.
                if (apdu.LengthIn > 0 && apdu.LengthExpected > 0)
                {
                    tx[4] = apdu.LengthIn;
                    Array.Copy(apdu.TXData, 0, tx, 5, apdu.TXData.Length);
                    tx[5 + apdu.LengthIn] = apdu.LengthExpected;
                    txLen = 5 + 1 + apdu.LengthIn;
                    rxLen = apdu.NumReturnBytes + apdu.LengthExpected;
                }

                ioCmd.dwProtocol = PCSCImports.T1;
                ioCmd.cbPciLength = 598;

                try
                {
                    PCSCImports.OBMETROByteA data = PCSCImports.SendAPDU(this._cardHandle, tx, PCSCImports.T1, txLen, rxLen);

                    if (data.returnValue == PCSCImports.SCARD_S_SUCCESS)
                    {
                        apdu.RawRXData = data.data;
                        _apduLog.Add(apdu);
                    }
                    else
                    {
                        this.LastError = PCSCImports.ErrorString(data.returnValue);
                        return null;
                    }
                }
                catch (Exception e)
                {
                    this.LastError = String.Format("Error sending T0 APDU: msg[{0}] st[{1}] src[{2}]", e.Message, e.StackTrace, e.Source);
                    return null;
                }
            }
            else
            {
                // Any other protocol, including 0 after Close, gets no transmission.
                LastError = "Unknown protocol (not T=0 or T=1)";
                return null;
            }

            // A successful send clears any earlier error.
            LastError = String.Empty;
            return apdu;
        }

        internal List<APDU> ApduList
        {
            // Returns the live list itself, so changes made by the caller affect the log.
            get { return _apduLog; }
        }

        /// <summary>
        /// Retrieve the currently inserted card's serial number. Based on the context provided, the first time, a new APDU is issued (to keep it sure the serial matches the connected card).
        /// In most cases the already stored values are returned.
        /// </summary>
        internal byte[] SerialNumber
        {
            get
            {
                // The stored serial is reused only when it has at least ten bytes; a null, empty
                // or shorter serial triggers a full ATRAndSerial read.
                if (_cardSerial == null || _cardSerial.Length < 10)
                {
                    byte[] combined = ATRAndSerial; //This appends the serial number and stores it
                }
                // May still be null or short if that read failed, since a failed read leaves
                // _cardSerial unchanged.
                return _cardSerial;
            }
        }

        /// <summary>
        /// Get the currenly inserted card's cleaned ATR
        /// </summary>
        internal byte[] ATR
        {
            // Returns the stored value without checking that the card is still present; empty
            // after Close.
            get { return _cleanedATR; }
        }

        /// <summary>
        /// Close does not reset this flag, so it keeps the result of the last ATRAndSerial lookup.
        /// </summary>
        internal bool UnknownCard
        {
            get { return _unknownCard; }
        }
    }
}
