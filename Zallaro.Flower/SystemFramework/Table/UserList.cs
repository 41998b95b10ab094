/*
 * Lists the column names of a user table as constants, each equal to its own name; being const,
 * the values are compiled into every place that uses them.
 */
namespace Zallaro.Flower.SystemFramework.Table
{
    public class UserList
    {
        public const string EMP_ID = "EMP_ID";
        public const string EMP_NO = "EMP_NO";
        public const string LOGIN_NAME = "LOGIN_NAME";
        public const string EMP_NAME = "EMP_NAME";
        public const string PASS_WORD = "PASS_WORD";
        public const string MAIL_ACCOUNT = "MAIL_ACCOUNT";
        public const string EXT_NO = "EXT_NO";
        public const string ENTRY_DATE = "ENTRY_DATE";
        public const string ACTIVE = "ACTIVE";
        public const string SITE_ID = "SITE_ID";
        public const string DEPT_ID = "DEPT_ID";
    }
}
