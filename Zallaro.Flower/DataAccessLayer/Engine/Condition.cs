/*
 * Fetches form conditions and variants for a form kind and muid through two stored procedures,
 * each returning a DataSet. It also evaluates a stored procedure named by the caller as a yes/no
 * condition for one form. Every call builds fresh parameters and its own SQL Server Connection, so
 * the methods share no state and can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
    public class Condition
    {
        /// <summary>
        /// Sends formKind as NVarChar(30) and muid as VarChar(36); GetVariant sends the identical
        /// pair and differs only in the procedure name.
        /// </summary>
        public DataSet GetFormCondition(string formKind, string muid)
        {
            SqlParameter[] parameters = new SqlParameter[2];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strFormKind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strMuid";
            parameters[1].Size = 36;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.VarChar;
            parameters[1].Value = muid;
            Connection myConnection = new Connection(DatabaseType.SQLServer);
            return myConnection.ExecuteStoreProcedure("sp_Condition_GetFormCondition", parameters);
        }

        public DataSet GetVariant(string formKind, string muid)
        {
            SqlParameter[] parameters = new SqlParameter[2];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strFormKind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strMuid";
            parameters[1].Size = 36;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.VarChar;
            parameters[1].Value = muid;
            Connection myConnection = new Connection(DatabaseType.SQLServer);
            return myConnection.ExecuteStoreProcedure("sp_Condition_GetVariant", parameters);

        }

        public bool GetSPConditionValue(string spName, string formKind, int formNo)
        {
            SqlParameter[] parameters = new SqlParameter[3];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@form_kind";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Size = 30;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@form_no";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Size = 4;
            parameters[1].Value = formNo;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@RETURN_VALUE";
            // ReturnValue direction captures the procedure's RETURN status rather than a result
            // set, so no Value is supplied.
            parameters[2].Direction = ParameterDirection.ReturnValue;
            parameters[2].SqlDbType = SqlDbType.Int;
            Connection myConnection = new Connection(DatabaseType.SQLServer);
            myConnection.ExecuteStoreProcedureNonQuery(spName, parameters);
            // The status goes through ToString and back through Convert.ToInt32, so 0 becomes "0"
            // and then 0 again before the comparison.
            return Convert.ToInt32(parameters[2].Value.ToString()) == 0 ? true : false;
        }
    }
}
