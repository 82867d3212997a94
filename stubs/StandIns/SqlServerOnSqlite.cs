// Stand-in for SQL Server, which no machine here has: a DbProviderFactory whose connection hands the
// T-SQL that LINQ to SQL writes on to a SQLite file through Mono.Data.Sqlite, rewriting the few
// constructs SQLite lacks. Register it under <system.data><DbProviderFactories> in the App.config.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace StandIns
{
    /// <summary>
    /// Only connections are made here. The other Create methods keep DbProviderFactory's defaults,
    /// which return null, whereas SqlClientFactory returns SqlClient commands, parameters and
    /// adapters.
    /// </summary>
    public sealed class SqlServerOnSqliteFactory : DbProviderFactory
    {
        public static readonly SqlServerOnSqliteFactory Instance = new SqlServerOnSqliteFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlServerOnSqliteConnection();
        }
    }

    public class SqlServerOnSqliteConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        /// <summary>
        /// A fixed version string is reported whatever file is open; SqlConnection reports the
        /// version of the server it is connected to.
        /// </summary>
        public override string ServerVersion => "10.00.0000";
        public override ConnectionState State => Inner.State;

        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();
        public override void Open() => Inner.Open();

        /// <summary>
        /// The requested isolation level is ignored and SQLite's transaction is begun without it;
        /// SqlConnection begins its transaction at the level asked for.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new Transaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new Command(this, Inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }

        private class Transaction : DbTransaction
        {
            private readonly SqlServerOnSqliteConnection connection;
            internal readonly SqliteTransaction Inner;

            public Transaction(SqlServerOnSqliteConnection connection, SqliteTransaction inner)
            {
                this.connection = connection;
                Inner = inner;
            }

            public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
            protected override DbConnection DbConnection => connection;
            public override void Commit() => Inner.Commit();
            public override void Rollback() => Inner.Rollback();
        }

        private class Command : DbCommand
        {
            private readonly SqliteCommand inner;
            private SqlServerOnSqliteConnection connection;
            private Transaction transaction;

            public Command(SqlServerOnSqliteConnection connection, SqliteCommand inner)
            {
                this.connection = connection;
                this.inner = inner;
            }

            public override string CommandText
            {
                get => inner.CommandText;
                set => inner.CommandText = ToSqlite(value);
            }
            public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
            public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
            protected override DbParameterCollection DbParameterCollection => inner.Parameters;

            protected override DbConnection DbConnection
            {
                get => connection;
                set { connection = (SqlServerOnSqliteConnection)value; inner.Connection = connection?.Inner; }
            }

            protected override DbTransaction DbTransaction
            {
                get => transaction;
                set { transaction = (Transaction)value; inner.Transaction = transaction?.Inner; }
            }

            public override void Cancel() => inner.Cancel();
            public override void Prepare() => inner.Prepare();
            protected override DbParameter CreateDbParameter() => inner.CreateParameter();

            public override int ExecuteNonQuery() => inner.ExecuteNonQuery();
            public override object ExecuteScalar() => inner.ExecuteScalar();
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => inner.ExecuteReader(behavior);

            /// <summary>
            /// TOP (n) becomes LIMIT n, SCOPE_IDENTITY() becomes last_insert_rowid(), and the blank
            /// line between an INSERT and the SELECT of its new key becomes a statement separator.
            /// </summary>
            private static string ToSqlite(string sql)
            {
                sql = Regex.Replace(sql, @"^SELECT TOP \((\d+)\) (.*)$", "SELECT $2 LIMIT $1", RegexOptions.Singleline);
                sql = sql.Replace("CONVERT(Int,SCOPE_IDENTITY())", "last_insert_rowid()");
                return Regex.Replace(sql, @"(\r?\n){2}SELECT", ";\nSELECT");
            }
        }
    }
}
