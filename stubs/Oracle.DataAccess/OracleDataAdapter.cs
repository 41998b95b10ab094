// Stand-in for Oracle.DataAccess.Client.OracleDataAdapter and OracleTransaction (ODP.NET,
// unmanaged; not served on NuGet). Fill needs an open connection, which this stand-in never has.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public class OracleDataAdapter : DbDataAdapter
    {
        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }
    }

    /// <summary>Never made: BeginTransaction needs an open connection.</summary>
    public class OracleTransaction : DbTransaction
    {
        private OracleTransaction()
        {
        }

        protected override DbConnection DbConnection
        {
            get { return null; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.Unspecified; }
        }

        public override void Commit()
        {
            throw new InvalidOperationException("No Oracle client (Oracle.DataAccess) is installed here.");
        }

        public override void Rollback()
        {
            throw new InvalidOperationException("No Oracle client (Oracle.DataAccess) is installed here.");
        }
    }
}
