/*
 * Answers permission questions by running stored procedures on the BPM database and turning their
 * integer RETURN codes into booleans. Each method builds its own parameters, runs one procedure
 * through a new Connection, then reads the return code: 0 gives true and any other code gives
 * false. The class holds no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{

    public class Permission
    {
        /// <summary>
        /// 检查存储过程规则是否存在
        /// </summary>
        /// <param name="spName"></param>
        /// <returns></returns>
        public Boolean ValidateSPRule(string spName)
        {
            // The second parameter is created with only a name and a type. Setting its Direction
            // to ReturnValue below makes it receive the procedure's RETURN code instead of being
            // sent as an argument.
            SqlParameter[] parms = 
            {
                new SqlParameter("@p_strSPName", spName),
                new SqlParameter("@intResult",System.Data.SqlDbType.Int)
            };
            parms[1].Direction = System.Data.ParameterDirection.ReturnValue;
            // Runs through ExecuteStoreProcedure and discards the returned DataSet; only the
            // return code in parms[1] is read afterwards.
            new Connection(DatabaseType.BPM).ExecuteStoreProcedure("usp_PM_ValidateApplyFormChecker", parms);
            if ((int)parms[1].Value == 0)
                return true;

            return false;
        }

        public Boolean CheckPermission(string empId, string formKind, string operate, string muid)
        {
            // Four inputs are followed by @RETURN_VALUE in the last slot, which is why the result
            // is read from parms[4]. Inserting a parameter before it would shift that index.
            SqlParameter[] parms =
            {
                new SqlParameter()
                {
                    ParameterName="@p_strEmpID",
                    Size = 50,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.NVarChar,
                    Value = empId
                },
                new SqlParameter()
                {
                    ParameterName="@p_strFormKind",
                    Size = 50,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.NVarChar,
                    Value = formKind
                },
                new SqlParameter()
                {
                    ParameterName="@p_strOpreate",
                    Size = 50,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.NVarChar,
                    Value = operate
                },
                new SqlParameter()
                {
                    ParameterName="@p_strMuid",
                    Size = 36,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.VarChar,
                    Value = muid
                },
                new SqlParameter()
                {
                    ParameterName="@RETURN_VALUE",
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                }
            };
            new Connection(DatabaseType.BPM).ExecuteStoreProcedureNonQuery("usp_PM_ApplyFormCheck", parms);
            // A return code of 0 yields true; for example, a return of 1 or -1 yields false.
            if ((int)parms[4].Value == 0)
                return true;

            return false;
        }
    }
}
