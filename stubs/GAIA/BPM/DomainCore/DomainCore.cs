// Stand-in for the GAIA framework's BPM domain classes, written for this project.
// Data access: parameterised SQL on the product database (GaiaDb, connection "GAIA.BPM"), one
// column per entity property (EntitySql). Statuses are read and written as names (StatusCodes).
// In the sub-flow tables a null string, a negative number or a null list given as a filter means
// "any"; an empty string is a value of its own (the empty phase: after the last phase).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.BPM.Model;

namespace SydaDor.GAIA.BPM.DomainCore
{
    /// <summary>FM_FORM_HEADER: FORM_KIND, FORM_NO, FORM_STATUS, APPLYER, FILLER, MUID.</summary>
    public class FmFormHeader : IFmFormHeader
    {
        private const string TABLE = "FM_FORM_HEADER";

        private static SqlFilter Key(string formKind, int formNo)
        {
            return new SqlFilter().Equal("FORM_KIND", formKind).Equal("FORM_NO", formNo);
        }

        /// <summary>The form's header, FormStatus as a FormStatusType name; null when there is none.</summary>
        public FmFormHeaderEntity Get(string formKind, int formNo)
        {
            return EntitySql.Select<FmFormHeaderEntity>(TABLE, Key(formKind, formNo)).FirstOrDefault();
        }

        public string GetMuid(string formKind, int formNo)
        {
            FmFormHeaderEntity header = Get(formKind, formNo);
            return header == null ? null : header.Muid;
        }

        /// <summary>The FormStatusType name of the form's status; null when there is no such form.</summary>
        public string GetFormStatus(string formKind, int formNo)
        {
            FmFormHeaderEntity header = Get(formKind, formNo);
            return header == null ? null : header.FormStatus;
        }

        /// <summary>Stores the code of a FormStatusType name (any case); true when the form's row was updated.</summary>
        public bool ChangeFormStatus(string formKind, int formNo, string formStatus)
        {
            SqlFilter filter = Key(formKind, formNo);
            string sql = "UPDATE " + TABLE + " SET FORM_STATUS = " + filter.Param(StatusCodes.FormStatusCode(formStatus)) + filter.Where;
            return GaiaDb.Execute(sql, filter.Parameters) > 0;
        }
    }

    /// <summary>
    /// FM_FORM_APPROVE: FORM_APPROVE_ID, FORM_KIND, FORM_NO, PHASE_ID, APP_SERIAL, APP_EMP_ID,
    /// APP_ACTOR, APP_STATUS, APP_TYPE, APP_VALUE. An approval is pending while its APP_STATUS is
    /// W (Waiting), D (Ready) or U (Active); U is the current one.
    /// </summary>
    public class FmFormApprove : IFmFormApprove
    {
        private const string TABLE = "FM_FORM_APPROVE";
        private const string PENDING = "APP_STATUS IN ('W', 'D', 'U')";
        private const string WAITING = "APP_STATUS IN ('W', 'D')";

        private static SqlFilter Form(string formKind, int formNo)
        {
            return new SqlFilter().Equal("FORM_KIND", formKind).Equal("FORM_NO", formNo);
        }

        private static List<string> Strings(string sql, SqlFilter filter)
        {
            return GaiaDb.Query(sql, filter.Parameters).Rows.Cast<System.Data.DataRow>()
                .Select(row => row[0] == DBNull.Value ? string.Empty : row[0].ToString()).ToList();
        }

        private static int Count(SqlFilter filter)
        {
            return Convert.ToInt32(GaiaDb.Scalar("SELECT COUNT(*) FROM " + TABLE + filter.Where, filter.Parameters));
        }

        public FmFormApproveEntity Get(string formApproveId)
        {
            return EntitySql.Select<FmFormApproveEntity>(TABLE, new SqlFilter().Equal("FORM_APPROVE_ID", formApproveId)).FirstOrDefault();
        }

        public IEnumerable<FmFormApproveEntity> Query(Expression<Func<FmFormApproveEntity, bool>> where, Expression<Func<FmFormApproveEntity, object>> orderBy = null)
        {
            return EntitySql.Query(TABLE, where, orderBy, new SqlFilter());
        }

