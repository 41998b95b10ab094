/*
 * Creates and deletes versions of a form kind's design through two stored procedures on one SQL
 * Server Connection held per instance. Generation sends a requested version, which defaults to 0,
 * and returns the version the procedure writes to its output parameter.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.FormDesign
{
    public class DesignForm
    {
        /// <summary>
        /// Created once in the constructor and shared by both methods of the instance.
        /// </summary>
        Connection conKernal = null;

        public DesignForm()
        {
            conKernal = new Connection(DatabaseType.SQLServer);
        }

        public decimal FormDesignGenerate(string formKind, string description, string owner, decimal version = 0)
        {
            SqlParameter[] param = new SqlParameter[5];
            param[0] = new SqlParameter("@formkind", SqlDbType.NVarChar);
            param[0].Value = formKind;
            param[1] = new SqlParameter("@description", SqlDbType.NVarChar);
            param[1].Value = description;
            param[2] = new SqlParameter("@owner", SqlDbType.NVarChar);
            // A null owner is sent as an empty string rather than as a database null.
            param[2].Value = owner == null ? "" : owner;
            param[3] = new SqlParameter("@p_version", SqlDbType.Decimal);
            param[3].Value = version;
            param[4] = new SqlParameter("@o_version", SqlDbType.Decimal);
            // This output parameter has no Value of its own. The procedure fills it, and it is
            // read only after the call returns.
            param[4].Direction = ParameterDirection.Output;
            conKernal.ExecuteStoreProcedureNonQuery("usp_FormDesign_Generate", param);

            // The output is turned into text and parsed. If the procedure leaves it as DBNull, the
            // text is empty and decimal.Parse throws FormatException.
            return decimal.Parse(param[4].Value.ToString());
        }

        public void FormDesignDeleteVersion(string formKind, decimal version)
        {
            SqlParameter[] param = new SqlParameter[2];
            param[0] = new SqlParameter("@formkind", SqlDbType.NVarChar);
            param[0].Value = formKind;
            param[1] = new SqlParameter("@version", SqlDbType.Decimal);
            param[1].Value = version;
            conKernal.ExecuteStoreProcedureNonQuery("usp_FormDesign_Delete", param);
        }
    }
}
