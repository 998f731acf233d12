// A stand-in for SQL Server, which can't be had here: a DbProviderFactory whose commands run on MariaDB
// through MySqlConnector, after rewriting the T-SQL forms the callers use (see TSql.Rewrite).
// Registered in config as <system.data><DbProviderFactories><add invariant="SqlServerStandIn"
// type="SqlServerStandIn.SqlServerFactory, SqlServerStandIn" .../>; the connection string is MySqlConnector's.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new MySqlParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new MySqlConnectionStringBuilder(); }
    }

    /// <summary>
    /// A MySqlConnection whose commands are StandInCommands
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        internal readonly MySqlConnection Inner = new MySqlConnection();

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A MySqlCommand whose text is rewritten from T-SQL right before it runs
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        private readonly MySqlCommand inner = new MySqlCommand();
        private StandInConnection connection;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        public override bool DesignTimeVisible { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (MySqlTransaction)value; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (StandInConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        public override void Cancel() { inner.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, while SqlCommand.Prepare on SQL Server creates a prepared
        /// statement on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }

        private MySqlCommand Rewritten()
        {
            // Only CommandType.Text is rewritten; procedure names pass unchanged. SQL Server runs
            // T-SQL as sent, but here only the forms TSql.Rewrite lists are translated and
            // anything else reaches MariaDB as written.
            inner.CommandText = CommandType == CommandType.Text ? TSql.Rewrite(CommandText) : CommandText;
            return inner;
        }

        public override int ExecuteNonQuery() { return Rewritten().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Rewritten().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Rewritten().ExecuteReader(behavior); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// T-SQL to MariaDB, outside quoted literals only: db.dbo.t, [name], select top N, exec proc 'a','b',
    /// CONVERT(bigint,x), DATEADD(unit,n,x), getdate(), newid()
    /// </summary>
    public static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        // an argument: text with no commas or parentheses outside one level of (...)
        private const string Arg = @"((?:[^(),]|\([^()]*\))+?)";

        public static string Rewrite(string sql)
        {
            // Set the literals aside as '0', '1', ... so that only code is rewritten
            List<string> literals = new List<string>();
            string code = Regex.Replace(sql, @"'(?:[^']|'')*'", m =>
            {
                literals.Add(m.Value);
                return "'" + (literals.Count - 1) + "'";
            });

            code = Regex.Replace(code, @"\.dbo\.", ".", Options);
            code = Regex.Replace(code, @"\[((?:[^\]]|\]\])*)\]", m => "`" + m.Groups[1].Value.Replace("]]", "]").Replace("`", "``") + "`");
            code = Regex.Replace(code, @"\bCONVERT\s*\(\s*bigint\s*," + Arg + @"\)", "CAST($1 AS SIGNED)", Options);
            code = Regex.Replace(code, @"\bDATEADD\s*\(\s*(\w+)\s*,\s*([-+]?\d+)\s*," + Arg + @"\)", "DATE_ADD($3, INTERVAL $2 $1)", Options);
            code = Regex.Replace(code, @"\bgetdate\s*\(\s*\)", "now()", Options);
            code = Regex.Replace(code, @"\bnewid\s*\(\s*\)", "uuid()", Options);
            // TOP and EXEC are translated only when the whole command starts with them. A TOP in a
            // subquery or later statement stays as written, where SQL Server would accept it.
            code = Regex.Replace(code, @"^\s*select\s+top\s+\(?(\d+)\)?\s+(.*?)[\s;]*$", "select $2 limit $1", Options);
            code = Regex.Replace(code, @"^\s*exec(?:ute)?\s+([\w.`]+)\s*(.*?)[\s;]*$", "call $1($2)", Options);

            return Regex.Replace(code, @"'(\d+)'", m => literals[int.Parse(m.Groups[1].Value)]);
        }
    }
}
