// Stand-in for the GAIA framework's collection and string extensions, written for this project.
using System.Collections.Generic;
using System.Linq;

namespace SydaDor.GAIA
{
    public static class CollectionExtension
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }

    public static class StringExtension
    {
        /// <summary>Turns quotes escaped for SQL ('') back into single quotes.</summary>
        public static string ResumeSingleQuotation(this string value)
        {
            return value == null ? null : value.Replace("''", "'");
        }

        /// <summary>Turns a comma-separated list into a quoted SQL list: "AP,RJ" gives "'AP','RJ'".</summary>
        public static string ToSqlListString(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return string.Join(",", value.Split(',').Select(item => "'" + item.Trim().Replace("'", "''") + "'"));
        }
    }
}
