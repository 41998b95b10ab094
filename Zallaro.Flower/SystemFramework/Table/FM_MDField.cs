namespace Zallaro.Flower.SystemFramework.Table
{
    /// <summary>
    /// Column name constants for the field model table (FM_MDFIELD); these are mutable static
    /// fields, as in FM_MDProjectLevel.
    /// </summary>
    public class FM_MDField
    {
        public FM_MDField()
        {
        }

        public static string FIELD_NAME = "FIELD_NAME";
        public static string TABLE_NAME = "TABLE_NAME";
    }
}
