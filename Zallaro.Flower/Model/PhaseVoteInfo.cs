namespace Zallaro.Flower.Model
{
    /// <summary>
    /// How a vote phase completes: AUTO ends as soon as the target is reached, ALL when every
    /// voter has voted (stored upper-cased in VOTE_COMPLETE_TYPE).
    /// </summary>
    public enum VoteCompleteType
    {
        AUTO,
        ALL
    }

    /// <summary>
    /// The target's unit (COMPLETE_VOTE_TYPE): a number of votes, or a percentage of the voters.
    /// </summary>
    public enum VoteType
    {
        COUNT = 0,
        RATE = 1
    }

    public enum VoteFlag
    {
        AGREE,
        REJECT,
        NOTVOTE
    }

    public enum VoteResult
    {
        NOTFINISHED,
        TRUE,
        FALSE
    }

    /// <summary>
    /// The vote settings and counts of one phase of one form.
    /// </summary>
    public class PhaseVoteInfo
    {
        public PhaseVoteInfo(string formKind, string phaseId)
        {
            FormKind = formKind;
            FormPhaseID = phaseId;
        }

        public string FormKind { get; set; }
        public string FormPhaseID { get; set; }
        public int FormNo { get; set; }
        public int MaxVoteCount { get; set; }
        public int CurrentVoteCount { get; set; }
        public int CurrentVoteFlagCount { get; set; }
        public int EndVoteCount { get; set; }
        public int VoteResultAppSerial { get; set; }
        public VoteCompleteType Vote_CompleteType { get; set; }
        public VoteType Vote_Type { get; set; }
        public VoteFlag Vote_Flag { get; set; }
        public VoteResult Vote_Result_True { get; set; }
        public VoteResult Vote_Result_False { get; set; }
        public VoteResult Approve_VoteResult { get; set; }
    }
}
