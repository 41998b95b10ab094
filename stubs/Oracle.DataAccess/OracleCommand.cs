// Stand-in for Oracle.DataAccess.Client.OracleCommand and OracleDataReader (ODP.NET, unmanaged;
// not served on NuGet). Running needs an open connection, which this stand-in never has.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Every execute method here throws InvalidOperationException, whereas the ODP.NET command runs
    /// its text on the connection. Prepare and Cancel do nothing. The stub connection never opens,
    /// so no command can get as far as running.
    /// </summary>
    public class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection m_Parameters = new OracleParameterCollection();

        public OracleCommand(string cmdText, OracleConnection connection)
        {
            CommandText = cmdText;
            DbConnection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        public new OracleParameterCollection Parameters
        {
            get { return m_Parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_Parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            throw NotOpen();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw NotOpen();
        }

        public override int ExecuteNonQuery()
        {
            throw NotOpen();
        }

        public override object ExecuteScalar()
        {
            throw NotOpen();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        private static Exception NotOpen()
        {
            return new InvalidOperationException("No Oracle client (Oracle.DataAccess) is installed here: the command cannot run.");
        }
    }

    /// <summary>Only ever returned by OracleCommand.ExecuteReader, which cannot run here.</summary>
    public sealed class OracleDataReader
    {
        private OracleDataReader()
        {
        }
    }
}
