// Stand-in for the GAIA framework's kernel services, written for this project: the flow subject
// and business-code numbering, with parameterised SQL through GaiaDb (connection "GAIA.BPM").
using System;
using System.Data;
using System.Data.SqlClient;
using SydaDor.GAIA.Kernel.Services.Interfaces;

namespace SydaDor.GAIA.Kernel.Services.Interfaces
{
    /// <summary>System actions run on a form.</summary>
    public interface ISystemActionService
    {
        /// <summary>Recomputes the form's subject and stores it in its header.</summary>
        void UpdateFlowSubject(string formKind, int formNo);
    }

    /// <summary>The system's numbering service; no member of it is called in this project.</summary>
    public interface ISystemSequenceService
    {
    }
}

namespace SydaDor.GAIA.Kernel.Services.Implementation
{
    public class SystemActionService : ISystemActionService
    {
        /// <summary>
        /// The subject is the first value that usp_InfoModel_GetMailSubjectValue (@form_kind,
        /// @form_no) returns, the one mails about the form carry; it is stored in
        /// FM_FORM_HEADER.SUBJECT. Nothing is stored when the procedure returns no row.
        /// </summary>
        public void UpdateFlowSubject(string formKind, int formNo)
        {
            DataTable subject = GaiaDb.QueryProcedure("usp_InfoModel_GetMailSubjectValue",
                new SqlParameter("@form_kind", formKind), new SqlParameter("@form_no", formNo));
            if (subject.Rows.Count == 0)
            {
                return;
            }
            GaiaDb.Execute("UPDATE FM_FORM_HEADER SET SUBJECT = @subject WHERE FORM_KIND = @formKind AND FORM_NO = @formNo",
                new SqlParameter("@subject", subject.Rows[0][0]), new SqlParameter("@formKind", formKind), new SqlParameter("@formNo", formNo));
        }
    }

    public class SystemSequenceService : ISystemSequenceService
    {
    }
}

namespace SydaDor.GAIA.Kernel.Services
{
    /// <summary>Business codes from numbering rules (SYSTEM_SEQUENCE_RULE).</summary>
    public static class SequenceService
    {
        /// <summary>
        /// Takes the rule's next number and returns PREFIX followed by it, padded with zeros to
        /// NUMBER_LENGTH digits: SYSTEM_SEQUENCE_RULE (RULE_ID, PREFIX, CURRENT_VALUE,
        /// NUMBER_LENGTH), CURRENT_VALUE raised by one in the same statement. The context is not
        /// read by these rules. Throws when there is no such rule.
        /// </summary>
        public static string GenerateByRuleId(string ruleId, object context = null)
        {
            DataTable next = GaiaDb.Query(
                "UPDATE SYSTEM_SEQUENCE_RULE SET CURRENT_VALUE = CURRENT_VALUE + 1"
                + " OUTPUT INSERTED.PREFIX, INSERTED.CURRENT_VALUE, INSERTED.NUMBER_LENGTH WHERE RULE_ID = @ruleId",
                new SqlParameter("@ruleId", (object)ruleId ?? DBNull.Value));
            if (next.Rows.Count == 0)
            {
                throw new InvalidOperationException("There is no numbering rule \"" + ruleId + "\" in SYSTEM_SEQUENCE_RULE.");
            }
            DataRow row = next.Rows[0];
            int length = row["NUMBER_LENGTH"] == DBNull.Value ? 0 : Convert.ToInt32(row["NUMBER_LENGTH"]);
            return Convert.ToString(row["PREFIX"]) + Convert.ToInt64(row["CURRENT_VALUE"]).ToString().PadLeft(length, '0');
        }
    }
}
