/*
 * Wraps approval-delegation and resignation-handover stored procedures: each method except
 * GetDismissionByAssistant fills a fixed-length SqlParameter array and runs one stored procedure
 * through a new Connection. The class keeps no fields, so its methods can be called in any order
 * and share nothing between calls. Lookups return the procedure's DataSet as is. Inserts, updates,
 * deletes and logs run as non-queries. AddAgent and CheckIndirectAgent read their result from an
 * output parameter once the call finishes. SetAuthorizationAgent passes on the bool that the
 * non-query call returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.ApproveModel
{

    /// <summary>
    /// 代理人模块
    /// </summary>
    public class Agent
    {
        #region 代理人类型，表单类型

        /// <summary>
        /// 取得所有允许代理的表单
        /// </summary>
        /// <param name="regionCode">地区代码</param>
        /// <param name="isGlobal">是否是跨地区功能标志</param>
        public DataSet GetForms(string regionCode,string isGlobal)
        {
            #region 定义存储过程参数

            // The array length must equal the number of slots filled below; any unfilled slot
            // would be handed to the procedure call as a null entry.
            SqlParameter[] parm  = new SqlParameter[2];

            // 地区代码(判断表单模版存在哪个表里面，存在公共的地方，还是只存在某个厂内部)
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@nvchRegin";
            // Size caps the text that is sent. A region code longer than 10 characters reaches the
            // procedure as its first 10 characters.
            parm[0].Size = 10;
            parm[0].Direction = System.Data.ParameterDirection.Input;
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = regionCode;

            // 是否是跨地区功能标志(判断表单模版存在哪个表里面，存在公共的地方，还是只存在某个厂内部)
            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@nvchIsGlobal";
            parm[1].Size = 10;
            parm[1].Direction = System.Data.ParameterDirection.Input;
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            // The cross-region flag travels as text exactly as the caller gives it; nothing here
            // checks its value.
            parm[1].Value = isGlobal; 

            #endregion

            // Stored-procedure parameters bind by name, so each ParameterName above must match a
            // parameter that sp_Profile_GetForms declares.
            return new Connection( ).ExecuteStoreProcedure("sp_Profile_GetForms", parm); 

        }
        #endregion

        /// <summary>
        /// 根据工号取得副主管内所有下属的ID列表
        /// </summary>
        /// <param name="empId">副主管工号，传空的话则取得所有的主管下的人员</param>
        /// <param name="deptId">副主管所属部门</param>
        /// <param name="nvchRegin">地区代码</param>
        public DataSet GetAssistantDeptEmployee(string empId,string deptId,string nvchRegin)
        {
            #region 定义存储过程参数
            
            // Three NVarChar inputs are sent: the supervisor id, the department and the region.
            SqlParameter[] parm  = new SqlParameter[3];

            // 副主管工号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@strEmp_ID";
            // Sizes cap the values sent: ids beyond 36 characters and departments beyond 60
            // characters are cut to that length.
            parm[0].Size = 36; 
            parm[0].Direction = System.Data.ParameterDirection.Input;
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            // An empty empId is sent as an empty string, not as SQL NULL.
            parm[0].Value = empId;

            // 副主管所属部门（在本部门进行跳级设定时,需要取得副主管本部门下属的资料）
            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@strDept_ID";
            parm[1].Size = 60; 
            parm[1].Direction = System.Data.ParameterDirection.Input;
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[1].Value = deptId;

            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@nvchRegin";
            // This region slot is capped at 5 characters, while GetForms and QueryAgent allow 10.
            // A 7-character code therefore arrives here as its first 5 characters but reaches
            // sp_Profile_GetForms whole.
            parm[2].Size = 5; 
            parm[2].Direction = System.Data.ParameterDirection.Input;
            parm[2].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[2].Value = nvchRegin;

            #endregion

            // The procedure's result set comes back unchanged; the caller reads the employee ids
            // from its tables.
            return new Connection( ).ExecuteStoreProcedure("sp_Profile_AssistantGetDeptEmployee", parm); 
        }
        
        /// <summary>
        /// 查询代理人代理记录
        /// </summary>
        /// <param name="agentId"></param>
        /// <param name="agentedId"></param>
        /// <param name="formKind"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="agentMail"></param>
        /// <param name="regionCode"></param>
        /// <param name="isGlobal"></param>
        /// <param name="system"></param>
        /// <param name="agentType"></param>
        /// <param name="inputType"></param>
        /// <param name="agentDeptId"></param>
        /// <param name="agentedDeptId"></param>
        /// <param name="empId"></param>
        /// <param name="isAssistant"></param>
        /// <returns></returns>
        public DataSet QueryAgent(string agentId, string agentedId, string formKind, DateTime? beginDate, DateTime? endDate, string agentMail, string regionCode,string isGlobal, string system, string agentType, int inputType, string agentDeptId = null, string agentedDeptId = null, string empId = null, string isAssistant = "N")
        {
            #region 定义存储过程参数

            // Fifteen slots are filled in the fixed order below. Adding a parameter means raising
            // this length as well as adding a block.
            SqlParameter[] parm  = new SqlParameter[15];
            
            // The running index starts at 0 and advances after each block, so the slots end up
            // filled as 0 through 14.
            int mIdx = 0;
            // 代理人ID或工号
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarAgentID";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            // No Size is set on these NVarChar inputs, so SqlClient sizes them from the value and
            // nothing is truncated.
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = agentId;

            mIdx ++;

            // 被代理人ID或工号
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarAgentedID";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = agentedId;
            
            mIdx ++;

            // 表单编码
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarFormKind";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = formKind;

            mIdx ++;

            // 开始日期
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchBeginDate";
            parm[mIdx].Size = 30;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.DateTime;
            // A null DateTime? boxes to a null reference, not DBNull.Value. SqlClient treats a
            // null Value as not supplied, so the procedure's own default for this parameter
            // applies.
            parm[mIdx].Value = beginDate;

            mIdx ++;

            // 结束日期
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchEndDate";
            parm[mIdx].Size = 30;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.DateTime;
            parm[mIdx].Value = endDate;
            
            mIdx ++;

            // 是否实际申请人，如果实际申请人，则不用发邮件
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchAGENT_MAIL";
            // Only the first 2 characters of agentMail are sent.
            parm[mIdx].Size = 2;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = agentMail;
            
            mIdx ++;

            // 地区代码
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchRegin";
            parm[mIdx].Size = 10;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = regionCode;
            
            mIdx ++;

            // 是否是跨地区功能标志
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchIsGlobal";
            parm[mIdx].Size = 10;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = isGlobal;
            
            mIdx ++;

            // 一种系统下有两套代理设定时用于区分(HR休假系统与ERP)
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchSystem";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = system;
            
            mIdx ++;
            
            // 当前输入人类型，A:管理员 E:员工本人
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvchAgentType";
            parm[mIdx].Size = 2;
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            // The input-person type is capped at 2 characters, which is enough for single-letter
            // codes such as A or E.
            parm[mIdx].Value = agentType;
            
            mIdx ++;
            // 指定是有管理员自己输入还是员工自助系统，MGR-管理员输入、EMP-员工自助输入、ALL-全部、USR-EMP+MGR
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@InputType";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input; 
            parm[mIdx].SqlDbType = System.Data.SqlDbType.Int;
            parm[mIdx].Value =  inputType;
            
            mIdx ++;

            //代理人部门工号
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarAgentDeptID";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input;
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            // agentDeptId, agentedDeptId and empId default to null and are assigned as is. Unlike
            // the DeptID slot in AddAgent, a missing value here becomes "not supplied" rather than
            // SQL NULL.
            parm[mIdx].Value = agentDeptId;
            

            mIdx++;

            //被代理人部门工号
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarAgentedDeptID";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input;
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = agentedDeptId;
            mIdx++;

            //工号
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarEmpID";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input;
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[mIdx].Value = empId;
            mIdx++;
            //副主管标识
            parm[mIdx] = new SqlParameter();
            parm[mIdx].ParameterName = "@nvarIsAssisant";
            parm[mIdx].Direction = System.Data.ParameterDirection.Input;
            parm[mIdx].SqlDbType = System.Data.SqlDbType.NVarChar;
            // isAssistant defaults to "N". This is the last slot, so the index is not advanced
            // after it.
            parm[mIdx].Value = isAssistant;
            #endregion
            
            // Returns the matching delegation records as the procedure's DataSet.
            return new Connection( ).ExecuteStoreProcedure("sp_Profile_QueryAgent", parm); 
        }

        /// <summary>
        /// 插入代理人代理记录
        /// </summary>
        /// <param name="agentId"></param>
        /// <param name="agentedId"></param>
        /// <param name="formKind"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="agentMail"></param>
        /// <param name="assignerId"></param>
        /// <param name="agentType"></param>
        /// <param name="isGlobal"></param>
        /// <param name="system"></param>
        /// <param name="setDate"></param>
        /// <param name="inputType"></param>
        /// <param name="deptID"></param>
        /// <returns></returns>
        public int AddAgent(string agentId, string agentedId, string formKind, string beginDate, string endDate, string agentMail, string assignerId, string agentType, string isGlobal, string system,DateTime setDate, int inputType,string deptID)
        {
            // Fourteen slots with fixed indices; slot 7 is the output slot, placed between the
            // inputs.
            SqlParameter[] parm = new SqlParameter[14];
            // 代理人ID或工号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@nvchAgentID";
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = agentId;
            
            // 被代理人ID或工号
            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@nvchAgentedID";
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[1].Value = agentedId;

            // 表单编码
            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@nvchFormKind";
            parm[2].Size = 30;
            parm[2].Direction = System.Data.ParameterDirection.Input; 
            parm[2].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[2].Value = formKind;

            // 开始日期
            parm[3] = new SqlParameter();
            parm[3].ParameterName = "@dtBeginDate";
            parm[3].Direction = System.Data.ParameterDirection.Input; 
            parm[3].SqlDbType = System.Data.SqlDbType.DateTime;
            // The begin and end dates arrive as strings but are typed DateTime. The text is
            // converted when the command runs, so a string that cannot be read as a date makes the
            // call throw at that point.
            parm[3].Value = beginDate;

            // 结束日期
            parm[4] = new SqlParameter();
            parm[4].ParameterName = "@dtEndDate";
            parm[4].Direction = System.Data.ParameterDirection.Input; 
            parm[4].SqlDbType = System.Data.SqlDbType.DateTime;
            parm[4].Value = endDate;
            
            // 是否实际申请人，如果实际申请人，则可发起邮件通知其自己
            parm[5] = new SqlParameter();
            parm[5].ParameterName = "@nvchAGENT_MAIL";
            parm[5].Size = 2;
            parm[5].Direction = System.Data.ParameterDirection.Input; 
            parm[5].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[5].Value = agentMail;
            
            // 分配人
            parm[6] = new SqlParameter();
            parm[6].ParameterName = "@nvchASSIGN_ID";
            parm[6].Direction = System.Data.ParameterDirection.Input; 
            parm[6].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[6].Value = assignerId;
            
            parm[7] = new SqlParameter();
            parm[7].ParameterName = "@intType";
            // The output slot gets no Value; the procedure fills it in, and its value can be read
            // only after the call returns.
            parm[7].Direction = System.Data.ParameterDirection.Output; 
            parm[7].SqlDbType = System.Data.SqlDbType.Int;

            // 代理人性质， P－私人代理、O－业务代理
            parm[8] = new SqlParameter();
            parm[8].ParameterName = "@nvarcharAGENT_TYPE";
            parm[8].Size = 1;
            parm[8].Direction = System.Data.ParameterDirection.Input; 
            parm[8].SqlDbType = System.Data.SqlDbType.NVarChar;
            // Size 1 sends only the first character, which fits the single-letter codes P and O.
            parm[8].Value = agentType;

            // 是否是跨地区功能标志
            parm[9] = new SqlParameter();
            parm[9].ParameterName = "@nvchIsGlobal";
            // The flag is capped at 2 characters here, against 10 in GetForms and QueryAgent.
            parm[9].Size = 2;
            parm[9].Direction = System.Data.ParameterDirection.Input;
            parm[9].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[9].Value = isGlobal;
            
            // 一种系统下有两套代理设定时用于区分(HR休假系统与ERP)
            parm[10] = new SqlParameter();
            parm[10].ParameterName = "@nvchSystem";
            parm[10].Size = 30;
            parm[10].Direction = System.Data.ParameterDirection.Input; 
            parm[10].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[10].Value = system;
            
            parm[11] = new SqlParameter();
            parm[11].ParameterName = "@setDate";
            parm[11].Direction = System.Data.ParameterDirection.Input;
            parm[11].SqlDbType = System.Data.SqlDbType.DateTime;
            // setDate is a non-nullable DateTime, so a concrete date is sent on every call.
            parm[11].Value = setDate;


            parm[12] = new SqlParameter();
            parm[12].ParameterName = "@InputType";
            parm[12].Direction = System.Data.ParameterDirection.Input;
            parm[12].SqlDbType = System.Data.SqlDbType.Int;
            parm[12].Value = inputType;


            parm[13] = new SqlParameter();
            parm[13].ParameterName = "@DeptID";
            parm[13].Direction = System.Data.ParameterDirection.Input;
            parm[13].SqlDbType = System.Data.SqlDbType.NVarChar;


            // Both null and "" become DBNull.Value, so the procedure receives SQL NULL instead of
            // an empty string. Any non-empty department id is sent as given.
            if (!string.IsNullOrEmpty(deptID))
            {
                parm[13].Value = deptID;
            }
            else
            {
                parm[13].Value = DBNull.Value;
            }

         

                // The non-query's return value is ignored here; the outcome comes only from the
                // output slot, which is why the read below must follow this call.
                new Connection().ExecuteStoreProcedureNonQuery("sp_Profile_InsertAgent", parm);
                // The output value is converted through its text: 3 becomes "3" and then 3. If the
                // procedure leaves it unset, DBNull.Value gives "" and Convert.ToInt32 throws
                // FormatException.
                int intReturnValue = System.Convert.ToInt32(parm[7].Value.ToString());

                return intReturnValue;

        
        }

        /// <summary>
        /// 代理人代理记录修改
        /// </summary>
        /// <param name="agentSerial">序号</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="isAgentMail">是否实际申请人</param>
        /// <param name="assignerId">分配人ID</param>
        /// <param name="agentType">代理人类型</param>
        /// <param name="isGlobal">地区功能标志</param>
        /// <param name="system">系统</param>
        public void UpdateAgent(string agentSerial,string beginDate, string endDate, string isAgentMail, string assignerId, string agentType, string isGlobal, string system)
        {
            // Eight inputs and no output, so the caller gets no result back from the update.
            SqlParameter[] parm = new SqlParameter[8];

            // 序号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@intAgentSerial";
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            // The serial identifies the record to change and is passed as text exactly as given.
            parm[0].Value = agentSerial;
            
            // 开始日期
            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@dtBeginDate";
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.DateTime;
            parm[1].Value = beginDate;

            // 结束日期
            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@dtEndDate";
            parm[2].Direction = System.Data.ParameterDirection.Input; 
            parm[2].SqlDbType = System.Data.SqlDbType.DateTime;
            parm[2].Value = endDate;
            
            // 是否实际申请人，如果实际申请人，则不用发邮件
            parm[3] = new SqlParameter();
            parm[3].ParameterName = "@nvchAGENT_MAIL";
            parm[3].Size = 2;
            parm[3].Direction = System.Data.ParameterDirection.Input; 
            parm[3].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[3].Value = isAgentMail;
            
            // 分配人
            parm[4] = new SqlParameter();
            parm[4].ParameterName = "@nvchASSIGN_ID";
            parm[4].Direction = System.Data.ParameterDirection.Input; 
            parm[4].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[4].Value = assignerId;

            // 代理人性质， P－私人代理、O－业务代理
            parm[5] = new SqlParameter();
            parm[5].ParameterName = "@nvacharAGENT_TYPE";
            parm[5].Size = 1;
            parm[5].Direction = System.Data.ParameterDirection.Input; 
            parm[5].SqlDbType = System.Data.SqlDbType.NVarChar;
            // Size 1 again limits the delegation type to its first character.
            parm[5].Value = agentType;

            // 是否是跨地区功能标志
            parm[6] = new SqlParameter();
            parm[6].ParameterName = "@nvchIsGlobal";
            parm[6].Size = 2;
            parm[6].Direction = System.Data.ParameterDirection.Input;
            parm[6].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[6].Value = isGlobal;
            
            // 一种系统下有两套代理设定时用于区分(HR休假系统与ERP)
            parm[7] = new SqlParameter();
            parm[7].ParameterName = "@nvchSystem";
            parm[7].Size = 30;
            parm[7].Direction = System.Data.ParameterDirection.Input; 
            parm[7].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[7].Value = system;
            
            // Runs the update as a non-query and discards the value it returns.
            new Connection( ).ExecuteStoreProcedureNonQuery("sp_Profile_UpdateAgent", parm); 
        }

        /// <summary>
        /// 删除   代理人代理记录
        /// </summary>
        /// <param name="agentSerial">序号</param>
        /// <param name="nvchSystem">功能</param>
        /// <param name="flag">标志 1:修改 2删除</param>
        public void DeleteAgent(string agentSerial, string nvchSystem, int flag)
        {
            // Three inputs: the serial, the system name (capped at 30 characters) and the integer
            // flag.
            SqlParameter[] parm = new SqlParameter[3];
            
            // 序号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@intAgentSerial";
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = agentSerial;

            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@nvchSystem";
            parm[1].Size=30;
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[1].Value = nvchSystem;

            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@intFlag";
            parm[2].Direction = System.Data.ParameterDirection.Input; 
            parm[2].SqlDbType = System.Data.SqlDbType.Int;
            // The flag goes out as Int without any check. The summary lists 1 and 2, but any other
            // number is sent just the same.
            parm[2].Value = flag;

            // Runs the delete as a non-query and returns nothing.
            new Connection( ).ExecuteStoreProcedureNonQuery("sp_Profile_DeleteAgent", parm); 
        }

        /// <summary>
        /// 检查其间接被代理人
        /// </summary>
        /// <param name="agentSerial"></param>
        /// <returns></returns>
        public string CheckIndirectAgent(string agentSerial)
        {
            // Two slots: the serial goes in, and the indirect-agent text comes back out.
            SqlParameter[] parm = new SqlParameter[2];
            
            // 序号
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@intAgentSerial";
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = agentSerial;
            
            // 间接被代理人
            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@strIndirectAgent";
            // An NVarChar output needs a nonzero Size or SqlClient refuses to run the command. The
            // returned text is also capped at 50 characters.
            parm[1].Size = 50;
            parm[1].Direction = System.Data.ParameterDirection.Output; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            
            
            // The output slot is filled only once this call completes, so it is read afterwards.
            new Connection( ).ExecuteStoreProcedureNonQuery("sp_Profile_CheckIndirectAgent", parm);
            
            // An unset output reads back as DBNull.Value, whose ToString() is "". When there is
            // nothing to report, the caller gets an empty string rather than null.
            string indirectAgent=parm[1].Value.ToString();

            return indirectAgent;
        }

        /// <summary>
        /// 增加代理人离职交接记录
        /// </summary>
        /// <param name="assistantId"></param>
        /// <param name="dismissionId"></param>
        /// <param name="agentId"></param>
        /// <param name="formKind"></param>
        public void AddDismissionAgentLog(string assistantId, string dismissionId, string agentId, string formKind)
        {
            // Four NVarChar inputs: three ids capped at 36 characters and the form kind capped at
            // 30.
            SqlParameter[] parm = new SqlParameter[4];

            
            // 分配人
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@strAssistantID";
            parm[0].Size=36;
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = assistantId;

            parm[1]= new SqlParameter();
            parm[1].ParameterName = "@strDismissionID";
            parm[1].Size=36;
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[1].Value = dismissionId;

            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@strAgentID";
            parm[2].Size=36;
            parm[2].Direction = System.Data.ParameterDirection.Input; 
            parm[2].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[2].Value = agentId;

            parm[3]= new SqlParameter();
            parm[3].ParameterName = "@strFormKind";
            parm[3].Size=30;
            parm[3].Direction = System.Data.ParameterDirection.Input; 
            parm[3].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[3].Value = formKind;
            
            // Writes the handover log as a non-query; nothing is returned.
            new Connection( ).ExecuteStoreProcedureNonQuery("SP_LG_DismissionAgent", parm); 
        }

        /// <summary>
        /// 取得代理人被指定进行离职交接的记录
        /// </summary>
        /// <param name="assistantId"></param>
        /// <returns></returns>
        public DataSet GetDismissionByAssistant(string assistantId)
        {
            // Passes false, which the method below sends as "N".
            return GetAllDismissionByAssistant(assistantId, false);
        }

        /// <summary>
        /// 取得代理人被指定进行离职交接的记录
        /// </summary>
        /// <param name="assistantId"></param>
        /// <param name="isGetAllDismission"></param>
        /// <returns></returns>
        public DataSet GetAllDismissionByAssistant(string assistantId, bool isGetAllDismission)
        {
            SqlParameter[] parm = new SqlParameter[2];
            
            // 分配人
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@strAssistantID";
            parm[0].Size=36;
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            parm[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[0].Value = assistantId;

            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@strIsGetAll";
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            // The bool is turned into text: true gives "Y" and false gives "N".
            parm[1].Value = isGetAllDismission ? "Y" : "N";
            
            // Returns the handover records found for the assistant as a DataSet.
            return new Connection( ).ExecuteStoreProcedure("sp_GetDismissionHumanByAssistant", parm); 
        }

        /// <summary>
        /// 取得代理人所有被指定进行交接的工作项目
        /// </summary>
        /// <param name="dismissionId"></param>
        /// <param name="languageType"></param>
        /// <param name="IsGlobal"></param>
        /// <returns></returns>
        public DataSet GetDismissionWork(string dismissionId, string languageType,string IsGlobal)
        {
            SqlParameter[] parm = new SqlParameter[3];
            
            // 分配人
            parm[0] = new SqlParameter();
            parm[0].ParameterName = "@strDismissionID";
            parm[0].Size=36;
            parm[0].Direction = System.Data.ParameterDirection.Input; 
            // This id goes out as VarChar (non-Unicode), while the other ids in this class are
            // sent as NVarChar.
            parm[0].SqlDbType = System.Data.SqlDbType.VarChar;
            parm[0].Value = dismissionId;

            parm[1] = new SqlParameter();
            parm[1].ParameterName = "@strLanguageType";
            parm[1].Size=10;
            parm[1].Direction = System.Data.ParameterDirection.Input; 
            parm[1].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[1].Value = languageType;

            parm[2] = new SqlParameter();
            parm[2].ParameterName = "@nvchIsGlobal";
            parm[2].Size=10;
            parm[2].Direction = System.Data.ParameterDirection.Input; 
            parm[2].SqlDbType = System.Data.SqlDbType.NVarChar;
            parm[2].Value = IsGlobal;
            
            // Returns the work items for the resigning person in the requested language as a
            // DataSet.
            return new Connection( ).ExecuteStoreProcedure("sp_GetDismissionWorkByHuman", parm); 
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="formKind">单据类型</param>
        /// <param name="formNo">表单编号</param>
        /// <returns></returns>
        public bool SetAuthorizationAgent(string formKind,int formNo)
        {
            SqlParameter[] param = new SqlParameter[2];

            #region 定义参数

            param[0]= new SqlParameter();
            param[0].ParameterName="@FormKind";
            param[0].Size=30;
            param[0].Direction = ParameterDirection.Input; 
            param[0].SqlDbType = SqlDbType.NVarChar;
            param[0].Value = formKind;

            param[1]= new SqlParameter();
            param[1].ParameterName="@FormNo";
            param[1].Direction = ParameterDirection.Input; 
            param[1].SqlDbType = SqlDbType.Int;
            // formNo is sent as Int, so no text conversion is involved.
            param[1].Value = formNo;

            #endregion

            // Returns the bool from Connection.ExecuteStoreProcedureNonQuery unchanged; the other
            // writes in this class ignore it.
            return new Connection( ).ExecuteStoreProcedureNonQuery("usp_AgentAuthorizationSetting_Set",param); //执行存储过程
        }

    }
}
