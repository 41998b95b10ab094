/*
 * Names the three variable kinds that VariantValueFactory maps to field, form-attribute and
 * external value providers.
 */
namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for VariantKind.
	/// </summary>
	public class VariantKind
	{
		public VariantKind()
		{
		}
		public static string VARIANT_KIND_FIELD		= "FIELD";
        public static string VARIANT_KIND_ATTRIBUTE = "ATTRIBUTE";
        public static string VARIANT_KIND_EXTERNAL = "EXTERNAL";
	}
}
