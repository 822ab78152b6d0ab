/*
 * Moves data between the database and a set of fingerprint readers reached by IP address and port.
 * The static reader list is loaded when the type is first used, from readers flagged as entry or
 * exit. Every per-reader loop takes its readers from that list, builds a connection object per
 * reader, acts only when it reports initialised, and closes its table in a finally block.
 * Timesheet collection pulls event logs into CSV files, loads them into an event table, archives
 * them, and turns the events into sign-in and sign-out time rows. User sync pushes users with two
 * templates and a computed access flag to the readers, and a static map caches reader user ids by
 * user guid.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Objects.SqlClient;
using System.Linq;
using System.Windows;
using System.Deployment.Internal;
using System.Windows.Controls;
using System.Data.Objects;
using System.Security.Cryptography;
using System.IO;

namespace TelviVia.Utils
{
    /// <summary>
    /// All members are static, so the reader list, the force-sync flag, the running flag and the id
    /// cache are shared by every caller of this class.
    /// </summary>
    class FPreaders
    {
        /// <summary>
        /// Filled by UpdateReaderList on first use of the type; that method also reassigns this
        /// field, so a later call changes the list that all the loops below iterate.
        /// </summary>
        private static List<tblReader> activeReaders = FPreaders.UpdateReaderList();
        /// <summary>
        /// Passed to the exception type, together with force_sync, when a reader download returns
        /// an error code.
        /// </summary>
        private static Boolean showSyncErr = TelviVia.Properties.Settings.Default.ForceExceptionDisplay;
        /// <summary>
        /// Read once when the type initialises, so a later change to the setting is not seen by
        /// this field.
        /// </summary>
        private static Boolean m_LogDebugMessages = Properties.Settings.Default.LogDebugMessages;
        /// <summary>
        /// Set when a reader returns an error while adding or updating a user, or when a sync
        /// leaves some reader unsynced. It makes both sync methods run on their next call even
        /// before the interval has passed, and it is cleared when a sync reaches every active
        /// reader.
        /// </summary>
        private static Boolean ForceReaderSync = false;
        /// <summary>
        /// While true, a further call to UpdateTimesheets only logs a line and returns 0.
        /// </summary>
        private static Boolean is_GetTimesheetRunning = false;
        /// <summary>
        /// Maps a user guid to that user's reader user id. It is filled from a reader's full user
        /// list during the first token import, from token-table hits and from newly generated ids.
        /// </summary>
        private static Dictionary<Guid, string> maUserIdList = new Dictionary<Guid, string>();

        /// <summary>
        /// Unpacks the reader row into the connection arguments of the overload below.
        /// </summary>
        public static MorphoMACI InitFP_Reader(tblReader reader)
        {
            return InitFP_Reader(reader.IPAddress, (int)reader.Port, reader.id, reader.name);
        }

        /// <summary>
        /// Only constructs the connection object; whether it connected is read afterwards from
        /// StateInitialised.
        /// </summary>
        public static MorphoMACI InitFP_Reader(string ip_Address, int port_Address, Guid reader_guid, string readerName = "")
        {
            return new MorphoMACI(ip_Address, port_Address, reader_guid, readerName);
        }


        /// <summary>
        /// Returns labels for the readers that failed to initialise, made of the trimmed name, a
        /// space and the trimmed IP in brackets, e.g. 'Gate 1 ' becomes 'Gate 1 [' + IP + ']'. An
        /// empty list means every active reader initialised, or that there are none.
        /// </summary>
        public static List<string> InitFP_Readers()
        {
            List<string> returnList = new List<string>();
            List<tblReader> allReaders = activeReaders;

            foreach (var r in allReaders)
            {
                MorphoMACI ma = InitFP_Reader(r);
                if (!ma.StateInitialised)
                {
                    returnList.Add(r.name.Trim() + " [" + r.IPAddress.Trim() + "]");
                }
            }

            return returnList;
        }


        /// <summary>
        /// Rebuilds the reader list from the database, keeping only readers marked as entry or
        /// exit, ordered by MachineID. It stores the result in the static field as well as
        /// returning it.
        /// </summary>
        public static List<tblReader> UpdateReaderList()
        {
            List<tblReader> returnList = new List<tblReader>();
            SoldarixEntities se = new SoldarixEntities();

            // The query is deferred and runs when the loop below enumerates it; copying the rows
            // into a list detaches the result from the query.
            var readers = se.tblReaders.Where(x => x.IsEntry || x.IsExit).OrderBy(x => x.MachineID);
            foreach (tblReader tr in readers)
            {
                returnList.Add(tr);
            }
            // Reassigning the field replaces the list object, so a loop that is already running
            // keeps iterating the old one.
            activeReaders = returnList;

            return returnList;
        }


        /// <summary>
        /// Runs one collection cycle and returns 0, or the code of the stage that failed. The
        /// stages are: fetch the logs from every active reader into the save folder, delete them on
        /// readers whose fetch returned a file name, load every CSV in that folder into the event
        /// table, then post the events as time rows.
        /// </summary>
        public static short UpdateTimesheets()
        {
            short return_status = 0;

            HelperMethods.UpdateLogFile("UpdateTimesheets: Updating time logs from reader...");

            // A call made while a cycle is already in progress logs the skip and returns 0.
            if (!is_GetTimesheetRunning)
            {
                try
                {
                    is_GetTimesheetRunning = true;
                    int counter = 0;
                    // An empty string means the folder could not be created; see
                    // GetLogFileSavePath.
                    String savePath = FPreaders.GetLogFileSavePath();

                    if (savePath != "")
                    {
                        //Get the log backups from all the readers
                        foreach (tblReader tr in activeReaders)
                        {
                            // Readers that do not initialise are not counted and not closed; they
                            // make the cycle end with the retrieve-all error below.
                            MorphoMACI ma = new MorphoMACI(tr.IPAddress, (int)tr.Port, tr.id, tr.name);
                            if (ma.StateInitialised)
                            {
                                try
                                {
                                    // The log file lands in savePath. Events are deleted on the
                                    // reader only after a non-empty file name comes back, so a
                                    // failed fetch leaves them on the reader for the next cycle.
                                    String FileOnMA = ma.MA_GetTimesheetLogs(savePath, "");
                                    if (FileOnMA != "")
                                    {
                                        ma.MA_DeleteEventLogs();
                                    }
                                    // Counts initialised readers. An exception from the fetch or
                                    // the delete leaves the method entirely, after the finally
                                    // blocks close the table and reset the running flag.
                                    counter++;
                                }
                                finally
                                {
                                    ma.MA_TableClose();
                                }
                            }
                        }

                        // With no active readers the folder is not read at all.
                        if (activeReaders.Count() == 0)
                        {
                            return_status = Constants.MA_ERR_NO_ACTIVE_READERS;
                        }
                        else if (activeReaders.Count() == counter)
                        {
                            // Files are loaded only when every active reader was read. For
                            // example, 3 active readers with a count of 2 give the retrieve-all
                            // error, and any CSV files stay in the folder for a later cycle.
                            if (AddLogEventsFromLogFiles(savePath))
                            {
                                // The posting stage's code becomes the result; that stage returns
                                // 0 when event processing is switched off in the settings.
                                return_status = PostEventLogsToTimesheet();
                            }
                            else
                            {
                                return_status = Constants.MA_ERR_PROCESSING_LOG_FILE;
                            }
                        }
                        else
                        {
                            return_status = Constants.MA_ERR_UNABLE_TO_RETRIEVE_EVENTS_FROM_ALL_READERS;
                        }
                    }
                    else
                    {
                        return_status = Constants.MA_ERR_INVALID_EVENT_LOG_PATH;
                    }

                    // The box is modal, so the running flag stays set until the user dismisses it.
                    if (return_status != 0)
                    {
                        MessageBox.Show("An error has occured while processing timesheet from the fingerprint reader. Please call Syrovex Support for assistance.", "Error (" + return_status + ")", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                finally
                {
                    // Reset in finally so that an exception from a reader or the database does not
                    // make every later cycle skip.
                    is_GetTimesheetRunning = false;
                }
            }
            else
                HelperMethods.UpdateLogFile("UpdateTimesheets: Called but process already running...skipping");

            return return_status;
        }



        /// <summary>
        /// Loads every *.csv file directly inside the folder, not in subfolders. A failing file
        /// does not stop the others, but the result is false if any file failed. An empty folder
        /// gives true.
        /// </summary>
        private static Boolean AddLogEventsFromLogFiles(String logFilePath)
        {
            Boolean status = true;
            String[] logFiles = Directory.GetFiles(logFilePath, "*.csv", System.IO.SearchOption.TopDirectoryOnly);

            foreach (String logFile in logFiles)
            {
                if (AddLogEventsFromFile(logFile) != 0)
                {
                    status = false;
                }
            }

            return status;
        }


        /// <summary>
        /// Upserts one CSV file into the event table, keyed by reader name and event time, then
        /// saves it and archives the file if every step succeeded. A read exception stops
        /// processing at that line, but rows already staged are still saved by the separate save
        /// block.
        /// </summary>
        private static short AddLogEventsFromFile(String logFile)
        {
            SoldarixEntities se = new SoldarixEntities();
            short return_status = 0;
            // The reader name is derived by the helper from the file name, without its extension,
            // and '_'. Every row from this file is stored under that name.
            String reader_name = HelperMethods.Substring(Path.GetFileNameWithoutExtension(logFile), 0, "_");
            int linecounter = 0;

            if (m_LogDebugMessages)
            {
                HelperMethods.UpdateLogFile("AddLogEventsFromFile: Processing log file: " + logFile);
            }

            if (File.Exists(logFile))
            {
                try
                {
                    using (StreamReader file = new StreamReader(logFile))
                    {
                        String line;
                        String[] arrayLine;
                        DateTime event_datetime;
                        Boolean eventAdd = true;
                        tblEventLog el;

                        Char[] charSeparators = new Char[] { ',' };
                        // Each line is one event and no header line is skipped; a time field that
                        // is not a date makes Convert.ToDateTime throw, which ends processing of
                        // this file.
                        while ((line = file.ReadLine()) != null)
                        {
                            linecounter++;
                            // A plain comma split; the fields are read at fixed index constants,
                            // so a line with too few fields throws IndexOutOfRangeException.
                            arrayLine = line.Split(charSeparators);
                            event_datetime = Convert.ToDateTime(arrayLine[Constants.MA_FIELD_EVENT_TIME]);
                            // A row with the same time and reader is updated in place rather than
                            // added, so re-reading a file already loaded in this cycle does not
                            // duplicate its events.
                            el = se.tblEventLogs.FirstOrDefault(d => d.event_date == event_datetime && d.reader_name == reader_name);
                            if (el == null)
                            {
                                el = new tblEventLog { };
                                eventAdd = true;
                            }
                            else
                            {
                                eventAdd = false;
                            }

                            el.reader_name = reader_name;
                            el.event_date = event_datetime;
                            el.event_type = arrayLine[Constants.MA_FIELD_EVENT_TYPE];
                            el.event_status = arrayLine[Constants.MA_FIELD_STATUS];
                            el.ident_type = arrayLine[Constants.MA_FIELD_MATCH_TYPE];
                            el.user_reader_id = arrayLine[Constants.MA_FIELD_ID];
                            // Resolves the reader's user id through the cache and the token table;
                            // the result is Guid.Empty when neither knows the id.
                            el.user_guid = GetUserGuidFromTokenId(se, el.user_reader_id);
                            // Keeps the tail of the raw line, starting one character past the
                            // index the helper returns for ',' with a count of 5.
                            el.event_CSV = line.Substring(HelperMethods.IndexOfNth(line, ',', 5) + 1);

                            // Only new rows are attached; rows found by the query are already
                            // tracked by the context, so their changes are saved without an add.
                            if (eventAdd)
                                se.tblEventLogs.AddObject(el);

                            // A row with a reader id but no known user is still stored, with
                            // Guid.Empty, and the posting query filters it out.
                            if (el.user_reader_id.Length > 0 && el.user_guid == Guid.Empty)
                            {
                                new SoldarixException("AddLogEventsFromFile: error unable to lookup user guid on reader in event log file: " + logFile + ", at line " + linecounter + " for reader id " + el.user_reader_id, false, true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends reading this file, but control falls through to the save
                    // below, so events parsed before the failing line are still stored.
                    HelperMethods.UpdateLogFile(String.Format("AddLogEventsFromFile Exception - {0} - {1} - {2}", ex.Message, ex.InnerException, ex.StackTrace));
                    new SoldarixException("AddLogEventsFromFile: Exception error processing event log file: " + logFile + ", at line " + linecounter, ex, false, true);
                    return_status = Constants.MA_ERR_PROCESSING_LOG_FILE;
                }

                //Persist all changes
                try
                {
                    // Inserts and updates for the whole file go to the database in this single
                    // call.
                    se.SaveChanges();
                }
                catch (Exception ex)
                {
                    HelperMethods.UpdateLogFile(String.Format("AddLogEventsFromFile Exception SaveChanges - {0} - {1} - {2}", ex.Message, ex.InnerException, ex.StackTrace));
                    return_status = Constants.MA_ERR_PROCESSING_LOG_FILE;
                }
            }
            else
            {
                new SoldarixException("AddLogEventsFromFile: Unable to find event log file: " + logFile, false, true);
                return_status = Constants.MA_ERR_LOG_FILE_NOT_FOUND;
            }

            // Only when reading and saving both succeeded; otherwise the file stays in the folder
            // and is read again in the next cycle.
            if (return_status == 0)
            {
                //Archive the log file
                return_status = ArchiveEventLogFile(logFile);
            }

            return return_status;
        }

        //This method takes the events logs and converts them into timesheet records
        private static short PostEventLogsToTimesheet()
        {
            // Declared outside the try so that the catch can report the event that was being
            // processed when the failure happened.
            tblEventLog lastEvent = null;
            // With processing switched off, the events stay in the table and the method returns 0.
            if (!Properties.Settings.Default.ProcessEventLogs)
            {
                return 0;
            }

            SoldarixEntities se = new SoldarixEntities();
            tblUser tu = new tblUser();
            short return_status = 0;

            try
            {
                // Every new time row takes its device and location from the first PC row. An empty
                // table makes First throw, and the catch then returns the posting error.
                tblPC pc = se.tblPCs.First();
                int device_id = pc.device_id;
                int location_id = pc.location_id;
                Guid current_user_guid = Guid.Empty;

                if (m_LogDebugMessages)
                {
                    HelperMethods.UpdateLogFile("PostEventLogsToTimesheet: Getting list of event from tblEventLogs");
                }

                // Only events with status 'OK' and a resolved user are posted. They are sorted by
                // user and then by time, so the user lookup below runs once per user and each
                // user's events are replayed in order.
                List<tblEventLog> events = se.tblEventLogs.Where(x => x.event_status == "OK" && x.user_guid != Guid.Empty).OrderBy(x => x.user_guid).ThenBy(x => x.event_date).ToList();

                if (m_LogDebugMessages)
                {
                    HelperMethods.UpdateLogFile("PostEventLogsToTimesheet: Event logs to process :" + events.Count);
                }

                foreach (tblEventLog el in events)
                {
                    lastEvent = el;

                    //Lookup the user when the events move on to the next user
                    if (el.user_guid != current_user_guid)
                    {
                        if (m_LogDebugMessages)
                        {
                            HelperMethods.UpdateLogFile(String.Format("PostEventLogsToTimesheet 1: Processing event: {0}, {1}, {2}, {3}", el.event_type, el.user_reader_id, el.user_guid, el.event_date));
                        }

                        // Because of the sort, a change of guid means a new user, and the row
                        // loaded here is reused for that user's later events. SingleOrDefault
                        // throws if two user rows share the guid.
                        tu = se.tblUsers.SingleOrDefault(u => u.user_guid == el.user_guid);
                        if (tu == null)
                        {
                            if (m_LogDebugMessages)
                            {
                                HelperMethods.UpdateLogFile(String.Format("PostEventLogsToTimesheet 2: Processing event: {0}, {1}, {2}, {3}", el.event_type, el.user_reader_id, el.user_guid, el.event_date));
                            }
                            new SoldarixException("PostEventLogsToTimesheet: Event user id [" + el.user_guid + "] not found in user table",
                                new ApplicationException("Event: " + el.reader_name + " : " + el.event_date + " : " + el.event_type + " : " + el.event_status + " : " + el.ident_type + " : " + el.user_reader_id + " : " + el.event_CSV), false, true);
                            // current_user_guid is left unchanged, so each following event of this
                            // unknown user repeats the lookup and is skipped as well.
                            continue;
                        }
                        current_user_guid = el.user_guid;
                    }

                    if (m_LogDebugMessages)
                    {
                        HelperMethods.UpdateLogFile(String.Format("PostEventLogsToTimesheet: Processing event: {0}, {1}, {2}, {3}", el.event_type, el.user_reader_id, el.user_guid, el.event_date));
                    }

                    // Sign-in events open a time row and sign-out events close open rows; any
                    // other event type is reported through a constructed, unthrown exception and
                    // ignored.
                    switch (el.event_type)
                    {
                        case Constants.MA_EVENT_TYPE_SIGNIN:
                            AddTimesheet(se, tu, device_id, location_id, el.event_date);
                            break;
                        case Constants.MA_EVENT_TYPE_SIGNOUT:
                            AddTimesheetLogout(se, tu, device_id, location_id, el.event_date);
                            break;
                        default:
                            new SoldarixException("PostEventLogsToTimesheet: Unknown event " + el.event_type + " at " + el.event_date + " for user " + tu.first_name + " " + tu.last_name + " not handled", false, true);
                            break;
                    }
                }

                // Empties the whole event table, including the rows that were not 'OK' or had no
                // user and so were not posted. The store command runs at once, separately from the
                // context's pending changes.
                se.ExecuteStoreCommand("TRUNCATE TABLE tblEventLogs");
                se.SaveChanges();
                // Reached only when nothing above threw; after an exception the event table keeps
                // its rows for the next cycle.
                ClearExpiredLogins(se);
            }
            catch (Exception ex)
            {
                String event_info = "Event: null";
                if (lastEvent != null)
                {
                    event_info = String.Format("Event: {0}, {1}, {2}, {3}", lastEvent.user_reader_id, lastEvent.user_guid, lastEvent.event_type, lastEvent.event_date);
                }
                new SoldarixException("PostEventLogsToTimesheet Exception - " + event_info, ex, true, true);
                HelperMethods.UpdateLogFile(String.Format("PostEventLogsToTimesheet Exception - {0}:\nexception - {1} - {2} - {3}", event_info, ex.Message, ex.InnerException, ex.StackTrace));
                // A non-zero result makes UpdateTimesheets show its warning box.
                return_status = Constants.MA_ERR_POSTING_EVENT_LOGS;
            }

            if (m_LogDebugMessages)
            {
                HelperMethods.UpdateLogFile(String.Format("PostEventLogsToTimesheet: return status: {0}", return_status));
            }
            return return_status;
        }

        /// <summary>
        /// Closes the user's open time rows on this device at a sign-out time. First, rows that
        /// start or end at that instant are deleted so that a replayed event does not stack. Next,
        /// the open rows are walked oldest first. Each row except the newest is closed at its own
        /// sign-in if its span would exceed MaxWorkingHours. The first remaining row receives the
        /// sign-out, and any rows after it are closed at their sign-in. If no row received the
        /// sign-out, a zero-length row is created.
        /// </summary>
        private static void AddTimesheetLogout(SoldarixEntities se, tblUser tu, int device_id, int location_id, DateTime eventLogoutDateTime)
        {
            double maxWorkingHours = Properties.Settings.Default.MaxWorkingHours;
            Boolean logoutSet = false;

            try
            {
                //Remove the time entries already recorded for this event
                var duplicates = tu.tblTimes.Where(t => (t.login_date == eventLogoutDateTime || t.logoff_date == eventLogoutDateTime) && t.device_id == device_id);
                // The matching rows are removed and saved before the open rows are read, so a
                // removed row cannot be picked up again below.
                if (duplicates.Count() > 0)
                {
                    // The matches are copied to a list first, because deleting an object removes
                    // it from the user's collection that the query enumerates.
                    foreach (tblTime tt in new List<tblTime>(duplicates))
                    {
                        se.tblTimes.DeleteObject(tt);
                    }
                    se.SaveChanges();
                }

                //Sign out the open time entries, older entries beyond the working hours are closed at their sign in time
                List<tblTime> openTimes = tu.tblTimes.Where(t => t.logoff_date == null && t.login_date < eventLogoutDateTime && t.device_id == device_id).OrderBy(t => t.login_date).ToList();
                int counter = 0;
                // The open rows are those with no logoff_date and a sign-in strictly before the
                // sign-out, so a row opened at exactly the sign-out time is left open.
                foreach (tblTime tt in openTimes)
                {
                    counter++;
                    try
                    {
                        if (!logoutSet)
                        {
                            // The length check skips the last row, so the newest open row can
                            // always take the sign-out. Example: with a maximum of 12 hours and a
                            // sign-out at 18:00, a row opened at 08:00 the previous day spans 34
                            // hours and is closed at 08:00, and a row opened today at 09:00 gets
                            // 18:00.
                            if (openTimes.Count > 1 && counter < openTimes.Count)
                            {
                                TimeSpan worked = eventLogoutDateTime.Subtract(tt.login_date);
                                if (worked.TotalHours > maxWorkingHours)
                                {
                                    tt.logoff_date = tt.login_date;
                                    continue;
                                }
                            }
                            tt.logoff_date = eventLogoutDateTime;
                            logoutSet = true;
                        }
                        else
                        {
                            // Once one row holds the sign-out, any newer open rows are closed at
                            // their own sign-in and so have zero length.
                            tt.logoff_date = tt.login_date;
                        }
                    }
                    finally
                    {
                        // Runs for every visited row, including rows left through continue.
                        tt.logoff_gps_latitude = 0;
                        tt.logoff_gps_longitude = 0;
                    }
                }
                se.SaveChanges();

                // A sign-out with nothing open becomes a row that opens and closes at the same
                // instant, so the event still shows in the timesheet.
                if (!logoutSet)
                {
                    AddTimesheet(se, tu, device_id, location_id, eventLogoutDateTime, eventLogoutDateTime);
                    new SoldarixException("GetTimes: User " + tu.first_name + " " + tu.last_name + " (" + tu.user_guid + ") signed out at " + eventLogoutDateTime + " but no sign in record found", false, false);
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown, so the caller moves on to the next
                // event.
                new SoldarixException("AddTimesheetLogout", ex, true, true);
                HelperMethods.UpdateLogFile(String.Format("AddTimesheetLogout: exception - {0} - {1} - {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }

        /// <summary>
        /// Creates one time row for the user at login_date on this device, closed at logoff_date
        /// when one is given. Any existing row with the same sign-in time on this device is deleted
        /// first, so a replayed sign-in replaces its row instead of duplicating it. The GPS fields
        /// are set to zero.
        /// </summary>
        private static void AddTimesheet(SoldarixEntities se, tblUser tu, int device_id, int location_id, DateTime login_date, DateTime? logoff_date = null)
        {
            try
            {
                //Remove the time entries already recorded for this sign in
                var duplicates = tu.tblTimes.Where(t => t.login_date == login_date && t.device_id == device_id);
                // Same copy-then-delete pattern as in AddTimesheetLogout; the deletions are saved
                // before the new row is built.
                if (duplicates.Count() > 0)
                {
                    foreach (tblTime tt in new List<tblTime>(duplicates))
                    {
                        se.tblTimes.DeleteObject(tt);
                    }
                    se.SaveChanges();
                }

                tblTime newTime = new tblTime();
                newTime.time_guid = Guid.NewGuid();
                newTime.user_guid = tu.user_guid;
                newTime.supplier_guid = tu.supplier_guid;
                newTime.login_date = login_date;
                newTime.login_gps_latitude = 0;
                newTime.login_gps_longitude = 0;
                newTime.device_id = device_id;
                newTime.location_id = location_id;
                newTime.user_type_id = tu.user_type_id;
                // With no tblCSC row, the visit type comes from a new, empty tblBRARIVEL.
                newTime.visit_type_id = tu.tblCSC.DefaultIfEmpty(new tblBRARIVEL()).First().visit_type_id;
                // The logout path passes logoff_date, which gives a row that opens and closes at
                // the same instant.
                if (logoff_date.HasValue)
                {
                    newTime.logoff_date = logoff_date;
                    newTime.logoff_gps_latitude = 0;
                    newTime.logoff_gps_longitude = 0;
                }
                se.tblTimes.AddObject(newTime);
                // Each new row is saved at once, so a failure later in the cycle does not remove
                // it.
                se.SaveChanges();
            }
            catch (Exception ex)
            {
                new SoldarixException("AddTimesheet", ex, true, true);
                HelperMethods.UpdateLogFile(String.Format("AddTimesheet: exception - {0} - {1} - {2}", ex.Message, ex.InnerException, ex.StackTrace));
            }
        }

        /// <summary>
        /// When the first PC row enables automatic sign-out, closes every open time row of any user
        /// and device whose sign-in is at least 24 hours before now. The sign-out is set one hour
        /// after the sign-in; for example, a row opened at 07:00 and still open 25 hours later is
        /// closed at 08:00 on its first day.
        /// </summary>
        private static void ClearExpiredLogins(SoldarixEntities se)
        {
            tblPC pc = se.tblPCs.First();
            if (pc.automatic_sign_out)
            {
                // Local time, the same clock that DateTime.Now gives for the other sign-in and
                // sign-out comparisons in this class.
                DateTime expiredLoginDateTime = DateTime.Now.AddHours(-24);
                foreach (var x in se.tblTimes.Where(t => t.logoff_date == null && t.login_date <= expiredLoginDateTime))
                {
                    x.logoff_date = x.login_date.AddHours(1);
                }
                se.SaveChanges();
            }
        }

        /// <summary>
        /// Passes the configured event-log path through the helper's expansion and makes sure the
        /// folder exists. It returns an empty string when the folder cannot be created, which
        /// UpdateTimesheets reports as an invalid path.
        /// </summary>
        public static String GetLogFileSavePath()
        {
            String logPath = TelviVia.Properties.Settings.Default.MA_EventLogPath;
            logPath = HelperMethods.ExpandPath(logPath);

            if (!HelperMethods.CreateFolder(logPath))
            {
                logPath = "";
            }
            
            return logPath;
        }

        /// <summary>
        /// Wraps the single file name in an array for the overload below.
        /// </summary>
        public static short ArchiveEventLogFile(String logFilename)
        {
            return ArchiveEventLogFile(new String[] { logFilename });
        }

        /// <summary>
        /// Moves each file into Archive/&lt;yyyy-MM&gt; beside it, taking the month from the file's
        /// creation time and replacing any archived file with the same name. The status is
        /// overwritten for each file, so the result reflects the last file that set it. It stays -1
        /// for an empty array or when no archive folder could be made, and any exception gives the
        /// archiving error.
        /// </summary>
        public static short ArchiveEventLogFile(String[] logFilenamesWithPath)
        {
            short return_status = -1;
            try
            {
                foreach (String logFilename in logFilenamesWithPath)
                {
                    String fPath = Path.GetDirectoryName(logFilename);
                    String fName = Path.GetFileName(logFilename);

                    if (File.Exists(logFilename))
                    {
                        DateTime dCreated = File.GetCreationTime(logFilename);
                        String subFolder = dCreated.ToString("yyyy-MM");

                        String newFileLocation = Path.Combine(fPath, "Archive", subFolder);
                        if (HelperMethods.CreateFolder(newFileLocation)) {
                            String newFilename = Path.Combine(newFileLocation, fName);
                            // Equal paths mean the file already sits in its archive folder; it is
                            // not moved and so still exists, which gives the archiving error.
                            if (logFilename != newFilename)
                            {
                                //Delete the old file if exists
                                if (File.Exists(newFilename))
                                {
                                    // File.Move throws when the target exists, so an earlier
                                    // archive with the same name is deleted first.
                                    File.Delete(newFilename);
                                }

                                //move the file
                                File.Move(logFilename, newFilename);
                            }
                            // Success is judged by the source file no longer existing.
                            return_status = File.Exists(logFilename) ? Constants.MA_ERR_ARCHIVING_LOG_FILE : Constants.MA_OK;
                        }
                    }
                    else
                    {
                        return_status = Constants.MA_ERR_LOG_FILE_NOT_FOUND;
                    }
                }
            }
            catch
            {
                return_status = Constants.MA_ERR_ARCHIVING_LOG_FILE;
            }
            return return_status;
        }


        /// <summary>
        /// Pushes one user to every active reader and returns true when each of them accepted it.
        /// When either template argument is null, both are loaded from the user's stored
        /// fingerprints; without two usable templates nothing is sent and false is returned. A
        /// reader that does not initialise counts as a failure but leaves the force-sync flag
        /// alone, while a reader that returns an error code sets it.
        /// </summary>
        public static Boolean AddUpdateUserOnAllTerminals(tblUser userRec, int location_id, Boolean check_brarivel_expiry, BasicFP fp1, BasicFP fp2)
        {
            int counter = 0;

            //Lookup the finger template in object if not already set
            if (fp1 == null || fp2 == null)
            {
                if (!GetUserFPInfo(userRec, out fp1, out fp2))
                {
                    // no fingerprint info available for this user.
                    return false;
                }
            }

            //Get the list of active readrs
            List<tblReader> allReaders = activeReaders;

            //Process adding the user one by one to the reader
            foreach (var r in allReaders)
            {
                MorphoMACI ma = new MorphoMACI(r.IPAddress, (int)r.Port, r.id, r.name);
                try
                {
                    if (ma.StateInitialised)
                    {
                        short status = AddUpdateUserOnTerminal(ma, userRec, location_id, check_brarivel_expiry, fp1, fp2);

                        if (status != 0)
                        {
                            String msg = "Error [" + status + "], unable to add/update user details on fingerprint reader " + r.name + ". Will attempt operation again at the next sync cycle";
                            new SoldarixException(msg, new ApplicationException("User " + userRec.first_name + " " + userRec.last_name + " (" + userRec.user_guid.ToString() + ")"), true, true);
                            ForceReaderSync = true;
                        }
                        else
                        {
                            counter++;
                        }
                    }
                }
                finally
                {
                    // Closed even when the reader did not initialise; the other loops close only
                    // inside the initialised branch.
                    ma.MA_TableClose();
                }
            }

            // With no active readers this compares 0 with 0 and returns true.
            return allReaders.Count() == counter;
        }


        /// <summary>
        /// Replaces one user on one open reader. It computes the access flag for the location, gets
        /// or creates the user's reader id, deletes that id on the reader, then adds the record
        /// with both templates. It returns 0, the no-fingerprint code, or the reader's error code
        /// from the delete or the add.
        /// </summary>
        public static short AddUpdateUserOnTerminal(MorphoMACI ma, tblUser userRec, int location_id, Boolean check_brarivel_expiry, BasicFP fp1, BasicFP fp2)
        {
            short status;
            // Treated as an unset expiry.
            DateTime dtNullDate = DateTime.MinValue;
            Boolean access_level_bool;

            //Lookup the finger template in object if not already set
            if (fp1 == null || fp2 == null)
            {
                if (!GetUserFPInfo(userRec, out fp1, out fp2))
                {
                    return Constants.MA_ERR_NO_FP_FOUND;
                }
            }

            // A user who is not linked to this location is still written to the reader, with
            // access turned off.
            tblUserLocation ul = userRec.tblUserLocations.FirstOrDefault(d => d.location_id == location_id);
            if (ul == null)
            {
                access_level_bool = false;
            }
            else
            {
                // Takes the first tblCSC row, or a new tblBRARIVEL when there is none, and reads
                // its valid_until.
                DateTime? brarivel_expiry = userRec.tblCSC.DefaultIfEmpty(new tblBRARIVEL()).First().valid_until;
                // Access needs an online user, the inducted and job-safety flags, and a non-zero
                // access level. When expiry checking is on, the expiry must also be MinValue, null
                // or not yet passed. Example: with checking on and an expiry of yesterday the flag
                // is false; with checking off the same user gets true.
                access_level_bool = (!userRec.is_offline && ul.is_inducted && ul.is_jobsafety && ul.access_level_id != 0 &&
                    (!(check_brarivel_expiry) || (brarivel_expiry == dtNullDate || brarivel_expiry == null || brarivel_expiry >= DateTime.Now)));
            }


            //Get Finger Print Reader User id
            String fp_user_id = FPreaders.GetFingerPrintReaderTokenId(userRec, location_id);

            //Replace the user on the reader
            status = ma.MA_DeleteUser(fp_user_id);
            // A not-found result is normal for a user who was never on this reader, so the add
            // still runs; any other delete error is returned without adding.
            if (status == 0 || status == Constants.MA_ERR_USER_NOT_FOUND)
            {
                status = ma.MA_AddUserRecord(fp_user_id, userRec.first_name, userRec.last_name, userRec.user_guid, access_level_bool, fp1, fp2, false);
            }

            return status;
        }

        /// <summary>
        /// Looks the user up by guid on each initialised reader and deletes the id found there.
        /// Returns the id from the last reader that had one, or an empty string if none did. Delete
        /// errors other than not-found show a message box, and an exception is reported for that
        /// reader while the loop continues.
        /// </summary>
        public static String DeleteUserFromReaders(Guid userGuid)
        {
            String finger_print_reader_id = "";

            //Get the list of active readers
            List<tblReader> allReaders = activeReaders;

            //Process deleting the user one by one on the readers
            foreach (tblReader r in allReaders)
            {
                MorphoMACI ma = new MorphoMACI(r.IPAddress, (int)r.Port, r.id, r.name);

                if (ma.StateInitialised)
                {
                    try
                    {
                        String reader_user_id = ma.MA_GetUserId(userGuid);
                        if (reader_user_id != "")
                        {
                            short status = ma.MA_DeleteUser(reader_user_id);

                            if (status != 0 && status != Constants.MA_ERR_USER_NOT_FOUND)
                            {
                                MessageBox.Show("Error deleting user with user id [" + reader_user_id + "] on reader :" + r.name + " [" + r.IPAddress + "], please seek assistance. This task will be attempted again during the next sync cycle\n\nMA_DeleteUser error code: " + status);
                            }
                            // Recorded even when the delete returned an error.
                            finger_print_reader_id = reader_user_id;
                        }
                    }
                    catch (Exception ex)
                    {
                        new SoldarixException("DeleteUserFromReaders", ex, false, true);
                    }
                    finally
                    {
                        ma.MA_TableClose();
                    }
                }
            }
            return finger_print_reader_id;
        }

        /// <summary>
        /// Asks each initialised reader whether it holds the user's guid, counting the hits and
        /// adding one line per reader, e.g. '--&gt; Gate 1 [ip] - User Enrolled? Yes'. Returns true
        /// when at least one reader has the user.
        /// </summary>
        public static Boolean UserEnrolled(Guid userGuid, out int readerEnrolledCount, out int totalReaders, out String msg)
        {
            msg = "";
            readerEnrolledCount = 0;
            //Process checking the fingerprint enrolled on each reader
            foreach (tblReader tr in activeReaders)
            {
                MorphoMACI ma = new MorphoMACI(tr.IPAddress, (int)tr.Port, tr.id, tr.name);
                if (ma.StateInitialised)
                {
                    try
                    {
                        String enrolled = "No";
                        String finger_print_reader_id = ma.MA_GetUserId(userGuid);
                        if (finger_print_reader_id != "")
                        {
                            enrolled = "Yes";
                            readerEnrolledCount++;
                        }

                        msg += "--> " + tr.name + " [" + ma._IPAddress + "] - User Enrolled? " + enrolled + Environment.NewLine;
                    }
                    catch (Exception ex)
                    {
                        new SoldarixException("UserEnrolled", ex, false, true);
                    }
                    finally
                    {
                        ma.MA_TableClose();
                    }
                }
            }

            // Counts every active reader, including those that did not initialise and so have no
            // line in msg.
            totalReaders = activeReaders.Count();
            return readerEnrolledCount == 0 ? false : true;
        }

        /// <summary>
        /// Runs the add-method sync without forcing and discards its counts; a sync still happens
        /// when the static flag is set or the interval has passed.
        /// </summary>
        public static Boolean SyncAllReaders()
        {
            int readerSynced = 0, totalReaders = 0;
            return SyncAllReadersUsingAddMethod(out readerSynced, out totalReaders, false);
        }


        /// <summary>
        /// Re-sends every user to each active reader, one delete-and-add at a time. It runs only
        /// when forced by the argument or the static flag, or when more than ReaderSyncFreqHrs
        /// hours have passed since the first device row's last sync. When it does not run, the
        /// result compares the active count with zero, so it is true only when there are no active
        /// readers.
        /// </summary>
        public static Boolean SyncAllReadersUsingAddMethod(out int readerSynced, out int totalReaders, bool force_sync = false)
        {
            SoldarixEntities se = new SoldarixEntities();

            short status = -1;
            int readerSuccessCounter = 0;
            String temp = "";


            //Readers come online periodically. To ensure new readers are available, syncing happens every "y" hrs. Otherwise the force_sync may be set.
            // And automatically triggered when adding new members.
            if (force_sync || ForceReaderSync ||
                (Properties.Settings.Default.ReaderSyncFreqHrs > 0 && (DateTime.Now - se.tblDevices.First().lastsync_date).Value.TotalHours > Properties.Settings.Default.ReaderSyncFreqHrs))
            {
                // A ReaderSyncFreqHrs of 0 or less turns off the time trigger; a null
                // lastsync_date makes .Value throw. Example: with a setting of 12, a last sync 13
                // hours ago starts a sync. The location and the expiry check come from the first
                // PC of the first device row.
                int location_id = se.tblDevices.First().tblPCs.First().location_id;
                Boolean check_brarivel_expiry = se.tblDevices.First().tblPCs.First().mandatory_csc;

                //Process adding the user to  all the readers
                foreach (tblReader tr in activeReaders)
                {
                    MorphoMACI ma = new MorphoMACI(tr.IPAddress, (int)tr.Port, tr.id, tr.name);

                    if (ma.StateInitialised)
                    {
                        try
                        {
                            // Go through all users and check the id is in the system (add if missing)
                            if (se.tblUserTokens.Count() == 0)
                            {
                                // While the token table is empty, the reader's user list replaces
                                // the id cache and matching local users get type 1 tokens. Once a
                                // save adds a token, later readers skip this step.
                                maUserIdList = ma.MA_GetAllUsers();
                                foreach (KeyValuePair<Guid, String> u in maUserIdList)
                                {
                                    tblUser tru = se.tblUsers.FirstOrDefault(d => d.user_guid == u.Key);
                                    if (tru != null)
                                    {
                                        tblUserToken ut = new tblUserToken();
                                        ut.token_type = 1;
                                        ut.user_token_id = u.Value;
                                        tru.tblUserTokens.Add(ut);
                                    }
                                }
                                se.SaveChanges();
                            }

                            //Add all valid users
                            foreach (var x in se.tblUsers)
                            {
                                temp = x.first_name + " " + x.last_name + " (" + x.user_guid + ")";

                                status = AddUpdateUserOnTerminal(ma, x, location_id, check_brarivel_expiry, null, null);

                                // Users without two usable templates are skipped silently. Other
                                // errors are reported, and the reader is still counted as synced.
                                bool error_not_caused_by_min_required_fp_parameters = status != 0 && status != Constants.MA_ERR_NO_FP_FOUND;
                                if (error_not_caused_by_min_required_fp_parameters)
                                {
                                    new SoldarixException("SyncAllReadersUsingAddMethod: Error [" + status + "] exporting user " + x.first_name + " " + x.last_name + " (" + x.user_guid + ") to reader " + tr.name, false, true);
                                }
                            }
                            // Saves the tokens that GetFingerPrintReaderTokenId generated for
                            // users who had none.
                            se.SaveChanges();
                            readerSuccessCounter++;
                        }
                        catch (Exception ex)
                        {
                            new SoldarixException("SyncAllReadersUsingAddMethod: Exception adding user " + temp + " to MA", ex, true, true);
                        }
                        finally
                        {
                            ma.MA_TableClose();
                        }
                    }
                }
                // Any reader left unsynced keeps the flag set, so the next call syncs again
                // whatever the interval.
                ForceReaderSync = activeReaders.Count() == readerSuccessCounter ? false : true;
            }

            readerSynced = readerSuccessCounter;
            totalReaders = activeReaders.Count();
            return activeReaders.Count() == readerSuccessCounter;
        }



        /// <summary>
        /// Builds a full user table for each reader and downloads it in one step, instead of
        /// deleting and adding users one at a time. The trigger and the token import match the add
        /// method. A reader counts as synced when its download returns 0, or, when no users were
        /// staged, when CreateMADB(false) returns true.
        /// </summary>
        public static Boolean SyncAllReadersUsingDownloadMethod(out int readerSynced, out int totalReaders, bool force_sync = false)
        {
            SoldarixEntities se = new SoldarixEntities();
            //Get the active/installed readers
            List<tblReader> allReaders = activeReaders;

            short status = -1;
            int userCounter = 0;
            String temp = "";
            BasicFP fp1 = null;
            BasicFP fp2 = null;
            DateTime dtNullDate = DateTime.MinValue;

            totalReaders = allReaders.Count();
            readerSynced = 0;

            //Readers come online periodically. To ensure new readers are available, syncing happens every "y" hrs.
            if (force_sync || ForceReaderSync ||
                (Properties.Settings.Default.ReaderSyncFreqHrs > 0 && (DateTime.Now - se.tblDevices.First().lastsync_date).Value.TotalHours > Properties.Settings.Default.ReaderSyncFreqHrs))
            {
                int location_id = se.tblDevices.First().tblPCs.First().location_id;
                Boolean check_brarivel_expiry = se.tblDevices.First().tblPCs.First().mandatory_csc;

                //Process adding the user to  all the readers
                foreach (tblReader tr in allReaders)
                {
                    MorphoMACI ma = new MorphoMACI(tr.IPAddress, (int)tr.Port, tr.id, tr.name);

                    if (ma.StateInitialised)
                    {
                        try
                        {
                            // Go through all users and check the id is in the system (add if missing)
                            if (se.tblUserTokens.Count() == 0)
                            {
                                maUserIdList = ma.MA_GetAllUsers();
                                foreach (KeyValuePair<Guid, String> u in maUserIdList)
                                {
                                    tblUser tru = se.tblUsers.FirstOrDefault(d => d.user_guid == u.Key);
                                    if (tru != null)
                                    {
                                        tblUserToken ut = new tblUserToken();
                                        ut.token_type = 1;
                                        ut.user_token_id = u.Value;
                                        tru.tblUserTokens.Add(ut);
                                    }
                                }
                                se.SaveChanges();
                            }

                            //Add all users
                            userCounter = 0;
                            // Users are staged only if the table was created; otherwise
                            // userCounter stays 0 and the CreateMADB path below runs.
                            if (ma.CreateMATable())
                            {
                                try
                                {
                                    foreach (var u in se.tblUsers)
                                    {
                                        temp = u.first_name + " " + u.last_name + ", guid " + u.user_guid;

                                        tblUserLocation ul = u.tblUserLocations.FirstOrDefault(d => d.location_id == location_id);
                                        DateTime? brarivel_expiry = u.tblCSC.DefaultIfEmpty(new tblBRARIVEL()).First().valid_until;
                                        // Uses the same rule as AddUpdateUserOnTerminal, with the
                                        // missing-location case folded into the first test.
                                        Boolean access_level_bool = (ul != null && !u.is_offline && ul.is_inducted && ul.is_jobsafety && ul.access_level_id != 0 &&
                                            (!(check_brarivel_expiry) || (brarivel_expiry == dtNullDate || brarivel_expiry == null || brarivel_expiry >= DateTime.Now)));

                                        // Users without two usable templates are left out of the
                                        // table.
                                        if (GetUserFPInfo(u, out fp1, out fp2))
                                        {
                                            //Add the user one by one to the reader
                                            String fp_user_id = FPreaders.GetFingerPrintReaderTokenId(u, location_id);

                                            try
                                            {
                                                ma.AddMARecordToTable(fp_user_id, u.first_name, u.last_name, u.user_guid, access_level_bool, fp1, fp2);
                                                userCounter++;
                                            }
                                            catch (Exception ex)
                                            {
                                                new SoldarixException("SyncAllReadersUsingDownloadMethod: Error exporting user " + u.first_name + " " + u.last_name + ", guid " + u.user_guid + ", MA id " + fp_user_id, ex, false, true);
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs even when the loop throws, so new tokens and the staged
                                    // rows are saved before the exception leaves the method.
                                    se.SaveChanges();
                                    ma.MA_TableSave();
                                }
                            }

                            //Download the users from the local database to the reader and master table
                            if (userCounter > 0)
                            {
                                status = ma.MA_DownloadDB();
                                if (status != 0)
                                {
                                    String msg = "SyncAllReaders: Sync download failed on reader " + tr.name.Trim() + " [" + tr.IPAddress.Trim() + "], error code " + status;
                                    // Display is requested when the sync was forced or the display
                                    // setting is on.
                                    new SoldarixException(msg, force_sync || showSyncErr, true);
                                }
                                else
                                    readerSynced++;
                            }
                            else
                            {
                                if (ma.CreateMADB(false))
                                    readerSynced++;
                            }
                        }
                        finally
                        {
                            ma.MA_TableClose();
                        }
                    }
                }

                ForceReaderSync = totalReaders == readerSynced ? false : true;
            }
            return totalReaders == readerSynced;
        }


        /// <summary>
        /// Finds the user guid for a reader user id. It searches the cache by value first, then the
        /// type 1 tokens, and adds a token-table hit to the cache. It returns Guid.Empty when
        /// neither source has the id; a miss is not cached, so it repeats the database query next
        /// time.
        /// </summary>
        public static Guid GetUserGuidFromTokenId(SoldarixEntities se, String maUserId)
        {
            // On a dictionary, FirstOrDefault gives a default pair when nothing matches, and that
            // pair's Key is Guid.Empty.
            Guid guid = maUserIdList.FirstOrDefault(x => x.Value == maUserId).Key;
            if (guid == Guid.Empty)
            {
                tblUserToken ut = se.tblUserTokens.FirstOrDefault(d => d.token_type == 1 && d.user_token_id == maUserId);
                if (ut != null)
                {
                    guid = ut.user_guid;
                    maUserIdList.Add(guid, maUserId);
                }
            }
            return guid;
        }

        /// <summary>
        /// Returns the user's reader id from the cache, or else from the user's first type 1 token,
        /// or else a new id. A new id is stored as a token on the user and in the cache; the token
        /// is only added to the user's collection, and a later SaveChanges on the same context
        /// writes it.
        /// </summary>
        public static String GetFingerPrintReaderTokenId(tblUser userRec, int location_id)
        {
            String finger_print_reader_id = "";

            //Lookup the device token that is stored locally
            if (!maUserIdList.TryGetValue(userRec.user_guid, out finger_print_reader_id))
            {
                tblUserToken ut = userRec.tblUserTokens.FirstOrDefault(d => d.token_type == 1);
                // A token found here is returned but not added to the cache. When there is no
                // token, the new id is the location as five upper-case hex digits followed by the
                // current time as yyMMddHHmmssfff; for example, location 26 gives '0001A' and then
                // the timestamp.
                if (ut != null)
                {
                    finger_print_reader_id = ut.user_token_id;
                }
                else
                {
                    //Generate a new Finger Print Reader User ID since it doesnt exist
                    finger_print_reader_id = location_id.ToString("X5") + DateTime.Now.ToString("yyMMddHHmmssfff");

                    //Store the device token in the local datafile
                    ut = new tblUserToken();
                    ut.token_type = 1;
                    ut.user_token_id = finger_print_reader_id;
                    userRec.tblUserTokens.Add(ut);
                    maUserIdList.Add(userRec.user_guid, finger_print_reader_id);
                }
            }

            return finger_print_reader_id;
        }

        /// <summary>
        /// Deserialises the user's fingerprint records in finger-position order, keeping only
        /// positions above the lower offset constant and up to the upper one. It returns true only
        /// when two templates were read. A record that fails with a serialisation error is skipped
        /// silently and others are reported, so a later record can still fill the slot.
        /// </summary>
        public static Boolean GetUserFPInfo(tblUser user, out BasicFP fp1, out BasicFP fp2)
        {
            fp1 = null;
            fp2 = null;
            int nr = 0;

            var fps = user.tblFingerPrints.Where(d => (d.finger_position > Constants.FP_INDEX_MORPHO_OFFSET && d.finger_position <= Constants.FP_INDEX_MORPHO_OFFSET_MAX)).OrderBy(x => x.finger_position);
            foreach (tblFingerPrint fp in fps)
            {
                try
                {
                    nr++;
                    BasicFP bfp = HelperMethods.DeserializeFromBinary<BasicFP>(fp.fingerprint_template);
                    if (fp1 == null)
                    {
                        fp1 = bfp;
                    }
                    else if (fp2 == null)
                    {
                        fp2 = bfp;
                    }
                    else
                    {
                        // A third template that deserialises ends the loop.
                        break;
                    }
                }
                catch (System.Runtime.Serialization.SerializationException)
                {

                }
                catch (Exception ex)
                {
                    // The exception is constructed, not thrown, and the loop moves on to the next
                    // record.
                    new SoldarixException("GetUserFPInfo: Exception reading user " + user.first_name + " " + user.last_name + " (" + user.user_guid + "), fingerprint :" + fp.fingerprint_guid, ex, true, true);
                }
            }

            // Callers treat false as no fingerprint available for the user.
            return fp1 != null && fp2 != null;
        }
    }
}
