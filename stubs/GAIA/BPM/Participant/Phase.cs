// Stand-in for the GAIA framework's phase domain, written for this project: the lookups that name
// the stage of a participant, on FM_PHASE_RULE, FM_PARTICIPANT and FM_FORM_PHASE.
using System.Linq;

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
            return EntitySql.Select<FmPhaseRuleEntity>("FM_PHASE_RULE", SqlFilter.Key("PARTICIPANT_ID", participantId)).FirstOrDefault();
        }
    }

    public class FmParticipant
    {
        /// <summary>The participant row with that key (ID), or null.</summary>
        public FmParticipantEntity GetEntity(string id)
        {
            return EntitySql.Select<FmParticipantEntity>("FM_PARTICIPANT", SqlFilter.Key("ID", id)).FirstOrDefault();
        }
    }

    public class FmFormPhase
    {
        /// <summary>The phase with that id, or null.</summary>
        public FmFormPhaseEntity Get(string formPhaseId)
        {
            return EntitySql.Select<FmFormPhaseEntity>("FM_FORM_PHASE", SqlFilter.Key("FORM_PHASE_ID", formPhaseId)).FirstOrDefault();
        }
    }
}
