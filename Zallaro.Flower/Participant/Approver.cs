namespace Zallaro.Flower.Participant
{
    /// <summary>
    /// One approver found by a participant model: the employee id, the name, the role (or level
    /// name) shown for the step, the sequence the approvers are sorted by, and the level.
    /// </summary>
    public class Approver
    {
        public Approver()
        {
        }

        public Approver(string p_strApproverId, string p_strApproverName, string p_strApproveRole, int p_intSequenceNo)
        {
            ApproverId = p_strApproverId;
            ApproverName = p_strApproverName;
            ApproveRole = p_strApproveRole;
            SequenceNo = p_intSequenceNo;
        }

        public string ApproverId { get; set; }

        public string ApproverName { get; set; }

        public string ApproveRole { get; set; }

        public int SequenceNo { get; set; }

        public int LevelNumber { get; set; }
    }
}
