using Zallaro.Flower.UtilityShell;

namespace Zallaro.Flower.Participant.ParticipantModel
{
    /// <summary>
    /// Model Kind.
    /// </summary>
    public class ModelKind
    {
        #region CONSTANT
        /// <summary>
        /// MD_FIELD.
        /// </summary>
        public const string MD_FIELD = "FIELD";
        /// <summary>
        /// MD_LEVEL.
        /// </summary>
        public const string MD_LEVEL = "LEVEL";

		/// <summary>
		/// MD_AMOUNT.
		/// </summary>
		public const string MD_AMOUNT = "AMOUNT";
        /// <summary>
        /// MD_ORG.
        /// </summary>
        public const string MD_ORG = "ORG";
        /// <summary>
        /// MD_RELATION.
        /// </summary>
        public const string MD_RELATION = "RELATION";
        /// <summary>
        /// MD_PROC.
        /// </summary>
        public const string MD_PROC = "PROCEDURE";
        /// <summary>
        /// MD_APPTABLE.
        /// </summary>
        public const string MD_APPTABLE = "APPTABLE";
        /// <summary>
        /// MD_ROLE.
        /// </summary>
        public const string MD_ROLE = "ROLE";
        /// <summary>
        /// MD_WS.
        /// </summary>
        public const string MD_WS = "WS";
        /// <summary>
        /// MD_DEPTMANAGER.
        /// </summary>
        public const string MD_DEPTMANAGER = "DEPTMANAGER";
        /// <summary>
        /// MD_DEPTLEVEL.
        /// </summary>
        public const string MD_DEPTLEVEL = "DEPTLEVEL";
        /// <summary>
        /// MD_PROJECTLEVEL.
        /// </summary>
        public const string MD_PROJECTLEVEL = "PROJECTLEVEL";
        #endregion
    }
}
