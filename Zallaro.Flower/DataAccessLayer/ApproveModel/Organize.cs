/*
 * Runs a department query procedure. QueryDept packs a condition string of up to 3000 characters
 * and a parent value of up to 500 characters as NVarChar inputs, sends them through a new SQL
 * Server Connection and returns the resulting DataSet directly. The class holds no state, and its
 * constructor does nothing.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{
    public class Organize
    {
        public Organize()
        {
        }

        /// <summary>
        /// Both arguments reach the procedure as given, with no trimming or checks; how the
        /// condition text is read is up to the procedure.
        /// </summary>
        public DataSet QueryDept(string queryCondition,string parentValue)
        {
            SqlParameter[] parameters = new SqlParameter[2];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strQueryCondition";
            parameters[0].Size = 3000;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = queryCondition;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strParentValue";
            parameters[1].Size = 500;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = parentValue;
            Connection con = new Connection(DatabaseType.SQLServer);
            return con.ExecuteStoreProcedure("usp_WebAdmin_ApproveModel_Dept_Query", parameters);

        }

    }
}
