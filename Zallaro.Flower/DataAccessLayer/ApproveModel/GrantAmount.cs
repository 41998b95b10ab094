/*
 * Wraps five stored procedures for grant-amount approval setup. Each method builds its own
 * SqlParameter array, creates a new SQL Server Connection and hands it the procedure name and
 * parameters, so no state is kept between calls and they can come in any order. The read returns
 * the connection's DataSet as-is. The delete and the batch update pass on the connection's bool
 * result, and the two employee methods drop whatever the call returns. Parameter names, SQL types
 * and sizes are fixed here and must agree with what each procedure expects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{
    public class GrantAmount
    {
        /// <summary>
        /// Runs the approver-info procedure with null instead of a parameter array and returns the
        /// resulting DataSet unchanged.
        /// </summary>
        public DataSet GetAmoutApproverInfo()
        {
            Connection con = new Connection(DatabaseType.SQLServer);
            return con.ExecuteStoreProcedure("usp_WebAdmin_Approve_Model_Fin_GetAmoutApproverInfo", null);
        }

        /// <summary>
        /// Calls the delete procedure for one class ID and one date, sent as typed Int and DateTime
        /// inputs, and returns the connection's bool as-is.
        /// </summary>
        public bool DeleteGrantAmount(int classID, DateTime vDate)
        {
            SqlParameter[] parameters = new SqlParameter[2];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@intClassID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.Int;
            parameters[0].Value = classID;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@vDate";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.DateTime;
            parameters[1].Value = vDate;
            Connection con = new Connection(DatabaseType.SQLServer);
            return con.ExecuteStoreProcedureNonQuery("usp_WebAdmin_Approve_Model_Fin_GrantAmount_Delete", parameters);
        }

        /// <summary>
        /// Runs the online batch update procedure with no parameters, so which rows it touches is
        /// decided entirely inside the procedure.
        /// </summary>
        public bool UpdateGrantedAmountBatch()
        {
            Connection con = new Connection(DatabaseType.SQLServer);
            return con.ExecuteStoreProcedureNonQuery("usp_WebAdmin_Approve_Model_Fin_GrantAmount_UpdateOnline", null);
        }

        /// <summary>
        /// Sends class, employee, new level, department and currency to the change-level procedure.
        /// deptID defaults to null and p_strCurrency to "*", and those values are passed through
        /// when callers omit them. The DataSet produced by the call is not kept.
        /// </summary>
        public void UpdateEmployeeLevel(int classID, string empID, int levelID, string deptID=null, string p_strCurrency="*")
        {
            SqlParameter[] parameters = new SqlParameter[5];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@intClassID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.Int;
            parameters[0].Value = classID;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strEmpID";
            // VarChar(36) caps the employee ID; the department ID below uses the same cap.
            parameters[1].Size = 36;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.VarChar;
            parameters[1].Value = empID;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@intLevelID";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Value = levelID;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strDeptID";
            parameters[3].Size = 36;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.VarChar;
            parameters[3].Value = deptID;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@strCurrency";
            parameters[4].Size = 30;
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = p_strCurrency;
            Connection con = new Connection(DatabaseType.SQLServer);
            con.ExecuteStoreProcedure("usp_WebAdmin_Approve_Model_Fin_Employee_ChangeLevel", parameters);
        }

        /// <summary>
        /// Calls the delete-class-by-employee procedure with the same defaults as
        /// UpdateEmployeeLevel: deptID null and currency "*". The employee ID goes as NVarChar(36),
        /// and the bool from the call is not returned.
        /// </summary>
        public void DeleteClassByEmpId(int classId,string empId, string deptID=null, string p_strCurrency="*" )
        {
            SqlParameter[] parameters = new SqlParameter[4];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@intClassID";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.Int;
            parameters[0].Value = classId;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strEmpID";
            parameters[1].Size = 36;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = empId;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strDeptID";
            parameters[2].Size = 36;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.VarChar;
            parameters[2].Value = deptID;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strCurrency";
            parameters[3].Size = 30;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = p_strCurrency;
            Connection con = new Connection(DatabaseType.SQLServer);
            con.ExecuteStoreProcedureNonQuery("usp_WebAdmin_Approve_Model_Fin_Employee_DeleteClassByEmpID", parameters);
        }
    }
}