        /// <summary>The phase of an approval; null when there is no such approval.</summary>
        public string GetFormPhaseIDByApproveID(string formApproveId)
        {
            FmFormApproveEntity approve = Get(formApproveId);
            return approve == null ? null : approve.PhaseId;
        }

        /// <summary>
        /// True when no other approval of the same phase is pending (isExcludeSelf), or none at all
        /// counting this one; false when there is no such approval.
        /// </summary>
        public bool IsLastApproverByPhase(string formApproveId, bool isExcludeSelf)
        {
            FmFormApproveEntity approve = Get(formApproveId);
            if (approve == null)
            {
                return false;
            }
            SqlFilter filter = Form(approve.FormKind, approve.FormNo).Equal("PHASE_ID", approve.PhaseId).Add(PENDING);
            if (isExcludeSelf)
            {
                filter.Add("FORM_APPROVE_ID <> " + filter.Param(formApproveId));
            }
            return Count(filter) == 0;
        }

        /// <summary>True when no approval of the form other than this one is pending.</summary>
        public bool IsLastApprover(string formKind, int formNo, string formApproveId)
        {
            SqlFilter filter = Form(formKind, formNo).Add(PENDING);
            filter.Add("FORM_APPROVE_ID <> " + filter.Param(formApproveId));
            return Count(filter) == 0;
        }

        /// <summary>True when the form has approvals and none is pending.</summary>
        public bool IsApproveFinish(string formKind, int formNo)
        {
            return Count(Form(formKind, formNo)) > 0 && Count(Form(formKind, formNo).Add(PENDING)) == 0;
        }

        /// <summary>
        /// The phases of the current (U) approvals, also of the waiting ones (W, D) when asked;
        /// with isIncludeEndPhase, the empty phase when the approval is finished. A new list.
        /// </summary>
        public ICollection<string> GetCurrentFormPhaseID(string formKind, int formNo, bool isIncludeWaiting, bool isIncludeEndPhase)
        {
            SqlFilter filter = Form(formKind, formNo).Add(isIncludeWaiting ? PENDING : "APP_STATUS = 'U'");
            List<string> phases = Strings("SELECT DISTINCT PHASE_ID FROM " + TABLE + filter.Where, filter);
            if (isIncludeEndPhase && !phases.Contains(string.Empty) && IsApproveFinish(formKind, formNo))
            {
                phases.Add(string.Empty);
            }
            return phases;
        }

        /// <summary>The phases of the waiting approvals (W, D) with the lowest serial. A new list.</summary>
        public ICollection<string> GetNextFormPhaseID(string formKind, int formNo)
        {
            SqlFilter filter = Form(formKind, formNo).Add(WAITING);
            string sql = "SELECT DISTINCT PHASE_ID FROM " + TABLE + filter.Where
                + " AND APP_SERIAL = (SELECT MIN(APP_SERIAL) FROM " + TABLE + filter.Where + ")";
            return Strings(sql, filter);
        }

        /// <summary>The current (U) approval with the lowest serial, else, when asked, the first waiting one; null when none.</summary>
        public string GetCurrentFormApproveID(string formKind, int formNo, bool isIncludeWaiting)
        {
            SqlFilter filter = Form(formKind, formNo).Add(isIncludeWaiting ? PENDING : "APP_STATUS = 'U'");
            string sql = "SELECT TOP 1 FORM_APPROVE_ID FROM " + TABLE + filter.Where
                + " ORDER BY CASE WHEN APP_STATUS = 'U' THEN 0 ELSE 1 END, APP_SERIAL";
            return Strings(sql, filter).FirstOrDefault();
        }

        /// <summary>The approval with the highest serial; null when the form has none.</summary>
        public string GetLastFormApproveID(string formKind, int formNo)
        {
            SqlFilter filter = Form(formKind, formNo);
            return Strings("SELECT TOP 1 FORM_APPROVE_ID FROM " + TABLE + filter.Where + " ORDER BY APP_SERIAL DESC", filter).FirstOrDefault();
        }

        /// <summary>The highest serial of the form's approvals; 0 when it has none.</summary>
        public int GetLastAppSerial(string formKind, int formNo)
        {
            SqlFilter filter = Form(formKind, formNo);
            return Convert.ToInt32(GaiaDb.Scalar("SELECT ISNULL(MAX(APP_SERIAL), 0) FROM " + TABLE + filter.Where, filter.Parameters));
        }

