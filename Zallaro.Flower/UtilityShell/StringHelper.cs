namespace Zallaro.Flower.UtilityShell
{
	public class StringHelper
	{
		/// <summary>
		/// Doubles single quotes so the text can stand inside a SQL string literal.
		/// </summary>
		public static string ReplaceSingleQuotes(string p_strValue)
		{
			return p_strValue == null ? null : p_strValue.Replace("'", "''");
		}
	}
}
