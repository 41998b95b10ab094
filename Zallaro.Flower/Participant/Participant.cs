using System.Reflection;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.ApproveModel;
using System.Xml.Serialization;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Model;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.BPMCM;
using SydaDor.GAIA.Kernel.Services;

namespace Zallaro.Flower.Participant
{	
    /// <summary>
    /// ParticipantUnit.
    /// </summary>
    public class ParticipantUnit
    {
        #region private member
        private string              m_strParticipantId  = null; // The unique of Participant.

        private string              m_strModelKind      = null; // The kinds of Participant Model.

        private string              m_strModelDefineId  = null; // The unique of the Model that define the Model.

        private string              m_strRelationId     = null; // The unique of the Module relations and process nodes. 
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ParticipantUnit()
        {
        }

        /// <summary>
        /// ParticipantUnit.
        /// </summary>
        /// <param name="p_strParticipantId"></param>
        /// <param name="p_strModelKind"></param>
        /// <param name="p_strModelDefineId"></param>
        /// <param name="p_strRelationId"></param>
        public ParticipantUnit(
            string p_strParticipantId,
            string p_strModelKind,
            string p_strModelDefineId,
            string p_strRelationId)
        {
            // The values are set only here, and the properties have no setters, so a unit cannot
            // change after it is built. The default constructor leaves all four null.
            m_strParticipantId      = p_strParticipantId;
            m_strModelKind          = p_strModelKind;
            m_strModelDefineId      = p_strModelDefineId;
            m_strRelationId         = p_strRelationId; 
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Get the participant id.
        /// </summary>
        public string Participant
        {
            get
            {
                return m_strParticipantId;
            }
        }

        /// <summary>
        /// Get the model kind.
        /// </summary>
        public string ModelKind
        {
            get
            {
                return m_strModelKind;
            }
        }

        /// <summary>
        /// Get the model define id.
        /// </summary>
        public string ModelDefine
        {
            get
            {
                return m_strModelDefineId;
            }
        }

        /// <summary>
        /// Get the relation id.
        /// </summary>
        public string Relation
        {
            get
            {
                return m_strRelationId;
            }
        }
        #endregion
    }

    /// <summary>
    /// Summary description for Participant.
    /// </summary>
    public interface IParticipant
    {
        /// <summary>
        /// GetApprover
        /// </summary>
        /// <param name="p_strParticipantId"></param>
        /// <returns></returns>
		ApproverList GetApprover(string p_strParticipantId);
    }
}
