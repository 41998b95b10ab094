// Stand-in for Oracle.DataAccess.Client.OracleConnection (ODP.NET, unmanaged; not served on NuGet).
// There is no Oracle client here: Open fails, so nothing past opening a connection runs.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public class OracleConnection : DbConnection
    {
        /// <summary>For the IBatisNet provider "oracle10.1", which makes its connections by type.</summary>
        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return string.Empty; }
        }

        public override string ServerVersion
        {
            get { return string.Empty; }
        }

        public override ConnectionState State
        {
            get { return ConnectionState.Closed; }
        }

        /// <summary>
        /// Open always throws here, where ODP.NET would connect using ConnectionString. State
        /// therefore always reports Closed, and BeginTransaction always throws. Database,
        /// DataSource and ServerVersion give empty strings instead of server values.
        /// </summary>
        public override void Open()
        {
            throw new InvalidOperationException("No Oracle client (Oracle.DataAccess) is installed here: cannot open an Oracle connection.");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new OracleTransaction BeginTransaction()
        {
            return (OracleTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new InvalidOperationException("The Oracle connection is not open.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand(string.Empty, this);
        }
    }
}
