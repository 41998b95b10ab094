namespace Zallaro.Flower.SystemFramework.Table
{
    /// <summary>
    /// Column name constants for the participant table (FM_PARTICIPANT); these are mutable static
    /// fields, as in FM_MDProjectLevel.
    /// </summary>
    public class FMParticipant
    {
        public FMParticipant()
        {
        }

        public static string RELATION_ID = "RELATION_ID";
        public static string MODEL_DEFINE_ID = "MODEL_DEFINE_ID";
        public static string MODEL_KIND = "MODEL_KIND";
    }
}
