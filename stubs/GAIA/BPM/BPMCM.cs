// Stand-in for the GAIA framework's BPM configuration entries, written for this project.
namespace SydaDor.GAIA.BPM.Common.BPMCM
{
    public class BPMCM
    {
        public static BPMMiscEntry BPMMiscEntry
        {
            get { return new BPMMiscEntry(); }
        }

        public static BPMCompatibleEntry BPMCompatibleEntry
        {
            get { return new BPMCompatibleEntry(); }
        }

        public static BPMDataBackupServiceEntry BPMDataBackupServiceEntry
        {
            get { return new BPMDataBackupServiceEntry(); }
        }
    }

    public class BPMMiscEntry
    {
        /// <summary>Prefix of the system's own ids, e.g. of the generic phase "prefix.APPH.*".</summary>
        public string SystemIdPrefix
        {
            get { return Settings.Get("SystemIdPrefix", "FLOWER"); }
        }

        /// <summary>"Y" to take only the first higher-level approver of a project.</summary>
        public string IsFetchTop1SeqHigherLevelApprover
        {
            get { return Settings.Get("IsFetchTop1SeqHigherLevelApprover", "N"); }
        }

        /// <summary>0 turns the form-header security check off.</summary>
        public int EnhenceSecurityLevel
        {
            get { return Settings.GetInt("EnhenceSecurityLevel", 0); }
        }
    }

    public class BPMCompatibleEntry
    {
        /// <summary>0 = phase name, 1 = participant role, 2 = "role (phase)".</summary>
        public int ApproverRoleNameMode
        {
            get { return Settings.GetInt("ApproverRoleNameMode", 0); }
        }
    }

    public class BPMDataBackupServiceEntry
    {
        /// <summary>Forms archived per batch.</summary>
        public int BackupBatchLimit
        {
            get { return Settings.GetInt("BackupBatchLimit", 100); }
        }
    }
}