        /// <summary>The form's approvals by serial, AppStatus as ApproveStatusType names.</summary>
        public ICollection<ApproveListViewModel> GetApproveListByFormKindFormNo(string formKind, int formNo)
        {
            return EntitySql.Select<ApproveListViewModel>(TABLE, Form(formKind, formNo), " ORDER BY APP_SERIAL");
        }

        /// <summary>
        /// Whether the toolbar function (functionId, else the action) needs a comment in this
        /// phase: FM_FORM_FUNCTION (FORM_KIND, FORM_PHASE_ID, FUNCTION_ID, NEED_COMMENT), the row of
        /// the phase first, then of any phase ("*") of the kind, then of any kind ("*"); the comment
        /// is required when NEED_COMMENT is "NeedComment". The opinion does not take part.
        /// </summary>
        public bool IsRequireCommentByPhase(string formKind, string formPhaseId, string opinion, string action, string functionId)
        {
            SqlFilter filter = new SqlFilter().Equal("FUNCTION_ID", functionId ?? action);
            string kind = filter.Param(formKind);
            string phase = filter.Param(formPhaseId);
            filter.Add("((FORM_KIND = " + kind + " AND FORM_PHASE_ID IN (" + phase + ", '*')) OR (FORM_KIND = '*' AND FORM_PHASE_ID = '*'))");
            string sql = "SELECT TOP 1 NEED_COMMENT FROM FM_FORM_FUNCTION" + filter.Where
                + " ORDER BY CASE WHEN FORM_KIND = '*' THEN 2 WHEN FORM_PHASE_ID = '*' THEN 1 ELSE 0 END";
            return string.Equals(Strings(sql, filter).FirstOrDefault(), "NeedComment", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The FM_FORM_APPROVE rows under way (APP_STATUS = 'U').</summary>
    public class FmFormApproveActive : IFmFormApproveActive
    {
        public IEnumerable<FmFormApproveActiveEntity> Query(Expression<Func<FmFormApproveActiveEntity, bool>> where, Expression<Func<FmFormApproveActiveEntity, object>> orderBy = null)
        {
            return EntitySql.Query("FM_FORM_APPROVE", where, orderBy, new SqlFilter().Add("APP_STATUS = 'U'"));
        }
    }

    /// <summary>
    /// FM_FORM_LIST: FORM_KIND, FORM_NAME, IS_ACTIVE ("0" = inactive), IS_AUTO_BUSINESS_CODE,
    /// BUSINESS_CODE_RULE, IS_CUSTOM_FORM ("Y" = custom form).
    /// </summary>
    public class FmFormList : IFmFormList
    {
        private const string TABLE = "FM_FORM_LIST";

        public FmFormListEntity Get(string formKind)
        {
            return EntitySql.Select<FmFormListEntity>(TABLE, new SqlFilter().Equal("FORM_KIND", formKind)).FirstOrDefault();
        }

        /// <summary>The form kinds named (all when formKinds is null), only the active ones when asked.</summary>
        public ICollection<FmFormListEntity> GetFormList(ICollection<string> formKinds, bool isActiveOnly)
        {
            SqlFilter filter = new SqlFilter().InIfSet("FORM_KIND", formKinds);
            if (isActiveOnly)
            {
                filter.Add("ISNULL(IS_ACTIVE, '') <> '0'");
            }
            return EntitySql.Select<FmFormListEntity>(TABLE, filter);
        }

        /// <summary>The form kind's name; null when there is no such kind.</summary>
        public string GetFormName(string formKind)
        {
            FmFormListEntity form = Get(formKind);
            return form == null ? null : form.FormName;
        }

        public bool IsCustomForm(string formKind)
        {
            FmFormListEntity form = Get(formKind);
            return form != null && string.Equals(form.IsCustomForm, "Y", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// FM_FORM_CONFIG_SP: FORM_KIND, ITEM_NAME (a form status code, e.g. WA), ITEM_VALUE (the
    /// stored procedure run when a form of the kind reaches that status).
    /// </summary>
    public class FmFormConfigSp : IFmFormConfigSp
    {
        public IEnumerable<FmFormConfigSpEntity> Query(Expression<Func<FmFormConfigSpEntity, bool>> where, Expression<Func<FmFormConfigSpEntity, object>> orderBy = null)
        {
            return EntitySql.Query("FM_FORM_CONFIG_SP", where, orderBy, new SqlFilter());
        }

        /// <summary>Runs the procedure with @strFormKind, @intFormNo, @strFormStatus; a SqlException goes to the caller.</summary>
        public bool ExecStatusActionSP(string spName, string formKind, int formNo, string formStatus)
        {
            GaiaDb.ExecuteProcedure(spName,
                new System.Data.SqlClient.SqlParameter("@strFormKind", formKind),
                new System.Data.SqlClient.SqlParameter("@intFormNo", formNo),
                new System.Data.SqlClient.SqlParameter("@strFormStatus", formStatus));
            return true;
        }
    }

    /// <summary>
    /// FM_FORM_SUBFLOW: FORM_KIND, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND, START_CONDITION_EXPS,
    /// SUBFLOW_APPLYER_TYPE, SUBFLOW_APPLYER_PARA, IS_SYNC ("Y": the main flow waits for it).
    /// </summary>
    public class FmFormSubflow : IFmFormSubflow
    {
        private const string TABLE = "FM_FORM_SUBFLOW";

        public bool ExistStartSubFlow(string formKind)
        {
            return EntitySql.Exists(TABLE, new SqlFilter().Equal("FORM_KIND", formKind));
        }

        public bool ExistSyncSubFlow(string formKind)
        {
            return EntitySql.Exists(TABLE, new SqlFilter().Equal("FORM_KIND", formKind).Add("IS_SYNC = 'Y'"));
        }

        public FmFormSubflowEntity Get(string formKind, string formPhaseId, string muid)
        {
            return Query(formKind, formPhaseId, muid).FirstOrDefault();
        }

        public ICollection<FmFormSubflowEntity> Query(string formKind, string formPhaseId, string muid)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("FORM_KIND", formKind).EqualIfSet("FORM_PHASE_ID", formPhaseId).EqualIfSet("MUID", muid);
            return EntitySql.Select<FmFormSubflowEntity>(TABLE, filter, " ORDER BY SUBFLOW_FORM_KIND");
        }
    }

    /// <summary>
    /// FM_FORM_SUBFLOW_JOIN: FORM_KIND, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND,
    /// SUBFLOW_FORM_PHASE_ID, SUBFLOW_STATUS (a FormStatusType name), RELATIVE_STATUS (a
    /// RelativeStatusType name), IS_AFTER_JOIN ("Y": joined after the sub-flow, "N": waited for).
    /// </summary>
    public class FmFormSubflowJoin : IFmFormSubflowJoin
    {
        private const string TABLE = "FM_FORM_SUBFLOW_JOIN";

        /// <summary>Whether a join rule exists for the kind, phases, model and child kind given.</summary>
        public bool Exist(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("FORM_KIND", formKind).InIfSet("FORM_PHASE_ID", formPhaseIds)
                .EqualIfSet("MUID", muid).EqualIfSet("SUBFLOW_FORM_KIND", subflowFormKind);
            return EntitySql.Exists(TABLE, filter);
        }

        /// <summary>
        /// Whether the kind has join rules of the sort asked (after-join or waited-for), or, with
        /// isIncludeSync, synchronous start sub-flows (FM_FORM_SUBFLOW.IS_SYNC = 'Y').
        /// </summary>
        public bool ExistJoinSubFlow(string formKind, bool isAfterJoin, bool isIncludeSync)
        {
            SqlFilter filter = new SqlFilter().Equal("FORM_KIND", formKind).Equal("IS_AFTER_JOIN", isAfterJoin ? "Y" : "N");
            return EntitySql.Exists(TABLE, filter) || (isIncludeSync && new FmFormSubflow().ExistSyncSubFlow(formKind));
        }

        /// <summary>
        /// Join-rule instances (FM_FORM_SUBFLOW_JOIN_INSTANCE) matching the filters; relativeStatus
        /// All and checkResult -1 mean any; isActiveOnly keeps IS_ACTIVE = '1'; without
        /// isIncludeJoined the instances already joined (IS_JOIN = 1) are left out.
        /// </summary>
        public ICollection<FmFormSubflowJoinInstanceModel> QueryJoinInstance(string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus, int checkResult, bool isActiveOnly, bool isDistinct, bool isIncludeJoined = false)
        {
            SqlFilter filter = FmFormSubflowJoinInstance.Filter(formKind, formNo, formPhaseIds, muid, subflowFormKind, subflowFormNo, subflowFormPhaseIds, subflowStatus)
                .EqualIfSet("CHECK_RESULT", checkResult);
            if (relativeStatus != RelativeStatusType.All)
            {
                filter.Equal("RELATIVE_STATUS", relativeStatus.ToString());
            }
            if (isActiveOnly)
            {
                filter.Add("IS_ACTIVE = '1'");
            }
            if (!isIncludeJoined)
            {
                filter.Add("ISNULL(IS_JOIN, 0) = 0");
            }
            return EntitySql.Select<FmFormSubflowJoinInstanceModel>(FmFormSubflowJoinInstance.TABLE, filter, string.Empty, isDistinct);
        }

        /// <summary>Join rules matching the filters; relativeStatus All means any.</summary>
        public ICollection<FmFormSubflowJoinEntity> Query(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("FORM_KIND", formKind).InIfSet("FORM_PHASE_ID", formPhaseIds).EqualIfSet("MUID", muid)
                .EqualIfSet("SUBFLOW_FORM_KIND", subflowFormKind).InIfSet("SUBFLOW_FORM_PHASE_ID", subflowFormPhaseIds).EqualIfSet("SUBFLOW_STATUS", subflowStatus);
            if (relativeStatus != RelativeStatusType.All)
            {
                filter.Equal("RELATIVE_STATUS", relativeStatus.ToString());
            }
            return EntitySql.Select<FmFormSubflowJoinEntity>(TABLE, filter);
        }
    }

    /// <summary>
    /// FM_FORM_SUBFLOW_INSTANCE: MASTER_FORM_KIND, MASTER_FORM_NO, MASTER_ITEM_NO, FORM_KIND,
    /// FORM_NO, ITEM_NO, MUID, IS_ACTIVE ('1' / '0'): a child form and the main form (and detail
    /// row) it was started from.
    /// </summary>
    public class FmFormSubflowInstance : IFmFormSubflowInstance
    {
        private const string TABLE = "FM_FORM_SUBFLOW_INSTANCE";

        /// <summary>Whether the main form has (active) children.</summary>
        public bool Exist(string masterFormKind, int masterFormNo, bool isActiveOnly, string muid)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("MASTER_FORM_KIND", masterFormKind).EqualIfSet("MASTER_FORM_NO", masterFormNo).EqualIfSet("MUID", muid);
            if (isActiveOnly)
            {
                filter.Add("IS_ACTIVE = '1'");
            }
            return EntitySql.Exists(TABLE, filter);
        }

        public void BatchUpdateActive(bool isActive, string masterFormKind, int masterFormNo, string formKind, int formNo, string muid)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("MASTER_FORM_KIND", masterFormKind).EqualIfSet("MASTER_FORM_NO", masterFormNo)
                .EqualIfSet("FORM_KIND", formKind).EqualIfSet("FORM_NO", formNo).EqualIfSet("MUID", muid);
            GaiaDb.Execute("UPDATE " + TABLE + " SET IS_ACTIVE = " + filter.Param(isActive ? "1" : "0") + filter.Where, filter.Parameters);
        }

        /// <summary>
        /// The instances of the form given: its children, or with isBySub the rows where it is the
        /// child (their Master* fields name its main forms). Only active ones with isActiveOnly;
        /// without isIncludeJoined, children already joined back
        /// (FM_FORM_SUBFLOW_JOIN_INSTANCE.IS_JOIN = 1) are left out. Rows come with their item
        /// numbers; isIncludeItem only shapes QueryDistinctEntities.
        /// </summary>
        public ICollection<FmFormSubflowInstanceEntity> QueryEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet(isBySub ? "FORM_KIND" : "MASTER_FORM_KIND", formKind)
                .EqualIfSet(isBySub ? "FORM_NO" : "MASTER_FORM_NO", formNo).EqualIfSet("MUID", muid);
            if (isActiveOnly)
            {
                filter.Add("IS_ACTIVE = '1'");
            }
            if (!isIncludeJoined)
            {
                filter.Add("NOT EXISTS (SELECT 1 FROM " + FmFormSubflowJoinInstance.TABLE + " j WHERE j.FORM_KIND = " + TABLE + ".MASTER_FORM_KIND"
                    + " AND j.FORM_NO = " + TABLE + ".MASTER_FORM_NO AND j.SUBFLOW_FORM_KIND = " + TABLE + ".FORM_KIND"
                    + " AND j.SUBFLOW_FORM_NO = " + TABLE + ".FORM_NO AND j.IS_JOIN = 1)");
            }
            return EntitySql.Select<FmFormSubflowInstanceEntity>(TABLE, filter, " ORDER BY MASTER_ITEM_NO, FORM_KIND, FORM_NO");
        }

        /// <summary>
        /// Records a child form started from a main form (active), with one join-rule instance
        /// for each join rule of the main form's kind and model on the child's kind.
        /// </summary>
        public void Add(FormSubflowInstance instance, string muid)
        {
            SqlParameter[] parameters =
            {
                new SqlParameter("@masterFormKind", instance.MasterFormKind), new SqlParameter("@masterFormNo", instance.MasterFormNo),
                new SqlParameter("@masterItemNo", instance.MasterItemNo), new SqlParameter("@formKind", instance.FormKind),
                new SqlParameter("@formNo", instance.FormNo), new SqlParameter("@muid", (object)muid ?? DBNull.Value)
            };
            GaiaDb.Execute("INSERT INTO " + TABLE + " (MASTER_FORM_KIND, MASTER_FORM_NO, MASTER_ITEM_NO, FORM_KIND, FORM_NO, ITEM_NO, MUID, IS_ACTIVE)"
                + " VALUES (@masterFormKind, @masterFormNo, @masterItemNo, @formKind, @formNo, 0, @muid, '1');"
                + " INSERT INTO " + FmFormSubflowJoinInstance.TABLE + " (FORM_KIND, FORM_NO, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND, SUBFLOW_FORM_NO,"
                + " SUBFLOW_FORM_PHASE_ID, SUBFLOW_STATUS, RELATIVE_STATUS, CHECK_RESULT, IS_JOIN, IS_ACTIVE)"
                + " SELECT FORM_KIND, @masterFormNo, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND, @formNo, SUBFLOW_FORM_PHASE_ID, SUBFLOW_STATUS, RELATIVE_STATUS, 0, 0, '1'"
                + " FROM FM_FORM_SUBFLOW_JOIN WHERE FORM_KIND = @masterFormKind AND MUID = @muid AND SUBFLOW_FORM_KIND = @formKind", parameters);
        }

        /// <summary>
        /// QueryEntities with one row per main form and child form, or per main and child detail
        /// row with isIncludeItem; without it the item numbers are 0.
        /// </summary>
        public ICollection<FmFormSubflowInstanceEntity> QueryDistinctEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined)
        {
            return QueryEntities(formKind, formNo, muid, isBySub, isActiveOnly, isIncludeItem, isIncludeJoined)
                .GroupBy(p => new { p.MasterFormKind, p.MasterFormNo, p.FormKind, p.FormNo, MasterItemNo = isIncludeItem ? p.MasterItemNo : 0, ItemNo = isIncludeItem ? p.ItemNo : 0 })
                .Select(g => new FmFormSubflowInstanceEntity
                {
                    MasterFormKind = g.Key.MasterFormKind,
                    MasterFormNo = g.Key.MasterFormNo,
                    MasterItemNo = g.Key.MasterItemNo,
                    FormKind = g.Key.FormKind,
                    FormNo = g.Key.FormNo,
                    ItemNo = g.Key.ItemNo,
                    Muid = g.First().Muid,
                    IsActive = g.First().IsActive
                }).ToList();
        }
    }

