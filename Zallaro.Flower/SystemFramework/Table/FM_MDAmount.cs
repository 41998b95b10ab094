namespace Zallaro.Flower.SystemFramework.Table
{
    /// <summary>
    /// Column name constants for the amount model table (FM_MDAMOUNT); these are mutable static
    /// fields, as in FM_MDProjectLevel.
    /// </summary>
    public class FM_MDAmount
    {
        public FM_MDAmount()
        {
        }

        public static string SOURCE_ID = "SOURCE_ID";
        public static string FIELD_NAME = "FIELD_NAME";
        public static string TABLE_NAME = "TABLE_NAME";
        public static string IS_APPLYER = "IS_APPLYER";
        public static string CLASS_ID = "CLASS_ID";
        public static string CURRENCY_FIELD_NAME = "CURRENCY_FIELD_NAME";
        public static string CURRENCY_TABLE_NAME = "CURRENCY_TABLE_NAME";
    }
}
