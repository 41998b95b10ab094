/*
 * Holds string codes for phase settings as static fields: "Y"/"N" for the dynamic and
 * parse-on-send flags, and ALL, ONE or VOTE completion modes.
 */
namespace Zallaro.Flower.FormEngine.CommonBase
{
	public class PhaseAttribute
	{
		public PhaseAttribute()
		{
		}
		public static string DYNAMIC_TRUE = "Y";
		public static string DYNAMIC_FALSE = "N";
		public static string NEED_ALL_COMPLETE = "ALL";
		public static string NEED_ONE_COMPLETE = "ONE";
        public static string VOTE_COMPLETE = "VOTE";
        public static string PARSE_CONDITION_ON_SEND_TRUE = "Y";
        public static string PARSE_CONDITION_ON_SEND_FALSE = "N";
    }
}