    /// <summary>
    /// FM_FORM_SUBFLOW_JOIN_INSTANCE: FORM_KIND, FORM_NO, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND,
    /// SUBFLOW_FORM_NO, SUBFLOW_FORM_PHASE_ID, SUBFLOW_STATUS, RELATIVE_STATUS, CHECK_RESULT (1 =
    /// the rule's condition is met), IS_JOIN (bit: the child has been joined), IS_ACTIVE ('1' / '0').
    /// </summary>
    public class FmFormSubflowJoinInstance : IFmFormSubflowJoinInstance
    {
        internal const string TABLE = "FM_FORM_SUBFLOW_JOIN_INSTANCE";

        internal static SqlFilter Filter(string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus)
        {
            return new SqlFilter().EqualIfSet("FORM_KIND", formKind).EqualIfSet("FORM_NO", formNo).InIfSet("FORM_PHASE_ID", formPhaseIds)
                .EqualIfSet("MUID", muid).EqualIfSet("SUBFLOW_FORM_KIND", subflowFormKind).EqualIfSet("SUBFLOW_FORM_NO", subflowFormNo)
                .InIfSet("SUBFLOW_FORM_PHASE_ID", subflowFormPhaseIds).EqualIfSet("SUBFLOW_STATUS", subflowStatus);
        }

