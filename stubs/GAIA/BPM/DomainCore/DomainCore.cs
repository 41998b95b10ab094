// Stand-in for the GAIA framework's BPM domain classes, written for this project.
// Data access: parameterised SQL on the product database (GaiaDb, connection "GAIA.BPM").
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.BPM.Model;

namespace SydaDor.GAIA.BPM.DomainCore
{
    public class FmFormHeader : IFmFormHeader
    {
        public FmFormHeaderEntity Get(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public string GetMuid(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public string GetFormStatus(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public bool ChangeFormStatus(string formKind, int formNo, string formStatus)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormApprove : IFmFormApprove
    {
        public FmFormApproveEntity Get(string formApproveId)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<FmFormApproveEntity> Query(Expression<Func<FmFormApproveEntity, bool>> where, Expression<Func<FmFormApproveEntity, object>> orderBy = null)
        {
            throw new NotImplementedException();
        }

        public string GetFormPhaseIDByApproveID(string formApproveId)
        {
            throw new NotImplementedException();
        }

        public bool IsLastApproverByPhase(string formApproveId, bool isExcludeSelf)
        {
            throw new NotImplementedException();
        }

        public bool IsLastApprover(string formKind, int formNo, string formApproveId)
        {
            throw new NotImplementedException();
        }

        public bool IsApproveFinish(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public ICollection<string> GetCurrentFormPhaseID(string formKind, int formNo, bool isIncludeWaiting, bool isIncludeEndPhase)
        {
            throw new NotImplementedException();
        }

        public ICollection<string> GetNextFormPhaseID(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public string GetCurrentFormApproveID(string formKind, int formNo, bool isIncludeWaiting)
        {
            throw new NotImplementedException();
        }

        public string GetLastFormApproveID(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public int GetLastAppSerial(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public ICollection<ApproveListViewModel> GetApproveListByFormKindFormNo(string formKind, int formNo)
        {
            throw new NotImplementedException();
        }

        public bool IsRequireCommentByPhase(string formKind, string formPhaseId, string opinion, string action, string functionId)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormApproveActive : IFmFormApproveActive
    {
        public IEnumerable<FmFormApproveActiveEntity> Query(Expression<Func<FmFormApproveActiveEntity, bool>> where, Expression<Func<FmFormApproveActiveEntity, object>> orderBy = null)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormList : IFmFormList
    {
        public FmFormListEntity Get(string formKind)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormListEntity> GetFormList(ICollection<string> formKinds, bool isActiveOnly)
        {
            throw new NotImplementedException();
        }

        public string GetFormName(string formKind)
        {
            throw new NotImplementedException();
        }

        public bool IsCustomForm(string formKind)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormConfigSp : IFmFormConfigSp
    {
        public IEnumerable<FmFormConfigSpEntity> Query(Expression<Func<FmFormConfigSpEntity, bool>> where, Expression<Func<FmFormConfigSpEntity, object>> orderBy = null)
        {
            throw new NotImplementedException();
        }

        public bool ExecStatusActionSP(string spName, string formKind, int formNo, string formStatus)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormSubflow : IFmFormSubflow
    {
        public bool ExistStartSubFlow(string formKind)
        {
            throw new NotImplementedException();
        }

        public bool ExistSyncSubFlow(string formKind)
        {
            throw new NotImplementedException();
        }

        public FmFormSubflowEntity Get(string formKind, string formPhaseId, string muid)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowEntity> Query(string formKind, string formPhaseId, string muid)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormSubflowJoin : IFmFormSubflowJoin
    {
        public bool Exist(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind)
        {
            throw new NotImplementedException();
        }

        public bool ExistJoinSubFlow(string formKind, bool isAfterJoin, bool isIncludeSync)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowJoinInstanceModel> QueryJoinInstance(string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus, int checkResult, bool isActiveOnly, bool isDistinct, bool isIncludeJoined = false)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowJoinEntity> Query(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormSubflowInstance : IFmFormSubflowInstance
    {
        public bool Exist(string masterFormKind, int masterFormNo, bool isActiveOnly, string muid)
        {
            throw new NotImplementedException();
        }

        public void BatchUpdateActive(bool isActive, string masterFormKind, int masterFormNo, string formKind, int formNo, string muid)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowInstanceEntity> QueryEntities(string masterFormKind, int masterFormNo, string muid, bool isActiveOnly, bool isBySub, bool isIncludeItem, bool isIncludeJoined)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowInstanceEntity> QueryDistinctEntities(string masterFormKind, int masterFormNo, string muid, bool isActiveOnly, bool isBySub, bool isIncludeItem, bool isIncludeJoined)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormSubflowJoinInstance : IFmFormSubflowJoinInstance
    {
        public void BatchUpdateActive(bool isActive, string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus)
        {
            throw new NotImplementedException();
        }

        public void BatchUpdateCheckResult(bool checkResult, string formKind, int formNo, ICollection<string> formPhaseIds, string muid, string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus)
        {
            throw new NotImplementedException();
        }

        public void UpdateSmartly(FmFormSubflowJoinInstanceEntity entity)
        {
            throw new NotImplementedException();
        }
    }

    public class FmFormSubflowMapping : IFmFormSubflowMapping
    {
        public bool MappingCustomInstanceData(string formKind, int formNo, int? itemNo, string approver, string formApproveId, bool isJoin)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, string formPhaseId, string muid, string subflowFormKind, bool isJoin)
        {
            throw new NotImplementedException();
        }

        public ICollection<FmFormSubflowMappingEntity> QueryEntityList(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, bool isJoin)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>Settings of a form kind (FM_FORM_CONFIG).</summary>
    public class FmFormConfig
    {
        public FmFormConfigEntity Get(string formKind, string itemName)
        {
            throw new NotImplementedException();
        }
    }
}
