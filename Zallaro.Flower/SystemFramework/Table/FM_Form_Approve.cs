/*
 * Names the FM_FORM_APPROVE columns as static strings. Each string equals its own field name, so
 * code can refer to columns without repeating literals.
 */
namespace Zallaro.Flower.SystemFramework.Table
{
    /// <summary>
    /// Column name constants for the FM_FORM_APPROVE table.
    /// </summary>
    public class FM_Form_Approve
    {
        /// <summary>
        /// Does nothing; every member is static, so no instance is needed to read them.
        /// </summary>
        public FM_Form_Approve()
        {
        }

        /// <summary>
        /// These fields are static but neither const nor readonly, so assigning one changes that
        /// column name for the whole process.
        /// </summary>
        public static string MUID = "MUID";
        public static string FORM_APPROVE_ID = "FORM_APPROVE_ID";
        public static string FORM_KIND = "FORM_KIND";
        public static string FORM_NO = "FORM_NO";
        public static string PHASE_ID = "PHASE_ID";
        public static string APP_SERIAL = "APP_SERIAL";
        public static string APP_ASSIGNER = "APP_ASSIGNER";
        public static string APP_EMP_ID = "APP_EMP_ID";
        public static string APP_ROLE = "APP_ROLE";
        public static string APP_ACTOR = "APP_ACTOR";
        public static string APP_EMP_NAME = "APP_EMP_NAME";
        public static string APP_STATUS = "APP_STATUS";
        public static string APP_TYPE = "APP_TYPE";
        public static string ASSIGN_TYPE = "ASSIGN_TYPE";
        public static string APP_VALUE = "APP_VALUE";
        public static string APP_CONTENT = "APP_CONTENT";
        public static string ASSIGN_REASON = "ASSIGN_REASON";
        public static string APPROVE_FROM = "APPROVE_FROM";
        public static string SIGNATURE_ID = "SIGNATURE_ID";
    }
}
