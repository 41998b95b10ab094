using System;
using System.Collections;
using System.Reflection;

namespace Zallaro.Flower.UtilityShell
{
	/// <summary>
	/// Compares two objects of one type by a named public property, read through reflection;
	/// "DESC" (in any case) reverses the order, anything else sorts ascending.
	/// </summary>
	public class ReverserClass : IComparer
	{
		private PropertyInfo m_property;
		private bool m_blnDescending;

		public ReverserClass(Type p_type, string p_strPropertyName, string p_strDirection)
		{
			m_property = p_type.GetProperty(p_strPropertyName);
			m_blnDescending = string.Equals(p_strDirection, "DESC", StringComparison.OrdinalIgnoreCase);
		}

		public int Compare(object x, object y)
		{
			int result = Comparer.Default.Compare(m_property.GetValue(x, null), m_property.GetValue(y, null));
			return m_blnDescending ? -result : result;
		}
	}
}
