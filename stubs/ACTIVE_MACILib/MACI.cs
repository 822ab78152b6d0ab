// Stand-in for the fingerprint terminals' COM library (ACTIVE_MACILib), a device library that can't
// be had here: only what TelviVia's MorphoMACI.cs uses. No terminal ever answers: every call to a
// terminal returns NoAnswer and reads nothing back. The local objects (user table, record, options)
// hold nothing, since nothing is ever sent.
namespace ACTIVE_MACILib
{
    /// <summary>Terminal models, by the type number a terminal reports.</summary>
    public enum MATYPES
    {
    }

    public interface MARecord
    {
        void SetParam(string name, object value);
        void AddUserData(string fieldName, object value);
        void AddFinger(byte[] template, short fingerIndex);
    }

    public interface MADB
    {
        void SetAllParam(int dbIndex, int fingersPerUser, short maType, int maxRecords, int maVersion);
        void AddField(string name, int size, int option);
        void Create();
        void AddRecord(MARecord record);
        void Save();
        void Reset();
    }

    public interface MAOptions
    {
        void Reset();
        void SetDateTimeConf(string ddMMyyHHmmss);
    }

    public interface MADBReport
    {
        void GetParam(string name, ref object value);
    }

    public interface MALogs
    {
        void GetParam(string name, ref object value);
        void SaveTextLogs(string fileName, int option);
    }

    public interface MATerminal
    {
        void SetParam(string name, object value);
        void GetParam(string name, ref object value);
        short Ping(int timeout);
        short RetrieveVersion(int timeout);
        short SendMAConfig(MAOptions options, int timeout);
        short CreateDB(MADB database, int timeout);
        short DownloadDB(MADB database, int option, ref int retention, int timeout);
        short EraseAllDBs(int timeout);
        short RetrieveMADBReport(int readerAddress, MADBReport report, int timeout);
        short AddRecord(MADB database, MARecord record, ref short retention, ref int userIndex, int timeout);
        short RemoveRecord(MADB database, MARecord record, int timeout);
        short Authenticate(MARecord record, short minScore, int readerAddress, ref short matchResult, int captureTimeout, int fingerTimeout, int timeout);
        short Identify(int readerAddress, int minScore, int captureTimeout, ref short result, ref int userIndex, ref string userId, int timeout);
        short RetrieveLogs(int readerAddress, MALogs logs, int timeout, int option);
        short EraseLogs(int readerAddress, int timeout);
        short OpenDistantSession(int timeout);
        short CloseDistantSession(int timeout);
        short GetBaseRecord(ref short baseIndex, ref string userId, ref object record, int timeout);
        short GetData(int readerAddress, int fieldIndex, string userId, ref object value, int timeout);
        short SendCustomCommand(string command, ref string reply, ref uint replySize, int timeout);
        short AccessOK(int doorTime, int access);
    }

    public class MARecordClass : MARecord
    {
        public void SetParam(string name, object value) { }
        public void AddUserData(string fieldName, object value) { }
        public void AddFinger(byte[] template, short fingerIndex) { }
    }

    public class MADBClass : MADB
    {
        public void SetAllParam(int dbIndex, int fingersPerUser, short maType, int maxRecords, int maVersion) { }
        public void AddField(string name, int size, int option) { }
        public void Create() { }
        public void AddRecord(MARecord record) { }
        public void Save() { }
        public void Reset() { }
    }

    public class MAOptionsClass : MAOptions
    {
        public void Reset() { }
        public void SetDateTimeConf(string ddMMyyHHmmss) { }
    }

    public class MADBReportClass : MADBReport
    {
        public void GetParam(string name, ref object value) { }
    }

    public class MALogsClass : MALogs
    {
        public void GetParam(string name, ref object value) { }
        public void SaveTextLogs(string fileName, int option) { }
    }

    public class MATerminalClass : MATerminal
    {
        /// <summary>What every call to the terminal returns: it did not answer.</summary>
        public const short NoAnswer = -1;

        public void SetParam(string name, object value) { }
        public void GetParam(string name, ref object value) { }
        public short Ping(int timeout) { return NoAnswer; }
        public short RetrieveVersion(int timeout) { return NoAnswer; }
        public short SendMAConfig(MAOptions options, int timeout) { return NoAnswer; }
        public short CreateDB(MADB database, int timeout) { return NoAnswer; }
        public short DownloadDB(MADB database, int option, ref int retention, int timeout) { return NoAnswer; }
        public short EraseAllDBs(int timeout) { return NoAnswer; }
        public short RetrieveMADBReport(int readerAddress, MADBReport report, int timeout) { return NoAnswer; }
        public short AddRecord(MADB database, MARecord record, ref short retention, ref int userIndex, int timeout) { return NoAnswer; }
        public short RemoveRecord(MADB database, MARecord record, int timeout) { return NoAnswer; }
        public short Authenticate(MARecord record, short minScore, int readerAddress, ref short matchResult, int captureTimeout, int fingerTimeout, int timeout) { return NoAnswer; }
        public short Identify(int readerAddress, int minScore, int captureTimeout, ref short result, ref int userIndex, ref string userId, int timeout) { return NoAnswer; }
        public short RetrieveLogs(int readerAddress, MALogs logs, int timeout, int option) { return NoAnswer; }
        public short EraseLogs(int readerAddress, int timeout) { return NoAnswer; }
        public short OpenDistantSession(int timeout) { return NoAnswer; }
        public short CloseDistantSession(int timeout) { return NoAnswer; }
        public short GetBaseRecord(ref short baseIndex, ref string userId, ref object record, int timeout) { return NoAnswer; }
        public short GetData(int readerAddress, int fieldIndex, string userId, ref object value, int timeout) { return NoAnswer; }
        public short SendCustomCommand(string command, ref string reply, ref uint replySize, int timeout) { return NoAnswer; }
        public short AccessOK(int doorTime, int access) { return NoAnswer; }
    }
}
