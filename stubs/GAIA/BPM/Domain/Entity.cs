// Stand-in for the GAIA framework's BPM entities, written for this project: one class per
// table row the domain layer reads, properties named after the columns (FormKind = FORM_KIND).
namespace SydaDor.GAIA.BPM.Entity
{
    /// <summary>FM_FORM_HEADER; FormStatus holds the FormStatusType name of the stored code.</summary>
    public class FmFormHeaderEntity
    {
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string FormStatus { get; set; }
        public string Applyer { get; set; }
        public string Filler { get; set; }
        public string Muid { get; set; }
    }

    /// <summary>FM_FORM_APPROVE; AppStatus holds the ApproveStatusType name of the stored code.</summary>
    public class FmFormApproveEntity
    {
        public string FormApproveId { get; set; }
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string PhaseId { get; set; }
        public int AppSerial { get; set; }
        public string AppEmpId { get; set; }
        public string AppActor { get; set; }
        public string AppStatus { get; set; }
        public string AppType { get; set; }
        public string AppValue { get; set; }
    }

    /// <summary>An FM_FORM_APPROVE row of an approval under way (status U).</summary>
    public class FmFormApproveActiveEntity
    {
        public string FormApproveId { get; set; }
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string PhaseId { get; set; }
        public string AppEmpId { get; set; }
        public string AppStatus { get; set; }
    }

    /// <summary>FM_FORM_LIST.</summary>
    public class FmFormListEntity
    {
        public string FormKind { get; set; }
        public string FormName { get; set; }
        public string IsActive { get; set; }
        public string IsAutoBusinessCode { get; set; }
        public string BusinessCodeRule { get; set; }
        public string IsCustomForm { get; set; }
    }

    /// <summary>FM_FORM_CONFIG: one setting of a form kind.</summary>
    public class FmFormConfigEntity
    {
        public string FormKind { get; set; }
        public string ItemName { get; set; }
        public string ItemValue { get; set; }
    }

    /// <summary>FM_FORM_CONFIG_SP: the stored procedure run when a form reaches a status.</summary>
    public class FmFormConfigSpEntity
    {
        public string FormKind { get; set; }
        public string ItemName { get; set; }
        public string ItemValue { get; set; }
    }

    /// <summary>FM_FORM_SUBFLOW: a child form kind started from a phase of a main form kind.</summary>
    public class FmFormSubflowEntity
    {
        public string FormKind { get; set; }
        public string FormPhaseId { get; set; }
        public string Muid { get; set; }
        public string SubflowFormKind { get; set; }
        public string StartConditionExps { get; set; }
        public string SubflowApplyerType { get; set; }
        public string SubflowApplyerPara { get; set; }
        public string IsSync { get; set; }
    }

    /// <summary>FM_FORM_SUBFLOW_INSTANCE: a child form started from a main form.</summary>
    public class FmFormSubflowInstanceEntity
    {
        public string MasterFormKind { get; set; }
        public int MasterFormNo { get; set; }
        public int MasterItemNo { get; set; }
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public int ItemNo { get; set; }
        public string Muid { get; set; }
        public string IsActive { get; set; }
    }

    /// <summary>FM_FORM_SUBFLOW_JOIN: a join rule of a main form's phase on a child form kind.</summary>
    public class FmFormSubflowJoinEntity
    {
        public string FormKind { get; set; }
        public string FormPhaseId { get; set; }
        public string Muid { get; set; }
        public string SubflowFormKind { get; set; }
        public string SubflowFormPhaseId { get; set; }
        public string SubflowStatus { get; set; }
        public string RelativeStatus { get; set; }
        public string IsAfterJoin { get; set; }
    }

    /// <summary>FM_FORM_SUBFLOW_JOIN_INSTANCE: a join rule applied to one main and one child form.</summary>
    public class FmFormSubflowJoinInstanceEntity
    {
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string FormPhaseId { get; set; }
        public string SubflowFormKind { get; set; }
        public int SubflowFormNo { get; set; }
        public string SubflowStatus { get; set; }
        public string RelativeStatus { get; set; }
        public int CheckResult { get; set; }
        public bool IsJoin { get; set; }
        public string IsActive { get; set; }
    }

    /// <summary>FM_FORM_SUBFLOW_MAPPING: a field copied between a main and a child form.</summary>
    public class FmFormSubflowMappingEntity
    {
        public string FormKind { get; set; }
        public string FormPhaseId { get; set; }
        public string Muid { get; set; }
        public string SubflowFormKind { get; set; }
        public string SourceTable { get; set; }
        public string SourceField { get; set; }
        public string SourceTableType { get; set; }
        public string DestinationTable { get; set; }
        public string DestinationField { get; set; }
        public string DestinationTableType { get; set; }
        public string Direction { get; set; }
        public string IsJoin { get; set; }
    }
}
