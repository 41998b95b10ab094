using System;
using System.Globalization;

namespace Zallaro.Flower.UtilityShell
{
	public class GlobalizationHelper
	{
		/// <summary>
		/// Formats a date cell with the invariant culture, e.g. "yyyy-MM-dd" gives 2024-01-05
		/// whatever the current culture; null and DBNull give an empty string.
		/// </summary>
		public static string FormatDateToString(object p_objValue, string p_strFormat)
		{
			if (p_objValue == null || p_objValue == DBNull.Value)
			{
				return string.Empty;
			}
			return Convert.ToDateTime(p_objValue, CultureInfo.InvariantCulture).ToString(p_strFormat, CultureInfo.InvariantCulture);
		}
	}
}
