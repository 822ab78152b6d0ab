// Stand-in for Microsoft Sync Framework's SQL Server assembly (Microsoft.Synchronization.Data.SqlServer),
// which can't be had here: only what TelviVia's Utils/Sync.cs calls. Provisioning creates no tracking
// tables or triggers: the scopes applied are only remembered, in this process, per server and database,
// so ScopeExists answers for what was provisioned and deprovisioned here.
#pragma warning disable 0067 // ApplyChangeFailed is never raised
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;

namespace Microsoft.Synchronization.Data.SqlServer
{
    public enum SqlSyncScopeProvisioningType
    {
        Scope,
        Template
    }

    internal static class ProvisionedScopes
    {
        private static readonly HashSet<string> scopes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static string Key(SqlConnection connection, string scopeName)
        {
            return connection.DataSource + "|" + connection.Database + "|" + scopeName;
        }

        public static bool Contains(SqlConnection connection, string scopeName)
        {
            lock (scopes) return scopes.Contains(Key(connection, scopeName));
        }

        public static void Add(SqlConnection connection, string scopeName)
        {
            lock (scopes) scopes.Add(Key(connection, scopeName));
        }

        public static void Remove(SqlConnection connection, string scopeName)
        {
            lock (scopes) scopes.Remove(Key(connection, scopeName));
        }
    }

    public class SqlSyncProvider : SyncProvider
    {
        public SqlSyncProvider(string scopeName, SqlConnection connection)
        {
            ScopeName = scopeName;
            Connection = connection;
        }

        public string ScopeName { get; private set; }
        public SqlConnection Connection { get; private set; }
        public event EventHandler<DbApplyChangeFailedEventArgs> ApplyChangeFailed;
    }

    public static class SqlSyncDescriptionBuilder
    {
        public static DbSyncScopeDescription GetDescriptionForScope(string scopeName, SqlConnection connection)
        {
            // Gives a description holding the name only, while Sync Framework reads the scope's
            // tables and columns from the database.
            return new DbSyncScopeDescription(scopeName);
        }
    }

    /// <summary>Items found by name; a name not seen before gets a new item, as a template's tables and
    /// filter parameters are named by the caller.</summary>
    public class SqlSyncNamedCollection<T>
    {
        private readonly Dictionary<string, T> items = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private readonly Func<string, T> create;

        internal SqlSyncNamedCollection(Func<string, T> create)
        {
            this.create = create;
        }

        public T this[string name]
        {
            get
            {
                T item;
                if (!items.TryGetValue(name, out item))
                    items.Add(name, item = create(name));
                return item;
            }
        }
    }

    public class SqlSyncTableProvisioning
    {
        internal SqlSyncTableProvisioning()
        {
            FilterParameters = new SqlSyncNamedCollection<SqlParameter>(name => new SqlParameter { ParameterName = name });
        }

        public SqlSyncNamedCollection<SqlParameter> FilterParameters { get; private set; }
    }

    public class SqlSyncScopeProvisioning
    {
        private readonly SqlConnection connection;
        private string scopeName;

        public SqlSyncScopeProvisioning(SqlConnection connection)
        {
            this.connection = connection;
            Tables = new SqlSyncNamedCollection<SqlSyncTableProvisioning>(name => new SqlSyncTableProvisioning());
        }

        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription)
            : this(connection, scopeDescription, SqlSyncScopeProvisioningType.Scope)
        {
        }

        public SqlSyncScopeProvisioning(SqlConnection connection, DbSyncScopeDescription scopeDescription, SqlSyncScopeProvisioningType provisioningType)
            : this(connection)
        {
            scopeName = scopeDescription.ScopeName;
        }

        public string ObjectSchema { get; set; }
        public string UserComment { get; set; }
        public SqlSyncNamedCollection<SqlSyncTableProvisioning> Tables { get; private set; }

        /// <summary>
        /// The option is ignored here, since no triggers are ever made.
        /// </summary>
        public void SetCreateTriggersDefault(DbSyncCreationOption option)
        {
        }

        public bool ScopeExists(string scopeName)
        {
            // Answers only from scopes applied in this process, keyed by server and database name,
            // unlike Sync Framework, which looks in the database; a scope provisioned by another
            // process or before a restart reads as missing here.
            return ProvisionedScopes.Contains(connection, scopeName);
        }

        /// <summary>Names the scope to be made from a template; the tables are then filled in.</summary>
        public void PopulateFromTemplate(string scopeName, string templateName)
        {
            this.scopeName = scopeName;
        }

        public void Apply()
        {
            if (scopeName == null)
                throw new InvalidOperationException("No scope description or template was given to provision.");
            ProvisionedScopes.Add(connection, scopeName);
        }
    }

    public class SqlSyncScopeDeprovisioning
    {
        private readonly SqlConnection connection;

        public SqlSyncScopeDeprovisioning(SqlConnection connection)
        {
            this.connection = connection;
        }

        public string ObjectSchema { get; set; }

        public void DeprovisionScope(string scopeName)
        {
            ProvisionedScopes.Remove(connection, scopeName);
        }
    }
}
