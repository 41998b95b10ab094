// Stand-in for the GAIA framework's status conversion, written for this project: the domain
// names FormStatusType and ApproveStatusType values, while FM_FORM_HEADER.FORM_STATUS stores
// the engine's two-letter codes (Zallaro.Flower.FormEngine.CommonBase.FMFormStatus) and
// FM_FORM_APPROVE.APP_STATUS single letters.
using System;
using SydaDor.GAIA.BPM.Common.Enums;

namespace SydaDor.GAIA.BPM.DomainCore
{
    internal static class StatusCodes
    {
        public const string FORM_STATUS = "FORM_STATUS";
        public const string APP_STATUS = "APP_STATUS";

        /// <summary>The stored code of a FormStatusType name (any case); throws for another name.</summary>
        public static string FormStatusCode(string name)
        {
            FormStatusType status;
            if (!Enum.TryParse(name, true, out status))
            {
                throw new ArgumentException("Not a form status name: " + name, "name");
            }
            switch (status)
            {
                case FormStatusType.Draft: return "NC";
                case FormStatusType.Normal: return "SA";
                case FormStatusType.Waiting: return "WA";
                case FormStatusType.Approving: return "UA";
                case FormStatusType.Finished: return "AP";
                case FormStatusType.Rejected: return "RJ";
                case FormStatusType.Recalled: return "RC";
                case FormStatusType.FinishRecord: return "CL";
                default: return "PU"; // Suspend, and ActiveRecord: the main flow paused for a sub-flow join
            }
        }

        /// <summary>The FormStatusType name of a stored code; another code is returned as stored.</summary>
        public static string FormStatusName(string code)
        {
            switch (code)
            {
                case "NC": return FormStatusType.Draft.ToString();
                case "SA": return FormStatusType.Normal.ToString();
                case "WA": return FormStatusType.Waiting.ToString();
                case "UA":
                case "IM":
                case "WP": return FormStatusType.Approving.ToString();
                case "AP": return FormStatusType.Finished.ToString();
                case "RJ":
                case "RF": return FormStatusType.Rejected.ToString();
                case "RC": return FormStatusType.Recalled.ToString();
                case "PU": return FormStatusType.Suspend.ToString();
                case "CL":
                case "HT": return FormStatusType.FinishRecord.ToString();
                default: return code;
            }
        }

        /// <summary>The stored letter of an ApproveStatusType name; another value is returned as given.</summary>
        public static string ApproveStatusCode(string name)
        {
            ApproveStatusType status;
            if (!Enum.TryParse(name, true, out status))
            {
                return name;
            }
            switch (status)
            {
                case ApproveStatusType.Waiting: return "W";
                case ApproveStatusType.Ready: return "D";
                case ApproveStatusType.Active: return "U";
                case ApproveStatusType.Yes: return "A";
                default: return "P"; // Agree
            }
        }

        /// <summary>The ApproveStatusType name of a stored letter; another code is returned as stored.</summary>
        public static string ApproveStatusName(string code)
        {
            switch (code)
            {
                case "W": return ApproveStatusType.Waiting.ToString();
                case "D": return ApproveStatusType.Ready.ToString();
                case "U": return ApproveStatusType.Active.ToString();
                case "A": return ApproveStatusType.Yes.ToString();
                case "P": return ApproveStatusType.Agree.ToString();
                default: return code;
            }
        }

        /// <summary>The value to store in a column: status names become codes; a form status name
        /// that is not one is stored as given.</summary>
        public static object ToStored(string column, object value)
        {
            string text = value as string;
            if (text != null && column == APP_STATUS)
            {
                return ApproveStatusCode(text);
            }
            FormStatusType status;
            if (text != null && column == FORM_STATUS && Enum.TryParse(text, true, out status))
            {
                return FormStatusCode(text);
            }
            return value;
        }

        /// <summary>The value read from a column: status codes become names.</summary>
        public static object FromStored(string column, object value)
        {
            string text = value as string;
            if (text != null && column == APP_STATUS)
            {
                return ApproveStatusName(text);
            }
            if (text != null && column == FORM_STATUS)
            {
                return FormStatusName(text);
            }
            return value;
        }
    }
}
