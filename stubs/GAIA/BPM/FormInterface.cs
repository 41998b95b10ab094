// Stand-in for the GAIA framework's form-interface contracts, written for this project.
namespace SydaDor.GAIA.BPM.FormInterface
{
    /// <summary>A form (and its current approval) handed to a sub-flow implementation.</summary>
    public class SubflowParamModel
    {
        public string FormKind { get; set; }
        public int FormNo { get; set; }
        public int? ItemNo { get; set; }
        public string FormApproveId { get; set; }
        public string ApproveValue { get; set; }
        public string ApproveContent { get; set; }
        public string Approver { get; set; }
        public bool IsJoinSubflow { get; set; }
    }

    /// <summary>How a sub-flow's result relates to its main flow: abort it, or let it continue.</summary>
    public enum RelativeStatusType
    {
        All,
        Abort,
        Continue
    }

    /// <summary>Resolves the applicant of a child form.</summary>
    public delegate string GetApplyerDelegate(SubflowParamModel paramModel);

    /// <summary>The sub-flow operations the form engine calls, loaded per form kind.</summary>
    public interface ISubflow
    {
        bool ExistStartCondition(SubflowParamModel paramModel);
        bool CheckStartCondition(SubflowParamModel paramModel);
        bool StartSubflow(SubflowParamModel paramModel);
        bool CheckWaitJoinConditionByMain(SubflowParamModel paramModel, string mainFormStatus, bool isCurrentPhase, RelativeStatusType relativeStatus, bool isIncludeJoined);
        bool JoinSubflow(SubflowParamModel paramModel);
        bool RejectSubflow(SubflowParamModel paramModel);
        bool CheckWithdrawSubflow(SubflowParamModel paramModel);
        bool WithdrawSubflow(SubflowParamModel paramModel);
    }
}
