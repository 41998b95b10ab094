// Stand-in for the GAIA framework's BPM models, written for this project.
using System.Collections.Generic;

namespace SydaDor.GAIA.BPM.Model
{
    /// <summary>What to export of a form's definition: "All", "FormDefineCurrent" or the flow.</summary>
    public class FormFlowExportParamModel
    {
        public string FormKind { get; set; }
        public string Muid { get; set; }
        public decimal Version { get; set; }
        public string ExportContentType { get; set; }
    }

    /// <summary>A join-rule instance between a main form and a child form, with its check result.</summary>
    public class FmFormSubflowJoinInstanceModel
    {
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string FormPhaseId { get; set; }
        public string SubflowFormKind { get; set; }
        public int SubflowFormNo { get; set; }
        public string SubflowStatus { get; set; }
        public string RelativeStatus { get; set; }
        public int CheckResult { get; set; }
    }

    /// <summary>Equal when main form and child form are the same.</summary>
    public class FmFormSubflowJoinInstanceModelComparer : IEqualityComparer<FmFormSubflowJoinInstanceModel>
    {
        public bool Equals(FmFormSubflowJoinInstanceModel x, FmFormSubflowJoinInstanceModel y)
        {
            if (x == null || y == null)
            {
                return x == y;
            }
            return x.FormKind == y.FormKind && x.FormNo == y.FormNo && x.SubflowFormKind == y.SubflowFormKind && x.SubflowFormNo == y.SubflowFormNo;
        }

        public int GetHashCode(FmFormSubflowJoinInstanceModel obj)
        {
            return (obj.FormKind + "|" + obj.FormNo + "|" + obj.SubflowFormKind + "|" + obj.SubflowFormNo).GetHashCode();
        }
    }

    /// <summary>One approval step as the approval list shows it; AppStatus is an ApproveStatusType name.</summary>
    public class ApproveListViewModel
    {
        public string FormApproveId { get; set; }
        public string PhaseId { get; set; }
        public string AppEmpId { get; set; }
        public string AppStatus { get; set; }
        public string AppType { get; set; }
    }

    /// <summary>A child form created for a main form (and its detail row).</summary>
    public class FormSubflowInstance
    {
        public string MasterFormKind { get; set; }
        public int MasterFormNo { get; set; }
        public int MasterItemNo { get; set; }
        public string FormKind { get; set; }
        public int FormNo { get; set; }

        public override bool Equals(object obj)
        {
            FormSubflowInstance other = obj as FormSubflowInstance;
            return other != null && MasterFormKind == other.MasterFormKind && MasterFormNo == other.MasterFormNo
                && MasterItemNo == other.MasterItemNo && FormKind == other.FormKind && FormNo == other.FormNo;
        }

        public override int GetHashCode()
        {
            return (MasterFormKind + "|" + MasterFormNo + "|" + MasterItemNo + "|" + FormKind + "|" + FormNo).GetHashCode();
        }
    }

    /// <summary>A form of a kind, with its name.</summary>
    public class FormListInfo
    {
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public string FormName { get; set; }

        public override bool Equals(object obj)
        {
            FormListInfo other = obj as FormListInfo;
            return other != null && FormKind == other.FormKind && FormNo == other.FormNo;
        }

        public override int GetHashCode()
        {
            return (FormKind + "|" + FormNo).GetHashCode();
        }
    }

    /// <summary>A toolbar function of a form phase, and whether it needs a comment or signature.</summary>
    public class FormFunctionButtonsModel
    {
        public string FormKind { get; set; }
        public string FormPhaseId { get; set; }
        public string FunctionId { get; set; }
        public string Operate { get; set; }
        public string NeedComment { get; set; }
        public string NeedSignature { get; set; }
    }
}

namespace SydaDor.GAIA.BPM.Model
{
    using SydaDor.GAIA.BPM.Entity;

    public static class FmFormSubflowJoinInstanceMapper
    {
        public static FmFormSubflowJoinInstanceEntity ToEntity(FmFormSubflowJoinInstanceModel model)
        {
            return new FmFormSubflowJoinInstanceEntity
            {
                FormKind = model.FormKind,
                FormNo = model.FormNo,
                FormPhaseId = model.FormPhaseId,
                SubflowFormKind = model.SubflowFormKind,
                SubflowFormNo = model.SubflowFormNo,
                SubflowStatus = model.SubflowStatus,
                RelativeStatus = model.RelativeStatus,
                CheckResult = model.CheckResult
            };
        }
    }
}
