/*
 * Wraps the form engine's calls on form headers. Each public method packs its arguments into a
 * fixed-size array of SqlParameter objects, builds a new Connection for the database type in
 * m_databaseType, and runs one stored procedure. CheckFormHeaderSecurity is the exception and runs
 * one text query instead. Forms are addressed by the pair of form kind and form number, and
 * CreateForm returns the number that the other methods take. Results come back as output
 * parameters, procedure return values or DataSets. The only state shared between calls is the
 * database type set by the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
	/// <summary>
	/// 表单头表
	/// </summary>
	public class FormHeader
	{
		//////数据库类型
		private Zallaro.Flower.DBUtility.Database.DatabaseType m_databaseType;

		/// <summary>
		/// 构造函数
		/// </summary>
		public FormHeader()
		{
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="databaseType">数据类型</param>
		public FormHeader(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
		{
			// Every method reads this value to choose its database. An instance made with the
			// parameterless constructor keeps the enum's default value here.
			this.m_databaseType = databaseType;
		}

		/// <summary>
		/// 创建表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formStatus">表单状态</param>
		/// <param name="applyer">申请人</param>
		/// <param name="filler">填写人</param>
		/// <param name="priority">优先级</param>
		/// <param name="systemTime">系统时间</param>
		/// <param name="muid">文件夹筛选Id</param>
		/// <param name="businessCode">业务对象</param>
		/// <returns>表单号</returns>
		public int CreateForm(string formKind,
			string formStatus,
			string applyer,
			string filler,
			string priority,
			DateTime systemTime,
			string muid,
			string businessCode)
		{
			// The array has nine slots: eight inputs, then the output @intFormNo. The index i is
			// bumped after each input, so it ends at 8, the slot read back as the result.
			SqlParameter[] paramArr = new SqlParameter[9];
			int i = 0;
			// The muid goes as VarChar with at most 36 characters, unlike the NVarChar strings
			// that follow.
			paramArr[i] = new SqlParameter();
			paramArr[i].ParameterName = "@strMuid" ;
			paramArr[i].Size = 36 ;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.VarChar;
			paramArr[i].Value= muid;
			i = i+1;

			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strFormKind" ;
			paramArr[i].Size = 30 ;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.NVarChar;
			paramArr[i].Value= formKind;
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strFormStatus" ;
			paramArr[i].Size = 30 ;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.NVarChar;
			paramArr[i].Value= formStatus;
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strApplyer" ;
			paramArr[i].Direction = ParameterDirection.Input;
			// A null or empty applyer is sent as DBNull, so the procedure receives SQL NULL rather
			// than an empty string. No SqlDbType is set for this parameter, so its type is
			// inferred from the value.
			if (applyer != null && applyer != string.Empty)
			{
				paramArr[i].Value= applyer;	
			}
			else
			{
				paramArr[i].Value= DBNull.Value;
			}
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strFiller" ;
			paramArr[i].Direction = ParameterDirection.Input;
			// The filler gets no null-or-empty mapping and no declared type or size; it is passed
			// exactly as given.
			paramArr[i].Value= filler;
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strPriority" ;
			paramArr[i].Size = 30 ;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.NVarChar;
			paramArr[i].Value= priority;
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@systemTime" ;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.DateTime;
			// The caller supplies the timestamp, so the value stored is the caller's clock, not
			// the server's.
			paramArr[i].Value= systemTime;
			i = i+1;
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@strBusinessCode";
			paramArr[i].Size = 100;
			paramArr[i].Direction = ParameterDirection.Input;
			paramArr[i].SqlDbType = SqlDbType.NVarChar;
			paramArr[i].Value= businessCode;
			i = i+1;
			// This is the output slot. No value is set, because the procedure fills it with the
			// new form number.
			paramArr[i] = new SqlParameter() ;
			paramArr[i].ParameterName = "@intFormNo" ;
			paramArr[i].Direction = ParameterDirection.Output;
			paramArr[i].SqlDbType = SqlDbType.Int;
			// A fresh Connection is made for this call only; nothing is held between methods.
			Connection con=new Connection(this.m_databaseType) ;			
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_CreateForm",paramArr);
			// The cast requires the procedure to assign an int. If the output is left as DBNull,
			// the cast throws InvalidCastException. For example, if the procedure sets 1024, the
			// method returns 1024.
			return (int)paramArr[i].Value;
		}
		/// <summary>
		/// 送签表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="applyer">申请人</param>
		/// <param name="priority">优先级</param>
		public void SendForm(string formKind,int formNo,string applyer,string priority)
		{
			// Four inputs go in fixed slots 0 to 3. Priority is capped at 12 characters here,
			// while CreateForm allows 30 for the same parameter name.
			SqlParameter[] paramArr = new SqlParameter[4];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@strApplyer" ;
			paramArr[2].Direction = ParameterDirection.Input;
			// The applyer is passed as given, with its type inferred from the value. Unlike
			// CreateForm, null and empty are not mapped to DBNull.
			paramArr[2].Value= applyer;
			paramArr[3] = new SqlParameter() ;
			paramArr[3].ParameterName = "@strPriority" ;
			paramArr[3].Size = 12 ;
			paramArr[3].Direction = ParameterDirection.Input;
			paramArr[3].SqlDbType = SqlDbType.NVarChar;
			paramArr[3].Value= priority;
			Connection con=new Connection(this.m_databaseType) ;			
			// The procedure runs with no output or return value captured, so this method reports
			// nothing about what the send did.
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_SendForm",paramArr);
		}

		/// <summary>
		/// 送签表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="applyer">申请人</param>
		/// <param name="priority">优先级</param>
		/// <param name="pageVersion">表单版本</param>
		public void SendForm(string formKind,int formNo,string applyer,string priority,string pageVersion)
		{
			// This overload takes the same four parameters plus @strVersion (up to 10 characters)
			// and calls a separate procedure. Which overload the caller picks decides which
			// procedure runs.
			SqlParameter[] paramArr = new SqlParameter[5];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@strApplyer" ;
			paramArr[2].Direction = ParameterDirection.Input;
			paramArr[2].Value= applyer;
			paramArr[3] = new SqlParameter() ;
			paramArr[3].ParameterName = "@strPriority" ;
			paramArr[3].Size = 12 ;
			paramArr[3].Direction = ParameterDirection.Input;
			paramArr[3].SqlDbType = SqlDbType.NVarChar;
			paramArr[3].Value= priority;
			paramArr[4] = new SqlParameter() ;
			paramArr[4].ParameterName = "@strVersion" ;
			paramArr[4].Size = 10 ;
			paramArr[4].Direction = ParameterDirection.Input;
			paramArr[4].SqlDbType = SqlDbType.NVarChar;
			paramArr[4].Value= pageVersion;
			Connection con=new Connection(this.m_databaseType) ;			
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_SendForm_Version",paramArr);
		}

		/// <summary>
		/// 更新表单状态
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="formStatus">表单状态</param>
		public void UpdateFormStatus(string formKind,int formNo,string formStatus)
		{
			SqlParameter[] paramArr = new SqlParameter[3];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value = formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@strFormStatus" ;
			// The status is declared with Size 2, so at most two characters of a longer value are
			// sent. CreateForm declares the same parameter with Size 30.
			paramArr[2].Size = 2 ;
			paramArr[2].Direction = ParameterDirection.Input;
			paramArr[2].SqlDbType = SqlDbType.NVarChar;
			paramArr[2].Value = formStatus;			
			Connection con=new Connection(this.m_databaseType) ;			
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_UpdateFormStatus",paramArr);
		}
		/// <summary>
		/// 检查表单是否需要审核
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <returns>true:需要审核，false:不需要审核</returns>
		public bool CheckNeedApprover(string formKind)
		{
			// There is one input. The second slot captures the procedure's RETURN value rather
			// than an output parameter.
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@RETURN_VALUE" ;
			paramArr[1].Direction = ParameterDirection.ReturnValue;
			paramArr[1].SqlDbType = SqlDbType.Int;
			Connection con=new Connection(this.m_databaseType) ;	
			con.ExecuteStoreProcedureNonQuery("usp_FormEngine_CheckNeedApprover",paramArr);
			// Only a return value of exactly 1 yields true; 0, 2 or any other value yields false.
			return ((int)paramArr[1].Value == 1);
		}
		/// <summary>
		/// 获取表单头表
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <returns>表单头数据集</returns>
		public DataSet GetFormHeader(string formKind,int formNo)
		{
			// Unlike most methods here, the form number goes as text in @strFormNo (NVarChar, up
			// to 30 characters), so 1024 is sent as "1024".
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@strFormNo" ;
			paramArr[1].Size = 30 ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.NVarChar;
			paramArr[1].Value= formNo.ToString();			
			Connection con=new Connection(this.m_databaseType) ;	
			// The DataSet produced by the procedure is returned unchanged. No table or row count
			// is checked.
			return con.ExecuteStoreProcedure("sp_FormEngine_GetFormHeaderAttribute",paramArr);
		}
		
		/// <summary>
		/// 根据表单号，获取表单头的相关数据
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <returns>表单头数据集</returns>
		public DataSet GetFormHeaderWithHistory(string formKind,int formNo)
		{
			// This takes the same key as GetFormHeader, but sends the number as Int under
			// @intFormNo to a different procedure.
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			Connection con=new Connection(this.m_databaseType) ;	
			return con.ExecuteStoreProcedure("sp_Facade_QueryFormHeaderByFormNo",paramArr);
		}

		/// <summary>
		///初始表单参数
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="applyer">申请人</param>
		public void InitForm(string formKind,int formNo,string applyer)
		{
			// This procedure's parameters use a p_ prefix (@p_strFormKind and so on), so their
			// names differ from the other calls for the same form.
			SqlParameter[] paramArr = new SqlParameter[3];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@p_strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@p_intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@p_strApplyer" ;
			paramArr[2].Direction = ParameterDirection.Input;
			// The applyer has no declared type or size and is passed as given, so null is not
			// mapped to DBNull.
			paramArr[2].Value= applyer;			
			Connection con=new Connection(this.m_databaseType) ;
			con.ExecuteStoreProcedureNonQuery("sp_Facade_InitForm",paramArr);
		}
		/// <summary>
		/// 删除未送签的表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		public void DeleteForm(string formKind,int formNo)
		{
			// This passes only the form key. Any check that the form has not yet been sent is left
			// to the procedure.
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;	
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;	
			Connection con=new Connection(this.m_databaseType) ;
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_DeleteForm",paramArr);
		}
		/// <summary>
		/// 表单撤回处理
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="recallOpinion">撤回原因</param>
		/// <param name="systemTime">系统时间</param>
		/// <returns>执行结果码</returns>
		public string RecallForm(string formKind,int formNo,string recallOpinion,DateTime systemTime)
		{
			// Four inputs are followed by an NVarChar output of up to 10 characters, which the
			// procedure fills with a result code.
			SqlParameter[] paramArr = new SqlParameter[5];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@strRecallOpinion" ;
			// The recall opinion is capped at 512 characters, in both this method and
			// RecallFormByApprover.
			paramArr[2].Size = 512;
			paramArr[2].Direction = ParameterDirection.Input;
			paramArr[2].SqlDbType = SqlDbType.NVarChar;
			paramArr[2].Value= recallOpinion;	
			paramArr[3] = new SqlParameter() ;
			paramArr[3].ParameterName = "@systemTime" ;
			paramArr[3].Direction = ParameterDirection.Input;
			paramArr[3].SqlDbType = SqlDbType.DateTime;
			paramArr[3].Value= systemTime;	
			paramArr[4] = new SqlParameter() ;
			paramArr[4].ParameterName = "@strReturn" ;
			paramArr[4].Size = 10;
			paramArr[4].Direction = ParameterDirection.Output;
			paramArr[4].SqlDbType = SqlDbType.NVarChar;
			Connection con=new Connection(this.m_databaseType) ;
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_RecallForm",paramArr);
			// DBNull.ToString() returns an empty string, so if the procedure leaves the code NULL
			// the method returns "" instead of throwing.
			string ret = paramArr[4].Value.ToString();
			return ret;
		}

		/// <summary>
		/// 审核人撤回表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="empId">当前登录账号</param>
		/// <param name="recallOpinion">撤回原因</param>
		/// <param name="strToApproveId">回到某个人审核</param>
		public void RecallFormByApprover(string formKind,int formNo,string empId,string recallOpinion,string strToApproveId)
		{
			// Unlike RecallForm, this reads no result code. @strEmpId has no Size, so its length
			// comes from the value, while the target approver id is capped at 100 characters.
			SqlParameter[] paramArr = new SqlParameter[5];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@strFormKind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@intFormNo" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@strEmpId" ;
			paramArr[2].Direction = ParameterDirection.Input;
			paramArr[2].SqlDbType = SqlDbType.NVarChar;
			paramArr[2].Value= empId;			
			paramArr[3] = new SqlParameter() ;
			paramArr[3].ParameterName = "@strRecallOpinion" ;
			paramArr[3].Size = 512;
			paramArr[3].Direction = ParameterDirection.Input;
			paramArr[3].SqlDbType = SqlDbType.NVarChar;
			paramArr[3].Value= recallOpinion;	
			paramArr[4] = new SqlParameter() ;
			paramArr[4].ParameterName = "@strToApproveId" ;
			paramArr[4].Size = 100;
			paramArr[4].Direction = ParameterDirection.Input;
			paramArr[4].SqlDbType = SqlDbType.NVarChar;
			paramArr[4].Value= strToApproveId;	
			Connection con=new Connection(this.m_databaseType) ;
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_RecallFormByApprover",paramArr);
		}

		/// <summary>
		/// 检查登录者是否在此表单上有申请人或填单人的角色
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="empId">当前登录账号</param>
		/// <returns>true:有，false:没有</returns>
		public bool CheckFormHeaderSecurity(string formKind,int formNo,string empId)
		{
			// This runs a text query rather than a procedure. Placeholder {2} appears twice, so
			// one employee id is matched against either APPLYER or FILLER. with(nolock) reads
			// without waiting on locks, so rows from uncommitted transactions can be counted.
			string strSQL = "SELECT COUNT(*) FROM FM_FORM_HEADER with(nolock) WHERE FORM_KIND = '{0}' AND FORM_NO = {1} AND (APPLYER = '{2}' OR FILLER = '{2}')";
				//1、FORM_KIND;2、FORM_NO;3、EMP ID;
			strSQL = string.Format(strSQL,formKind.Replace("'","''"),formNo,(empId ?? string.Empty).Replace("'","''"));
			// Before this point, single quotes in formKind and empId were doubled, so ab'c becomes
			// ab''c and stays one SQL literal. formKind must not be null because Replace is called
			// on it directly, while a null empId is replaced by an empty string.
			Connection con=new Connection(this.m_databaseType) ;
			// The first cell of the first row holds the count as text. "0" gives false, and any
			// positive count such as "1" gives true.
			if(con.ExecuteQuery(strSQL).Tables[0].Rows[0][0].ToString() == "0")
				return false;
			else
				return true;
		}
		/// <summary>
		/// 结束表单
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		public void CloseForm(string formKind,int formNo)
		{
			// This procedure names its parameters @p_strForm_Kind and @p_intForm_No, with
			// underscores that the other calls do not use.
			SqlParameter[] paramArr = new SqlParameter[2];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@p_strForm_Kind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;			
			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@p_intForm_No" ;
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;			
			Connection con=new Connection(this.m_databaseType) ;
			con.ExecuteStoreProcedureNonQuery("sp_FormEngine_CloseForm",paramArr);
		}
		/// <summary>
		/// 获取表单快照
		/// </summary>
		/// <param name="formKind">表单类型</param>
		/// <param name="formNo">表单号</param>
		/// <param name="infoTag">信息标记</param>
		public void GetFormSnapshot(
			string formKind,
			int formNo,
			string infoTag)
		{
			// The method returns nothing and reads no output, so calling it has only the effects
			// the procedure itself performs.
			SqlParameter[] paramArr = new SqlParameter[3];
			paramArr[0] = new SqlParameter() ;
			paramArr[0].ParameterName = "@form_kind" ;
			paramArr[0].Size = 30 ;
			paramArr[0].Direction = ParameterDirection.Input;
			paramArr[0].SqlDbType = SqlDbType.NVarChar;
			paramArr[0].Value= formKind;	

			paramArr[1] = new SqlParameter() ;
			paramArr[1].ParameterName = "@form_no" ;			
			paramArr[1].Direction = ParameterDirection.Input;
			paramArr[1].SqlDbType = SqlDbType.Int;
			paramArr[1].Value= formNo;
			paramArr[2] = new SqlParameter() ;
			paramArr[2].ParameterName = "@infoTag" ;			
			paramArr[2].Size = 50 ;
			paramArr[2].Direction = ParameterDirection.Input;
			paramArr[2].SqlDbType = SqlDbType.NVarChar;
			// The infoTag is capped at 50 characters.
			paramArr[2].Value= infoTag;

			Connection con=new Connection(this.m_databaseType) ;		
			con.ExecuteStoreProcedureNonQuery("usp_Facade_GetSnapshot",paramArr);	
		}
        /// <summary>
        /// 获取表单的实时版本号
        /// </summary>
        /// <param name="formKind">表单类型</param>
        /// <param name="formNo">表单号</param>
        /// <returns>表单的实时版本号</returns>
        public string GetFormVersion(string formKind, int formNo)
        {
            // As in GetFormHeader, the form number is sent as text. The third slot is an NVarChar
            // output of up to 10 characters.
            SqlParameter[] paramArr = new SqlParameter[3];
            paramArr[0] = new SqlParameter();
            paramArr[0].ParameterName = "@formKind";
            paramArr[0].Size = 30;
            paramArr[0].Direction = ParameterDirection.Input;
            paramArr[0].SqlDbType = SqlDbType.NVarChar;
            paramArr[0].Value = formKind;

            paramArr[1] = new SqlParameter();
            paramArr[1].ParameterName = "@formNo";
            paramArr[1].Size = 30;
            paramArr[1].Direction = ParameterDirection.Input;
            paramArr[1].SqlDbType = SqlDbType.NVarChar;
            paramArr[1].Value = formNo.ToString();

            paramArr[2] = new SqlParameter();
            paramArr[2].ParameterName = "@formVer";
            paramArr[2].Size = 10;
            paramArr[2].Direction = ParameterDirection.Output;
            paramArr[2].SqlDbType = SqlDbType.NVarChar;
            // The output starts as DBNull, so a procedure that never assigns it leaves the value
            // DBNull.
            paramArr[2].Value = DBNull.Value;

            Connection con = new Connection(this.m_databaseType);
            con.ExecuteStoreProcedureNonQuery("usp_System_GetFormVersion", paramArr);

            // When the version is NULL, DBNull.ToString() gives an empty string, so callers
            // receive "" rather than an exception.
            return paramArr[2].Value.ToString();
        }
    }
}
