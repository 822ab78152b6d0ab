/*
 * Exposes a COM-registrable smart card API over PC/SC for reading, synchronising and managing
 * cards. Public card and applet members check the cached Trusted state first. ReadManagementCard,
 * GetReaderNames and the two batch reads also run Initialise on first use, which fills _readers
 * once from the PC/SC reader groups. Each card action opens a reader and its card, then a provider
 * (Online for sync, BRARIVELRead for reads, ManagementCard for detection) drives a conversation:
 * ProcessCard gets a command payload, ProcessCommands sends it to the card, and the results go
 * back until ProcessCommands returns false. ReadManagementCard and GetAvailableApplets must run
 * before DeployApplet or UnDeployApplet, because they fill _mgmtCard, _token and _applets.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Web.Services;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

using OBMETRO.BRARIVEL.API;
using OBMETRO.BRARIVEL.API.Readers;
using OBMETRO.BRARIVEL.API.WebService;
using OBMETRO.BRARIVEL.API.Data;
using OBMETRO.BRARIVEL.API.UI;

using Resources = OBMETRO.Resources;
using Rendering = OBMETRO.CardRendering.BRARIVEL;

namespace BRARIVEL.API
{
    /// <summary>
    /// Only the reader-list fill in Initialise takes a lock; the other instance fields, including
    /// the progress form and the applet session, are read and written without one.
    /// </summary>
    public class BRARIVELSmartCardAPI : ICSCSSmartCardAPI
    {
        /// <summary>
        /// Registry path under which StationID keeps its generated GUID, so the same station
        /// identity is reused on later runs.
        /// </summary>
        public static readonly string REG_ROOT = @"Software\Northwind Labs\BRARIVELSmartcardAPI"; 

        /// <summary>
        /// Filled by Initialise with one entry per unique non-empty reader name; every read, sync,
        /// management-card scan and applet action walks it in this order.
        /// </summary>
        private List<SCReader> _readers = new List<SCReader>();
        /// <summary>
        /// Session token from the first element of the GetAvailableApplets answer; while it is
        /// Guid.Empty, DoAppletActions refuses to run.
        /// </summary>
        private Guid _token = Guid.Empty;
        /// <summary>
        /// Applet id to display name, rebuilt by each GetAvailableApplets call; DoAppletActions
        /// finds an id by matching the name without regard to case.
        /// </summary>
        private Dictionary<Guid, string> _applets = new Dictionary<Guid, string>();
        private string _lastError = String.Empty;
        /// <summary>
        /// Progress form shared by the batch methods and the per-reader methods; when it is already
        /// set, a per-reader call uses it and does not create or close its own, and the sync and
        /// read helpers only update its text when it is non-null.
        /// </summary>
        private ProgressForm _pf;
        /// <summary>
        /// Serial number of the management card found by ReadManagementCard, or an empty array when
        /// none was found; DoAppletActions needs at least 10 bytes here, and GetAvailableApplets
        /// sends it to the service.
        /// </summary>
        private byte[] _mgmtCard;

        /// <summary>
        /// Set only from the result of Initialise, so a failed initialisation leaves it false and
        /// the next entry point that checks it tries again.
        /// </summary>
        private bool Initialised
        {
            get { return _initialised; }
        }
        /// <summary>
        /// Opens a PC/SC context, lists the reader groups, then the readers in each group, and
        /// stores the unique names in _readers. Returns false when the context cannot be opened,
        /// the group query fails or returns nothing, or no group yields a reader; every path after
        /// the context is opened releases it before returning.
        /// </summary>
        private bool Initialise()
        {
            OBMETRO.Licencing.Check();
            UInt32 Result = 0;
            // Scope 0 is the PC/SC user scope; Hint is passed for both reserved arguments, which
            // PC/SC expects to be zero.
            UInt32 Scope = 0;
            UInt32 Hint = 0;
            IntPtr Context = IntPtr.Zero;
            Result = OBMETRO.BRARIVEL.API.Readers.PCSCImports.SCardEstablishContext(Scope, Hint, Hint, ref Context);

            // Nothing needs releasing here because no context was established.
            if (Result != PCSCImports.SCARD_S_SUCCESS) 
                return false;

            StringBuilder sb = new StringBuilder();

            //enumerate all the groups and add all the readers into one list
            List<string> readers = new List<string>();
            
            //enumerate all the reader groups and all the readers that they contain
            PCSCImports.OBMETROStringA Rdrs = PCSCImports.GetReaderGroups(Context.ToInt64());

            if (Rdrs.data != null)
            {
                foreach (string r in Rdrs.data)
                    sb.AppendFormat("{0},", r);
            }
            // A failed group query or an empty group list ends initialisation; the context is
            // released first so it is not left open.
            if (Rdrs.returnValue != PCSCImports.SCARD_S_SUCCESS || Rdrs.data.Length == 0)
            {
                PCSCImports.SCardReleaseContext(Context);
                return false;
            }
            
            //get all the readers in each group
            foreach (string group in Rdrs.data)
            {
                // Empty group names are skipped, and a group whose name query fails adds no
                // readers without ending the loop.
                if (!String.IsNullOrEmpty(group))
                {
                    PCSCImports.OBMETROStringA Names = PCSCImports.GetReaderNames(Context.ToInt64(), group);
                    if (Names.returnValue == PCSCImports.SCARD_S_SUCCESS)
                    {
                        sb.Remove(0, sb.Length);
                        foreach (string name in Names.data)
                            sb.AppendFormat("{0},", name);

                        // Names are appended as returned, so a reader listed in two groups appears
                        // twice here; duplicates and empty names are removed when _readers is
                        // filled.
                        readers.AddRange(Names.data);
                    }
                }
            }

            // When no group returned any reader name, initialisation fails and Initialised stays
            // false.
            if (readers.Count == 0)
            {
                PCSCImports.SCardReleaseContext(Context);
                return false;
            }

            //add all the readers to the list as single unique items
            lock (_readers)
            {
                // Keeps the list position i as the reader's index even when an empty name is
                // skipped, so indexes can have gaps. Readers that appear in more than one group
                // are added once, at their first position.
                for (int i = 0; i < readers.Count; i++)
                {
                    if (!String.IsNullOrEmpty(readers[i]) && readers.IndexOf(readers[i]) == i)
                    {
                        // For collected names A, B, A and an empty string, this adds A with index
                        // 0 and B with index 1; the second A fails the IndexOf test because
                        // IndexOf returns 0, and the empty name is skipped. The duplicate test is
                        // case-sensitive, so names that differ only in case both get entries.
                        SCReader R = new SCReader(readers[i], i);
                        _readers.Add(R);
                    }
                }
            }

            // Releases the enumeration context; cards are reached later through each SCReader's
            // own Open and Context.
            if (Context != IntPtr.Zero) 
                PCSCImports.SCardReleaseContext(Context);

            return true;
        }

        /// <summary>
        /// Linear, ordinal, case-insensitive search over _readers that returns the first match or
        /// null; when two stored names differ only in case, the earlier one is always returned.
        /// </summary>
        private SCReader FindReaderByName(string readerName)
        {
            foreach (SCReader rdr in _readers)
            {
                if (rdr.Name.Equals(readerName, StringComparison.OrdinalIgnoreCase))
                {
                    return rdr;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new result rather than editing options: only the six status fields and
        /// ReaderName are carried over from options, and everything else comes from the payload.
        /// Callers must set ReadSuccess and SynchronisationSuccess on options before calling, or
        /// those values are lost.
        /// </summary>
        private BRARIVELOpenData MakeDataFromPayload(BRARIVELOpenData options, BRARIVELPayload brarivel)
        {
            BRARIVELOpenData dat = new BRARIVELOpenData();

            dat.CardPresent = options.CardPresent;
            dat.CardTerminated = options.CardTerminated;
            dat.CardUnknown = options.CardUnknown;
            dat.ReaderName = options.ReaderName;
            dat.ReadSuccess = options.ReadSuccess;
            dat.SynchronisationSuccess = options.SynchronisationSuccess;

            dat.CardColour = brarivel.brarivelData.Colour;
            dat.CardType = brarivel.brarivelData.Type;
            dat.BRARIVELNumber = brarivel.brarivelData.RegNo;
            dat.Expiry = brarivel.brarivelData.Expiry;
            // Compares against local time, so a card whose ExpiryDate equals the current moment is
            // not yet expired.
            dat.IsExpired = brarivel.brarivelData.ExpiryDate < DateTime.Now;
            // The comparison is ordinal and case-sensitive: a Foil of "HSE" gives true, "hse"
            // gives false, and null gives false without calling Equals.
            dat.HasFoil = (brarivel.brarivelData.Foil == null) ? false : (brarivel.brarivelData.Foil.Equals("HSE")||brarivel.brarivelData.Foil.Equals("H+S Test"));
            dat.Foil = brarivel.brarivelData.Foil;
            dat.Image = brarivel.brarivelImage;
            string logoId = brarivel.brarivelData.BackLogoID;
            // The logo key is "Logo" followed by the id, so an id of "12" reads the entry
            // "Logo12"; an empty or null id leaves LogoName and LogoImage unset.
            if (!String.IsNullOrEmpty(logoId))
            {
                dat.LogoName = OBMETRO.Resources.ResourceManager.TextFromResource("BRARIVELLogos.rplr","Logo" + logoId);
                dat.LogoImage = OBMETRO.Resources.ResourceManager.DataFromResource("BRARIVELLogos.rplr", "Logo" + logoId);
            }
            dat.Name = brarivel.brarivelData.NameOnCard;
            dat.Qualifications = brarivel.brarivelData.BackItems;
            dat.SchemeName = brarivel.brarivelData.Scheme;
            dat.MiFareUID = brarivel.MiFareUID;
            dat.UniqueCSCSID24 = brarivel.MiFareID0;
            dat.UniqueCSCSID32 = brarivel.MiFareID1;
            dat.Title = brarivel.brarivelData.Title;
            dat.Initial = brarivel.brarivelData.Initial;
            dat.Surname = brarivel.brarivelData.Surname;

            #region Add Initial 3rdParty Data and Apps
            List<ThirdParty> tpaxml = new List<ThirdParty>();
            if (brarivel.Applets != null && brarivel.Applets.Count > 0)
            {
                foreach (CardApplet applet in brarivel.Applets)
                {
                    // Only non-BRARIVEL applets that carry XML are passed to the caller. They are
                    // returned only when the licence extras contain "allow3rdparty=true" and at
                    // least one such applet exists. Otherwise ThirdPartyData is left unset.
                    if (!applet.IsBRARIVEL && applet.IsXML)
                    {
                        ThirdParty xm = new ThirdParty();
                        xm.Name = applet.Name;
                        xm.XML = applet.TextData;
                        tpaxml.Add(xm);
                    }
                }
            }

            // Licence flags are found by a case-insensitive substring test on the lowered Extras
            // text; with no matching applets ThirdPartyData stays unset even when the flag is
            // present.
            if (OBMETRO.Licencing.Licence.Extras.ToLower().Contains("allow3rdparty=true") && tpaxml.Count > 0)
                dat.ThirdPartyData = tpaxml.ToArray();

            #endregion

            //blank them just in case
            dat.Front = null;
            dat.Back = null;

            // Card images are rendered only under the "showcard=true" licence flag; otherwise
            // Front and Back stay null from the lines above.
            if (OBMETRO.Licencing.Licence.Extras.ToLower().Contains("showcard=true"))
            {
                Rendering.BRARIVELCardData cd = new Rendering.BRARIVELCardData();

                cd.CardType = brarivel.brarivelData.Type;
                cd.Colour = brarivel.brarivelData.Colour;
                // The rendered card shows an expiry one calendar month earlier than the stored
                // date; AddMonths clamps to the month's end, so a stored 31 March becomes 28 or 29
                // February.
                cd.ExpiryDate = brarivel.brarivelData.ExpiryDate.AddMonths(-1);
                cd.Foil = brarivel.brarivelData.Foil;
                cd.FooterText = brarivel.brarivelData.BottomText;
                cd.HeaderText = brarivel.brarivelData.TopText;
                cd.Initials = brarivel.brarivelData.Initial;
                // IsValid is set true for the rendering even when dat.IsExpired is true.
                cd.IsValid = true;
                cd.LogoID = brarivel.brarivelData.BackLogoID;
                cd.Photo = brarivel.brarivelImage;
                cd.Qualifications = brarivel.brarivelData.BackItems;
                cd.RegNo = brarivel.brarivelData.RegNo;
                cd.Surname = brarivel.brarivelData.Surname;
                cd.Title = brarivel.brarivelData.Title;
                cd.PrintDate = brarivel.brarivelData.PrintDate;

                // Both faces are drawn from the same card data and converted to byte data by
                // Helpers.DataFromImage.
                dat.Front = Helpers.DataFromImage(Rendering.BRARIVELCardBuilder.DrawFront(cd, true, true));
                dat.Back = Helpers.DataFromImage(Rendering.BRARIVELCardBuilder.DrawBack(cd, true, true));
            }

            return dat;
        }
        /// <summary>
        /// Tries the readers in _readers order and returns the first card that opens with a
        /// non-zero handle, or null when no reader yields one.
        /// </summary>
        private SCCard OpenCard()
        {
            foreach (SCReader r in _readers)
            {
                SCCard card = OpenCard(r.Name);
                if (card != null && card.Handle != 0)
                    return card;
            }
            return null;
        }
        /// <summary>
        /// Returns null when the name is not in _readers, the reader handle stays zero after Open,
        /// or the card fails to open. The reader is left open in every case, so callers close it
        /// themselves after closing the card.
        /// </summary>
        private SCCard OpenCard(string readerName)
        {
            SCReader rdr = FindReaderByName(readerName);
            if (rdr != null)
            {
                rdr.Open();
                ulong rdrHndl = rdr.Handle;
                if (rdrHndl != 0)
                {
                    SCCard tmp = new SCCard();
                    // Each card object gets a fresh handle from Helpers.NextHandle before it is
                    // opened on the reader's context.
                    tmp.Handle = Helpers.NextHandle;
                    if (tmp.Open(rdr.Context, rdr.Name))
                    {
                        byte[] atrAndSerial = tmp.ATRAndSerial;
                        return tmp;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Runs a sync conversation with the Online provider and returns true only when the
        /// provider finished without an error. When online is null, a new Online is created and
        /// registered with this station's id, readers and user data; DoAppletActions instead passes
        /// one it has already registered and switched into applet mode.
        /// </summary>
        private bool SyncroniseCard(SCCard card, SCReader reader, Online online)
        {
            bool temp = false;

            if (_pf != null)
            {
                _pf.Progress = String.Format("Syncing on " + reader.Name);
                // DoEvents lets the progress form repaint while the card conversation that follows
                // blocks this thread.
                Application.DoEvents();
            }
            if (online == null)
            {
                temp = true;
                online = new Online();
                online.RegisterStationAndReaders(StationID, ReaderNames, ReaderIDs, UserData);
            }
            // Acceptance is tested with the raw ATR, while the conversation itself is given the
            // matched ATR; a card the provider does not accept returns false without any card I/O.
            if (online.CanProcess(card.SerialNumber, card.ATR))
            {
                OBMETRO.BRARIVEL.API.Data.DataPayload pay = ProcessCard(card, online, card.SerialNumber, card.MatchedATR, reader.ID);
                return (pay.IsDone && !pay.IsError);
            }
            else
            {
                if (temp)
                    online = null;

                return false;
            }
        }
        /// <summary>
        /// Returns null when BRARIVELRead does not accept the card's serial and matched ATR;
        /// callers then leave ReadSuccess unset and skip MakeDataFromPayload.
        /// </summary>
        private OBMETRO.BRARIVEL.API.Data.DataPayload ReadData(SCCard card, SCReader reader)
        {
            if (_pf != null)
            {
                _pf.Progress = String.Format("Reading on " + reader.Name);
                Application.DoEvents();
            }
            OBMETRO.BRARIVEL.API.Data.DataPayload pay = null;
            BRARIVELRead brarivel = new BRARIVELRead();
            if (brarivel.CanProcess(card.SerialNumber, card.MatchedATR))
            {
                pay = ProcessCard(card, brarivel, card.SerialNumber, card.MatchedATR, reader.ID);
            }

            return pay;
        }
        /// <summary>
        /// CardInserted yields the first payload; each time ProcessCommands returns true, the same
        /// payload with the card's responses goes back through ProcessCommandList and the next
        /// payload replaces it. For example, two successful CardAccess commands return true and
        /// trigger another round; a next payload holding only EndConversation returns false, so
        /// that payload is returned with IsDone set.
        /// </summary>
        private OBMETRO.BRARIVEL.API.Data.DataPayload ProcessCard(SCCard card, IDataProvider provider, byte[] serial, byte[] atr, Guid readerID)
        {
            OBMETRO.BRARIVEL.API.Data.DataPayload payload = provider.CardInserted(serial, atr, readerID);
            bool cont = false;
            // There is no round limit: the loop ends only when a payload makes ProcessCommands
            // return false, for example an end, abort or halting error.
            while (!cont)
            {
                cont = !ProcessCommands(payload, provider, card);
                if (!cont)
                    payload = provider.ProcessCommandList(payload, readerID);
            }

            return payload;
        }

        
        /// <summary>
        /// Visits every reader rather than stopping at the first hit, so when several readers hold
        /// an accepted card, the serial from the last one in _readers order is kept. Returns an
        /// empty array, not null, when none is accepted.
        /// </summary>
        private byte[] ReadMgmCard()
        {
            byte[] retVal = new byte[0];

            //loop through all the readers until you find a card that can release the processing
            foreach (SCReader r in _readers)
            {
                //Open the card
                SCCard card = OpenCard(r.Name);
                if (card != null)
                {
                    ManagementCard mng = new ManagementCard();
                    // ManagementCard decides from the serial and matched ATR alone; no commands
                    // are sent to the card.
                    if (mng.CanProcess(card.SerialNumber, card.MatchedATR))
                    {
                        retVal = card.SerialNumber;
                    }
                    card.Close();
                }
                // The reader is closed even when no card could be opened on it.
                r.Close();

            }

            return retVal;
        }
        /// <summary>
        /// An empty CommandList returns false, which ends the conversation in ProcessCard. Commands
        /// of a type not handled below are skipped without being marked done.
        /// </summary>
        private bool ProcessCommands(OBMETRO.BRARIVEL.API.Data.DataPayload payload, OBMETRO.BRARIVEL.API.Data.IDataProvider dataPlugin, SCCard card)
        {
            string error = String.Empty;
            bool RetVal = false;
            bool cont = true;
            string done = string.Empty;
            // Runs the commands in order. The loop stops early when a failed CardAccess command
            // has HaltOnError set or a command cannot be sent. The return value means "call the
            // provider again", and the last command to set it decides its value.
            for (int c = 0; c < payload.CommandList.Length && cont != false; c++)
            {
                SmartcardCommand cmd = payload.CommandList[c];
                switch (cmd.CommandType)
                {

                    // Sets RetVal false but does not stop the loop, so a later CardAccess in the
                    // same payload can set it back to true.
                    case SmardCardCommandType.AbortProcessing:
                        RetVal = false;
                        cmd.Done = true;
                        break;
                    case SmardCardCommandType.CardAccess:
                        bool success = false;
                        // Runs once in either branch, because success is set both after a response
                        // and after an exception. A throw from SendAPDU marks the whole payload as
                        // an error, counts the command as done and ends the read.
                        while (!success)
                        {
                            try
                            {
                                cmd.APDU.RXData = card.SendAPDU(cmd.APDU.Class, cmd.APDU.Instruction, cmd.APDU.Parameter1, cmd.APDU.Parameter2, cmd.APDU.LengthIn, cmd.APDU.LengthExpected, (byte)cmd.APDU.NumReturnBytes, cmd.APDU.TXData);
                                cmd.Done = true;
                                success = true;
                            }
                            catch (Exception)
                            {
                                payload.IsError = true;
                                cmd.Done = true;
                                success = true;
                                cont = RetVal = false;
                            }
                        }
                        // cont is false here only when SendAPDU threw. For commands [successful
                        // CardAccess, failed CardAccess with HaltOnError], the first sets RetVal
                        // true and the second stops the loop without changing it, so the provider
                        // is called again with the failed response.
                        if (cont)
                        {
                            if (cmd.CommandType == SmardCardCommandType.CardAccess && !Helpers.WasCommandSuccessful(cmd)) //failed card io
                            {
                                if (cmd.HaltOnError)
                                    cont = false;
                                else
                                    RetVal = true;
                            }
                            else
                                RetVal = true;
                        }
                        break;

                    case SmardCardCommandType.Command_General:
                        string tag;
                        string content;
                        // The message is split at the first colon, so "MOVE_ON:abc:d" gives tag
                        // "MOVE_ON" and content "abc:d"; a message with no colon is all tag.
                        if (cmd.Message.IndexOf(":") > -1)
                        {
                            tag = cmd.Message.Substring(0, cmd.Message.IndexOf(":"));
                            content = cmd.Message.Substring(cmd.Message.IndexOf(":") + 1, cmd.Message.Length - cmd.Message.IndexOf(":") - 1);
                        }
                        else
                        {
                            tag = cmd.Message;
                            content = String.Empty;
                        }

                        switch (tag)
                        {
                            // Only MOVE_ON acts; it asks for another provider round but does not
                            // mark the command done, and any other tag is ignored.
                            case "MOVE_ON":
                                RetVal = true;
                                break;
                        }
                        break;

                    // EndConversation and ProductionJobOK mark the payload done and set RetVal
                    // false, but later commands in the same list still run.
                    case SmardCardCommandType.EndConversation:
                        if (!String.IsNullOrEmpty(cmd.Message))
                            done = cmd.Message;
                        RetVal = false;
                        cmd.Done = true;
                        payload.IsDone = true;
                        break;
                    case SmardCardCommandType.ProductionJobOK:
                        if (!String.IsNullOrEmpty(cmd.Message))
                            done = cmd.Message;
                        RetVal = false;
                        cmd.Done = true;
                        payload.IsDone = true;
                        break;

                    // The error flag is not set when the message contains "NOT OP_SECURED" in any
                    // letter case or "non fatal" in any case, so "card NOT OP_SECURED" leaves
                    // IsError false; RetVal is not changed either way.
                    case SmardCardCommandType.Message_Error:
                        done = cmd.Message;
                        if (!done.ToUpper().Contains("NOT OP_SECURED") && !done.ToLower().Contains("non fatal"))
                            payload.IsError = true;
                        cmd.Done = true;
                        break;

                }
            }


            return RetVal;
        }


        /// <summary>
        /// UnTested is 0, so a new instance's _trusted field starts untested and the first Trusted
        /// read performs the check.
        /// </summary>
        private enum TrustState
        {
            UnTested=0,
            Untrusted=1,
            Trusted=2
        }
        /// <summary>
        /// On first use, checks that the executing assembly's file passes
        /// AuthenticodeTools.IsTrusted and that its AssemblyCompany attribute matches an expected
        /// string, ignoring case. Either result is cached for the instance's lifetime. Any
        /// exception, such as a missing company attribute making the index fail, returns false
        /// without caching, so the next read tests again.
        /// </summary>
        private bool Trusted
        {
            get 
            {
                try
                {
                    if (_trusted == TrustState.UnTested)
                    {
                        Assembly asm = Assembly.GetExecutingAssembly();
                        string pth = asm.Location;
                        AssemblyCompanyAttribute compAttrib = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0] as AssemblyCompanyAttribute;
                        if (OBMETRO.SigningHelpers.AuthenticodeTools.IsTrusted(pth) && compAttrib.Company.Equals("Northwind Labs/BRARIVEL", StringComparison.OrdinalIgnoreCase))
                            _trusted = TrustState.Trusted;
                        else
                            _trusted = TrustState.Untrusted;
                    }

                    return (_trusted == TrustState.Trusted);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// True when the licence extras contain "timeout=0s" in any case; every progress-form
        /// branch checks it, so when it is true no progress form is shown.
        /// </summary>
        private bool TimeoutDisabled
        {
            get { return OBMETRO.Licencing.Licence.Extras.ToLower().Contains("timeout=0s"); }
        }
        private bool _initialised;
        private string _userData;
        /// <summary>
        /// Static, so one station id is shared by all instances in the process.
        /// </summary>
        private static Guid _stationID = Guid.Empty;
        /// <summary>
        /// Loads the id from the registry settings on first use; when none is stored, a new GUID is
        /// generated and written back, so later runs reuse it. A stored value that is not a valid
        /// GUID makes the Guid constructor throw.
        /// </summary>
        internal static Guid StationID
        {
            get
            {
                if (_stationID==Guid.Empty)
                {
                    string id = Helpers.ReadStringSetting(REG_ROOT, null, "StationID", null);
                    if (!String.IsNullOrEmpty(id))
                        _stationID = new Guid(id);

                    if (_stationID.Equals(Guid.Empty))
                    {
                        _stationID = Guid.NewGuid();
                        Helpers.WriteStringSetting(REG_ROOT, null, "StationID", _stationID.ToString());
                    }
                }
                return _stationID;
            }
        }
        private TrustState _trusted;

        /// <summary>
        /// ReaderNames and ReaderIDs are built in the same _readers order, so index i of each
        /// describes the same reader when both are sent to RegisterStationAndReaders.
        /// </summary>
        private string[] ReaderNames
        {
            get
            {
                List<string> rdrs = new List<string>();
                for (int i = 0; i < _readers.Count; i++)
                {
                    rdrs.Add(_readers[i].Name);
                }
                return rdrs.ToArray();
            }
        }
        private Guid[] ReaderIDs
        {
            get
            {
                List<Guid> rdrs = new List<Guid>();
                for (int i = 0; i < _readers.Count; i++)
                {
                    rdrs.Add(_readers[i].ID);
                }
                return rdrs.ToArray();
            }
        }
        
        /// <summary>
        /// Computed once per instance as the MAC address, user domain and user name, joined by CR
        /// LF line breaks, and then cached.
        /// </summary>
        private string UserData
        {
            get
            {
                if (String.IsNullOrEmpty(_userData))
                    _userData = String.Format("{0}\r\n{1}\r\n{2}", Helpers.GetMACAddress(), System.Environment.UserDomainName, System.Environment.UserName);

                return _userData;
            }
        }
        public static RegisteredATR FindATRMatch(byte[] atr, uint protocol)
        {
            // Returns the first registered ATR that matches, in the order they were added:
            // management cards first, then online cards, then BRARIVEL cards. Put an ATR earlier in
            // SetupRegisteredATRs to give it priority.
            foreach (RegisteredATR RegATR in _registeredATRs)
            {
                if (RegATR.Matches(atr, protocol))
                {
                    return RegATR;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the ATR list in priority order for FindATRMatch: management-card ATRs, then
        /// online ATRs, then BRARIVEL ATRs. Null or empty entries are filtered from the online list
        /// only. Runs once in the static initialiser and again from SetRemoteUrl.
        /// </summary>
        private static List<RegisteredATR> SetupRegisteredATRs()
        {
            List<RegisteredATR> RetVal = new List<RegisteredATR>();

            //add management card atrs
            ManagementCard mgm = new ManagementCard();
            foreach (byte[] R in mgm.RegisteredATRs)
            {
                RetVal.Add(new RegisteredATR(R));
            }
            //add online atrs
            Online online = new Online();
            foreach (byte[] R in online.RegisteredATRs)
            {
                //should not have empty atr elements in the array really but let check
                if (R!=null && R.Length > 0)
                    RetVal.Add(new RegisteredATR(R));
            }
            //add brarivel atrs
            BRARIVELRead brarivel = new BRARIVELRead();
            foreach (byte[] R in brarivel.RegisteredATRs)
            {
                RetVal.Add(new RegisteredATR(R));
            }

            return RetVal;
        }

        /// <summary>
        /// Replaced as a whole list by SetRemoteUrl rather than changed in place, and the
        /// replacement affects every instance.
        /// </summary>
        private static List<RegisteredATR> _registeredATRs = SetupRegisteredATRs();

        /// <summary>
        /// Called during COM registration with a key under HKEY_CLASSES_ROOT for this class's
        /// CLSID. A missing CLSID or InprocServer32 key makes OpenSubKey return null, and the next
        /// call on it throws.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            // Strip off HKCR for the sub key.
            StringBuilder subKey = new StringBuilder(key);
            subKey.Replace(@"HKEY_CLASSES_ROOT\", "");
             
            // Open the CLSID\{guid} key for write access
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(subKey.ToString(),true);
 
            // And create the 'Control' key - 
            // this allows it to show up in 
            // the ActiveX control container 
            RegistryKey ctrl = k.CreateSubKey("Control");
            ctrl.Close();

            // Next create the CodeBase entry - needed if not strong named and GACced.
            RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
            inprocServer32.SetValue(@"CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            inprocServer32.Close();

            // Finally close the main key 
            k.Close();
            // The message box blocks registration until the user dismisses it.
            MessageBox.Show("Registered");
        }

        /// <summary>
        /// Reverses RegisterClass: removes the Control subkey and the CodeBase value, with
        /// throwOnMissing false, so entries that are already absent are not an error.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            // Strip off HKCR for the sub key.
            StringBuilder subKey = new StringBuilder(key);
            subKey.Replace(@"HKEY_CLASSES_ROOT\", "");

             // Open the CLSID\{guid} key for write access
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(subKey.ToString(),true);
            k.DeleteSubKey("Control", false);
            RegistryKey ctrl = k.OpenSubKey("InprocServer32", true);
            if (ctrl != null)
            {
                ctrl.DeleteValue("CodeBase", false);
                ctrl.Close();
            }
            k.Close();
            MessageBox.Show("UnRegistered");
        }

        #region ICSCSSmartCardAPI overrides
        /// <summary>
        /// Replaces any earlier _mgmtCard, even with an empty result, so an earlier management card
        /// stops counting when a later scan finds none. Returns false both when initialisation
        /// fails and when no reader holds an accepted card.
        /// </summary>
        public bool ReadManagementCard()
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            if (!Initialised)
                _initialised = Initialise();

            if (!Initialised)
                return false;

            _mgmtCard = ReadMgmCard();

            return (_mgmtCard != null && _mgmtCard.Length > 0);
        }
        /// <summary>
        /// Returns one entry per reader in _readers order, including readers with no card, whose
        /// entry holds only ReaderName; returns null when initialisation fails.
        /// </summary>
        public BRARIVELOpenData[] ReadAndSyncBRARIVELCards()
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            if (!Initialised)
                _initialised = Initialise();

            if (!Initialised)
                return null;

            // This method owns the progress form and closes it in finally. ReadAndSyncBRARIVELCard
            // sees the form is already set and does not make its own.
            if (!TimeoutDisabled)
            {
                _pf = new ProgressForm();
                _pf.Progress = "Reading and Syncing Cards";
                _pf.Show();
                Application.DoEvents();
            }

            try
            {
                List<BRARIVELOpenData> dataPayload = new List<BRARIVELOpenData>();
                foreach (SCReader rdr in _readers)
                {
                    BRARIVELOpenData dat = ReadAndSyncBRARIVELCard(rdr.Name);
                    dataPayload.Add(dat);
                }

                return dataPayload.ToArray();
            }
            finally
            {
                // TimeoutDisabled is checked again here; when it is true, no form was created and
                // _pf is only cleared.
                if (!TimeoutDisabled)
                    _pf.DelayedClose();

                _pf = null;
            }
        }
        /// <summary>
        /// Does not run Initialise itself: until another entry point has filled _readers, no reader
        /// is found and the result holds only ReaderName. Synchronises first and reads afterwards,
        /// so the read sees the card as left by the sync.
        /// </summary>
        public BRARIVELOpenData ReadAndSyncBRARIVELCard(string readerName)
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            bool tempPF = false;
            if (_pf == null && !TimeoutDisabled)
            {
                _pf = new ProgressForm();
                _pf.Progress = "Reading and Syncing Card";
                _pf.Show();
                Application.DoEvents();
                tempPF = true;
            }
            
            try
            {
                BRARIVELOpenData dat = new BRARIVELOpenData();
                dat.ReaderName = readerName;
                SCReader rdr = FindReaderByName(readerName);
                if (rdr != null)
                {
                    SCCard card = OpenCard(readerName);
                    if (card != null)
                    {
                        dat.CardPresent = true;
                        // A null serial or one under 16 bytes skips sync and read. For an 8-byte
                        // serial, UnknownCard true sets CardUnknown; otherwise CardTerminated is
                        // set.
                        if (card.SerialNumber == null || card.SerialNumber.Length < 16)
                        {
                            if (card.UnknownCard)
                                dat.CardUnknown = card.UnknownCard;
                            else
                                dat.CardTerminated = true;
                        }
                        else
                        {
                            dat.CardTerminated = false;

                            // SynchronisationSuccess is kept even when the read that follows fails
                            // or returns nothing.
                            dat.SynchronisationSuccess = SyncroniseCard(card, rdr, null);
                            OBMETRO.BRARIVEL.API.Data.DataPayload pay = ReadData(card, rdr);
                            if (pay != null)
                            {
                                dat.ReadSuccess = (pay.IsDone && !pay.IsError);
                                if (pay is BRARIVELPayload)
                                {
                                    BRARIVELPayload brarivel = (BRARIVELPayload)pay;
                                    if (brarivel.brarivelData != null)
                                    {
                                        // ReadSuccess and SynchronisationSuccess are already set
                                        // on dat at this point, because MakeDataFromPayload copies
                                        // them into the new object it returns.
                                        dat = MakeDataFromPayload(dat, brarivel); //fill in all the gubbins
                                    }
                                }
                            }
                        }
                        card.Close();
                    }
                    rdr.Close();
                }

                return dat;
            }
            finally
            {
                if (tempPF)
                {
                    _pf.DelayedClose();
                    _pf = null;
                }
            }
        }
        /// <summary>
        /// Unlike ReadAndSyncBRARIVELCards, this reuses a progress form that is already set and, in
        /// finally, closes and clears whichever form is set, so the per-reader calls below never
        /// create their own.
        /// </summary>
        public BRARIVELOpenData[] ReadBRARIVELCards()
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            if (!Initialised)
                _initialised = Initialise();

            if (!Initialised)
                return null;

            // No form is created when the timeout is disabled, but one that already exists is
            // still shown and updated.
            if (_pf == null && !TimeoutDisabled)
            {
                _pf = new ProgressForm();
            }
            if (_pf != null)
            {
                _pf.Progress = "Reading Cards.";
                _pf.Show();
                Application.DoEvents();
            }
            try
            {
                List<BRARIVELOpenData> dataPayload = new List<BRARIVELOpenData>();
                foreach (SCReader rdr in _readers)
                {
                    BRARIVELOpenData dat = ReadBRARIVELCard(rdr.Name);
                    dataPayload.Add(dat);
                }

                return dataPayload.ToArray();
            }
            finally
            {
                if (_pf != null)
                {
                    _pf.DelayedClose();
                    _pf = null;
                }
            }
        }
        /// <summary>
        /// Like ReadAndSyncBRARIVELCard but without the sync step, and likewise without running
        /// Initialise, so it relies on _readers having been filled by an earlier entry point.
        /// </summary>
        public BRARIVELOpenData ReadBRARIVELCard(string readerName)
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            bool tempPF = false;
            if (_pf == null && !TimeoutDisabled)
            {
                _pf = new ProgressForm();
                _pf.Progress = "Reading Card.";
                _pf.Show();
                Application.DoEvents();
                tempPF = true;
            }
            try
            {
                BRARIVELOpenData dat = new BRARIVELOpenData();
                dat.ReaderName = readerName;
                SCReader rdr = FindReaderByName(readerName);
                if (rdr != null)
                {
                    SCCard card = OpenCard(readerName);
                    if (card != null)
                    {
                        dat.CardPresent = true;
                        if (card.SerialNumber == null || card.SerialNumber.Length < 16)
                        {
                            if (card.UnknownCard)
                                dat.CardUnknown = card.UnknownCard; 
                            else
                                dat.CardTerminated = true;
                        }
                        else
                        {
                            dat.CardTerminated = false;
                            // SynchronisationSuccess is reported false because this path never
                            // contacts the sync service.
                            dat.SynchronisationSuccess = false;
                            OBMETRO.BRARIVEL.API.Data.DataPayload pay = ReadData(card, rdr);
                            if (pay != null)
                            {
                                dat.ReadSuccess = (pay.IsDone && !pay.IsError);
                                if (pay is BRARIVELPayload)
                                {
                                    BRARIVELPayload brarivel = (BRARIVELPayload)pay;
                                    if (brarivel.brarivelData != null)
                                    {
                                        dat = MakeDataFromPayload(dat, brarivel); //fill in all the gubbins
                                    }
                                }
                            }
                        }
                        card.Close();
                    }
                    rdr.Close();
                }

                return dat;
            }
            finally
            {
                if (tempPF)
                {
                    _pf.DelayedClose();
                    _pf = null;
                }
            }
        }
        /// <summary>
        /// Returns null when initialisation fails and otherwise the names in _readers order; after
        /// a successful initialisation the array can still be empty if every collected name was
        /// empty.
        /// </summary>
        public string[] GetReaderNames()
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            if (!Initialised)
                _initialised = Initialise();

            if (!Initialised)
                return null;

            List<string> names = new List<string>();

            try
            {
                // Any exception while copying is swallowed, returning the names gathered so far.
                if (_readers != null && _readers.Count > 0)
                {
                    foreach (SCReader rdr in _readers)
                        names.Add(rdr.Name);
                }
            }
            catch
            {
            }
            return names.ToArray();
        }
        /// <summary>
        /// The URL is stored statically on Online, so setting it affects every instance and the
        /// registered ATR list.
        /// </summary>
        public string RemoteUrl
        {
            get 
            {
                if (!Trusted)
                    throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

                return Online.Url; 
            }
            set 
            {
                if (!Trusted)
                    throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

                SetRemoteUrl(value);
            }
        }
        /// <summary>
        /// Order matters: the online ATRs are cleared and the URL changed before the ATR list is
        /// rebuilt, so the rebuilt list reads the online ATRs again after the URL change.
        /// </summary>
        internal static void SetRemoteUrl(string baseUrl)
        {
            Online.ClearATRs();
            Online.Url = baseUrl;
            _registeredATRs = SetupRegisteredATRs();
        }
        /// <summary>
        /// Preconditions are checked in order: Trusted, a management card serial of at least 10
        /// bytes, then a session token. An action other than APPLET_LOAD or APPLET_REMOVE, or an
        /// applet name not in _applets, returns false without contacting the service.
        /// </summary>
        private bool DoAppletActions(string action, string appletName)
        {
            bool RetVal = false;

            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            if (_mgmtCard == null || _mgmtCard.Length < 10)
                throw new Exception("You must read a management card first");

            if (_token.Equals(Guid.Empty))
                throw new Exception("You must get a list of applets first.");

            if (action.Equals("APPLET_LOAD",StringComparison.OrdinalIgnoreCase) || action.Equals("APPLET_REMOVE",StringComparison.OrdinalIgnoreCase))
            {
                Guid appletID = Guid.Empty;
                // The whole dictionary is scanned without stopping, so when two ids share a name,
                // the last one enumerated is used.
                foreach (Guid key in _applets.Keys)
                {
                    if (_applets[key].Equals(appletName, StringComparison.OrdinalIgnoreCase))
                        appletID = key;
                }

                if (!appletID.Equals(Guid.Empty))
                {
                    if (!TimeoutDisabled)
                    {
                        _pf = new ProgressForm();
                        _pf.Progress = "Reading and Syncing Cards";
                        _pf.Show();
                        Application.DoEvents();
                    }
                    try
                    {
                        Online onlineapi = new Online();
                        onlineapi.RegisterStationAndReaders(StationID, ReaderNames, ReaderIDs, UserData);
                        // The station is switched into the requested applet mode with the session
                        // token; when the service refuses, no card is touched and false is
                        // returned.
                        if (onlineapi.SetStationMode(StationID, _token.ToString(), action, appletID.ToString()))
                        {
                            foreach (SCReader rdr in _readers)
                            {
                                if (rdr != null)
                                {
                                    SCCard card = OpenCard(rdr.Name);
                                    if (card != null)
                                    {
                                        // RetVal is overwritten by each reader with a card, so the
                                        // result reflects the last such reader. For example,
                                        // reader A syncs successfully and reader B holds a card
                                        // with a short serial: the result is false. Readers
                                        // without a card leave RetVal unchanged.
                                        if (card.SerialNumber == null || card.SerialNumber.Length < 16)
                                        {
                                            RetVal = false;
                                        }
                                        else
                                        {
                                            // Passes the already registered, mode-switched Online
                                            // object, so SyncroniseCard does not create a fresh
                                            // one.
                                            RetVal = SyncroniseCard(card, rdr, onlineapi);
                                        }
                                        card.Close();
                                    }
                                }
                            }
                            // Returns the station to "none" mode after the loop, so later syncs
                            // are not treated as applet actions.
                            onlineapi.SetStationMode(StationID, _token.ToString(), "none", String.Empty);
                        }
                    }
                    finally
                    {
                        if (_pf != null)
                        {
                            _pf.DelayedClose();
                            _pf = null;
                        }
                    }
                }
            }
            return RetVal;
        }
        /// <summary>
        /// Loads the named applet onto each card present, through DoAppletActions with APPLET_LOAD.
        /// </summary>
        public bool DeployApplet(string appletName)
        {
            return DoAppletActions("APPLET_LOAD", appletName);
        }
        /// <summary>
        /// Removes the named applet from each card present, through DoAppletActions with
        /// APPLET_REMOVE.
        /// </summary>
        public bool UnDeployApplet(string appletName)
        {
            return DoAppletActions("APPLET_REMOVE", appletName);
        }
        /// <summary>
        /// The service answers the session token first, then one "id:name" entry per applet the
        /// management card's user may deploy; an empty answer leaves no token and no applets.
        /// </summary>
        public string[] GetAvailableApplets(string userName, string password)
        {
            if (!Trusted)
                throw new UnauthorizedAccessException("The BRARIVEL go smart API is not a validated.");

            // The password is encoded with Helpers.EncodePasswordToBase64 before it is sent;
            // _mgmtCard is sent as it stands, so ReadManagementCard should run first.
            string[] answer = new Online().SelectApplets(_mgmtCard, StationID, userName, Helpers.EncodePasswordToBase64(password));
            // The token and applet list are reset before the answer is parsed, so a null or empty
            // answer also discards the previous session.
            _token = Guid.Empty;
            _applets.Clear();
            if (answer != null && answer.Length > 0)
            {
                _token = new Guid(answer[0]);
                // Each entry is split at its first colon: "{id}:Site Access" maps that GUID to
                // "Site Access", and a name may contain further colons. A repeated id keeps the
                // later name, and an entry with no colon or a malformed GUID throws.
                for (int i = 1; i < answer.Length; i++)
                    _applets[new Guid(answer[i].Substring(0, answer[i].IndexOf(':')))] = answer[i].Substring(answer[i].IndexOf(':') + 1);
            }
            return new List<string>(_applets.Values).ToArray();
        }
        public string LastError
        {
            get { return _lastError; }
        }
        /// <summary>
        /// Reports the first three version parts of the executing assembly, so a version a.b.c.d is
        /// returned as "a.b.c".
        /// </summary>
        public string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }
        #endregion
    }
}