        public void BatchUpdateActive(bool isActive, string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus)
        {
            SqlFilter filter = Filter(formKind, formNo, formPhaseIds, muid, subflowFormKind, subflowFormNo, subflowFormPhaseIds, subflowStatus);
            GaiaDb.Execute("UPDATE " + TABLE + " SET IS_ACTIVE = " + filter.Param(isActive ? "1" : "0") + filter.Where, filter.Parameters);
        }

        public void BatchUpdateCheckResult(bool checkResult, string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus)
        {
            SqlFilter filter = Filter(formKind, formNo, formPhaseIds, muid, subflowFormKind, subflowFormNo, subflowFormPhaseIds, subflowStatus);
            GaiaDb.Execute("UPDATE " + TABLE + " SET CHECK_RESULT = " + filter.Param(checkResult ? 1 : 0) + filter.Where, filter.Parameters);
        }

        /// <summary>
        /// Writes CHECK_RESULT, IS_JOIN and, when set, IS_ACTIVE of the instance with the entity's
        /// main form, phase, child form, sub-flow status and relative status.
        /// </summary>
        public void UpdateSmartly(FmFormSubflowJoinInstanceEntity entity)
        {
            SqlFilter filter = new SqlFilter();
            string set = " SET CHECK_RESULT = " + filter.Param(entity.CheckResult) + ", IS_JOIN = " + filter.Param(entity.IsJoin)
                + ", IS_ACTIVE = ISNULL(" + filter.Param(entity.IsActive) + ", IS_ACTIVE)";
            filter.Equal("FORM_KIND", entity.FormKind).Equal("FORM_NO", entity.FormNo).Equal("FORM_PHASE_ID", entity.FormPhaseId)
                .Equal("SUBFLOW_FORM_KIND", entity.SubflowFormKind).Equal("SUBFLOW_FORM_NO", entity.SubflowFormNo)
                .Equal("SUBFLOW_STATUS", entity.SubflowStatus).Equal("RELATIVE_STATUS", entity.RelativeStatus);
            GaiaDb.Execute("UPDATE " + TABLE + set + filter.Where, filter.Parameters);
        }
    }

