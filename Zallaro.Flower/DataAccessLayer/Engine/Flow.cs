/*
 * Runs stored procedures on SQL Server for form-engine data. Each public method fills a fixed-size
 * array of typed SqlParameter objects, creates its own SQL Server Connection and runs one named
 * procedure. Three methods return the DataSet from ExecuteStoreProcedure. GetCountByPhaseSequence
 * instead runs a non-query and reads its answer from an output parameter. The class keeps no
 * fields, so its methods share no state and can be called in any order.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

#endregion

namespace Zallaro.Flower.DataAccessLayer.Engine
{
	/// <summary>
	/// 通过存储过程存取表单引擎相关数据。
	/// </summary>
	public class Flow
	{

		/// <summary>
		/// 获取表单阶段列表
		/// </summary>
		/// <param name="formKind">表单种类</param>
		/// <param name="muid">租户ID</param>
		/// <returns></returns>
		public DataSet GetFormPhaseList (string formKind,string muid)
		{
			// The array length must equal the number of slots filled below, and each ParameterName
			// must match the procedure's own parameter name.
			SqlParameter[] sqlParams = new SqlParameter[2];
			//表单种类
			sqlParams[0] = new SqlParameter();
			sqlParams[0].ParameterName		= "@strFormKind";
			// Size 30 caps the form kind sent as NVarChar at 30 characters.
			sqlParams[0].Size				= 30;
			sqlParams[0].Direction			= ParameterDirection.Input;
			sqlParams[0].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[0].Value              = formKind;

			//租户ID
			sqlParams[1] = new SqlParameter();
			sqlParams[1].ParameterName		= "@strMuid";
			// Size 36 caps the tenant ID at 36 characters; here it is sent as VarChar rather than
			// NVarChar.
			sqlParams[1].Size				= 36;
			sqlParams[1].Direction			= ParameterDirection.Input;
			sqlParams[1].SqlDbType			= System.Data.SqlDbType.VarChar;
			sqlParams[1].Value              = muid;

			// A new Connection is built for this one call, and the DataSet from the procedure goes
			// straight back to the caller.
			return new  Connection(DatabaseType.SQLSERVER).ExecuteStoreProcedure("sp_FormEngine_GetFormPhaseList",sqlParams);							
		}

		/// <summary>
		/// 获取指定阶段的表单数量
		/// </summary>
		/// <param name="formKind">表单种类</param>
		/// <param name="phaseSequence">阶段</param>
		/// <param name="muid">租户ID</param>
		/// <returns></returns>
		public int GetCountByPhaseSequence (string formKind,int phaseSequence,string muid)
		{
			// There are three inputs plus the @Count output at index 2. The return statement reads
			// that output by index, so changing the array order would make it read the wrong
			// parameter.
			SqlParameter[] sqlParams = new SqlParameter[4];
			//表单种类
			sqlParams[0] = new SqlParameter();
			sqlParams[0].ParameterName		= "@FormKind";
			sqlParams[0].Size				= 30;
			sqlParams[0].Direction			= ParameterDirection.Input;
			sqlParams[0].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[0].Value              = formKind;

			//阶段
			sqlParams[1] = new SqlParameter();
			sqlParams[1].ParameterName		= "@PhaseSequenceNO";
			sqlParams[1].Direction			= ParameterDirection.Input;
			sqlParams[1].SqlDbType			= System.Data.SqlDbType.Int;
			sqlParams[1].Value              = phaseSequence;

			//表单数目
			sqlParams[2] = new SqlParameter();
			sqlParams[2].ParameterName		= "@Count";
			// With Output direction the procedure writes the count into this parameter, so no
			// Value is set before the call.
			sqlParams[2].Direction			= ParameterDirection.Output;
			sqlParams[2].SqlDbType			= System.Data.SqlDbType.Int;

			//租户ID
			sqlParams[3] = new SqlParameter();
			sqlParams[3].ParameterName		= "@Muid";
			sqlParams[3].Size				= 36;
			sqlParams[3].Direction			= ParameterDirection.Input;
			sqlParams[3].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[3].Value              = muid;

			// The non-query call is used because the count comes back through @Count, not through
			// a result set. It must finish before index 2 is read.
			new  Connection(DatabaseType.SQLSERVER).ExecuteStoreProcedureNonQuery("usp_FormEngine_GetCountByPhaseSequence",sqlParams);
			// The output value is turned into text and parsed. For example, an output of 5 becomes
			// "5" and then the int 5.
			return int.Parse(sqlParams[2].Value.ToString());
		}


		/// <summary>
		/// 获取表单的帮助链接
		/// </summary>
		/// <param name="formKind">表单种类</param>
		/// <param name="regionCode">区域代码</param>
		/// <returns></returns>
		public DataSet GetFormHelpLink (string formKind,string regionCode)
		{
			SqlParameter[] sqlParams = new SqlParameter[2];
			//表单种类
			sqlParams[0] = new SqlParameter();
			sqlParams[0].ParameterName		= "@strFormKind";
			sqlParams[0].Size				= 30;
			sqlParams[0].Direction			= ParameterDirection.Input;
			sqlParams[0].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[0].Value              = formKind;

			//区域代码
			sqlParams[1] = new SqlParameter();
			sqlParams[1].ParameterName		= "@strRegion";
			// Region codes are limited to 10 characters.
			sqlParams[1].Size				= 10;
			sqlParams[1].Direction			= ParameterDirection.Input;
			sqlParams[1].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[1].Value              = regionCode;

			// This uses the same per-call Connection pattern as GetFormPhaseList, but calls a
			// different procedure.
			return new  Connection(DatabaseType.SQLSERVER).ExecuteStoreProcedure("sp_Facade_GetFormHelpLink",sqlParams);							
		}



		/// <summary>
		/// 根据传入的条件获取插入数据的Sql语句
		/// </summary>
		/// <param name="tableName">表名</param>
		/// <param name="aimTableName">目的表名</param>
		/// <param name="condition">查询条件字符串</param>
		/// <param name="showSql">是否显示SQL语句(0/1)</param>
		/// <param name="columnNames">列名字符串</param>
		/// <returns></returns>
		public DataSet GetInsertSql (string tableName,string aimTableName,string condition,string showSql,string columnNames)
		{
			// The two table-name parameters set no Size, so SqlParameter infers their length from
			// the value given.
			SqlParameter[] sqlParams = new SqlParameter[5];
				
			sqlParams[0] = new SqlParameter();
			sqlParams[0].ParameterName		= "@tablename";
			sqlParams[0].Direction			= ParameterDirection.Input;
			sqlParams[0].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[0].Value				= tableName;

			sqlParams[1] = new SqlParameter();
			sqlParams[1].ParameterName		= "@aimtablename";
			sqlParams[1].Direction			= ParameterDirection.Input;
			sqlParams[1].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[1].Value				= aimTableName;

			sqlParams[2] = new SqlParameter();
			sqlParams[2].ParameterName		= "@condition";
			// Size 4000 is the largest fixed NVarChar length. The condition string and the column
			// list both use it.
			sqlParams[2].Size				= 4000;
			sqlParams[2].Direction			= ParameterDirection.Input;
			sqlParams[2].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[2].Value				= condition;

			sqlParams[3] = new SqlParameter();
			sqlParams[3].ParameterName		= "@showSql";
			// showSql is sent as one Char, such as "0" or "1" as the doc comment describes.
			sqlParams[3].Size				= 1;
			sqlParams[3].Direction			= ParameterDirection.Input;
			sqlParams[3].SqlDbType			= System.Data.SqlDbType.Char;
			sqlParams[3].Value				= showSql;
			
			sqlParams[4] = new SqlParameter();
			sqlParams[4].ParameterName		= "@columnnames";
			sqlParams[4].Size				= 4000;
			sqlParams[4].Direction			= ParameterDirection.Input;
			sqlParams[4].SqlDbType			= System.Data.SqlDbType.NVarChar;
			sqlParams[4].Value				= columnNames;

			// The procedure's result is returned as a DataSet, built from the table, target table,
			// condition and column list.
			return new  Connection(DatabaseType.SQLSERVER).ExecuteStoreProcedure("usp_Tool_GetSQL",sqlParams);							
		}
	}
}
