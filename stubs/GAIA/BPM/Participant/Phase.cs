// Stand-in for the GAIA framework's phase domain, written for this project: the lookups that name
// the stage of a participant, on FM_PHASE_RULE, FM_PARTICIPANT and FM_FORM_PHASE.
using System.Data;

namespace SydaDor.GAIA.BPM.Entity
{
    public class FmPhaseRuleEntity
    {
        public string FormPhaseId { get; set; }
    }

    public class FmParticipantEntity
    {
        public string ParticipantId { get; set; }
    }

    public class FmFormPhaseEntity
    {
        public string FormPhaseName { get; set; }
    }
}

namespace SydaDor.GAIA.BPM.DomainCore
{
    using SydaDor.GAIA.BPM.Entity;

    public class FmPhaseRule
    {
        /// <summary>A phase rule that names the participant, or null.</summary>
        public FmPhaseRuleEntity GetByParticipantId(string participantId)
        {
            DataTable table = GaiaDb.Query(
                "SELECT TOP 1 FORM_PHASE_ID FROM FM_PHASE_RULE WHERE PARTICIPANT_ID = @participantId",
                GaiaSql.Text("@participantId", participantId));
            return table.Rows.Count == 0 ? null : new FmPhaseRuleEntity { FormPhaseId = GaiaSql.Str(table.Rows[0], "FORM_PHASE_ID") };
        }
    }

    public class FmParticipant
    {
        /// <summary>The participant row with that key (ID), or null.</summary>
        public FmParticipantEntity GetEntity(string id)
        {
            DataTable table = GaiaDb.Query(
                "SELECT PARTICIPANT_ID FROM FM_PARTICIPANT WHERE ID = @id", GaiaSql.Text("@id", id));
            return table.Rows.Count == 0 ? null : new FmParticipantEntity { ParticipantId = GaiaSql.Str(table.Rows[0], "PARTICIPANT_ID") };
        }
    }

    public class FmFormPhase
    {
        /// <summary>The phase with that id, or null.</summary>
        public FmFormPhaseEntity Get(string formPhaseId)
        {
            DataTable table = GaiaDb.Query(
                "SELECT TOP 1 FORM_PHASE_NAME FROM FM_FORM_PHASE WHERE FORM_PHASE_ID = @formPhaseId",
                GaiaSql.Text("@formPhaseId", formPhaseId));
            return table.Rows.Count == 0 ? null : new FmFormPhaseEntity { FormPhaseName = GaiaSql.Str(table.Rows[0], "FORM_PHASE_NAME") };
        }
    }
}
