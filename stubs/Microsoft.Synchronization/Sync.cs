// Stand-in for Microsoft Sync Framework's core assembly (Microsoft.Synchronization), which can't be
// had here: only what TelviVia's Utils/Sync.cs calls. It has no synchronisation engine: Synchronize
// moves no rows and reports zero changes.
using System;

namespace Microsoft.Synchronization
{
    public enum SyncDirectionOrder
    {
        Upload,
        Download,
        UploadAndDownload,
        DownloadAndUpload
    }

    /// <summary>One side of a synchronisation.</summary>
    public abstract class SyncProvider
    {
    }

    public class SyncOperationStatistics
    {
        public int DownloadChangesApplied { get; set; }
        public int DownloadChangesFailed { get; set; }
        public int UploadChangesApplied { get; set; }
        public int UploadChangesFailed { get; set; }
    }

    public class SyncOrchestrator
    {
        public SyncProvider LocalProvider { get; set; }
        public SyncProvider RemoteProvider { get; set; }
        public SyncDirectionOrder Direction { get; set; }

        public SyncOperationStatistics Synchronize()
        {
            if (LocalProvider == null || RemoteProvider == null)
                throw new InvalidOperationException("Both the local and the remote provider must be set before synchronising.");
            return new SyncOperationStatistics();
        }
    }
}
