// Stand-in for the GAIA framework's BPM enumerations, written for this project: the members
// this project uses.
namespace SydaDor.GAIA.BPM.Common.Enums
{
    /// <summary>The module a BPM log entry belongs to.</summary>
    public enum BPMSubModule
    {
        ActionType,
        BPM_APPLICATION,
        BPM_SERVER_IIS,
        BPM_TPE,
        Engine,
        FormEngine,
        FormHelper,
        LOGIC,
        PCPT,
        PROCONDITION
    }

    /// <summary>A form's status as the domain layer names it.</summary>
    public enum FormStatusType
    {
        Draft = 0,
        Waiting,
        Approving,
        Finished,
        Recalled,
        Rejected,
        Suspend,
        Normal,
        ActiveRecord,
        FinishRecord
    }

    /// <summary>Where an approval came from (stored in APPROVE_FROM).</summary>
    public enum ApproveFromType
    {
        Default = 0
    }

    /// <summary>An approval step's status as the domain layer names it.</summary>
    public enum ApproveStatusType
    {
        Ready,
        Waiting,
        Active,
        Yes,
        Agree
    }

    public enum PerformanceLogActionType
    {
        SendForm,
        ApproveForm,
        GetApplyList,
        GetApproveList,
        GetCopyToList,
        ApproveFacadeApproveList
    }

    /// <summary>Operations checked by the apply-form permission procedure.</summary>
    public enum PMApplyFormOperate
    {
        Apply,
        Approve
    }

    public enum MailType
    {
        AgentApply,
        AgentCancel,
        AgentSet,
        ApplyAlterForm,
        ApproveOverDue,
        Forward,
        Hurry,
        ProcessOverDue,
        RejectByMainAP,
        Reserved,
        Withdraw,
        WithdrawByMainAP
    }

    /// <summary>Head (main) or Foot (detail) table of a form.</summary>
    public enum TableType
    {
        Head,
        Foot
    }

    public enum DataFlowDirectionType
    {
        MasterToSub,
        SubToMaster
    }

    /// <summary>PROJECT: the applicant's own approver list; WHOLE_PROJECT: the project's list.</summary>
    public enum ParticipantApproveBaseType
    {
        PROJECT = 0,
        WHOLE_PROJECT
    }

    public enum ProjectApproverType
    {
        Member,
        Project
    }

    /// <summary>Result of an application action, as DynamicInvoke returns it.</summary>
    public enum InvokeResult
    {
        Failed = 0,
        Success = 1
    }

    public enum FormPriority
    {
        Low,
        Common,
        High
    }
}
