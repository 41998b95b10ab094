/*
 * Reads workflow participant data for form model definitions. Each public method packs its
 * arguments into SqlParameter objects, opens a new Connection bound to the database type chosen at
 * construction, and runs one stored procedure; for project levels it runs one inline SELECT
 * instead. Lookup methods return the DataSet the Connection produces unchanged. The name, type,
 * relation and existence methods run their procedure as a non-query and read OUTPUT parameters
 * once the call has returned. The only shared state is m_databaseType, so the methods can be
 * called in any order, and each call gets its own Connection.
 */
using System;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;
using System.Data;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
    public class ParticipantModel
    {
        /// <summary>
        /// Selects the database that every Connection created by this class targets. It is set only
        /// by the second constructor and never changed afterwards. An instance built with the
        /// parameterless constructor keeps the enum's default value.
        /// </summary>
        private DatabaseType m_databaseType;

        public ParticipantModel()
        {

        }

        public ParticipantModel(DatabaseType databaseType)
        {
            this.m_databaseType = databaseType;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in SQL text built
        /// by string.Format; for example, O'Neil becomes O''Neil. A null input is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取参与者
        /// </summary>
        /// <param name="participantId">参与者ID</param>
        /// <returns></returns>
        public DataSet GetParticipant(string participantId)
        {
            // The id goes out as NVarChar with Size 30, so ADO.NET truncates a longer value to 30
            // characters before sending it. The other single-id lookups below use the same
            // declaration.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strParticipantId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = participantId;
            // The procedure's result sets are handed back exactly as the Connection returns them;
            // nothing is filtered or reshaped here.
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetParticipant", parms);
        }

        /// <summary>
        /// 表单模型定义申请金额
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDAmount(string modelDefineId)
        {
            // Same single-parameter pattern as GetParticipant, but the parameter is named
            // @strModelDefineId, so the called procedure must declare that exact name.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetMDAmount", parms);
        }

        /// <summary>
        /// 表单模型定义角色
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDRole(string modelDefineId)
        {

            // Builds the same @strModelDefineId input as GetMDAmount; only the procedure name
            // differs.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetMDRole", parms);
        }

        /// <summary>
        /// 表单模型定义发布对象
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDWS(string modelDefineId, string formKind, int formNo)
        {
            // Unlike the other lookups, these parameters carry the @p_ prefix and are built with
            // object initializers. The form number is sent as Int without a Size, so only the two
            // text inputs are limited to 30 characters.
            SqlParameter[] parms = new SqlParameter[] 
            { 
                new SqlParameter(){ParameterName="@p_strModelDefineId",Size=30,Direction=ParameterDirection.Input,SqlDbType=SqlDbType.NVarChar,Value=modelDefineId},
                new SqlParameter(){ParameterName="@p_strFormKind",Size=30,Direction=ParameterDirection.Input,SqlDbType=SqlDbType.NVarChar,Value=formKind},
                new SqlParameter(){ParameterName="@p_intFormNo",Direction=ParameterDirection.Input,SqlDbType=SqlDbType.Int,Value=formNo}
            };
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("usp_Participant_GetWSInfo", parms);
        }

        /// <summary>
        /// 表单模型定义组织
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDOrg(string modelDefineId)
        {

            // Same @strModelDefineId pattern, calling the organisation procedure.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetMDORG", parms);
        }

        /// <summary>
        /// 表单模型项目级别
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDProjectLevel(string modelDefineId)
        {
            // The query is sent as plain text rather than through a procedure, so the id is run
            // through EscapeSql before it is placed inside the quoted literal. The CASE maps two
            // SOURCE_ID codes to fixed display labels and gives any other code a blank label.
            string mdProjectLevelSql = string.Format(@"SELECT
                                            MODEL_DEFINE_ID,
                                            SOURCE_ID,
                                            SOURCE_NAME = 
                                                CASE
                                                    WHEN SOURCE_ID = N'APPLYER' THEN N'申請人'
                                                    WHEN SOURCE_ID = N'FILLER' THEN N'填表人'
                                                    ELSE ''
                                                END,
                                            PROJECT_TYPE_ID,
                                            FROM_LEVEL,
                                            TO_LEVEL,
                                            BASE_TYPE,
                                            IS_DYNAMIC_PROJECT,
                                            PROJECT_ID,
                                            PROJECT_TABLE,
                                            PROJECT_FIELD,
                                            IS_APPLYER,
                                            IS_UPGRADE
                                        FROM FM_MDPROJECT
                                        WHERE MODEL_DEFINE_ID = '{0}'", EscapeSql(modelDefineId));
            // ExecuteQuery receives the finished text with no parameters attached.
            return new Connection(this.m_databaseType).ExecuteQuery(mdProjectLevelSql);
        }

        /// <summary>
        /// 表单模型定义级别
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDLevel(string modelDefineId)
        {

            // Same @strModelDefineId pattern, calling the level procedure.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetMDLevel", parms);
        }

        /// <summary>
        /// 远程获取MDSTORE PROCEDURE NAME
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public string GetMDProcedureName(string modelDefineId)
        {
            // Slot 0 is the id as input. Slot 1 is an NVarChar OUTPUT of up to 200 characters that
            // the procedure fills with a procedure name.
            SqlParameter[] parms = new SqlParameter[2];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strProcName";
            parms[1].Size = 200;
            parms[1].Direction = ParameterDirection.Output;
            parms[1].SqlDbType = SqlDbType.NVarChar;

            // Runs as a non-query because only the output value is needed. parms[1].Value holds
            // the result only after this call completes.
            new Connection(this.m_databaseType).ExecuteStoreProcedureNonQuery("sp_Participant_GetProcName", parms);

            // When the procedure leaves the output as DBNull, the method returns null instead of a
            // string, so callers must test for null before using the name.
            if (parms[1].Value != System.DBNull.Value)
            {
                return parms[1].Value.ToString();
            }

            return null;
        }

        /// <summary>
        /// 调用客户存储过程
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="formKind">表单类型</param>
        /// <param name="formNo">表单号</param>
        /// <returns></returns>
        public DataSet CallCustomerSP(string spName, string formKind, int formNo)
        {
            // Calls a procedure whose name the caller supplies, so that procedure must accept
            // parameters named @strFormKind and @intFormNo. The index i advances after each
            // parameter so the array is filled in order.
            SqlParameter[] parms = new SqlParameter[2];
            int i = 0;

            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@strFormKind";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.NVarChar;
            parms[i].Size = 30;
            parms[i].Value = formKind;
            i++;

            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@intFormNo";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.Int;
            parms[i].Size = 4;
            parms[i].Value = formNo;

            // A fresh Connection for the chosen database type runs the named procedure, and its
            // DataSet is returned as is.
            Connection conn = new Connection(this.m_databaseType);
            DataSet ds = conn.ExecuteStoreProcedure(spName, parms);
            return ds;
        }

        public DataSet CallCustomerSP(string spName, string formKind, int formNo, string phaseId)
        {
            SqlParameter[] parms = new SqlParameter[3];

            int i = 0;

            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@strFormKind";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.NVarChar;
            parms[i].Size = 30;
            parms[i].Value = formKind;
            i++;
            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@intFormNo";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.Int;
            parms[i].Size = 4;
            parms[i].Value = formNo;
            i++;
            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@strPhaseId";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.NVarChar;
            parms[i].Size = 30;
            parms[i].Value = phaseId;

            DataSet ds = new Connection(m_databaseType).ExecuteStoreProcedure(spName, parms);
            return ds;
        }

        public DataSet CallCustomerSP(string spName, string formKind, int formNo, int? itemNo, string phaseId)
        {
            SqlParameter[] parms = new SqlParameter[4];

            int i = 0;

            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@strFormKind";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.NVarChar;
            parms[i].Size = 30;
            parms[i].Value = formKind;
            i++;
            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@intFormNo";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.Int;
            parms[i].Size = 4;
            parms[i].Value = formNo;
            i++;
            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@intItemNo";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.Int;
            parms[i].Size = 4;
            // A null itemNo is sent as 0 and never as DBNull, so the procedure receives the same
            // value for a missing item and for item number 0.
            parms[i].Value = itemNo.HasValue ? itemNo.Value : 0;
            i++;
            parms[i] = new SqlParameter();
            parms[i].ParameterName = "@strPhaseId";
            parms[i].Direction = ParameterDirection.Input;
            parms[i].SqlDbType = SqlDbType.NVarChar;
            parms[i].Size = 30;
            parms[i].Value = phaseId;

            DataSet ds = new Connection(m_databaseType).ExecuteStoreProcedure(spName, parms);
            return ds;
        }

        /// <summary>
        /// Sends a table name, a field name and a form number to sp_Participant_GetFieldValue. Each
        /// name is declared with Size 30, so a longer name is truncated before it reaches the
        /// procedure.
        /// </summary>
        public DataSet GetFieldValue(string tableName, string fieldName, int formNo)
        {
            SqlParameter[] parms = new SqlParameter[3];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strTableName";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = tableName;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strFieldName";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = fieldName;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@intFormNo";
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.Int;
            parms[2].Value = formNo;

            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetFieldValue", parms);
        }

        public string GetFieldType(string tableName, string fieldName, string formKind)
        {
            SqlParameter[] parms = new SqlParameter[4];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strTableName";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = tableName;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strFieldName";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = fieldName;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strFormKind";
            parms[2].Size = 30;
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.NVarChar;
            parms[2].Value = formKind;

            parms[3] = new SqlParameter();
            parms[3].ParameterName = "@strFieldType";
            parms[3].Size = 30;
            parms[3].Direction = ParameterDirection.Output;
            parms[3].SqlDbType = SqlDbType.NVarChar;
            // Run as a non-query; the field type comes back only through parms[3].
            new Connection(this.m_databaseType).ExecuteStoreProcedureNonQuery("sp_FormField_GetFieldType", parms);

            // The output value is converted with ToString and returned to the caller.
            return parms[3].Value.ToString();
        }

        /// <summary>
        /// 表单模型定义字段
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public DataSet GetMDField(string modelDefineId)
        {

            // Same @strModelDefineId pattern, calling the field procedure.
            SqlParameter[] parms = new SqlParameter[1];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;
            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetMDField", parms);
        }

        /// <summary>
        /// 根据AppTable中间表信息实时获取审批人。
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <param name="formKind">表单名称</param>
        /// <param name="formNo">表单号</param>
        /// <returns>实时获取的审批人列表。</returns>
        public DataSet GetAppTableApprover(string modelDefineId, string formKind, int formNo)
        {
            // The model definition id, the form kind and the form number together identify one
            // form instance. The procedure returns the approvers it derives for that instance.
            SqlParameter[] parms = new SqlParameter[3];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strFormKind";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = formKind;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@intFormNo";
            parms[2].Direction = ParameterDirection.Input;
            parms[2].SqlDbType = SqlDbType.Int;
            parms[2].Value = formNo;

            return new Connection(this.m_databaseType).ExecuteStoreProcedure("sp_Participant_GetAppTableApprover", parms);
        }

        /// <summary>
        /// 序表单关联类型
        /// </summary>
        /// <param name="modelDefineId">模型定义ID</param>
        /// <returns></returns>
        public void GetFormRelation(string modelDefineId, out string relation, out string category)
        {
            // Slot 0 is the input id. Slots 1 and 2 are OUTPUT parameters: relation holds up to 30
            // characters and category up to 50.
            SqlParameter[] parms = new SqlParameter[3];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strModelDefineId";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = modelDefineId;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strRelation";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Output;
            parms[1].SqlDbType = SqlDbType.NVarChar;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@strCategory";
            parms[2].Size = 50;
            parms[2].Direction = ParameterDirection.Output;
            parms[2].SqlDbType = SqlDbType.NVarChar;

            new Connection(this.m_databaseType).ExecuteStoreProcedureNonQuery("sp_Participant_GetFormRelation", parms);
            // Both out arguments are assigned only after the procedure has run, from the values it
            // wrote into the output parameters.
            relation = parms[1].Value.ToString();
            category = parms[2].Value.ToString();
        }

        /// <summary>
        /// 检查表是否存在
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <returns></returns>
        public bool CheckTableExistent(string tableName)
        {
            // @intReturn is an Int OUTPUT with no Size, because Int is fixed length.
            SqlParameter[] parms = new SqlParameter[2];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strTableName";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = tableName;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@intReturn";
            parms[1].Direction = ParameterDirection.Output;
            parms[1].SqlDbType = SqlDbType.Int;

            new Connection(this.m_databaseType).ExecuteStoreProcedureNonQuery("sp_Participant_MdRoleTableExit", parms);
            // The result is true only when the procedure sets @intReturn to 1; any other number,
            // such as 0 or 2, gives false.
            return (int)parms[1].Value == 1;
        }

        /// <summary>
        /// 检查字段是否存在于表中
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        /// <param name="tableName">表名称</param>
        /// <returns></returns>
        public bool CheckFieldExistent(string fieldName, string tableName)
        {
            // The parameters follow the method's argument order, field name first and table name
            // second, and carry those names to the procedure.
            SqlParameter[] parms = new SqlParameter[3];
            parms[0] = new SqlParameter();
            parms[0].ParameterName = "@strFieldName";
            parms[0].Size = 30;
            parms[0].Direction = ParameterDirection.Input;
            parms[0].SqlDbType = SqlDbType.NVarChar;
            parms[0].Value = fieldName;

            parms[1] = new SqlParameter();
            parms[1].ParameterName = "@strTableName";
            parms[1].Size = 30;
            parms[1].Direction = ParameterDirection.Input;
            parms[1].SqlDbType = SqlDbType.NVarChar;
            parms[1].Value = tableName;

            parms[2] = new SqlParameter();
            parms[2].ParameterName = "@intReturn";
            parms[2].Direction = ParameterDirection.Output;
            parms[2].SqlDbType = SqlDbType.Int;

            new Connection(this.m_databaseType).ExecuteStoreProcedureNonQuery("sp_Participant_CheckFieldExitTable", parms);
            // As in CheckTableExistent, the check passes only when @intReturn comes back as
            // exactly 1.
            return (int)parms[2].Value == 1;
        }
    }
}
