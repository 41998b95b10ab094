/*
 * Chooses the value provider for a variable's kind and builds a new one on each call. It returns
 * null when the form kind is null, the form number is 0, or the kind matches none of FIELD,
 * ATTRIBUTE and EXTERNAL. The kind comparison is exact and case-sensitive.
 */
namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for VariantValueFactory.
	/// </summary>
	public class VariantValueFactory
	{
		public VariantValueFactory()
		{
		}

	public static IVariantValue CreateVariantValue(string p_strFormKind, int p_intFormNo, string p_strVariantKind)
	{
        if (p_strFormKind == null)
            return null;

        if (p_intFormNo == 0)
            return null;

		if(VariantKind.VARIANT_KIND_FIELD == p_strVariantKind)
		{
			return new FieldVariantValue(p_strFormKind,p_intFormNo);
		}

        if (VariantKind.VARIANT_KIND_ATTRIBUTE == p_strVariantKind)
        {
			return new FormAttribute(p_strFormKind,p_intFormNo);
		}

        if (VariantKind.VARIANT_KIND_EXTERNAL == p_strVariantKind)
        {
			return new ExternalVariantValue(p_strFormKind,p_intFormNo);
		}
		return null;
	}
  }
}
