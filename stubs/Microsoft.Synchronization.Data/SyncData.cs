// Stand-in for Microsoft Sync Framework's database assembly (Microsoft.Synchronization.Data), which
// can't be had here: only the types and members TelviVia's Utils/Sync.cs uses. No change is ever
// applied by the stand-in, so its failure events are never raised.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Synchronization.Data
{
    public enum ApplyAction
    {
        Continue,
        RetryWithForceWrite
    }

    public enum DbConflictType
    {
        ErrorsOccurred,
        LocalDeleteRemoteDelete,
        LocalDeleteRemoteUpdate,
        LocalInsertRemoteInsert,
        LocalUpdateRemoteDelete,
        LocalUpdateRemoteUpdate
    }

    public enum DbSyncCreationOption
    {
        CreateOrUseExisting
    }

    /// <summary>The rows of both sides that a change could not be applied to.</summary>
    public class DbSyncConflict
    {
        public DataTable LocalChange { get; set; }
        public DataTable RemoteChange { get; set; }
        public DbConflictType Type { get; set; }
    }

    public class DbApplyChangeFailedEventArgs : EventArgs
    {
        public ApplyAction Action { get; set; }
        public DbConnection Connection { get; set; }
        public DbSyncConflict Conflict { get; set; }
        public Exception Error { get; set; }
    }

    public class SyncTableMetadata
    {
        public string TableName { get; set; }
    }

    public class ApplyChangeFailedEventArgs : EventArgs
    {
        public SyncTableMetadata TableMetadata { get; set; }
        public Exception Error { get; set; }
    }

    /// <summary>The description of a scope, known here by its name only.</summary>
    public class DbSyncScopeDescription
    {
        public DbSyncScopeDescription(string scopeName)
        {
            ScopeName = scopeName;
        }

        public string ScopeName { get; private set; }
    }
}
