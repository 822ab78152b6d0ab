/*
 * Wraps a COM terminal object for one fingerprint reader on the network. Construction pings the
 * reader, reads its type, version and serial number, and pushes the local clock when more than an
 * hour has passed since the last successful push to that IP. Enrolment, deletion, lookup,
 * identification, log download and door control are calls on that terminal object, several of them
 * through hand-built hex command strings sent with SendCustomCommand and parsed by character
 * offset. A local table, built lazily by CreateMATable, must exist before records are added,
 * downloaded or removed, and is dropped again after erasing or closing. IPAddress and PortAddress
 * are static, so all instances share the values set by the latest constructor call, while each
 * instance keeps its own terminal, table, event log and GUID cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.IO;
using System.Runtime.InteropServices;
using TelviVia.Utils;
using System.Data.Sql;
using System.Text;

namespace TelviVia
{
    class MorphoMACI
    {
        /// <summary>
        /// Static, so one value is shared by every instance: each call to the address-taking
        /// constructor replaces it, and RetrieveVersion, the clock-sync dictionary and all log and
        /// error messages read this shared value rather than one kept per instance.
        /// </summary>
        public static String IPAddress { get; set; }
        /// <summary>
        /// Static like IPAddress; set together with it by the address-taking constructor and read
        /// by RetrieveVersion when it configures the terminal object.
        /// </summary>
        public static int PortAddress { get; set; }
        /// <summary>
        /// The setter appends the assigned text instead of replacing it, so assigning an empty
        /// string, as MA_Initialise does, leaves earlier entries in place; the getter returns all
        /// accumulated text.
        /// </summary>
        public string EventLog
        {
            get { return _eventLog.ToString(); }
            set { _eventLog.Append(value); }
        }
        /// <summary>
        /// True only after RetrieveVersion succeeded and, when a clock push was due, SetDateTime
        /// also succeeded; MA_TableClose and MA_TableSave do nothing while it is false.
        /// </summary>
        public bool StateInitialised { get; private set; }
        /// <summary>
        /// Terminal type read from the MATYPE parameter; passed to the table's SetAllParam and cast
        /// to MATYPES to build descriptive names in messages and log file names.
        /// </summary>
        public Int16 _iMAtype { get; private set; }
        /// <summary>
        /// Encoded as major times 100 plus minor, so major 3 with minor 12 gives 312; passed into
        /// SetAllParam when the local table is built.
        /// </summary>
        public int _iMAversion { get; private set; }
        /// <summary>
        /// Read from SERIALNUM; becomes part of the generated file name in MA_GetTimesheetLogs.
        /// </summary>
        public String _sMAserialNo { get; private set; }
        /// <summary>
        /// Replaced with a new COM object on every RetrieveVersion call; the terminal operations
        /// below go through whichever object is current and expect RetrieveVersion to have run.
        /// </summary>
        private ACTIVE_MACILib.MATerminal _oMAterminal;
        /// <summary>
        /// Null until CreateMATable builds it, and set back to null by MA_EraseAllDB, MA_TableClose
        /// or a failed build so the next CreateMATable starts over.
        /// </summary>
        private ACTIVE_MACILib.MADB _oMAtable;
        StringBuilder _eventLog = new StringBuilder();
        /// <summary>
        /// Per-instance map from reader user id to GUID, filled by MA_GetUserGuid; entries are
        /// never removed, so a GUID changed on the reader after caching is not seen by this
        /// instance.
        /// </summary>
        Dictionary<String, Guid> cacheUserGuid = new Dictionary<string, Guid>();

        /// <summary>
        /// Initialise with defaults
        /// </summary>
        public MorphoMACI()
        {
            // Uses whatever static IPAddress and PortAddress are current, and leaves _ReaderName
            // and _reader_guid at their defaults.
            MA_Initialise();
        }

        public MorphoMACI(String ipAddress, int portAddress, Guid reader_guid, String readerName = "")
        {
            // Trimmed before storing, so surrounding spaces never reach the terminal parameters or
            // the clock-sync dictionary key; ipAddress must not be null.
            IPAddress = ipAddress.Trim();
            PortAddress = portAddress;
            _ReaderName = readerName;
            this._reader_guid = reader_guid;
            // Connecting and clock sync happen inside the constructor and a failure does not
            // throw, so StateInitialised tells whether the reader is usable.
            MA_Initialise();
        }

        /// <summary>
        /// Returns the shared static address, which reflects the latest constructor call and not
        /// necessarily the one that built this instance.
        /// </summary>
        public String _IPAddress
        {
            get
            {
                return IPAddress;
            }
        }

        public int _Port
        {
            get
            {
                return PortAddress;
            }
        }

        public String _ReaderName
        {
            get; private set;
        }

        public Guid _reader_guid { get; private set; }

        /// <summary>
        /// Returns an empty array instead of throwing when the file does not exist; otherwise sizes
        /// one buffer to the file length and fills it with a single Read call.
        /// </summary>
        private byte[] readBlob(String filename)
        {
            if (!System.IO.File.Exists(filename))
                return new byte[0];

            using (FileStream fs = new FileStream(filename, FileMode.Open))
            {
                var input = new byte[fs.Length];
                fs.Read(input, 0, (int)fs.Length);
                return input;
            }
        }

        /// <summary>
        /// Each message becomes one newline-terminated line of the event log.
        /// </summary>
        private void addLog(String sMsg)
        {
            this._eventLog.Append(sMsg);
            this._eventLog.Append("\n");
        }

        /// <summary>
        /// Produces the 84-byte value stored in the TMSK field, whose width CreateMATable also
        /// declares as 84: every byte 0xFF when access is allowed, every byte zero when denied. A
        /// fresh array is returned on each call.
        /// </summary>
        private byte[] GetTimeMask(bool allowAccess)
        {
            byte[] timeMask;
            if (allowAccess)
            {
                // Grant access at all times
                timeMask = new byte[] {
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,
                    0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF};
            }
            else // Deny access at all times
            {
                timeMask = new byte[84]; // all zeros
            }
            return timeMask;
        }
        #region "MA_TERMINAL_FUNCTIONS"
        /// <summary>
        /// Version retrieval comes first and the clock push is decided only after it succeeds;
        /// StateInitialised ends false if either the retrieval or a due clock push fails, and that
        /// same value is returned.
        /// </summary>
        public bool MA_Initialise()
        {
            this.EventLog = "";
            this.StateInitialised = this.RetrieveVersion(IPAddress, PortAddress);
            if (this.StateInitialised)
            {
                DateTime dtLastSync;
                bool updateDT = false;
                // An IP seen before is re-synced only when more than an hour has passed since its
                // last clock push, whose time is stored with each push.
                if (maReadersLastDateTimeSync.TryGetValue(IPAddress, out dtLastSync))
                    updateDT = (DateTime.Now - dtLastSync).TotalHours > 1;
                else
                    updateDT = true;
                if (updateDT)
                {
                    // The time is recorded before the push and removed again if SetDateTime fails,
                    // so only a successful push holds off the next one for an hour.
                    maReadersLastDateTimeSync[IPAddress] = DateTime.Now;
                    this.StateInitialised = SetDateTime();
                    if (!this.StateInitialised)
                        maReadersLastDateTimeSync.Remove(IPAddress);
                }
            }
            return this.StateInitialised;
        }

		/// <summary>
		/// Static and keyed by IP address string, so all instances created for the same reader
		/// share one sync time and a new instance within the hour skips the clock push.
		/// </summary>
		static Dictionary<String,DateTime> maReadersLastDateTimeSync = new Dictionary<String,DateTime>();
        private enum State
        {
            Unknown_MA = 0,
            Version_Retrieved = 1,
            MADB_Created = 2,
            MADB_Saved = 3
        }

        /// <summary>
        /// Runs three stages in order, Ping with a 3000 ms timeout, RetrieveVersion with 5000 ms,
        /// then reading MATYPE, MINORVERSION, MAJORVERSION and SERIALNUM, and returns false at the
        /// first exception or non-zero code, logging each outcome. Its parameters are not read; the
        /// shared static IPAddress and PortAddress are used instead.
        /// </summary>
        private Boolean RetrieveVersion(String ipAddress, Int32 portAddress)
        {
            addLog("Initializing communication with terminal at IP: " + IPAddress + ":" + PortAddress);

            // A new terminal object is created on every call, discarding any earlier one held by
            // this instance.
            _oMAterminal = new ACTIVE_MACILib.MATerminalClass();

            Int16 ret;
            try
            {
                _oMAterminal.SetParam("IPADRESS", IPAddress);
                _oMAterminal.SetParam("PORTNUMBER", PortAddress);
                ret = _oMAterminal.Ping(3000);
            }
            catch (COMException err)
            {
                addLog("Ping Error " + err.ErrorCode + " with message:" + err.Message);
                // The exception is only constructed, never thrown, so control continues to the
                // return false below; the same pattern recurs throughout the class.
                new SoldarixException("RetrieveVersion: Ping failed on reader " + IPAddress,
                    err, false, true);
                return false;
            }
            catch (SystemException err)
            {
                addLog("Ping Error " + err.ToString());
                new SoldarixException("RetrieveVersion: Ping failed on reader " + IPAddress,
                    err, false, true);
                return false;
            }
            if (ret != 0)
            {
                addLog("- Ping Failed");
                new SoldarixException("RetrieveVersion: Ping failed on reader " + IPAddress + ", error " + ret,
                    false, true);
                return false;
            }
            addLog("- Ping OK");
            try
            {
                ret = _oMAterminal.RetrieveVersion(5000);
            }
            catch (COMException err)
            {
                addLog("RetrieveVersion Error " + err.ErrorCode + " with message:" + err.Message);
                new SoldarixException("RetrieveVersion",
                    err, false, true);
                return false;
            }
            catch (SystemException err)
            {
                addLog("RetrieveVersion Error " + err.ToString());
                new SoldarixException("RetrieveVersion",
                    err, false, true);
                return false;
            }
            if (ret != 0)
            {
                addLog("- RetrieveVersion Failed");
                new SoldarixException("RetrieveVersion: failed on reader " + IPAddress + ", error " + ret,
                    false, true);
                return false;
            }
            addLog("- RetrieveVersion OK");

            try
            {
                Object valueBuffer = null;
                Object valueBuffer1 = null;
                Object valueBuffer2 = null;

                _oMAterminal.GetParam("MATYPE", ref valueBuffer);
                // The unboxing cast needs MATYPE to come back as a boxed Int16; any other type
                // raises InvalidCastException, which the SystemException handler turns into a
                // false result.
                _iMAtype = (Int16)valueBuffer;
                _oMAterminal.GetParam("MINORVERSION", ref valueBuffer1);
                _oMAterminal.GetParam("MAJORVERSION", ref valueBuffer2);
                _iMAversion = (Convert.ToInt32(valueBuffer2) * 100) + (Convert.ToInt32(valueBuffer1));
                // valueBuffer is reused: it still holds the MATYPE value when passed by ref, and
                // GetParam overwrites it with the serial number.
                _oMAterminal.GetParam("SERIALNUM", ref valueBuffer);
                _sMAserialNo = (string)valueBuffer;
            }
            catch (COMException e)
            {
                addLog("GetParam Error " + e.ErrorCode + " with message:" + e.Message);
                new SoldarixException("RetrieveVersion:GetParam",
                    e, false, true);
                return false;
            }
            catch (SystemException err)
            {
                addLog("GetParam Error " + err.ToString());
                new SoldarixException("RetrieveVersion:GetParam",
                    err, false, true);
                return false;
            }
            addLog("- MATYPE : " + _iMAtype);
            addLog("- Version : " + _iMAversion);
            addLog("- Serial No : " + _sMAserialNo);
            return true;
        }

        /// <summary>
        /// Sends the host's local time as a 12-digit string of day, month, two-digit year, hours,
        /// minutes and seconds inside an options object reset beforehand; true only when
        /// SendMAConfig returns 0 within 5000 ms.
        /// </summary>
        private bool SetDateTime()
        {
            ACTIVE_MACILib.MAOptions opts = new ACTIVE_MACILib.MAOptionsClass();
            try
            {
                opts.Reset();

                String date = DateTime.Now.ToString("ddMMyyHHmmss");
                opts.SetDateTimeConf(date);

                Int16 ret = _oMAterminal.SendMAConfig(opts, 5000);
                if (ret != 0)
                    new SoldarixException(
                        "SetDateTime: Failed to update date and time on reader [" + IPAddress + "], error code: " + ret, false, true);
                return ret == 0;
            }
            catch (COMException e)
            {
                new SoldarixException("SetDateTime", e, false, true);
            }
            catch (SystemException e)
            {
                new SoldarixException("SetDateTime", e, false, true);
            }
            return false;
        }

        /// <summary>
        /// Erase all databases on the reader and create a new, empty user database on it.
        /// </summary>
        /// <param name="showSuccessMsg"></param>
        /// <returns></returns>
        public bool CreateMADB(bool showSuccessMsg = false)
        {
            // The database is created only after a successful erase, and the local table is closed
            // afterwards whether creation worked or not, so a later AddMARecordToTable needs a
            // fresh CreateMATable call. Returns false if either step fails.
            bool ret = false;
            if (MA_EraseAllDB())
            {
                ret = (MA_CreateDB() == 0);
                MA_TableClose();
            }
            return ret;
        }

        /// <summary>
        /// Create the _local_ user records table ... does NOT download to fingerprint reader.
        /// Need to call MA_DownloadDB for download to MA terminal
        /// </summary>
        /// <returns></returns>
        public bool CreateMATable()
        {
            // The table is built only once: while _oMAtable is non-null the call returns true at
            // once. The field widths here must match what CreateMARecord writes: 3 for ADMIN, 84
            // for TMSK, 20 each for NAME and FNAME, 16 for UGUID.
            if (_oMAtable == null)
            {
                _oMAtable = new ACTIVE_MACILib.MADBClass();
                try
                {
                    _oMAtable.SetAllParam(0, 2, _iMAtype, 3000, _iMAversion);
                    _oMAtable.AddField("ADMIN", 3, 0); // 'boolean value := 0 standard user, 1 admin user
                    _oMAtable.AddField("TMSK", 84, 0);
                    _oMAtable.AddField("NAME", 20, 0);
                    _oMAtable.AddField("FNAME", 20, 0);
                    _oMAtable.AddField("UGUID", 16, 0); // USER GUID (128 bit)
                }
                catch (COMException e)
                {
                    new SoldarixException("CreateMATable", e, false, true);
                    // Nulled so the next CreateMATable call starts over from a new object.
                    _oMAtable = null;
                    return false;
                }
                catch (SystemException err)
                {
                    new SoldarixException("CreateMATable", err, false, true);
                    _oMAtable = null;
                    return false;
                }
                try
                {
                    _oMAtable.Create();
                }
                catch (COMException err)
                {
                    new SoldarixException("CreateMATable:Create", err, false, true);
                    // Reset before the reference is dropped so the partly configured table is
                    // cleared; the next call builds a new one.
                    _oMAtable.Reset();
                    _oMAtable = null;
                    return false;
                }
                catch (SystemException err)
                {
                    new SoldarixException("CreateMATable:Create", err, false, true);
                    _oMAtable.Reset();
                    _oMAtable = null;
                    return false;
                }
            }
            return true;
        }

        public void AddMARecordToTable(String maUserId, String fName, String sName, Guid userGuid, Boolean allowAccess,
            BasicFP fp1, BasicFP fp2)
        {
            // Turns allowAccess into an all-allowed or all-denied 84-byte mask and delegates to
            // the byte-array overload.
            AddMARecordToTable(maUserId, fName, sName, userGuid, GetTimeMask(allowAccess), fp1, fp2);
        }

        public void AddMARecordToTable(String maUserId, String fName, String sName, Guid userGuid, byte[] timeMask,
            BasicFP fp1, BasicFP fp2)
        {
            // _oMAtable is used directly, so CreateMATable must have run first; when
            // CreateMARecord rejects the input it returns null, and that null is passed on to
            // AddRecord.
            ACTIVE_MACILib.MARecord oMARec = this.CreateMARecord(maUserId, fName,
                sName, userGuid, timeMask, fp1, fp2);
            _oMAtable.AddRecord(oMARec);
        }

        public ACTIVE_MACILib.MARecord CreateMARecord(String maUserId, String fName, String sName,
            Guid userGuid, Boolean allowAccess,
            BasicFP fp1, BasicFP fp2)
        {
            return CreateMARecord(maUserId, fName, sName, userGuid, GetTimeMask(allowAccess), fp1, fp2);
        }

        public ACTIVE_MACILib.MARecord CreateMARecord(String maUserId, String fName, String sName,
            Guid userGuid, byte[] timeMask,
            BasicFP fp1, BasicFP fp2)
        {
            // A null mask means unrestricted access, the same as GetTimeMask(true).
            if (timeMask == null)
                timeMask = this.GetTimeMask(true);

            // Template length must lie in 50..256 inclusive: 49 or 257 bytes gives a null result,
            // while 50 and 256 are accepted. These checks run before the try, so a null fp1, fp2
            // or TemplateBuffer raises NullReferenceException to the caller.
            if (fp1.TemplateBuffer.Length < 50 || fp1.TemplateBuffer.Length > 256)
            {
                new SoldarixException("CreateMARecord: Fingerprint 1 PKMat template size [" + fp1.TemplateBuffer.Length +
                    "] invalid, needs to be >= 50 and <= 256", false, true);
                return null;
            }
            if (fp2.TemplateBuffer.Length < 50 || fp2.TemplateBuffer.Length > 256)
            {
                new SoldarixException("CreateMARecord: Fingerprint 2 PKMat template size [" + fp2.TemplateBuffer.Length +
                    "] invalid, needs to be >= 50 and <= 256", false, true);
                return null;
            }

            ACTIVE_MACILib.MARecord oMARec = new ACTIVE_MACILib.MARecordClass();

            try
            {
                // ID of add end user into terminal database
                oMARec.SetParam("RECORDID", maUserId);
                // Only fp1's IsAdmin decides the ADMIN field; fp2's flag is not read.
                oMARec.AddUserData("ADMIN", fp1.IsAdmin ? "1" : "0");
                oMARec.AddUserData("TMSK", timeMask);
                // Fingerprints
                oMARec.AddFinger(fp1.TemplateBuffer, (Int16)(fp1.FingerIndex.GetHashCode()-1));
                oMARec.AddFinger(fp2.TemplateBuffer, (Int16)(fp2.FingerIndex.GetHashCode()-1));
                // Names are cut to 20 characters to fit the widths declared in CreateMATable; NAME
                // receives sName and FNAME receives fName.
                oMARec.AddUserData("NAME", HelperMethods.Truncate(sName, 20));
                oMARec.AddUserData("FNAME", HelperMethods.Truncate(fName, 20));
                // Custom/additional Soldarix Unique ID info which will map to MA field UGUID
                Byte[] toBytes = userGuid.ToByteArray();
                // The 16 bytes come from Guid.ToByteArray, whose first three groups are
                // little-endian; MA_GetUserId builds its search hex from the same byte order, and
                // MA_GetUserGuid rebuilds the Guid from the bytes read back.
                oMARec.AddUserData("UGUID", toBytes);
            }
            catch (COMException err)
            {
                new SoldarixException("CreateMARecord", err, false, true);
                return null;
            }
            catch (SystemException err)
            {
                new SoldarixException("CreateMARecord", err, false, true);
                return null;
            }

            return oMARec;
        }

        public Int32 MA_CreateDB()
        {
            // Returns 0 on success, -1 when the local table cannot be built or an exception
            // occurs, and otherwise the terminal's own CreateDB code; any non-zero value is also
            // reported with the reader address.
            Int16 ret = 0;
            try
            {
                if (this.CreateMATable())
                    ret = _oMAterminal.CreateDB(_oMAtable, 5000);
                else
                    ret = -1;
            }
            catch (COMException err)
            {
                new SoldarixException("MA_CreateDB", err, false, true);
                ret = -1;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_CreateDB", err, false, true);
                ret = -1;
            }
            if (ret != 0)
            {
                new SoldarixException("MA_CreateDB: Failed to create database on reader [" + IPAddress + "], error code: " + ret, false, true);
            }
            return ret;
        }

        public void MA_TableClose()
        {
            // Skipped before successful initialisation, so in that state the table object, if one
            // exists, stays allocated.
            if (this.StateInitialised && _oMAtable != null)
            {
                _oMAtable.Reset();
                _oMAtable = null;
            }
        }

        public void MA_TableSave()
        {
            // Like MA_TableClose, does nothing while StateInitialised is false or no table exists.
            if (this.StateInitialised && _oMAtable != null)
            {
                _oMAtable.Save();
            }
        }

        public Int16 MA_DownloadDB()
        {
            // retentions goes in as 1 and is updated by ref, but its value is not passed back to
            // the caller. Option 3 and the 50000 ms timeout are passed as they stand; _oMAtable
            // must be built first or null is sent. Returns -1 when an exception occurs, otherwise
            // the terminal's code.
            Int32 retentions = 1;
            Int16 ret = -1;
            try
            {
                //** Parameters *********** 
                //[in] database – 'Table containing users records. 
                //[in] option – 'Option used to download all database or only to clear template or only to clear other info(admin’s field). 
                //[out] reten – '0 > no retention on work space 1 > Retention on work space ( terminal restarting and error code if any error is return. 
                //[in] iTimeOut – 'Time out setting in ms
                //********************************
                ret = _oMAterminal.DownloadDB(_oMAtable, 3, ref retentions, 50000);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_DownloadDB", err, false, true);
                return ret;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_DownloadDB", err, false, true);
                return ret;
            }
            return ret;
        }

        public Boolean MA_EraseAllDB()
        {
            // On success the local table is also reset and dropped, so the next operation needing
            // it rebuilds it through CreateMATable; a non-zero code returns false and leaves the
            // table untouched.
            Int16 ret;
            try
            {
                // PRECAUTION: Erase all databases
                ret = _oMAterminal.EraseAllDBs(5000);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_EraseAllDB", err, false, true);
                return false;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_EraseAllDB", err, false, true);
                return false;
            }
            if (ret != 0)
            {
                new SoldarixException("MA_EraseAllDB: Failed to erase database on reader [" + IPAddress + "], error code: " + ret, false, true);
                return false;
            }
            // Deallocate _oMAtable
            if (_oMAtable != null)
            {
                _oMAtable.Reset();
                _oMAtable = null;
            }
            return true;
        }

        public Boolean TerminalInfo(out int NumberOfRecordsInDB, out int MaxNumberOfRecordsInDb)
        {
            // value starts boxed as 0 and is overwritten by each GetParam. The (int) unboxing
            // casts need boxed Int32 values; another type throws InvalidCastException, caught
            // below, so false can come back with NumberOfRecordsInDB already set while
            // MaxNumberOfRecordsInDb is still 0.
            Object value = 0;

            NumberOfRecordsInDB = 0;
            MaxNumberOfRecordsInDb = 0;
            ACTIVE_MACILib.MADBReport oMADBReport = new ACTIVE_MACILib.MADBReportClass();
            try
            {
                _oMAterminal.RetrieveMADBReport(0, oMADBReport, 3000);
                oMADBReport.GetParam("CURRENTREC", ref value);
                NumberOfRecordsInDB = (int)value;
                oMADBReport.GetParam("MAXREC", ref value);
                MaxNumberOfRecordsInDb = (int)value;
            }
            catch (COMException err)
            {
                new SoldarixException("TerminalInfo", err, false, true);
                return false;
            }
            catch (SystemException err)
            {
                new SoldarixException("TerminalInfo", err, false, true);
                return false;
            }

            return true;
        }

        public Int16 MA_AddUserRecord(String maUserId, String fName, String sName,
            Guid userGuid, Boolean allowAccess,
            BasicFP fp1, BasicFP fp2,
            bool IsAdmin = false)
        {
            return MA_AddUserRecord(maUserId, fName, sName, userGuid, GetTimeMask(allowAccess), fp1, fp2, IsAdmin);
        }

        public Int16 MA_AddUserRecord(String maUserId, String fName, String sName,
            Guid userGuid, byte[] timeMask,
            BasicFP fp1, BasicFP fp2,
            bool IsAdmin = false)
        {
            // Both receive by-ref outputs from AddRecord but are not used after the call.
            Int16 Retenciones = 0;
            Int32 User_Index = 0;
            Int16 iRet = 0;

            if (timeMask == null)
                timeMask = this.GetTimeMask(true);

            if (!this.CreateMATable())
                return -1;

            // Both fingerprint objects get IsAdmin overwritten before the record is built, so the
            // ADMIN field follows this argument rather than any flag set earlier on fp1.
            fp1.IsAdmin = IsAdmin;
            fp2.IsAdmin = IsAdmin;
            ACTIVE_MACILib.MARecord oMARec = this.CreateMARecord(maUserId, fName, sName, userGuid,
                timeMask, fp1, fp2);
            if (oMARec == null)
                return -1;

            // AddRecord is outside any try, so COM exceptions here reach the caller; a non-zero
            // code is reported with the reader's type description and address and returned
            // unchanged.
            iRet = _oMAterminal.AddRecord(_oMAtable, oMARec, ref Retenciones, ref User_Index, 3000);
            if (iRet != 0)
            {
                new SoldarixException("MA_AddUserRecord: Failed to enroll user " + fName + " " + sName + " on the " + HelperMethods.Description((ACTIVE_MACILib.MATYPES)_iMAtype, true) +
                    " [" + IPAddress + "] terminal, error code: " + iRet, false, true);
            }
            return iRet;
        }

        public Int16 MA_CheckFP_Enrolled(ACTIVE_MACILib.MARecord oMARec, out int maResult, int matchThreshold = 5)
        {
            // retryMax starts at 4 and is decremented before each test, so Authenticate runs at
            // most three times (with retryMax 3, 2, 1) and stops early on the first 0. maResult
            // carries the score from the last attempt, and the return is that attempt's code.
            Int16 ret = 0;
            int retryMax = 4;
            Int16 authRet = -1;
            while (--retryMax != 0)
            {
                authRet = _oMAterminal.Authenticate(oMARec, (short)matchThreshold, 0, ref ret, 3000, 3000, 30000);
                if (authRet == 0)
                    break;
            }
            maResult = ret;
            return authRet;
        }

        public String MA_GetTimesheetLogs(String logPath, String logFilename = "")
        {
            // Logs are fetched into a local MALogs object and written as text only when LOGSIZE is
            // non-zero. The result is the path written, or an empty string when there were no logs
            // or any step threw.
            ACTIVE_MACILib.MALogs _macuLogs = new ACTIVE_MACILib.MALogsClass();
            Object value = null;
            Object oLogSize = null;

            Int16 iRet = 0;

            try
            {
                iRet = _oMAterminal.RetrieveLogs(0, _macuLogs, 10000, 3);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_GetTimesheetLogs", err, false, true);
                return "";

            }
            catch (SystemException err)
            {
                new SoldarixException("MA_GetTimesheetLogs", err, false, true);
                return "";
            }
            try
            {
                _macuLogs.GetParam("LOGDATA", ref value);
                _macuLogs.GetParam("LOGSIZE", ref oLogSize);
                // LOGSIZE must come back as a boxed Int32 for this cast; otherwise
                // InvalidCastException is caught and an empty string is returned.
                if ((int)oLogSize != 0)
                {
                    // Without a caller-supplied name, the file goes under logPath, named from the
                    // terminal type description, serial number and a yyMMdd-HHmmssfff timestamp
                    // with a .csv extension, so calls made at different times produce distinct
                    // files.
                    if (logFilename == "")
                        logFilename = logPath + "\\" +
                            HelperMethods.Description((ACTIVE_MACILib.MATYPES)_iMAtype, true) + "-" + _sMAserialNo + "_" + DateTime.Now.ToString("yyMMdd-HHmmssfff") + ".csv";
                    HelperMethods.UpdateLogFile("Writing time logs to file: " + logFilename);
                    _macuLogs.SaveTextLogs(logFilename, 0);
                }
                else logFilename = "";
            }
            catch (COMException err)
            {
                new SoldarixException("MA_GetTimesheetLogs", err, false, true);
                return "";
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_GetTimesheetLogs", err, false, true);
                return "";
            }
            return logFilename;
        }

        public Boolean MA_DeleteEventLogs()
        {
            // Stays -1 when an exception prevents the call; the method returns true only when
            // EraseLogs answers 0 within 3000 ms.
            Int16 iRet = -1;

            try
            {
                // ** Parameters *********
                // [in] readerAddress – '0
                // [in] iTimeout – ' time out setting in ms
                // return := 0 > EraseLogs successful
                iRet = _oMAterminal.EraseLogs(0, 3000);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_DeleteEventLogs", err, false, true);
                return false;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_DeleteEventLogs", err, false, true);
                return false;
            }
            if (iRet != 0)
            {
                new SoldarixException("MA_DeleteEventLogs: Failed to erase reader [" + IPAddress + "] timesheet logs, error code: " + iRet, false, true);
            }
            return (iRet == 0);
        }

        /// <summary>
        /// Check if valid fp. Check current active DB to see if its used
        /// </summary>
        /// <param name="MA_UserId"></param>
        /// <returns></returns>
        public Int16 MA_GetBaseRecord(string MA_UserId)
        {
            // OpenDistantSession runs before the try, so if it throws no close is attempted; once
            // GetBaseRecord starts, the finally block closes the session whether it succeeds or
            // throws. The returned base and record are discarded and only the status code is
            // returned.
            Int16 retval = 0, returned_base = 0;
            Object returned_record = new Object();
            _oMAterminal.OpenDistantSession(3000);
            try
            {
                retval = _oMAterminal.GetBaseRecord(ref returned_base, ref MA_UserId, ref returned_record, 3000);
            }
            finally
            {
                _oMAterminal.CloseDistantSession(3000);
            }
            return retval;
        }

        public Int16 MA_DeleteUser(string userId)
        {
            // [in] userId – fingerprint reader units user index increase by one. MorphoSmart and MorphoAccess index the first record 0. MorphoSmartFinger Vp index the first record 1.
            Int16 retval = -1;
            // Returns -1 when the local table cannot be built; RemoveRecord needs both that table
            // and a record carrying the user id.
            if (this.CreateMATable())
            {
                ACTIVE_MACILib.MARecord marecord = new ACTIVE_MACILib.MARecordClass();

                // If SetParam fails, the error is reported but the removal is still attempted with
                // the record as it stands.
                try
                {
                    marecord.SetParam("RECORDID", userId);
                }
                catch (COMException err)
                {
                    new SoldarixException("MA_DeleteUser", err, false, true);
                }
                catch (SystemException err)
                {
                    new SoldarixException("MA_DeleteUser", err, false, true);
                }

                //Removes an user from the reader :  ID must be declared into a database loaded from the reader and must be the last ID used by the live 
                retval = MA_DeleteUserRec(_oMAtable, marecord);
            }
            return retval;
        }

        private Int16 MA_DeleteUserRec(ACTIVE_MACILib.MADB database,
            ACTIVE_MACILib.MARecord record)
        {
            // Returns -1 when RemoveRecord throws, otherwise its code; errors are reported under
            // the MA_DeleteUser name.
            Int16 retval = -1;
            try
            {
                retval = _oMAterminal.RemoveRecord(database, record, 3000);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_DeleteUser", err, false, true);
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_DeleteUser", err, false, true);
            }
            return retval;
        }

        public String MA_GetUserId(Guid guid)
        {
            // The GUID becomes 32 uppercase hex digits in ToByteArray order, matching the UGUID
            // bytes written by CreateMARecord, so MA_GetUserIndex takes it as ready-made hex. If
            // the index command returns non-zero the result stays empty; MA_GetDataUserId also
            // leaves it empty on its own failure.
            String maUserId = "";
            Int32 maFoundUserIndex = -1;
            byte[] toBytes = guid.ToByteArray();
            string strHex = BitConverter.ToString(toBytes).Replace("-", "");
            if (MA_GetUserIndex((int)FieldRecIndex.UGuid, strHex, out maFoundUserIndex) == 0)
                MA_GetDataUserId(maFoundUserIndex, out maUserId);
            return maUserId;
        }

        public Guid MA_GetUserGuid(String MA_UserId)
        {
            // An empty id returns Guid.Empty, and a cached id returns without contacting the
            // reader; on a cache miss TryGetValue sets userGuid to Guid.Empty, which is the result
            // if the field read fails.
            Guid userGuid = Guid.Empty;
            Object gObj = null;
            if (MA_UserId.Length <= 0 || cacheUserGuid.TryGetValue(MA_UserId, out userGuid))
                return userGuid;
            try
            {
                // MA_GetField has no try block and only ArgumentException is caught here, so a COM
                // exception from the read reaches the caller.
                Int16 hr = MA_GetField(MA_UserId, FieldRecIndex.UGuid, out gObj);
                if (hr == 0)
                {
                    // Each character of the returned string is cast to one byte, and Guid's
                    // byte-array constructor needs exactly 16 bytes, so any other length throws
                    // ArgumentException, which is swallowed and leaves Guid.Empty uncached; only
                    // successful reads enter the cache.
                    userGuid = new Guid(gObj.ToString().Select(c => (Byte)c).ToArray());
                    cacheUserGuid.Add(MA_UserId, userGuid);
                }
            }
            catch (ArgumentException) { }
            return userGuid;
        }

        public String MA_GetUserName(String MA_UserId)
        {
            Object value = null;
            String userName = "";
            // The first name is read first; if that fails the result is empty, and if only the
            // surname read fails the first name comes back alone without a trailing space.
            Int32 iRet = MA_GetField(MA_UserId, FieldRecIndex.FName, out value);
            if (iRet == 0)
            {
                userName = value.ToString();
                iRet = MA_GetField(MA_UserId, FieldRecIndex.SName, out value);
                if (iRet == 0)
                    userName += " " + value.ToString();
            }
            return userName;
        }

        /// <summary>
        /// Get a field of a user's record
        /// </summary>
        /// <param name="maUserId"></param>
        /// <param name="fieldIndex"></param>
        /// <param name="oReturn"></param>
        /// <returns></returns>
        public Int16 MA_GetField(String maUserId, FieldRecIndex fieldIndex, out Object oReturn)
        {
            // Passes 0, the field index as an int, the user id and a 3000 ms timeout; there is no
            // try here, so COM exceptions reach the caller, and oReturn is only meaningful when 0
            // is returned.
            Object gValue = null;
            Int16 iRet = _oMAterminal.GetData(0, (int)fieldIndex, maUserId, ref gValue, 3000);
            oReturn = gValue;
            return iRet;
        }

        /// <summary>
        /// Get user record index
        /// </summary>
        /// <param name="searchFieldIndex"></param>
        /// <param name="searchStr"></param>
        /// <param name="maFoundUserIndex"></param>
        /// <returns>userindex</returns>
        public Int16 MA_GetUserIndex(Int32 searchFieldIndex, String searchStr,
            out Int32 maFoundUserIndex)
        {
            // Builds a two-layer hex command. The inner part is byte 14, the value's byte count as
            // four hex digits run through ReverseLittleEndianString, then the value hex. The outer
            // part is byte 38, a length covering every byte after it, a 00 byte, the field index
            // as eight hex digits reversed the same way, four zero bytes, then the inner part.
            Int16 ret = 0;
            String hexString = "";
            Int32 foundIndex = -1;
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            // For the UGUID field, a 32-character input is taken as ready-made hex and anything
            // else is parsed as a GUID string; that parse runs before the try, so a malformed
            // string throws to the caller. Other fields send the search text's ASCII bytes as hex.
            if (searchFieldIndex == (int)FieldRecIndex.UGuid)
            {
                if (searchStr.Length == 32)
                    hexString = searchStr;
                else
                {
                    Guid gUID = new Guid(searchStr);
                    Byte[] guidToBytes = gUID.ToByteArray();
                    hexString = BitConverter.ToString(guidToBytes).Replace("-", "");
                }
            }
            else
                hexString = BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes(searchStr)).Replace("-", "");

            // For a GUID the value is 32 hex digits or 16 bytes, so the inner part is 2 + 4 + 32 =
            // 38 digits or 19 bytes, and the outer length is 9 + 19 = 28, formatted as 001C before
            // reversal.
            sb.Append("14");
            sb.Append(HelperMethods.ReverseLittleEndianString((hexString.Length / 2).ToString("X4")));
            sb.Append(hexString);
            sb1.Append("38");
            sb1.Append(HelperMethods.ReverseLittleEndianString((9 + sb.Length / 2).ToString("X4")));
            sb1.Append("00");
            sb1.Append(HelperMethods.ReverseLittleEndianString(searchFieldIndex.ToString("X8")));
            sb1.Append("00000000");
            sb1.Append(sb.ToString());

            string returnBuffer = null;
            uint returnBufferSize = 8;
            try
            {
                ret = _oMAterminal.SendCustomCommand(sb1.ToString(), ref returnBuffer, ref returnBufferSize, 10000);
                if (ret == 0)
                {
                    // The reply is read by hex-character offset: digits 2 to 5 hold a two-byte
                    // length, digits 6 and 7 a status byte, digits 8 to 15 a four-byte index. The
                    // index is taken only when status is 0 and length exceeds 1; otherwise
                    // maFoundUserIndex stays -1, so a 0 return alone does not mean a record was
                    // found.
                    UInt16 length = HelperMethods.ConvertLittleEndianStringToUShort(returnBuffer.Substring(2, 4));
                    UInt16 status = HelperMethods.ConvertLittleEndianStringToUShort(returnBuffer.Substring(6, 2));
                    if (status == 0 && length > 1)
                        foundIndex = (int)HelperMethods.ConvertLittleEndianStringToUInt(returnBuffer.Substring(8, 8));
                }
            }
            catch (COMException err)
            {
                new SoldarixException("MA_GetUserIndex", err, false, true);
                ret = -1;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_GetUserIndex", err, false, true);
                ret = -1;
            }
            maFoundUserIndex = foundIndex;
            return ret;
        }

        public Int16 MA_GetDataUserId(Int32 maRecIndex, out String maUserId)
        {
            Int16 ret = 0;
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            // The inner part is 360400 followed by the record index as eight reversed hex digits,
            // 7 bytes in all, so the outer length is 5 + 7 = 12 (000C before reversal). A negative
            // index is formatted in two's complement, -1 giving FFFFFFFF.
            sb.Append("360400");
            sb.Append(HelperMethods.ReverseLittleEndianString(maRecIndex.ToString("X8")));
            sb1.Append("3F");
            sb1.Append(HelperMethods.ReverseLittleEndianString((5 + sb.Length / 2).ToString("X4")));
            sb1.Append("00");
            sb1.Append("00000000");
            sb1.Append(sb.ToString());

            string returnBuffer = null;
            uint returnBufferSize = 8 + (20*2);
            maUserId = "";
            try
            {
                ret = _oMAterminal.SendCustomCommand(sb1.ToString(), ref returnBuffer, ref returnBufferSize, 10000);
                if (ret == 0)
                {
                    UInt16 length = HelperMethods.ConvertLittleEndianStringToUShort(returnBuffer.Substring(2, 4));
                    UInt16 status = HelperMethods.ConvertLittleEndianStringToUShort(returnBuffer.Substring(6, 2));
                    // length also counts the status byte, so the user id is (length - 1) * 2 hex
                    // digits starting at offset 8; a length of 6 gives 10 digits, decoded by
                    // GetStringFromAsciiHex into five characters.
                    if (status == 0 && length > 1)
                        maUserId = HelperMethods.GetStringFromAsciiHex(returnBuffer.Substring(8, (length - 1) * 2));
                }
            }
            catch (COMException err)
            {
                new SoldarixException("MA_GetDataUserId", err, false, true);
                ret = -1;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_GetDataUserId", err, false, true);
                ret = -1;
            }
            return ret;
        }

        public Dictionary<Guid, String> MA_GetAllUsers()
        {
            // Sends one fixed command, requires the reply to begin with 3E, reads a four-byte
            // record count at hex offset 8 and walks the entries from offset 16.
            string cmdByte = "3E";
            string recordType = "0500";
            string uncryptedData = "00";
            string dataLength = "00000000";
            string returnBuffer = null;
            uint returnBufferSize = 62464;

            // Stays null when the command returns non-zero, so null covers both that case and any
            // caught error, while an empty dictionary means a valid reply with no usable GUIDs.
            Dictionary<Guid, String> users = null;
            try
            {
                Int16 ret = _oMAterminal.SendCustomCommand(cmdByte + recordType + uncryptedData + dataLength,
                    ref returnBuffer, ref returnBufferSize, 10000);
                if (ret == 0)
                {
                    // These ArgumentExceptions are caught by the SystemException handler below, so
                    // a malformed reply yields null rather than an exception.
                    if (returnBuffer.Substring(0, 2) != "3E")
                        throw new ArgumentException("MA_GetAllUsers: Expecting 3E command byte in ILV response buffer but got [" + returnBuffer.Substring(0, 2) + "]");
                    Int32 recordCount = (Int32)HelperMethods.ConvertLittleEndianStringToUInt(returnBuffer.Substring(8, 8));
                    users = new Dictionary<Guid, string>(recordCount);
                    // Each entry must start with 32; its length sits in the eight hex digits at
                    // pos + 14 and is doubled into a hex-digit count, the id starts at pos + 22,
                    // and pos moves past it. An entry at 16 with length 4 reads 8 digits from 38
                    // and moves pos to 46.
                    for (int i = 0, pos = 16; i < recordCount; i++)
                    {
                        if (returnBuffer.Substring(pos, 2) == "32")
                        {
                            Int32 strLen = (Int32)HelperMethods.ConvertLittleEndianStringToUInt(returnBuffer.Substring(pos + 14, 8)) * 2;
                            String maUserId = HelperMethods.GetStringFromAsciiHex(returnBuffer.Substring(pos + 22, strLen));
                            // Each listed id costs one MA_GetUserGuid read unless cached, and ids
                            // whose GUID cannot be read are left out. Two ids with the same GUID
                            // make Add throw ArgumentException, which the SystemException handler
                            // turns into a null result.
                            Guid uGuid = this.MA_GetUserGuid(maUserId);
                            if (uGuid != Guid.Empty)
                            {
                                users.Add(uGuid, maUserId);
                            }
                            pos = pos + 22 + strLen;
                        }
                        else throw new ArgumentException("MA_GetAllUsers: Expecting 32 for field id but got [" + returnBuffer.Substring(pos, 2) + "] instead at buffer index " + pos);
                    }
                }
            }
            catch (COMException err)
            {
                new SoldarixException("MA_GetAllUsers", err, false, true);
                return null;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_GetAllUsers", err, false, true);
                return null;
            }
            return users;
        }

        public Int16 MA_Identify(out Int32 result, out Int32 userIndex, out String userId)
        {
            Int16 retVal = 0;
            Int32 findUserIndex = 0;
            String findUserId = "";

            // The arguments 0, 5, 5000 and 9000 are passed as they stand; the three by-ref results
            // are copied out whatever code comes back, and there is no try, so COM exceptions
            // reach the caller.
            Int16 iRet = _oMAterminal.Identify(0, 5, 5000, ref retVal, ref findUserIndex, ref findUserId, 9000);
            result = retVal;
            userIndex = findUserIndex;
            userId = findUserId;
            return iRet;
        }

        public Int16 MA_AuthenticateUser(ACTIVE_MACILib.MARecord maRec, Int32 matchThreshold, out Int32 matchResult)
        {
            // Makes a single attempt, unlike MA_CheckFP_Enrolled, which tries up to three times;
            // the score goes to matchResult whatever the return code, and COM exceptions are not
            // caught.
            Int16 retVal = 0;

            // **Parameters ********** 
            // [in]     var ( MARecord, userIndex (long)),  fingerprint or ID to authenticate
            // [in]     minScore - 'set a minimal accepted score  between 0 and 10.
            // [in]     readerAddress - '0
            // [in]     FAR - 'allows to get rid of the level of security.   = 0 default value       
            // [out]    matchResult - 'score returned by the sensor
            // **********************
            Int16 iRet = _oMAterminal.Authenticate(maRec, (short)matchThreshold, 0, ref retVal, 3000, 3000, 30000);

            matchResult = retVal;
            return iRet;
        }

        public Int16 MA_DoorControl(bool grantAccess)
        {
            // true maps to 0 and false to 1, two of the accesOk cases described below; the first
            // AccessOK argument is 300000.
            int access = grantAccess ? 0 : 1;
            // ** Parameters ********** 
            // [in] DoorTimeClose - 'time given to open door in mss open = 350, close = 150 default = 0
            // [in] accesOk - < 0 light off and relay inactive > 0 light on and relay inactive = 0 light on and relay active 
            // ***********************
            Int16 iRet = _oMAterminal.AccessOK(300000, access);

            return iRet;
        }

        public Int16 MA_SetNoCheckOnTemplate(bool lCheckTemplate)
        {
            string cmdByte = "60";
            string recordType = "0100";
            // A true argument sends 00 and false sends 01 as the single data byte; the result is
            // the SendCustomCommand code, and the reply text is not inspected.
            string uncryptedData = lCheckTemplate ? "00" : "01";
            string returnBuffer = null;
            uint returnBufferSize = 1024;
            Int16 ret = 0;
            try
            {
                ret = _oMAterminal.SendCustomCommand(cmdByte + recordType + uncryptedData,
                    ref returnBuffer, ref returnBufferSize, 10000);
            }
            catch (COMException err)
            {
                new SoldarixException("MA_NoCheckOnTemplate", err, false, true);
                ret = -1;
            }
            catch (SystemException err)
            {
                new SoldarixException("MA_NoCheckOnTemplate", err, false, true);
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Generate a folder name (per month) and move the MA time logs file to that folder, creating the folder if it does not exist.
        /// </summary>
        /// <param name="logFilenameWithPath"></param>
        /// <returns>Boolean - True if successfully archived file, False otherwise</returns>
        public Boolean ArchiveEventLogFile(String logFilenameWithPath)
        {
            Boolean ret = false;

            try
            {
                // The archive folder is Archive/yyyy-MM under the log's own directory, chosen by
                // the file's creation time rather than the current time.
                String dirPath = Path.GetDirectoryName(logFilenameWithPath);
                String filename = Path.GetFileName(logFilenameWithPath);

                if (File.Exists(logFilenameWithPath))
                {
                    // Generate archive path 
                    DateTime dtFileCreate = File.GetCreationTime(logFilenameWithPath);
                    String archFolder = dtFileCreate.ToString("yyyy-MM");
                    String archPath = Path.Combine(dirPath, "Archive", archFolder);
                    if (HelperMethods.CreateFolder(archPath)) // Create the archFolder if it doesn't exist
                    {
                        String archFilenameWithPath = Path.Combine(archPath, filename);
                        // An existing archived file of the same name is deleted first because
                        // File.Move does not overwrite; the path comparison keeps the source
                        // itself from being deleted.
                        if (logFilenameWithPath != archFilenameWithPath && File.Exists(archFilenameWithPath))
                            File.Delete(archFilenameWithPath);
                        File.Move(logFilenameWithPath, archFilenameWithPath);
                        // Success means the source path no longer exists; if CreateFolder returns
                        // false, nothing moves and false is returned without an error report.
                        ret = !File.Exists(logFilenameWithPath);
                    }
                }
                else
                    throw new Exception("ArchiveEventLogFile: File [" + logFilenameWithPath + "] does not exist");
            }
            catch (Exception e)
            {
                new SoldarixException("ArchiveEventLogFile", e, false, true);
                return false;
            }
            return ret;
        }

        #endregion
    }
}
