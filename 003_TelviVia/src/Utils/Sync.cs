/*
 * Keeps a local SQL Server database in step with a central server database through Sync Framework
 * scopes. Some scopes are shared and some are named per device by appending the device's unique
 * id. GetCode reads that id from the first local tblDevices row, and IsRegistered, DoSync and
 * ProvisionClient all depend on it. InitPC provisions and syncs the per-device Device scope for a
 * given id, and undoes it when no device row results. ProvisionClient sets up the other scopes on
 * both sides, and Synchronise or SynchroniseBasics run scope lists through DoSync, whose conflicts
 * dbProvider_ApplyChangeFailed tallies per table in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;
using System.Configuration;
using TelviVia.Properties;

namespace TelviVia.Utils
{
    /// <summary>
    /// Holds the connection strings, the device id and the conflict-tracking state for syncing. The
    /// conflict prompt answers and counters live in instance fields, so one object carries them
    /// across every scope and call made on it.
    /// </summary>
    internal class Sync
    {
        /// <summary>
        /// Carries a text message alongside the percent that DoSync passes to Status subscribers.
        /// </summary>
        public class MessageArgs : EventArgs
        {
            public MessageArgs(string message) { Message = message; }
            public string Message { get; private set; }
        }
        /// <summary>
        /// Progress signature. percent is the share of scopes completed so far, rounded down, and e
        /// carries a MessageArgs naming the scope.
        /// </summary>
        public delegate void SyncStatus(int percent, EventArgs e);
        /// <summary>
        /// Raised by DoSync once per scope that synchronises without throwing. It is null when
        /// nothing subscribes, which DoSync checks before raising it.
        /// </summary>
        public event SyncStatus Status;
        /// <summary>
        /// Read by SyncApplyChangeFailedEvent, which logs only when this holds an
        /// ApplyChangeFailedEventArgs. No shown code assigns it.
        /// </summary>
        public EventArgs e;
        /// <summary>
        /// Server connection string. It is empty when the setting could not be read, otherwise it
        /// holds the value returned by SC.d in the constructor.
        /// </summary>
        public string m_server;
        /// <summary>
        /// Read when the object is built. If the SoldarixClientDB entry is absent, the lookup yields
        /// null and construction throws.
        /// </summary>
        private string m_client = ConfigurationManager.ConnectionStrings["SoldarixClientDB"].ConnectionString;
        public delegate void FeedbackHandler(Sync m, MessageArgs e);

        /// <summary>
        /// Local device row loaded by GetCode. ProvisionClient reads its client_id and device_id as
        /// filter values for template scopes.
        /// </summary>
        private tblDevice m_device;
        /// <summary>
        /// Device unique id used as the suffix of per-device scope names, e.g. "ABC" gives
        /// "Device_ABC". Null or empty means not registered.
        /// </summary>
        private string m_pccode;
        /// <summary>
        /// Static, so it counts caught sync failures across all instances. Shown code only
        /// increments it.
        /// </summary>
        public static int ErrCount = 0;
        /// <summary>
        /// Passed to each SoldarixException created when a sync step fails.
        /// </summary>
        private bool m_showSyncErr = TelviVia.Properties.Settings.Default.ForceExceptionDisplay;
        private bool m_LogDebugMessages = TelviVia.Properties.Settings.Default.LogDebugMessages;
        /// <summary>
        /// When set, update-update conflicts are settled without a prompt: tblTimes is
        /// force-written and every other table is continued.
        /// </summary>
        private bool m_ForceSync_LocalUpdateRemoteUpdate = TelviVia.Properties.Settings.Default.ForceSync_LocalUpdateRemoteUpdate;

        /// <summary>
        /// Database names of the current scope's providers. DoSync sets them before each
        /// Synchronize so the conflict handler can tell which side raised the event.
        /// </summary>
        private string _localProviderDatabase;
        private string _remoteProviderDatabase;

        /// <summary>
        /// resultConflict is the user's last answer to the conflict box, and resultRestOfConflict
        /// is the answer to "apply to further conflicts", which starts as None. When
        /// isDoForRestOfConflict is true, resultConflict is reused without prompting. None of these
        /// are reset, so the answers last for this object's lifetime.
        /// </summary>
        System.Windows.MessageBoxResult resultConflict;
        System.Windows.MessageBoxResult resultRestOfConflict;
        bool isDoForRestOfConflict = false;
 
        /// <summary>
        /// Last ErrorsOccurred message logged; an identical one that follows is counted but not
        /// logged again. DoSync does not reset it, so repeats stay suppressed across scopes too.
        /// </summary>
        private string _prvErrMsg = "";

        /// <summary>
        /// Per-table conflict tallies for the table in _conflictTable. They are written to the log
        /// when the table changes or a scope finishes, and reset to zero at the start of each
        /// scope.
        /// </summary>
        int _conflictCount_ErrorsOccured = 0;
        int _conflictCount_LocalDeleteRemoteDelete = 0;
        int _conflictCount_LocalDeleteRemoteUpdate = 0;
        int _conflictCount_LocalInsertRemoteInsert = 0;
        int _conflictCount_LocalUpdateRemoteDelete = 0;
        int _conflictCount_LocalUpdateRemoteUpdate = 0;
        /// <summary>
        /// Empty means no conflict has been seen yet in the current scope. _conflictDatabase keeps
        /// the "Local:" or "Remote:" label of the side where that table's first conflict arose.
        /// </summary>
        string _conflictTable = "";
        string _conflictDatabase = "";

        /// <summary>
        /// Reads the server connection string from settings. Any exception while reading leaves it
        /// empty, and the finally block then skips the SC.d call for the empty value.
        /// </summary>
        public Sync()
        {
            try
            {
                m_server = TelviVia.Properties.Settings.Default.SoldarixServerDB;
            }
            catch
            {
                m_server = "";
            }
            finally
            {
                // decode server string
                if (m_server != "")
                {
                    m_server = SC.d(m_server, "DECODE_KEY_PLACEHOLDER");
                }
            }
        }

        /// <summary>
        /// Handles ApplyChangeFailed from both providers of the current scope. It labels the side
        /// that raised the event and keeps per-table tallies of conflict types. It also logs errors
        /// and table summaries and sets e.Action. Most conflict types simply continue;
        /// update-update conflicts are settled by setting or by asking the user.
        /// </summary>
        private void dbProvider_ApplyChangeFailed(object sender, DbApplyChangeFailedEventArgs e)
        {
            // Occurs when a change is not applied due to an error or a conflict. e has:
            //                                      Action		                Action to take when an error occurs during synchronization.
            //                                      Connection   		            The connection to the provider where the error occurred.
            //                                      Conflict		                Information about the error that occurred.
            //                                      Error		                    The actual exception that occurred.

            string tableDesc = "";
            string otherDbDesc = "";
            StringBuilder sbConflictResolutionMessage = new StringBuilder(Environment.NewLine);

            // what is localprovider db and remote provider db?
            string thisProviderDatabase = e.Connection.Database.ToString();
            {
                // The side is chosen by comparing database names, so if both providers used the
                // same name, every event would count as local. Example: local database "ClientDb"
                // becomes "Local: ClientDb" and the table name comes from LocalChange. A missing
                // conflict or change table throws NullReferenceException, and the table is then
                // labelled "*Unknown*".
                try
                {
                    if (thisProviderDatabase == _localProviderDatabase)
                    {
                        thisProviderDatabase = "Local: " + thisProviderDatabase;
                        otherDbDesc = "Remote: " + _remoteProviderDatabase;

                        tableDesc = e.Conflict.LocalChange.TableName;
                    }
                    else
                    {
                        thisProviderDatabase = "Remote: " + thisProviderDatabase;
                        otherDbDesc = "Local: " + _localProviderDatabase;

                        tableDesc = e.Conflict.RemoteChange.TableName;
                    }
                }
                catch (NullReferenceException)
                {
                    tableDesc = "*Unknown*";
                }
            }

            // A new table means the previous table's tallies are complete, so they are logged
            // (unless this is the scope's first conflict) and the counters restart. The last table
            // of a scope is logged by DoSync after Synchronize returns.
            if (_conflictTable != tableDesc)
            {
                if (_conflictTable != "")
                {
                    sbConflictResolutionMessage.AppendLine("Conflicts detected in " + _conflictDatabase + " table " + _conflictTable);
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_ErrorsOccured + " ErrorsOccured");
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalDeleteRemoteDelete + " LocalDeleteRemoteDelete");
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalDeleteRemoteUpdate + " LocalDeleteRemoteUpdate");
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalInsertRemoteInsert + " LocalInsertRemoteInsert");
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalUpdateRemoteDelete + " LocalUpdateRemoteDelete");
                    sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalUpdateRemoteUpdate + " LocalUpdateRemoteUpdate");
                    sbConflictResolutionMessage.AppendLine();

                    // The builder is not cleared afterwards, so this summary also heads any
                    // message appended to it later in the same call.
                    HelperMethods.UpdateLogFile(sbConflictResolutionMessage.ToString());
                }
                _conflictTable = tableDesc;
                _conflictDatabase = thisProviderDatabase;

                _conflictCount_ErrorsOccured = 0;
                _conflictCount_LocalDeleteRemoteDelete = 0;
                _conflictCount_LocalDeleteRemoteUpdate = 0;
                _conflictCount_LocalInsertRemoteInsert = 0;
                _conflictCount_LocalUpdateRemoteDelete = 0;
                _conflictCount_LocalUpdateRemoteUpdate = 0;
            }

            // Conflict has:
            //	LocalChange		A DataTable representing the changes on the local provider that failed.
            //	RemoteChange		The changes from the remote provider that caused a conflict.
            //	Type		The type of the conflict that is passed to the ApplyChangeFailed event handler.

            switch (e.Conflict.Type)
            {
                // ErrorsOccurred leaves e.Action as the event delivered it; only the count and the
                // log change.
                case DbConflictType.ErrorsOccurred:
                    {
                        _conflictCount_ErrorsOccured++;

                        string eMsg = "Conflict type: " + e.Conflict.Type + " detected at: " + thisProviderDatabase + " (" + tableDesc + ")";
                        // Consecutive identical messages (same type, side and table) are logged
                        // once, e.g. a run of failures in one table yields a single entry.
                        if (_prvErrMsg != eMsg)
                        {
                            _prvErrMsg = eMsg;

                            sbConflictResolutionMessage.Append(eMsg);
                            sbConflictResolutionMessage.AppendLine();

                            sbConflictResolutionMessage.AppendLine("** APPLY CHANGE FAILURE **");
                            sbConflictResolutionMessage.AppendLine("Error source: " + e.Error.Source);
                            sbConflictResolutionMessage.AppendLine("Error message: " + e.Error.Message);

                            HelperMethods.UpdateLogFile(sbConflictResolutionMessage.ToString());
                        }
                        break;
                    }
                case DbConflictType.LocalDeleteRemoteDelete:
                    {
                        _conflictCount_LocalDeleteRemoteDelete++;

                        // Continue lets the sync carry on past this change without forcing it in;
                        // the same holds for the other delete and insert cases below.
                        e.Action = ApplyAction.Continue;
                        break;
                    }
                case DbConflictType.LocalDeleteRemoteUpdate:
                    {
                        _conflictCount_LocalDeleteRemoteUpdate++;

                        e.Action = ApplyAction.Continue;
                        break;
                    }
                case DbConflictType.LocalInsertRemoteInsert:
                    {
                        _conflictCount_LocalInsertRemoteInsert++;

                        e.Action = ApplyAction.Continue;
                        break;
                    }
                case DbConflictType.LocalUpdateRemoteDelete:
                    {
                        _conflictCount_LocalUpdateRemoteDelete++;

                        e.Action = ApplyAction.Continue;
                        break;
                    }
                case DbConflictType.LocalUpdateRemoteUpdate:
                    {
                        _conflictCount_LocalUpdateRemoteUpdate++;

                        // With the setting on, no prompt appears. tblTimes conflicts are
                        // force-written with the incoming change (the name is matched
                        // case-insensitively). Every other table, including "*Unknown*",
                        // continues.
                        if (m_ForceSync_LocalUpdateRemoteUpdate)
                        {
                            if (tableDesc.Equals("tblTimes", StringComparison.OrdinalIgnoreCase))
                            {
                                e.Action = ApplyAction.RetryWithForceWrite;
                            }
                            else
                            {
                                e.Action = ApplyAction.Continue;
                            }
                            break;
                        }
                        else
                        {
                            // drOtherProviderChange (LocalChange) is printed under
                            // thisProviderDatabase and drThisProviderChange (RemoteChange) under
                            // otherDbDesc, matching the Yes/No wording below.
                            DataTable drThisProviderChange = e.Conflict.RemoteChange;
                            DataTable drOtherProviderChange = e.Conflict.LocalChange;

                            // Each loop prints only row 0 of its table, column by column,
                            // separated by " | ".
                            int colCount = drThisProviderChange.Columns.Count;
                            int thisColCount = drOtherProviderChange.Columns.Count;

                            sbConflictResolutionMessage.Append("Conflict type: " + e.Conflict.Type + " detected at: " + thisProviderDatabase + " (" + tableDesc + ")");
                            sbConflictResolutionMessage.AppendLine();

                            sbConflictResolutionMessage.Append("Row from database " + thisProviderDatabase);
                            sbConflictResolutionMessage.AppendLine(" (" + tableDesc + ")");
                            sbConflictResolutionMessage.Append(" | ");

                            for (int ColNum = 0; ColNum < thisColCount; ColNum++)
                            {
                                sbConflictResolutionMessage.Append(drOtherProviderChange.Rows[0][ColNum] + " | ");
                            }
                            sbConflictResolutionMessage.AppendLine();
                            sbConflictResolutionMessage.AppendLine();
                            sbConflictResolutionMessage.Append("Row from database " + otherDbDesc);
                            sbConflictResolutionMessage.AppendLine(" (" + tableDesc + ")");
                            sbConflictResolutionMessage.Append(" | ");

                            for (int ColNum = 0; ColNum < colCount; ColNum++)
                            {
                                sbConflictResolutionMessage.Append(drThisProviderChange.Rows[0][ColNum] + " | ");
                            }
                            sbConflictResolutionMessage.AppendLine();
                            sbConflictResolutionMessage.AppendLine();

                            sbConflictResolutionMessage.AppendLine("Enter a resolution option for this conflict:");
                            sbConflictResolutionMessage.AppendLine("Yes = change from " + thisProviderDatabase + " wins.");
                            sbConflictResolutionMessage.AppendLine("No  = change from " + otherDbDesc + " wins.");

                            // On the first conflict, the resolution box is shown, then the
                            // "further conflicts" box. Yes in the second box sets
                            // isDoForRestOfConflict, so later conflicts silently reuse
                            // resultConflict. No asks both boxes again next time. Cancel means
                            // later conflicts show only the resolution box, because the second box
                            // is skipped once resultRestOfConflict is Cancel. The second box
                            // appears whatever was chosen in the first.
                            if (!isDoForRestOfConflict)
                            {
                                resultConflict = System.Windows.MessageBox.Show(sbConflictResolutionMessage.ToString(), "Conflict Resolution", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation);

                                //Showing Yes/No/Cancel message box;

                                if (resultRestOfConflict != System.Windows.MessageBoxResult.Cancel)
                                {
                                    resultRestOfConflict = System.Windows.MessageBox.Show("Do this resolution for further conflicts?" + System.Environment.NewLine + System.Environment.NewLine + "Selecting Cancel will stop this message from appearing again.", "Confirm Resolution", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Exclamation);
                                    //Showing Yes/No/Cancel message box;

                                }

                                isDoForRestOfConflict = (resultRestOfConflict == System.Windows.MessageBoxResult.Yes);
                            }

                            // Yes keeps this side's row via Continue, and No writes the other
                            // side's change over it via RetryWithForceWrite, matching the box
                            // text. Cancel leaves e.Action unchanged and only logs the conflict.
                            if (resultConflict == System.Windows.MessageBoxResult.Yes)
                            {
                                //User pressed Yes button
                                e.Action = ApplyAction.Continue;
                            }
                            else if (resultConflict == System.Windows.MessageBoxResult.No)
                            {
                                //User pressed No button
                                e.Action = ApplyAction.RetryWithForceWrite;
                            }
                            else
                            {
                                HelperMethods.UpdateLogFile(sbConflictResolutionMessage.ToString());
                                //User pressed Cancel button
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Any other conflict type is logged and continued.
                        HelperMethods.UpdateLogFile("Conflict type: " + e.Conflict.Type + " detected at: " + thisProviderDatabase + " (" + tableDesc + ")");
                        e.Action = ApplyAction.Continue;
                        break;
                    }
            }
        }

        /// <summary>
        /// Loads the device id from the first local tblDevices row only when none is cached. When
        /// no row exists or its id is empty, m_pccode stays empty and IsRegistered reports false.
        /// m_device is assigned only here, so it keeps its earlier value while m_pccode is already
        /// filled.
        /// </summary>
        private void GetCode()
        {
            if (m_pccode == null | m_pccode == "")
            {
                SoldarixEntities dd = new SoldarixEntities();
                m_device = dd.tblDevices.FirstOrDefault();
                if (m_device != null)
                {
                    m_pccode = m_device.deviceuniqueid;
                }
            }
        }

        /// <summary>
        /// Registered means GetCode found, or already held, a non-empty device id.
        /// </summary>
        public bool IsRegistered()
        {
            GetCode();
            return (m_pccode != "" && m_pccode != null);
        }

        /// <summary>
        /// Registers this PC under pc_reg. If absent, it creates a server scope "Device_&lt;id&gt;"
        /// from the "Device" template, filtered to tblDevices rows with that deviceuniqueid. It
        /// then provisions the local side from that scope and syncs both ways. Afterwards it clears
        /// the cached id and re-reads local tblDevices. If that still yields no non-empty id, it
        /// deprovisions both sides and returns false. Example: pc_reg "ABC" gives scope
        /// "Device_ABC".
        /// </summary>
        public bool InitPC(string pc_reg)
        {
            m_pccode = pc_reg;
            var syncOrchestrator = new SyncOrchestrator();
            var sqlConnection = new SqlConnection(m_client);
            var sqlConnectionServer = new SqlConnection(m_server);
            var scopeName = "Device";
            var scopeProvisioningServer = new SqlSyncScopeProvisioning(sqlConnectionServer);
            scopeProvisioningServer.SetCreateTriggersDefault(DbSyncCreationOption.CreateOrUseExisting);
            // An existing server scope for this id is reused as it is, so a repeated call does not
            // change its filter.
            if (!scopeProvisioningServer.ScopeExists(scopeName + "_" + m_pccode))
            {
                HelperMethods.UpdateLogFile("InitPC: Creating scope: " + scopeName + "_" + m_pccode);
                scopeProvisioningServer.ObjectSchema = "dbo";
                scopeProvisioningServer.PopulateFromTemplate(scopeName + "_" + m_pccode, scopeName);
                scopeProvisioningServer.Tables["tblDevices"].FilterParameters["@deviceuniqueid"].Value = m_pccode;
                scopeProvisioningServer.UserComment = "Data for device = " + m_pccode;
                scopeProvisioningServer.Apply();
            }

            HelperMethods.UpdateLogFile("InitPC: Provision the client based on the scope that has just been created");
            // The client is built from the server's scope description, so both sides share the
            // same tables and filter.
            DbSyncScopeDescription scopeDesc = SqlSyncDescriptionBuilder.GetDescriptionForScope(scopeName + "_" + m_pccode, sqlConnectionServer);
            var scopeProvisioningClient = new SqlSyncScopeProvisioning(sqlConnection, scopeDesc);
            scopeProvisioningClient.ObjectSchema = "dbo";
            scopeProvisioningClient.SetCreateTriggersDefault(DbSyncCreationOption.CreateOrUseExisting);
            if (!scopeProvisioningClient.ScopeExists(scopeName + "_" + m_pccode))
            {
                scopeProvisioningClient.Apply();
            }
            // SUBSCRIBER (synchronize after provisioning).
            string syncStatDetails = "";
            // No ApplyChangeFailed handler is attached here, unlike in DoSync.
            syncOrchestrator.LocalProvider = new SqlSyncProvider("Device_" + m_pccode, sqlConnection);
            syncOrchestrator.RemoteProvider = new SqlSyncProvider("Device_" + m_pccode, sqlConnectionServer);
            syncOrchestrator.Direction = SyncDirectionOrder.DownloadAndUpload;
            SyncOperationStatistics syncStats;
            // A sync failure is counted and logged, and the SoldarixException is created but not
            // thrown, so the registration check below still runs.
            try
            {
                syncStats = syncOrchestrator.Synchronize();
                syncStatDetails = "Device_" + m_pccode + ": synchronized" + Environment.NewLine + Environment.NewLine
                    + syncStats.DownloadChangesApplied + " download changes applied" + Environment.NewLine
                    + syncStats.DownloadChangesFailed + " download changes failed" + Environment.NewLine
                    + syncStats.UploadChangesApplied + " upload changes applied" + Environment.NewLine
                    + syncStats.UploadChangesFailed + " upload changes failed" + Environment.NewLine;
                HelperMethods.UpdateLogFile("InitPC: " + syncStatDetails);
            }
            catch (Exception ex)
            {
                Sync.ErrCount += 1;
                new SoldarixException("InitPC: Synchronization failed - " + ex.Message, ex, m_showSyncErr, true);
                HelperMethods.UpdateLogFile("InitPC: Synchronization exception - " + ex.Message);
            }
            // A removed pc needs to drop all its provisioned databases and scope !
            string x = m_pccode;
            // Clearing the cached id forces IsRegistered to re-read tblDevices, so the result
            // reflects what the sync brought down. The old id stays in x for naming the scopes to
            // drop.
            m_pccode = "";
            if (!IsRegistered())
            {
                HelperMethods.UpdateLogFile("InitPC: Deprovision scope: " + scopeName + "_" + x);

                SqlSyncScopeDeprovisioning scopeDeprovisioningServer = new SqlSyncScopeDeprovisioning(sqlConnectionServer);
                scopeDeprovisioningServer.ObjectSchema = "dbo";

                SqlSyncScopeDeprovisioning scopeDeprovisioningLocal = new SqlSyncScopeDeprovisioning(sqlConnection);
                scopeDeprovisioningLocal.ObjectSchema = "dbo";

                // The server scope is dropped before the local one.
                scopeDeprovisioningServer.DeprovisionScope(scopeName + "_" + x);
                scopeDeprovisioningLocal.DeprovisionScope(scopeName + "_" + x);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Full sync of all eight scopes. Shared scopes use fixed names, and per-device ones append
        /// the id from GetCode, e.g. "PCDetails_ABC". Lookups and device specs only download, Times
        /// and Final only upload, and the device, client and PC details scopes go both ways.
        /// </summary>
        public void Synchronise()
        {
            GetCode();

            Dictionary<string, SyncDirectionOrder> scopeMaps = new Dictionary<string, SyncDirectionOrder>(){
                { "InitLookups_v2", SyncDirectionOrder.Download }
                ,{ "Device_" +m_pccode, SyncDirectionOrder.DownloadAndUpload }
                ,{ "DeviceSpec_" +m_pccode, SyncDirectionOrder.Download }
                ,{ "Client_v2_" +m_pccode, SyncDirectionOrder.UploadAndDownload }
                ,{ "Times", SyncDirectionOrder.Upload }
                ,{ "Final", SyncDirectionOrder.Upload }
                ,{ "PCLookups_" +m_pccode, SyncDirectionOrder.Download }
                ,{ "PCDetails_" +m_pccode, SyncDirectionOrder.UploadAndDownload }
            };

            DoSync(scopeMaps);
        }

        /// <summary>
        /// Like Synchronise, but with five scopes, leaving out the three download-only ones
        /// (InitLookups_v2, DeviceSpec and PCLookups).
        /// </summary>
        public void SynchroniseBasics()
        {
            GetCode();

            // just sync pc details scope
            Dictionary<string, SyncDirectionOrder> scopeMaps = new Dictionary<string, SyncDirectionOrder>()
            {
                { "Device_" +m_pccode, SyncDirectionOrder.DownloadAndUpload }
                ,{ "Client_v2_" +m_pccode, SyncDirectionOrder.UploadAndDownload }
                ,{ "Times", SyncDirectionOrder.Upload }
                ,{ "Final", SyncDirectionOrder.Upload }
                ,{ "PCDetails_" +m_pccode, SyncDirectionOrder.UploadAndDownload }
            };

            DoSync(scopeMaps);
        }

        /// <summary>
        /// Runs each scope in scopeMaps through one orchestrator and one pair of connections,
        /// building new providers per scope. Connectivity and registration are checked first.
        /// Losing connectivity between scopes returns at once and skips the last-sync record at the
        /// end. A scope that throws is counted and logged, and the loop moves on.
        /// </summary>
        private void DoSync(Dictionary<string, SyncDirectionOrder> scopeMaps)
        {
            StringBuilder sbConflictResolutionMessage = new StringBuilder();
            HelperMethods.UpdateLogFile("========================= STARTING SYNC PROCESS =========================");

            if (!HelperMethods.IsConnectedToInternet())
            {
                HelperMethods.UpdateLogFile("No internet connection...aborting sync");
                return;
            }

            // When unregistered, the exception object is created but not thrown, and the method
            // returns before any sync.
            if (!IsRegistered())
            {
                new SoldarixException("This PC has not been registered.", false, true);
                return;
            }

            var syncOrchestrator = new SyncOrchestrator();
            var sqlConnection = new SqlConnection(m_client);
            var sqlConnectionServer = new SqlConnection(m_server);
            int k = 0;

            foreach (KeyValuePair<string, SyncDirectionOrder> scopeMap in scopeMaps)
            {
                string scopeName = scopeMap.Key;
                SyncDirectionOrder syncDirection = scopeMap.Value;

                if (!HelperMethods.IsConnectedToInternet())
                {
                    HelperMethods.UpdateLogFile("No internet connection...aborting sync scope: " + scopeName);
                    return;
                }

                // New providers per scope, each wired to the shared conflict handler. The names
                // and tallies that handler uses are reset just below, before Synchronize.
                var storeProv = new SqlSyncProvider(scopeName, sqlConnection);
                var centraProv = new SqlSyncProvider(scopeName, sqlConnectionServer);

                // Create and apply the ApplyChangeFailed event handler.
                storeProv.ApplyChangeFailed += new EventHandler<DbApplyChangeFailedEventArgs>(dbProvider_ApplyChangeFailed);
                centraProv.ApplyChangeFailed += new EventHandler<DbApplyChangeFailedEventArgs>(dbProvider_ApplyChangeFailed);

                syncOrchestrator.LocalProvider = storeProv;
                syncOrchestrator.RemoteProvider = centraProv;
                syncOrchestrator.Direction = syncDirection;

                // Recorded for dbProvider_ApplyChangeFailed, which compares the event's database
                // name with these to label the side.
                _localProviderDatabase = storeProv.Connection.Database.ToString();
                _remoteProviderDatabase = centraProv.Connection.Database.ToString();

                _conflictTable = "";
                _conflictDatabase = "";

                _conflictCount_ErrorsOccured = 0;
                _conflictCount_LocalDeleteRemoteDelete = 0;
                _conflictCount_LocalDeleteRemoteUpdate = 0;
                _conflictCount_LocalInsertRemoteInsert = 0;
                _conflictCount_LocalUpdateRemoteDelete = 0;
                _conflictCount_LocalUpdateRemoteUpdate = 0;

                try
                {
                    HelperMethods.UpdateLogFile("DoSync: About to sync scope: " + scopeName);
                    var syncStats = syncOrchestrator.Synchronize();
                    if (Status != null)
                    {
                        // Percent uses integer division over all scopes, e.g. the third success of
                        // eight gives 300/8 = 37. k only advances when a subscriber exists and the
                        // scope succeeded, so failed scopes keep the final report below 100.
                        Status((100 * (++k)) / scopeMaps.Count, new MessageArgs(scopeName + ": synchronized"));
                    }

                    // Logs the tallies for the last table that had conflicts in this scope;
                    // earlier tables were logged by the handler when the table changed.
                    if (_conflictTable != "")
                    {
                        sbConflictResolutionMessage.Clear();
                        sbConflictResolutionMessage.AppendLine("Conflicts detected in " + _conflictDatabase + " table " + _conflictTable);

                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_ErrorsOccured + " ErrorsOccured");
                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalDeleteRemoteDelete + " LocalDeleteRemoteDelete");
                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalDeleteRemoteUpdate + " LocalDeleteRemoteUpdate");
                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalInsertRemoteInsert + " LocalInsertRemoteInsert");
                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalUpdateRemoteDelete + " LocalUpdateRemoteDelete");
                        sbConflictResolutionMessage.AppendLine(" " + _conflictCount_LocalUpdateRemoteUpdate + " LocalUpdateRemoteUpdate");
                        sbConflictResolutionMessage.AppendLine();

                        HelperMethods.UpdateLogFile(sbConflictResolutionMessage.ToString());
                    }

                    sbConflictResolutionMessage.Clear();
                    sbConflictResolutionMessage.AppendLine(scopeName + ": synchronized");
                    sbConflictResolutionMessage.AppendLine(syncStats.DownloadChangesApplied + " download changes applied");
                    sbConflictResolutionMessage.AppendLine(syncStats.DownloadChangesFailed + " download changes failed");
                    sbConflictResolutionMessage.AppendLine(syncStats.UploadChangesApplied + " upload changes applied");
                    sbConflictResolutionMessage.AppendLine(syncStats.UploadChangesFailed + " upload changes failed");
                    HelperMethods.UpdateLogFile("DoSync: " + sbConflictResolutionMessage);
                }
                catch (Exception ex)
                {
                    Sync.ErrCount += 1;
                    new SoldarixException("DoSync: Synchronization failed - " + ex.Message, ex, m_showSyncErr, true);
                    HelperMethods.UpdateLogFile("DoSync: Synchronization exception - " + ex.Message);
                }
            }

            // record last sync date
            SoldarixEntities dd = new SoldarixEntities();
            // Stamps the last sync time on the first device row. When the running assembly version
            // differs, it also records the new version and install time. The finally saves
            // whatever was assigned, even if an assignment throws.
            tblDevice tdDev = dd.tblDevices.First();
            try
            {
                tdDev.lastsync_date = DateTime.Now;
                if (tdDev.software_version != HelperMethods.AssemblyVersion())
                {
                    tdDev.software_version = HelperMethods.AssemblyVersion();
                    tdDev.software_installed_date = DateTime.Now;
                }
            }
            finally
            {
                dd.SaveChanges();
            }
        }

        /// <summary>
        /// Logs the table name and error message only when field e holds an
        /// ApplyChangeFailedEventArgs; otherwise it does nothing.
        /// </summary>
        private void SyncApplyChangeFailedEvent()
        {
            string source = "xxx";
            if (e is ApplyChangeFailedEventArgs)
            {
                ApplyChangeFailedEventArgs aea = (ApplyChangeFailedEventArgs)e;
                HelperMethods.UpdateLogFile("** APPLY CHANGE FAILURE AT " + source.ToUpper() + " **");
                HelperMethods.UpdateLogFile("Table for which failure occurred: " + aea.TableMetadata.TableName);
                HelperMethods.UpdateLogFile("Error message: " + aea.Error.Message);
            }
        }
        
        /// <summary>
        /// Sets up the local side of each listed scope, with Device included only when force is
        /// set. Shared "Scope" entries are provisioned locally from the server's description under
        /// the same name. "Template" entries get a per-device server scope, created from the
        /// template with m_device filter values if absent, then a local scope from it. With force,
        /// each local scope is first deprovisioned so it is rebuilt. Connections are closed in
        /// finally even if an error escapes.
        /// </summary>
        public void ProvisionClient(bool force)
        {
            HelperMethods.UpdateLogFile("========================= STARTING SYNC PROVISION PROCESS =========================");

            // Registration is checked before connectivity, so an unregistered PC is reported even
            // offline. GetCode inside may also load m_device for the filter values below.
            if (!IsRegistered())
            {
                new SoldarixException("This PC has not been registered.", true, true);
                HelperMethods.UpdateLogFile("This PC has not been registered...aborting scope provisioning");
                return;
            }
            if (!HelperMethods.IsConnectedToInternet())
            {
                HelperMethods.UpdateLogFile("No internet connection...aborting sync provisioning");
                return;
            }

            var sqlConnection = new SqlConnection(m_client);
            var sqlConnectionServer = new SqlConnection(m_server);

            try
            {
                Dictionary<string, SqlSyncScopeProvisioningType> scopeMaps = new Dictionary<string, SqlSyncScopeProvisioningType>()
                { // Scope Name     , shared Scope or per-device Template
                { "InitLookups_v2", SqlSyncScopeProvisioningType.Scope }
                ,{ "DeviceSpec", SqlSyncScopeProvisioningType.Template }
                ,{ "Client_v2", SqlSyncScopeProvisioningType.Template }
                ,{ "Times", SqlSyncScopeProvisioningType.Scope }
                ,{ "Final", SqlSyncScopeProvisioningType.Scope }
                ,{ "PCLookups", SqlSyncScopeProvisioningType.Template }
                ,{ "PCDetails", SqlSyncScopeProvisioningType.Template }
                };
                // Device is added only on force, so normal provisioning leaves the scope set up by
                // InitPC alone.
                if (force) { scopeMaps.Add("Device", SqlSyncScopeProvisioningType.Template); }

                foreach (KeyValuePair<string, SqlSyncScopeProvisioningType> scopeMap in scopeMaps)
                {
                    string scopeName = scopeMap.Key;
                    SqlSyncScopeProvisioningType provType = scopeMap.Value;

                    if (force)
                    {
                        HelperMethods.UpdateLogFile("ProvisionClient: Deprovision Scope - " + scopeName);

                        var scopeDeprovisioning = new SqlSyncScopeDeprovisioning(sqlConnection);
                        scopeDeprovisioning.ObjectSchema = "dbo";

                        try
                        {
                            // Shared scopes are dropped under their own name and template scopes
                            // under the device-suffixed name, e.g. "Client_v2_ABC". A failure is
                            // counted and logged, and provisioning continues.
                            if (provType == SqlSyncScopeProvisioningType.Scope)
                            {
                                scopeDeprovisioning.DeprovisionScope(scopeName);
                            }
                            else
                            {
                                scopeDeprovisioning.DeprovisionScope(scopeName + "_" + m_pccode);
                            }
                        }
                        catch (Exception ex)
                        {
                            Sync.ErrCount += 1;
                            new SoldarixException("ProvisionClient1: Synchronization failed - " + ex.Message, ex, m_showSyncErr, true);
                            HelperMethods.UpdateLogFile("ProvisionClient1: Synchronization exception - " + ex.Message);
                        }
                    }

                    HelperMethods.UpdateLogFile("ProvisionClient: Scope - " + scopeName);
                    if (provType == SqlSyncScopeProvisioningType.Scope)
                    {
                        // Errors whose message contains "Could not create a scope" are logged and
                        // ignored. Any other error is logged and rethrown, which ends the method
                        // once the finally has closed the connections.
                        try
                        {
                            DbSyncScopeDescription scopeDesc = SqlSyncDescriptionBuilder.GetDescriptionForScope(scopeName, sqlConnectionServer);
                            var scopeProvisioning = new SqlSyncScopeProvisioning(sqlConnection, scopeDesc, SqlSyncScopeProvisioningType.Scope);

                            if (!scopeProvisioning.ScopeExists(scopeName))
                            {
                                scopeProvisioning.Apply();
                            }
                        }
                        catch(Exception ex)
                        {
                            HelperMethods.UpdateLogFile("ProvisionClient: " + ex.Message);
                            if (!ex.Message.Contains("Could not create a scope")){
                                throw ex;
                            }
                        }
                    }
                    else 
                    {
                        // Checks the server, not the client, for the per-device scope.
                        var scopeProvisioning = new SqlSyncScopeProvisioning(sqlConnectionServer);
                        if (!scopeProvisioning.ScopeExists(scopeName + "_" + m_pccode))
                        {
                            scopeProvisioning.ObjectSchema = "dbo";
                            scopeProvisioning.PopulateFromTemplate(scopeName + "_" + m_pccode, scopeName);
                            // Filter values come from the cached device row. Most tables are
                            // limited to its client_id, tblPC and tblReader to its device_id, and
                            // tblDevices to the device id string. A template not listed here gets
                            // no filter value.
                            switch (scopeName)
                            {
                                case "DeviceSpec":
                                    scopeProvisioning.Tables["tblLocations"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblLocationPPE"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    break;
                                case "Client_v2":
                                    scopeProvisioning.Tables["tblSuppliers"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblUsers"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblFingerPrints"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblUserLocations"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblUserPPE"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblSupplierTrades"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblQualifications"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    break;
                                case "PCLookups":
                                    scopeProvisioning.Tables["tblTrades"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    break;
                                case "PCDetails":
                                    scopeProvisioning.Tables["tblPC"].FilterParameters["@device_id"].Value = m_device.device_id;
                                    scopeProvisioning.Tables["tblBRARIVEL"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblBREEAMTemplate"].FilterParameters["@client_id"].Value = m_device.client_id;
                                    scopeProvisioning.Tables["tblReader"].FilterParameters["@device_id"].Value = m_device.device_id;
                                    break;
                                case "Device":
                                    scopeProvisioning.Tables["tblDevices"].FilterParameters["@deviceuniqueid"].Value = m_pccode;
                                    break;
                            }
                            scopeProvisioning.UserComment = "Data for device = " + m_pccode;
                            scopeProvisioning.Apply();

                            // After a new server scope is created, any local scope of that name is
                            // dropped so the client is provisioned afresh from the new description
                            // below. A failure here is only counted and logged.
                            var scopeDeprovisioning = new SqlSyncScopeDeprovisioning(sqlConnection);
                            scopeDeprovisioning.ObjectSchema = "dbo";
                            try
                            {
                                scopeDeprovisioning.DeprovisionScope(scopeName + "_" + m_pccode);
                            }
                            catch (Exception ex)
                            {
                                Sync.ErrCount += 1;
                                new SoldarixException("ProvisionClient2: Synchronization failed - " + ex.Message, ex, m_showSyncErr, true);
                                HelperMethods.UpdateLogFile("ProvisionClient2: Synchronization exception - " + ex.Message);
                            }
                        }

                        // Runs for every template scope, new or existing; the local scope is
                        // created only when missing.
                        HelperMethods.UpdateLogFile("ProvisionClient: Provision the client based on the scope that has just been created");
                        DbSyncScopeDescription scopeDesc = SqlSyncDescriptionBuilder.GetDescriptionForScope(scopeName + "_" + m_pccode, sqlConnectionServer);
                        var scopeProvisioningClient = new SqlSyncScopeProvisioning(sqlConnection, scopeDesc);
                        scopeProvisioningClient.ObjectSchema = "dbo";
                        if (!scopeProvisioningClient.ScopeExists(scopeName + "_" + m_pccode))
                        {
                            scopeProvisioningClient.Apply();
                        }
                    }
                }
            }
            finally
            {
                sqlConnection.Close();
                sqlConnectionServer.Close();
            }
        }
    }
}
