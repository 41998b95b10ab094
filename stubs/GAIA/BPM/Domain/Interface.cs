// Stand-in for the GAIA framework's BPM domain interfaces, written for this project: the
// members this project calls. The classes in SydaDor.GAIA.BPM.DomainCore implement them.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.BPM.Model;

namespace SydaDor.GAIA.BPM.Domain.Interface
{
    /// <summary>Form headers (FM_FORM_HEADER). Statuses are FormStatusType names.</summary>
    public interface IFmFormHeader
    {
        FmFormHeaderEntity Get(string formKind, int formNo);
        string GetMuid(string formKind, int formNo);
        string GetFormStatus(string formKind, int formNo);
        bool ChangeFormStatus(string formKind, int formNo, string formStatus);
    }

    /// <summary>Approval steps (FM_FORM_APPROVE). Statuses are ApproveStatusType names.</summary>
    public interface IFmFormApprove
    {
        FmFormApproveEntity Get(string formApproveId);
        IEnumerable<FmFormApproveEntity> Query(Expression<Func<FmFormApproveEntity, bool>> where, Expression<Func<FmFormApproveEntity, object>> orderBy = null);
        string GetFormPhaseIDByApproveID(string formApproveId);
        bool IsLastApproverByPhase(string formApproveId, bool isExcludeSelf);
        bool IsLastApprover(string formKind, int formNo, string formApproveId);
        bool IsApproveFinish(string formKind, int formNo);
        ICollection<string> GetCurrentFormPhaseID(string formKind, int formNo, bool isIncludeWaiting, bool isIncludeEndPhase);
        ICollection<string> GetNextFormPhaseID(string formKind, int formNo);
        string GetCurrentFormApproveID(string formKind, int formNo, bool isIncludeWaiting);
        string GetLastFormApproveID(string formKind, int formNo);
        int GetLastAppSerial(string formKind, int formNo);
        ICollection<ApproveListViewModel> GetApproveListByFormKindFormNo(string formKind, int formNo);
        bool IsRequireCommentByPhase(string formKind, string formPhaseId, string opinion, string action, string functionId);
    }

    /// <summary>Approval steps under way.</summary>
    public interface IFmFormApproveActive
    {
        IEnumerable<FmFormApproveActiveEntity> Query(Expression<Func<FmFormApproveActiveEntity, bool>> where, Expression<Func<FmFormApproveActiveEntity, object>> orderBy = null);
    }

    /// <summary>Form kinds (FM_FORM_LIST).</summary>
    public interface IFmFormList
    {
        FmFormListEntity Get(string formKind);
        ICollection<FmFormListEntity> GetFormList(ICollection<string> formKinds, bool isActiveOnly);
        string GetFormName(string formKind);
        bool IsCustomForm(string formKind);
    }

    /// <summary>Stored procedures run when a form reaches a status (FM_FORM_CONFIG_SP).</summary>
    public interface IFmFormConfigSp
    {
        IEnumerable<FmFormConfigSpEntity> Query(Expression<Func<FmFormConfigSpEntity, bool>> where, Expression<Func<FmFormConfigSpEntity, object>> orderBy = null);
        bool ExecStatusActionSP(string spName, string formKind, int formNo, string formStatus);
    }

    /// <summary>Sub-flow start rules (FM_FORM_SUBFLOW).</summary>
    public interface IFmFormSubflow
    {
        bool ExistStartSubFlow(string formKind);
        bool ExistSyncSubFlow(string formKind);
        FmFormSubflowEntity Get(string formKind, string formPhaseId, string muid);
        ICollection<FmFormSubflowEntity> Query(string formKind, string formPhaseId, string muid);
    }

    /// <summary>Sub-flow join rules (FM_FORM_SUBFLOW_JOIN) and their instances.</summary>
    public interface IFmFormSubflowJoin
    {
        bool ExistJoinSubFlow(string formKind, bool isAfterJoin, bool isIncludeSync);
        ICollection<FmFormSubflowJoinInstanceModel> QueryJoinInstance(string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
            string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus,
            RelativeStatusType relativeStatus, int checkResult, bool isActiveOnly, bool isDistinct, bool isIncludeJoined = false);
        ICollection<FmFormSubflowJoinEntity> Query(string formKind, ICollection<string> formPhaseIds, string muid,
            string subflowFormKind, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus);
    }

    /// <summary>Child forms started from main forms (FM_FORM_SUBFLOW_INSTANCE).</summary>
    public interface IFmFormSubflowInstance
    {
        void BatchUpdateActive(bool isActive, string masterFormKind, int masterFormNo, string formKind, int formNo, string muid);
        ICollection<FmFormSubflowInstanceEntity> QueryEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined);
        ICollection<FmFormSubflowInstanceEntity> QueryDistinctEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined);
        void Add(FormSubflowInstance instance, string muid);
    }

    /// <summary>Join-rule instances (FM_FORM_SUBFLOW_JOIN_INSTANCE).</summary>
    public interface IFmFormSubflowJoinInstance
    {
        void BatchUpdateActive(bool isActive, string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
            string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus);
        void BatchUpdateCheckResult(bool checkResult, string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
            string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus);
        void UpdateSmartly(FmFormSubflowJoinInstanceEntity entity);
    }

    /// <summary>Field mappings between main and child forms (FM_FORM_SUBFLOW_MAPPING).</summary>
    public interface IFmFormSubflowMapping
    {
        bool MappingCustomInstanceData(string formKind, int formNo, int? itemNo, string approver, string formApproveId, bool isJoin);
        ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, string formPhaseId, string muid, string subflowFormKind, bool isJoin);
        ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, bool isJoin);
    }
}
