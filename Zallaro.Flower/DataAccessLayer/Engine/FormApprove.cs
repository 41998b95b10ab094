/*
 * Thin data-access wrapper for a form approval engine: most methods fill a fixed-size SqlParameter
 * array with names, types, sizes and directions, create a new SqlClient Connection, and run one
 * stored procedure. Results come back three ways: as DataSets from query procedures, as output
 * parameters read after the call (new approve id, target phase id, reanalyze flag), or as integer
 * codes read from a ReturnValue parameter. The class keeps no state, so there is no required call
 * order within it. PersistFormApprove runs caller-built SQL text. The last two methods use a
 * SqlDataAdapter directly on the approve table to read and write the rows of one phase.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Zallaro.Flower.DataAccessLayer.Engine {
    /// <summary>
    /// Has no fields, so every instance behaves identically and each call is independent of earlier
    /// ones.
    /// </summary>
    public class FormApprove {
        public string CreateNewFormApprove(string formKind,int formNo,string phaseId,int appSerial,string appAssigner,string empId,
            string empName,string appRole,string appStatus,string appType,string assignType,string assignReason, string muid) {
            // Fourteen slots: thirteen inputs, plus slot 12, which is the output that carries the
            // new id back; the index is reused on the return line, so it must not shift if
            // parameters are added.
            SqlParameter[] parms=new SqlParameter[14];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            // With Size 30 on an NVarChar input, SqlClient sends at most 30 characters, so a
            // longer formKind reaches the procedure truncated rather than raising an error here.
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@strPhaseId";
            parms[2].Size=30;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=phaseId;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@intAppSerial";
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.Int;
            parms[3].Value=appSerial;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@strAppAssigner";
            parms[4].Direction=ParameterDirection.Input;
            // No SqlDbType or Size is set for this or for @strEmpId, so both are inferred from the
            // runtime value: a string becomes NVarChar sized to its own length, with no truncation
            // applied.
            parms[4].Value=appAssigner;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@strEmpId";
            parms[5].Direction=ParameterDirection.Input;
            parms[5].Value=empId;

            parms[6]=new SqlParameter();
            parms[6].ParameterName="@strEmpName";
            parms[6].Size=50;
            parms[6].Direction=ParameterDirection.Input;
            parms[6].SqlDbType=SqlDbType.NVarChar;
            parms[6].Value=empName;

            parms[7]=new SqlParameter();
            parms[7].ParameterName="@strAppRole";
            parms[7].Size=100;
            parms[7].Direction=ParameterDirection.Input;
            parms[7].SqlDbType=SqlDbType.NVarChar;
            parms[7].Value=appRole;

            parms[8]=new SqlParameter();
            parms[8].ParameterName="@strAppStatus";
            parms[8].Size=30;
            parms[8].Direction=ParameterDirection.Input;
            parms[8].SqlDbType=SqlDbType.NVarChar;
            parms[8].Value=appStatus;

            parms[9]=new SqlParameter();
            parms[9].ParameterName="@strAppType";
            parms[9].Size=30;
            parms[9].Direction=ParameterDirection.Input;
            parms[9].SqlDbType=SqlDbType.NVarChar;
            parms[9].Value=appType;

            parms[10]=new SqlParameter();
            parms[10].ParameterName="@strAssignType";
            parms[10].Size=30;
            parms[10].Direction=ParameterDirection.Input;
            parms[10].SqlDbType=SqlDbType.NVarChar;
            parms[10].Value=assignType;

            parms[11]=new SqlParameter();
            parms[11].ParameterName="@strAssignReason";
            parms[11].Size=512;
            parms[11].Direction=ParameterDirection.Input;
            parms[11].SqlDbType=SqlDbType.NVarChar;
            parms[11].Value=assignReason;

            parms[12]=new SqlParameter();
            parms[12].ParameterName="@strApproveId";
            parms[12].Size=30;
            // An output string parameter needs an explicit Size; SqlClient rejects a string output
            // parameter whose size is left at 0 when the command executes. No Value is set because
            // the procedure supplies it.
            parms[12].Direction=ParameterDirection.Output;
            parms[12].SqlDbType=SqlDbType.NVarChar;

            parms[13]=new SqlParameter();
            parms[13].ParameterName="@strMuid";
            parms[13].Size=36;
            parms[13].Direction=ParameterDirection.Input;
            parms[13].SqlDbType=SqlDbType.VarChar;
            // muid is sent as VarChar(36), the only non-Unicode string parameter in this method;
            // characters outside the server code page can be altered on the way in.
            parms[13].Value=muid;

            // A fresh Connection object is created for this single call; the same pattern repeats
            // in every method below, so no connection object is shared across calls.
            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            // Must complete before slot 12 is read, because the output value is written into that
            // parameter object only when the procedure runs.
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_CreateNewFormApprove",parms);

            // If the procedure leaves the output NULL, Value is DBNull and ToString yields an
            // empty string, so callers get "" rather than null for a missing id.
            return parms[12].Value.ToString();
        }

        /// <summary>
        /// Four-key overload: passes the approve id together with form kind, form number and
        /// serial. The two-argument overload further down passes only the form keys and calls a
        /// different procedure.
        /// </summary>
        public void DeleteFormApprove(string approveId,string formKind,int formNo,int appSerial) {
            SqlParameter[] parms=new SqlParameter[4];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=approveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@strFormKind";
            parms[1].Size=30;
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.NVarChar;
            parms[1].Value=formKind;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@intFormNo";
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.Int;
            parms[2].Value=formNo;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@intAppSerial";
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.Int;
            parms[3].Value=appSerial;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_DeleteFormApprove",parms);
        }

        /// <summary>
        /// Records an approver's action on one approve record; nothing is returned, so any failure
        /// surfaces only through whatever the connection call raises.
        /// </summary>
        public void ApproveForm(string approveId,string approver,string approveStatus,string approveValue,string approveContent,string approveFrom, string signatureId) {
            SqlParameter[] parms=new SqlParameter[7];

            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=approveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@strApprover";
            parms[1].Direction=ParameterDirection.Input;
            // approver has no SqlDbType or Size, so its type and length come from the value passed
            // in, unlike the sized fields around it.
            parms[1].Value=approver;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@strApproveStatus";
            parms[2].Size=1;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            // Size 1 means only the first character is sent: for example, "Y" goes through
            // unchanged, while "Yes" reaches the procedure as "Y".
            parms[2].Value=approveStatus;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@strApproveValue";
            parms[3].Size=30;
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.NVarChar;
            parms[3].Value=approveValue;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@strApproveContent";
            parms[4].Size=512;
            parms[4].Direction=ParameterDirection.Input;
            parms[4].SqlDbType=SqlDbType.NVarChar;
            parms[4].Value=approveContent;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@strApproveFrom";
            parms[5].Size=10;
            parms[5].Direction=ParameterDirection.Input;
            parms[5].SqlDbType=SqlDbType.NVarChar;
            // approveFrom is capped at 10 characters; anything longer is cut to its first 10
            // before sending.
            parms[5].Value=approveFrom;

            parms[6]=new SqlParameter();
            parms[6].ParameterName="@strSignatureId";
            parms[6].Size=36;
            parms[6].Direction=ParameterDirection.Input;
            parms[6].SqlDbType=SqlDbType.NVarChar;
            // signatureId is limited to 36 characters, the same width used for muid and for actor
            // in the return methods.
            parms[6].Value=signatureId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_ApproveForm",parms);
        }

        /// <summary>
        /// Sets the status of one approve record; as in ApproveForm, the status travels as a single
        /// NVarChar character, so multi-character codes are truncated to the first letter.
        /// </summary>
        public void ChangeFormApproveStatus(string formApproveId,string status) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@strStatus";
            parms[1].Size=1;
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.NVarChar;
            parms[1].Value=status;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_ChangeFormApproveStatus",parms);
        }

        /// <summary>
        /// Moves one approve record to a new serial position; APP_SERIAL is the same column
        /// GetVoteApprove orders by, so this changes the order in which that method lists
        /// approvers.
        /// </summary>
        public void UpdateFormApproveSerial(string formApproveId,int appSerial) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intAppSerial";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=appSerial;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_UpdateFormApproveSerial",parms);
        }

        /// <summary>
        /// Returns, as a DataSet, whatever result sets the procedure produces for a single approve
        /// id; an empty DataSet is possible if nothing matches.
        /// </summary>
        public DataSet GetFormApprove(string formApproveId) {
            SqlParameter[] parms=new SqlParameter[1];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            return conn.ExecuteStoreProcedure("sp_FormEngine_InstallFormApprove",parms);
        }

        /// <summary>
        /// Passes the approve id, the operater value and a reason to the transfer procedure. The
        /// reason allows 550 characters, unlike the 512 used for approval comments elsewhere in
        /// this class.
        /// </summary>
        public void TransferForm(string formApproveId,string operater,string reason) {
            SqlParameter[] parms=new SqlParameter[3];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@strOperater";
            parms[1].Direction=ParameterDirection.Input;
            // operater is unsized and untyped, so it is inferred from the value like approver in
            // ApproveForm.
            parms[1].Value=operater;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@strReason";
            parms[2].Size=550;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=reason;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_TransferForm",parms);
        }

        /// <summary>
        /// Sends a single approve id to the procedure and returns nothing.
        /// </summary>
        public void ActiveApproveRecord(string approveId) {
            SqlParameter[] parms=new SqlParameter[1];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=approveId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_ActiveApproveRecord",parms);
        }

        public DataSet GetDynamicPhase(string formKind,int formNo) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@form_kind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@form_no";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            return conn.ExecuteStoreProcedure("usp_Facade_GetDynamicPhase",parms);
        }

        /// <summary>
        /// Runs the statement text exactly as the caller built it; no parameters are attached, so
        /// any values must already be in the string.
        /// </summary>
        public void PersistFormApprove(string sql) {
            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteSqlNonQuery(sql);
        }

        /// <summary>
        /// Takes the same two form keys as the next two methods and returns the procedure's result
        /// sets unchanged; the three differ only in which procedure they call.
        /// </summary>
        public DataSet GetSameAppproverBetweenPhase(string formKind,int formNo) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            return conn.ExecuteStoreProcedure("sp_FormEngine_GetSameAppproverBetweenPhase",parms);
        }

        /// <summary>
        /// Same inputs and return shape as GetSameAppproverBetweenPhase; only the procedure name
        /// differs.
        /// </summary>
        public DataSet GetSameAppproverInAPhase(string formKind,int formNo) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            return conn.ExecuteStoreProcedure("sp_FormEngine_GetSameAppproverInAPhase",parms);
        }

        /// <summary>
        /// Lists approve records for one form, keyed by kind and number, as a DataSet.
        /// </summary>
        public DataSet GetFormApproveList(string formKind,int formNo) {
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            return conn.ExecuteStoreProcedure("sp_FormEngine_GetFormApproveList",parms);
        }
        /// <summary>
        /// Engine初始化前删除审核人
        /// </summary>
        public void DeleteFormApprove(string formKind,
            int formNo) {
            // Unlike the four-key overload, only the form keys are sent, so the procedure receives
            // no approve id or serial to narrow the target.
            SqlParameter[] parme=new SqlParameter[2];

            parme[0]=new SqlParameter();
            parme[0].ParameterName="@strFormKind";
            parme[0].SqlDbType=SqlDbType.NVarChar;
            parme[0].Size=30;
            parme[0].Direction=ParameterDirection.Input;
            parme[0].Value=formKind;

            parme[1]=new SqlParameter();
            parme[1].ParameterName="@intFormNo";
            parme[1].SqlDbType=SqlDbType.Int;
            parme[1].Direction=ParameterDirection.Input;
            parme[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection connection=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            connection.ExecuteStoreProcedureNonQuery("sp_FormEngine_InitFormApprove",parme);
        }
        /// <summary>
        /// 删除非会签需要删除的工作
        /// </summary>
        public void DeleteNCApproveWork(string formKind,int formNo) {
            // Sends only the form keys; the usp_ procedure decides which work records qualify.
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("usp_FormEngine_DeleteNcApproveWork",parms);
        }
        /// <summary>
        /// 删除需要人工审核的工作记录
        /// </summary>
        /// <param name="isDeleteAll">= true 全部删除(Start Job) = false-删除部分（ForceReanalyize）</param>
        public void DeleteManualApproveWork(string formKind,int formNo,bool isDeleteAll) {
            // Uses the @p_-prefixed parameter names that this procedure declares, which differ
            // from the @str/@int names used by the older procedures.
            SqlParameter[] parms=new SqlParameter[3];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@p_strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@p_intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@p_strDeleteAll";
            parms[2].Size=1;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            // The bool is mapped to a one-character flag: true sends "Y" and false sends "N"; the
            // procedure sees no other values from this method.
            parms[2].Value=isDeleteAll ? "Y" : "N";

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("usp_FormEngine_DeleteManualApproveWork",parms);
        }
        /// <summary>
        /// 一旦在首次分析或者强制reanalyize的时候，如果存在一个工作的审核绕过者为空（意味着需要人工审核），那么所有自动通过的记录就必须
        /// 被重新分析过，添加了审核绕过者。否则存在分析会出现人员审核始终通过。
        /// </summary>
        public void DeleteAutoPassApproveWork(string formKind,int formNo) {
            // Same two @p_ form-key inputs as DeleteManualApproveWork, but with no delete-all
            // flag.
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@p_strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@p_intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("usp_FormEngine_DeleteAutoPassApproveWork",parms);
        }

        /// <summary>
        /// 增加人员检查审核记录是否可以修改
        /// </summary>
        public int CheckCanAddApprover(string formApproveId) {
            // The answer comes back as the procedure's integer RETURN code, not as a result set.
            SqlParameter[] parms=new SqlParameter[2];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveID";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@RETURN_VALUE";
            // ReturnValue direction is what binds this slot to the RETURN status; the name
            // @RETURN_VALUE is conventional. A procedure that ends without an explicit RETURN
            // yields 0.
            parms[1].Direction=ParameterDirection.ReturnValue;
            parms[1].SqlDbType=SqlDbType.Int;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            conn.ExecuteStoreProcedureNonQuery("usp_EngineHelp_CheckCanAddApprover",parms);

            // The value is converted through its string form; the meaning of each returned integer
            // is defined by the procedure.
            int iResult=Convert.ToInt32(parms[1].Value.ToString());

            return iResult;
        }

        /// <summary>
        ///  增加人员检查完成后，更新相应的审核信息
        /// </summary>
        public int UpdateAddedApprover(string formKind,int formNo,
            string updateSql,
            string timeSpan,
            string adderApproverId) {
            // Applies the result of an added-approver check for one form, with caller-supplied SQL
            // text passed as a parameter. Returns the procedure's integer RETURN code from slot 5.
            SqlParameter[] parms=new SqlParameter[6];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@p_strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@p_intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@p_strUpdateSql";
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            // No Size is set, so the length is inferred from the string; the SQL text is therefore
            // sent whole instead of being cut to a fixed width.
            parms[2].Value=updateSql;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@p_strTimeSpan";
            parms[3].Size=100;
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.NVarChar;
            // timeSpan is limited to 100 characters.
            parms[3].Value=timeSpan;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@p_strAdderApproverID";
            parms[4].Direction=ParameterDirection.Input;
            parms[4].Size=50;
            parms[4].SqlDbType=SqlDbType.NVarChar;
            // adderApproverId allows 50 characters.
            parms[4].Value=adderApproverId;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@RETURN_VALUE";
            parms[5].Direction=ParameterDirection.ReturnValue;
            parms[5].SqlDbType=SqlDbType.Int;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            conn.ExecuteStoreProcedureNonQuery("usp_Facade_UpdateAddedApprover",parms);

            // The index 5 must stay aligned with the ReturnValue slot if parameters are added or
            // reordered.
            int iResult=Convert.ToInt32(parms[5].Value.ToString());
            return iResult;
        }

        /// <summary>
        /// 更新any登录方式下的审核信息
        /// </summary>
        public void UpdateFormApproveWork(string formApproveId,string result,string guid) {
            // The @guid input, NVarChar(50), is also taken by ChangeFormStatus and the two
            // GetOverDue readers below, all of which call procedures in the usp_ServiceAutoApprove
            // group.
            SqlParameter[] parms=new SqlParameter[3];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@FormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@Result";
            parms[1].Size=1000;
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.NVarChar;
            // result may hold up to 1000 characters, the widest fixed-size input in this class.
            parms[1].Value=result;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@guid";
            parms[2].Size=50;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=guid;


            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            conn.ExecuteStoreProcedureNonQuery(@"usp_ServiceAutoApprove_UpdateFormApproveWork",parms);
        }

        /// <summary>
        /// Any登录状态下，更新表单的状态
        /// </summary>
        public void ChangeFormStatus(string formKind,int formNo,string formHeaderId,string empId,string formStatus,string guid) {
            // Sends six inputs: form kind and number, header id, employee id, target status and
            // guid; nothing is returned.
            SqlParameter[] parms=new SqlParameter[6];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@FormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@FormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@FormHeaderId";
            parms[2].Size=30;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=formHeaderId;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@EmpId";
            parms[3].Size=36;
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.NVarChar;
            // empId is sized to 36 here, whereas CreateNewFormApprove sends it unsized.
            parms[3].Value=empId;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@FormStatus";
            parms[4].Size=10;
            parms[4].Direction=ParameterDirection.Input;
            parms[4].SqlDbType=SqlDbType.NVarChar;
            // formStatus is capped at 10 characters, a wider width than the one-character approve
            // status used by ChangeFormApproveStatus.
            parms[4].Value=formStatus;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@guid";
            parms[5].Size=50;
            parms[5].Direction=ParameterDirection.Input;
            parms[5].SqlDbType=SqlDbType.NVarChar;
            parms[5].Value=guid;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("usp_ServiceAutoApprove_ChangeFormStatus",parms);
        }

        /// <summary>
        /// 获取Any登录的记录
        /// </summary>
        public DataSet GetOverDueFormHeaders(string guid) {

            // Takes only the guid and returns the form header rows from the procedure as a
            // DataSet.
            SqlParameter[] parms=new SqlParameter[1];         

            parms[0]=new SqlParameter();
            parms[0].ParameterName="@guid";
            parms[0].Size=50;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=guid;


            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            return conn.ExecuteStoreProcedure(@"usp_ServiceAutoApprove_GetOverDueFormHeaders",parms);           
        }

        /// <summary>
        /// 获取any登录的审核信息
        /// </summary>
        public DataSet GetOverDueFormApproves(string guid) {
            // Companion to GetOverDueFormHeaders with the same single guid input, returning
            // approve rows instead of header rows.
            SqlParameter[] parms=new SqlParameter[1];
            
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@guid";
            parms[0].Size=50;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=guid;


            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            return conn.ExecuteStoreProcedure(@"usp_ServiceAutoApprove_GetOverDueFormApproves",parms);
        }

        /// <summary>
        /// 获取审核链
        /// </summary>
        public DataSet GetApproveListTimeStamp(string formKind,int formNo) {
            // Returns the approval chain for one form; the procedure name indicates that timestamp
            // data comes with it.
            SqlParameter[] parme=new SqlParameter[2];

            parme[0]=new SqlParameter();
            parme[0].ParameterName="@strFormKind";
            parme[0].SqlDbType=SqlDbType.NVarChar;
            parme[0].Size=30;
            parme[0].Direction=ParameterDirection.Input;
            parme[0].Value=formKind;

            parme[1]=new SqlParameter();
            parme[1].ParameterName="@strFormNo";
            parme[1].Size=30;
            parme[1].SqlDbType=SqlDbType.NVarChar;
            parme[1].Direction=ParameterDirection.Input;
            // Here the form number is sent as text: NVarChar(30) holding its decimal form, so 1024
            // becomes "1024". Every other method sends formNo as Int.
            parme[1].Value=formNo.ToString();

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            return conn.ExecuteStoreProcedure("usp_Facade_GetApproveListTimeStamp",parme);
        }

        /// <summary>
        /// 检查是否当前的审核记录
        /// </summary>
        public int CheckFormApprove(string approveId,string approver,string formKind,int formNo) {
            // Returns the integer RETURN code of the check for a given approve id, approver and
            // form.
            SqlParameter[] parms=new SqlParameter[5];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@p_strApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=approveId;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@p_strApprover";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.NVarChar;
            // approver is typed NVarChar but has no Size, so its length is taken from the value.
            parms[1].Value=approver;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@p_strFormKind";
            parms[2].Size=30;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=formKind;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@p_intFormNo";
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.Int;
            parms[3].Value=formNo;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@RETURN_VALUE";
            parms[4].Direction=ParameterDirection.ReturnValue;
            parms[4].SqlDbType=SqlDbType.Int;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            conn.ExecuteStoreProcedureNonQuery("usp_FormEngine_CheckFormApprove",parms);

            // Slot 4 is the ReturnValue parameter; as in CheckCanAddApprover, a procedure without
            // an explicit RETURN gives 0.
            int iResult=Convert.ToInt32(parms[4].Value.ToString());
            return iResult;
        }

        /// <summary>
        /// 获取驳回的阶段
        /// </summary>
        public DataSet GetPhaseCanBeReturn(string formApproveId) {
            // Returns the phases that the procedure reports as valid return targets for this
            // approve record, keyed by the @form_approve_id name.
            SqlParameter[] parms=new SqlParameter[1];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@form_approve_id";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            return conn.ExecuteStoreProcedure("sp_Facade_GetPhaseCanBeReturn",parms);
        }
        /// <summary>
        /// 驳回(Return)功能-重新分析工作记录SP
        /// </summary>
        public void ReturnFormReAnalyzed(string formKind,int formNo,string approveId,string actor,string approveContent,string toFormApproveId,
            out string phaseId,out string isReanalyze) {
            // Eight slots: six inputs, plus two outputs in slots 6 and 7 that become the phaseId
            // and isReanalyze out arguments.
            SqlParameter[] parms=new SqlParameter[8];

            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@strApproveId";
            parms[2].Size=30;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            parms[2].Value=approveId;

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@strActor";
            parms[3].Size=36;
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.NVarChar;
            parms[3].Value=actor;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@strApproveContent";
            parms[4].Size=512;
            parms[4].Direction=ParameterDirection.Input;
            parms[4].SqlDbType=SqlDbType.NVarChar;
            parms[4].Value=approveContent;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@strToFormApproveId";
            parms[5].Size=30;
            parms[5].Direction=ParameterDirection.Input;
            parms[5].SqlDbType=SqlDbType.NVarChar;
            parms[5].Value=toFormApproveId;

            parms[6]=new SqlParameter();
            parms[6].ParameterName="@strPhaseId";
            parms[6].Size=30;
            parms[6].Direction=ParameterDirection.Output;
            // Output string, so a Size is required; up to 30 characters of phase id come back.
            parms[6].SqlDbType=SqlDbType.NVarChar;

            parms[7]=new SqlParameter();
            parms[7].ParameterName="@strIsReanalyze";
            parms[7].Size=1;
            parms[7].Direction=ParameterDirection.Output;
            // A one-character output flag; the values it can take are set by the procedure.
            parms[7].SqlDbType=SqlDbType.NVarChar;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_ReturnFormReanalyzed",parms);

            // The two outputs are treated as a pair: if either one is DBNull, both out arguments
            // become null. For example, phase "P2" with a NULL flag still yields null for both.
            if(parms[6].Value==System.DBNull.Value || parms[7].Value==System.DBNull.Value) {
                phaseId=null;
                isReanalyze=null;
            } else {
                // Both out parameters are assigned on every path, as C# requires for out
                // arguments.
                phaseId=parms[6].Value.ToString();
                isReanalyze=parms[7].Value.ToString();
            }
        }
        /// <summary>
        /// 驳回到某阶段
        /// </summary>
        public bool ReturnFormByPhase(string formKind,int formNo,string approveId,string actor,string approveContent,string toFormApproveId) {

            // Same inputs as ReturnFormReAnalyzed without the output slots, and this method
            // returns the bool reported by ExecuteStoreProcedureNonQuery instead of discarding it.
            SqlParameter[] parms=new SqlParameter[6];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormKind";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formKind;

            parms[1]=new SqlParameter();
            parms[1].ParameterName="@intFormNo";
            parms[1].Direction=ParameterDirection.Input;
            parms[1].SqlDbType=SqlDbType.Int;
            parms[1].Value=formNo;

            parms[2]=new SqlParameter();
            parms[2].ParameterName="@strApproveId";
            parms[2].Size=36;
            parms[2].Direction=ParameterDirection.Input;
            parms[2].SqlDbType=SqlDbType.NVarChar;
            // approveId is sized to 36 here, while ReturnFormReAnalyzed sends the same parameter
            // name sized to 30.
            parms[2].Value=approveId; 

            parms[3]=new SqlParameter();
            parms[3].ParameterName="@strActor";
            parms[3].Size=36;
            parms[3].Direction=ParameterDirection.Input;
            parms[3].SqlDbType=SqlDbType.NVarChar;
            parms[3].Value=actor;

            parms[4]=new SqlParameter();
            parms[4].ParameterName="@strApproveContent";
            parms[4].Size=512;
            parms[4].Direction=ParameterDirection.Input;
            parms[4].SqlDbType=SqlDbType.NVarChar;
            parms[4].Value=approveContent;

            parms[5]=new SqlParameter();
            parms[5].ParameterName="@strToFormApproveID";
            parms[5].Size=30;
            parms[5].Direction=ParameterDirection.Input;
            parms[5].SqlDbType=SqlDbType.NVarChar;
            // The name here is @strToFormApproveID, with capital ID, while ReturnFormReAnalyzed
            // uses @strToFormApproveId; each must match its own procedure's declaration.
            parms[5].Value=toFormApproveId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);

            return conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_ReturnFormByPhase",parms);
        }

        /// <summary>
        /// 删除为添加审核人
        /// </summary>
        public void DeleteAddApprover(string formApproveId) {
            // Passes one approve id to the procedure and returns nothing.
            SqlParameter[] parms=new SqlParameter[1];
            parms[0]=new SqlParameter();
            parms[0].ParameterName="@strFormApproveId";
            parms[0].Size=30;
            parms[0].Direction=ParameterDirection.Input;
            parms[0].SqlDbType=SqlDbType.NVarChar;
            parms[0].Value=formApproveId;

            Zallaro.Flower.DBUtility.Database.Connection conn=new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient);
            conn.ExecuteStoreProcedureNonQuery("sp_FormEngine_DeleteAddApprover",parms);
        }

        /// <summary>
        /// 取得会签时的审核人列表
        /// </summary>
        public DataSet GetVoteApprove(string formKind,string formNo, string phaseID) {
            // Reads the approve rows for one phase straight from the table, ordered by APP_SERIAL.
            // The NOLOCK hint reads without shared locks, so rows still uncommitted by other
            // transactions can appear.
            string strSql="select * from FM_FORM_APPROVE with(nolock) WHERE FORM_KIND=@FormKind AND FORM_NO=@FormNo AND PHASE_ID = @PhaseId ORDER BY APP_SERIAL";
            // The adapter builds its own connection from the connection string rather than going
            // through the Connection helper's execute methods.
            SqlDataAdapter sqlAdapter=new SqlDataAdapter(strSql,
                new Zallaro.Flower.DBUtility.Database.Connection(Zallaro.Flower.DBUtility.Database.DatabaseType.SqlClient).GetConnectionString());
            // A null argument becomes an empty string, so the query still runs but only matches
            // rows whose column is empty, instead of failing on a parameter with no value.
            sqlAdapter.SelectCommand.Parameters.Add("@FormKind",SqlDbType.NVarChar).Value=formKind ?? string.Empty;
            // formNo is sent as NVarChar here, so the server compares it as text, or converts it
            // if the column is numeric.
            sqlAdapter.SelectCommand.Parameters.Add("@FormNo",SqlDbType.NVarChar).Value=formNo ?? string.Empty;
            sqlAdapter.SelectCommand.Parameters.Add("@PhaseId",SqlDbType.NVarChar).Value=phaseID ?? string.Empty;
            DataSet ds=new DataSet();
            // Fill opens the adapter's connection, runs the select and closes it again; the rows
            // land in a table named "Table" inside the new DataSet.
            sqlAdapter.Fill(ds);
            return ds;
        }
        /// <summary>
        /// 更新会签人的数据
        /// </summary>
        public void UpdateVoteApprove(DataTable changedDataTable,
            string formKind,string formNo,string phaseID) {
            // The select text gives the adapter the table and column shape that the command
            // builder uses to generate insert, update and delete statements.
            string strSql="select * from FM_FORM_APPROVE with(nolock)  WHERE FORM_KIND='{0}' AND FORM_NO='{1}'   AND PHASE_ID = '{2}' ORDER BY APP_SERIAL ";
            try {
                // Uses the parameterless Connection constructor, unlike the rest of the class,
                // which passes the SqlClient database type.
                SqlDataAdapter sqlAdapter=new SqlDataAdapter(strSql,
                    new Zallaro.Flower.DBUtility.Database.Connection().GetConnectionString());
                //生成反向更新程序
                SqlCommandBuilder sqlCommandBuilder=new SqlCommandBuilder(sqlAdapter);
                // Update walks the table by RowState: Added rows are inserted, Modified rows are
                // updated, Deleted rows are deleted, and Unchanged rows are skipped. The generated
                // update and delete commands need a key column in the selected data.
                sqlAdapter.Update(changedDataTable);
            } catch(Exception) {
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers see the adapter's own error.
                throw;
            }
        }
    }
}