    /// <summary>
    /// FM_FORM_SUBFLOW_MAPPING: FORM_KIND, FORM_PHASE_ID, MUID, SUBFLOW_FORM_KIND, SOURCE_TABLE,
    /// SOURCE_FIELD, SOURCE_TABLE_TYPE, DESTINATION_TABLE, DESTINATION_FIELD,
    /// DESTINATION_TABLE_TYPE (TableType: Head, or Foot for a detail table), DIRECTION
    /// (DataFlowDirectionType, MasterToSub when empty), IS_JOIN ("Y": used when joining, "N": when
    /// starting).
    /// </summary>
    public class FmFormSubflowMapping : IFmFormSubflowMapping
    {
        private const string TABLE = "FM_FORM_SUBFLOW_MAPPING";

        /// <summary>
        /// Copies the mapped fields between the form and its active children of custom form kinds
        /// (from the detail row itemNo when given), for the phase of the approval: one UPDATE per
        /// mapping row in its direction. From the master's detail (Foot) table it copies the row the
        /// child was started from; otherwise detail rows are matched by ITEM_NO when both tables are Foot.
        /// False, with an error log entry, when an UPDATE fails.
        /// </summary>
        public bool MappingCustomInstanceData(string formKind, int formNo, int? itemNo, string approver, string formApproveId, bool isJoin)
        {
            string muid = new FmFormHeader().GetMuid(formKind, formNo);
            string phaseId = string.IsNullOrWhiteSpace(formApproveId) ? string.Empty : new FmFormApprove().GetFormPhaseIDByApproveID(formApproveId);
            FmFormList formList = new FmFormList();
            try
            {
                foreach (FmFormSubflowInstanceEntity child in new FmFormSubflowInstance().QueryEntities(formKind, formNo, muid, false, true, true, true))
                {
                    if ((itemNo.HasValue && child.MasterItemNo != itemNo.Value) || !formList.IsCustomForm(child.FormKind))
                    {
                        continue;
                    }
                    foreach (FmFormSubflowMappingEntity mapping in QueryEntityList(formKind, phaseId, muid, child.FormKind, isJoin))
                    {
                        CopyField(mapping, formNo, child.FormNo, child.MasterItemNo);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                BPMLogHelper.Error(BPMSubModule.FormEngine, GetType().FullName, IdHelper.New(),
                    string.Format("Mapping the children of {0} No.{1} (approver {2}) failed.\r\n{3}", formKind, formNo, approver, ex));
                return false;
            }
        }

        private static void CopyField(FmFormSubflowMappingEntity mapping, int mainFormNo, int subFormNo, int masterItemNo)
        {
            DataFlowDirectionType direction;
            bool toSub = string.IsNullOrWhiteSpace(mapping.Direction)
                || (Enum.TryParse(mapping.Direction, true, out direction) && direction == DataFlowDirectionType.MasterToSub);
            SqlFilter filter = new SqlFilter();
            string sql = "UPDATE d SET d." + Quote(mapping.DestinationField) + " = s." + Quote(mapping.SourceField)
                + " FROM " + Quote(mapping.DestinationTable) + " d, " + Quote(mapping.SourceTable) + " s"
                + " WHERE s.FORM_NO = " + filter.Param(toSub ? mainFormNo : subFormNo) + " AND d.FORM_NO = " + filter.Param(toSub ? subFormNo : mainFormNo);
            if (toSub && IsFoot(mapping.SourceTableType))
            {
                sql += " AND s.ITEM_NO = " + filter.Param(masterItemNo);
            }
            else if (IsFoot(mapping.SourceTableType) && IsFoot(mapping.DestinationTableType))
            {
                sql += " AND s.ITEM_NO = d.ITEM_NO";
            }
            GaiaDb.Execute(sql, filter.Parameters);
        }

        private static bool IsFoot(string tableType)
        {
            TableType type;
            return Enum.TryParse(tableType, true, out type) && type == TableType.Foot;
        }

        /// <summary>A configured table or column name as a quoted identifier: gbpm.T gives [gbpm].[T].</summary>
        private static string Quote(string name)
        {
            return string.Join(".", name.Split('.').Select(part => "[" + part.Trim().Replace("]", "]]") + "]"));
        }

        public ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, string formPhaseId, string muid, string subflowFormKind, bool isJoin)
        {
            return QueryEntityList(formKind, formPhaseId == null ? null : new List<string> { formPhaseId }, muid, subflowFormKind, isJoin);
        }

        /// <summary>The mapping rows, ordered by phase, source table and destination table.</summary>
        public ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, bool isJoin)
        {
            SqlFilter filter = new SqlFilter().EqualIfSet("FORM_KIND", formKind).InIfSet("FORM_PHASE_ID", formPhaseIds).EqualIfSet("MUID", muid)
                .EqualIfSet("SUBFLOW_FORM_KIND", subflowFormKind).Equal("IS_JOIN", isJoin ? "Y" : "N");
            return EntitySql.Select<FmFormSubflowMappingEntity>(TABLE, filter, " ORDER BY FORM_PHASE_ID, SOURCE_TABLE, DESTINATION_TABLE");
        }
    }

    /// <summary>FM_FORM_CONFIG: FORM_KIND, ITEM_NAME, ITEM_VALUE, the settings of a form kind.</summary>
    public class FmFormConfig
    {
        /// <summary>The setting; null when the kind has none of that name.</summary>
        public FmFormConfigEntity Get(string formKind, string itemName)
        {
            SqlFilter filter = new SqlFilter().Equal("FORM_KIND", formKind).Equal("ITEM_NAME", itemName);
            return EntitySql.Select<FmFormConfigEntity>("FM_FORM_CONFIG", filter).FirstOrDefault();
        }
    }
}
