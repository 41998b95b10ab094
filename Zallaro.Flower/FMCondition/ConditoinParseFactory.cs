/*
 * Builds the condition evaluator for one form; each call returns a new FormConditionParse, which
 * loads its data on construction.
 */
namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for ConditoinParseFactory.
	/// </summary>
	public class ConditoinParseFactory
	{
		public ConditoinParseFactory()
		{
		}
        public static IConditionParse CreateConditionParse(string p_strFormKind, int p_intFormNo, string p_strMuid)
        {
            return new FormConditionParse(p_strFormKind, p_intFormNo, p_strMuid);
        }
	}
}
