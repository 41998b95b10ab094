/*
 * Holds the column names of a project-level table as static string fields, each value equal to its
 * field name, so data rows can be indexed by these names instead of repeated literals.
 */
namespace Zallaro.Flower.SystemFramework.Table
{
    public class FM_MDProjectLevel
    {
        public FM_MDProjectLevel()
        {
        }

        /// <summary>
        /// These are static fields rather than const, so code that uses them reads their values at
        /// run time instead of having the values compiled in.
        /// </summary>
        public static string MODEL_DEFINE_ID = "MODEL_DEFINE_ID";
        public static string SOURCE_ID = "SOURCE_ID";
        public static string SOURCE_NAME = "SOURCE_NAME";
        public static string PROJECT_TYPE_ID = "PROJECT_TYPE_ID";
        public static string FROM_LEVEL = "FROM_LEVEL";
        public static string TO_LEVEL = "TO_LEVEL";
        public static string BASE_TYPE = "BASE_TYPE";
        public static string IS_DYNAMIC_PROJECT = "IS_DYNAMIC_PROJECT";
        public static string PROJECT_ID = "PROJECT_ID";
        public static string PROJECT_TABLE = "PROJECT_TABLE";
        public static string PROJECT_FIELD = "PROJECT_FIELD";
        public static string IS_APPLYER = "IS_APPLYER";
        public static string IS_UPGRADE = "IS_UPGRADE";
    }
}
