/*
 * Contract for filling a condition variant with its resolved values.
 */
namespace Zallaro.Flower.FMCondition
{
	public interface IVariantValue
	{
		void GetVariantValue(ConditionVariant p_conditionVariant);
	}
}
