namespace Zallaro.Flower.FMCondition
{
    /// <summary>
    /// Summary description for ConditionConst.
    /// </summary>
    public class ConditionConst
    {
        public ConditionConst()
        {

        }
        /// <summary>
        /// Compared case-insensitively by the parser, so "true" or "True" short-circuits
        /// evaluation.
        /// </summary>
        public static string TRUE_CONDITION = "TRUE";
        public static string FALSE_CONDITION = "FALSE";
    }
}
