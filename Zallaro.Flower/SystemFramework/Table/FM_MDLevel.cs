namespace Zallaro.Flower.SystemFramework.Table
{
    /// <summary>
    /// Column name constants for the level model table (FM_MDLEVEL); these are mutable static
    /// fields, as in FM_MDProjectLevel.
    /// </summary>
    public class FM_MDLevel
    {
        public FM_MDLevel()
        {
        }

        public static string SOURCE_ID = "SOURCE_ID";
        public static string SOURCE_NAME = "SOURCE_NAME";
        public static string FROM_LEVEL = "FROM_LEVEL";
        public static string TO_LEVEL = "TO_LEVEL";
        public static string IS_ABSOLUTE = "IS_ABSOLUTE";
        public static string IS_APPLYER = "IS_APPLYER";
        public static string IS_UPGRADE = "IS_UPGRADE";
        public static string MATRIX_MODEL_TYPE = "MATRIX_MODEL_TYPE";
        public static string MAX_LEVEL = "MAX_LEVEL";
        public static string FILTER_TYPE = "FILTER_TYPE";
    }
}
