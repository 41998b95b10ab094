// Stand-in for the GAIA framework, written for this project: parameter and cell helpers for the
// lookups that run through GaiaDb.
using System;
using System.Data;
using System.Data.SqlClient;

namespace SydaDor.GAIA
{
    internal static class GaiaSql
    {
        /// <summary>An nvarchar parameter; null is sent as NULL.</summary>
        public static SqlParameter Text(string name, string value)
        {
            return new SqlParameter(name, SqlDbType.NVarChar, 4000) { Value = (object)value ?? DBNull.Value };
        }

        /// <summary>A cell as text; NULL gives null.</summary>
        public static string Str(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? null : row[column].ToString();
        }

        /// <summary>A cell as a number; NULL gives 0.</summary>
        public static int Int(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? 0 : Convert.ToInt32(row[column]);
        }
    }
}
