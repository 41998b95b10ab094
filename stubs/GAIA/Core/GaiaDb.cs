// Stand-in for the GAIA framework's data access, written for this project: parameterised SQL
// on the product database named by the connection string "GAIA.BPM".
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace SydaDor.GAIA
{
    internal static class GaiaDb
    {
        public const string CONNECTION_NAME = "GAIA.BPM";

        private static SqlConnection Open()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[CONNECTION_NAME];
            if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
            {
                throw new ConfigurationErrorsException("The connection string \"" + CONNECTION_NAME + "\" is not set.");
            }
            SqlConnection connection = new SqlConnection(settings.ConnectionString);
            connection.Open();
            return connection;
        }

        private static SqlCommand Command(SqlConnection connection, string sql, CommandType type, SqlParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = type;
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        private static DataTable Fill(string sql, CommandType type, SqlParameter[] parameters)
        {
            using (SqlConnection connection = Open())
            using (SqlDataAdapter adapter = new SqlDataAdapter(Command(connection, sql, type, parameters)))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            return Fill(sql, CommandType.Text, parameters);
        }

        public static object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = Open())
            {
                return Command(connection, sql, CommandType.Text, parameters).ExecuteScalar();
            }
        }

        public static int Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = Open())
            {
                return Command(connection, sql, CommandType.Text, parameters).ExecuteNonQuery();
            }
        }

        public static DataTable QueryProcedure(string procedure, params SqlParameter[] parameters)
        {
            return Fill(procedure, CommandType.StoredProcedure, parameters);
        }

        public static int ExecuteProcedure(string procedure, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = Open())
            {
                return Command(connection, procedure, CommandType.StoredProcedure, parameters).ExecuteNonQuery();
            }
        }
    }
}
