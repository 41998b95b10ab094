/*
 * Queries the shared approval platform database. Each method builds a new Connection fixed to
 * DatabaseType.GLOBAL_DB and runs one stored procedure, and the class holds no instance state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
	/// <summary>
	/// 公共审批平台
	/// </summary>
	public class GlobalApprove
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public GlobalApprove()
		{
		}

		/// <summary>
		/// 获取系统信息
		/// </summary>
		/// <param name="systemName">系统名称</param>
		/// <returns>系统信息数据集</returns>
		public DataSet GetSystemInfo(string systemName)
		{
			// There is one input, the system name, capped at 30 characters. The procedure's
			// DataSet is returned unchanged.
			SqlParameter[] paramArr = new SqlParameter[1];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strSystemName" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= systemName;		
			Connection con = new Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.GLOBAL_DB);
			return con.ExecuteStoreProcedure("sp_Global_GetSystemInfo",paramArr);
		}
		
		/// <summary>
		/// 判断一笔待办事项是否跟公共审批平台审批有关
		/// </summary>
		/// <param name="formApproveId">审批ID</param>
		/// <returns>存储过程返回值</returns>
		public int CheckGlobalWork(string formApproveId)
		{
			// The result is the procedure's RETURN value, not an output parameter. The approve id
			// is capped at 30 characters.
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormApproveID" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formApproveId;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@RETURN_VALUE" ;
			paramArr[1].Direction = ParameterDirection.ReturnValue;
			paramArr[1].SqlDbType = SqlDbType.Int;
			Connection con = new Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.GLOBAL_DB);
			con.ExecuteStoreProcedureNonQuery("usp_Global_CheckGlobalWork",paramArr);
			// The value passes through ToString and Convert.ToInt32, so a return of 1 becomes "1"
			// and then 1.
			int ret  = Convert.ToInt32(paramArr[1].Value.ToString());
			return ret;
		}
	}
}
