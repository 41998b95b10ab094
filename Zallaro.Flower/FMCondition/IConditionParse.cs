/*
 * Contract for evaluating a condition expression string to true or false.
 */
namespace Zallaro.Flower.FMCondition
{
	public interface IConditionParse
	{
		bool ConditoinParse(string p_strExpress);
	}
}
