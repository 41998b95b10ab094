/*
 * Lists the type names that decide how FieldVariantValue quotes a value. String types get single
 * quotes and date types get # marks, matched exactly and case-sensitively; other types, such as
 * INT or FLOAT, are left bare.
 */
using System.Collections.Generic;

namespace Zallaro.Flower.FMCondition
{
    /// <summary>
	/// Summary description for VariantType.
	/// </summary>
	public class VariantType
	{
		public VariantType()
		{
		}

		public static string VARIANT_TYPE_INT = "INT";
		public static string VARIANT_TYPE_FLOAT = "FLOAT";
        public static IList<string> VARIANT_TYPE_STRING = new List<string>() { "CHAR", "VARCHAR", "NCHAR", "NVARCHAR", "CHARACTER", "VARCHAR2", "NVARCHAR2", "STRING" };
        public static IList<string> VARIANT_TYPE_DATETIME = new List<string>() { "DATETIME", "DATE" };

    }
}
