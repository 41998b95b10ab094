/*
 * Adds extension methods on object that turn values read from data rows into decimal, double, int,
 * DateTime, bool and Guid. The nullable variants first map null, DBNull.Value and an empty string
 * to null, then fall back on the matching Convert method. The non-nullable variants call Convert
 * directly, so there null gives the type's zero value and DBNull.Value throws
 * InvalidCastException. Both DateTime methods mark their result as UTC. The Guid pair parse
 * instead of converting and return Guid.Empty for input they cannot read, except a byte array of
 * the wrong length, which throws.
 */
using System;

namespace Zallaro.Flower.DataAccessLayer
{
    /// <summary>
    ///  负责类型转换的扩展方法类
    /// </summary>
    public static class DataConvertExtension
    {
        #region 转换为可空decimal

        #region Convert.ToDecimal(obj)

        /// <summary>
        /// Convert.ToDecimal(obj)方法的加强版,支持为null、DBNull.Value、空字符串等转化为null可空返回值
        /// </summary>
        public static decimal? ToNullableDecimal(this object obj)
        {
            // Checked before DBNull so that Equals is never called on a null reference.
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            // Only an empty string is caught; a string of spaces such as " " passes on to Convert
            // and throws FormatException.
            if ((obj.GetType() == typeof(string) &&
                 string.IsNullOrEmpty(obj.ToString())) ||
                (obj.GetType() == typeof(char) &&
                 string.IsNullOrEmpty(obj.ToString())))
            {
                return null;
            }
            // Strings are parsed with the current culture, so "12.5" gives 12.5 where the decimal
            // separator is a dot; non-numeric text throws FormatException.
            return Convert.ToDecimal(obj);
        }

        #endregion Convert.ToDecimal(obj)

        #region Convert.ToDecimal(obj)

        /// <summary>
        /// Convert.ToDecimal(obj)
        /// </summary>
        public static decimal ToDecimal(this object obj)
        {
            return Convert.ToDecimal(obj);
        }

        #endregion Convert.ToDecimal(obj)

        #endregion 转换为可空decimal

        #region 转换为可空double

        #region Convert.ToDouble(obj)

        /// <summary>
        /// Convert.ToDouble(obj)方法的加强版,支持为null、DBNull.Value、空字符串等转化为null可空返回值
        /// </summary>
        public static double? ToNullableDouble(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            if ((obj.GetType() == typeof(string) &&
                 string.IsNullOrEmpty(obj.ToString())) ||
                (obj.GetType() == typeof(char) &&
                 string.IsNullOrEmpty(obj.ToString())))
            {
                return null;
            }
            // Same guards as ToNullableDecimal; a whole-number string such as "7" becomes 7.0,
            // parsed with the current culture.
            return Convert.ToDouble(obj);
        }

        #endregion Convert.ToDouble(obj)

        #region Convert.ToDouble(obj)

        /// <summary>
        /// Convert.ToDouble(obj)
        /// </summary>
        public static double ToDouble(this object obj)
        {
            return Convert.ToDouble(obj);
        }

        #endregion Convert.ToDouble(obj)

        #endregion 转换为可空double

        #region 转换为可空int

        #region Convert.ToInt32(obj)

        /// <summary>
        /// Convert.ToInt32(obj)方法的加强版,支持为null、DBNull.Value、空字符串等转化为null可空返回值
        /// </summary>
        public static int? ToNullableInt32(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            if ((obj.GetType() == typeof(string) &&
                 string.IsNullOrEmpty(obj.ToString())) ||
                (obj.GetType() == typeof(char) &&
                 string.IsNullOrEmpty(obj.ToString())))
            {
                return null;
            }
            // Fractional numbers round to the nearest even integer, so 2.5 gives 2 and 3.5 gives
            // 4. A string must hold a whole number, so "2.5" throws FormatException, and anything
            // beyond int's range throws OverflowException.
            return Convert.ToInt32(obj);
        }

        #endregion Convert.ToInt32(obj)

        #region Convert.ToInt32(obj)

        /// <summary>
        /// Convert.ToInt32(obj)
        /// </summary>
        public static int ToInt32(this object obj)
        {
            // Same rounding and overflow rules as ToNullableInt32.
            return Convert.ToInt32(obj);
        }

        #endregion Convert.ToInt32(obj)

        #endregion 转换为可空int

        #region 转换为可空DateTime

        #region Convert.ToDateTime(obj)

        /// <summary>
        /// Convert.ToDateTime(obj)方法的加强版,支持为null、DBNull.Value、空字符串等转化为null可空返回值
        /// </summary>
        public static DateTime? ToNullableDateTime(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            if ((obj.GetType() == typeof(string) &&
                 string.IsNullOrEmpty(obj.ToString())) ||
                (obj.GetType() == typeof(char) &&
                 string.IsNullOrEmpty(obj.ToString())))
            {
                return null;
            }
            // SpecifyKind only relabels the value: a time parsed as 08:00 stays 08:00 and is
            // marked UTC, with no offset applied.
            return DateTime.SpecifyKind(Convert.ToDateTime(obj),
                DateTimeKind.Utc);
        }

        #endregion Convert.ToDateTime(obj)

        #region Convert.ToDateTime(obj)

        /// <summary>
        /// Convert.ToDateTime(obj)
        /// </summary>
        public static DateTime ToDateTime(this object obj)
        {
            return DateTime.SpecifyKind(Convert.ToDateTime(obj), DateTimeKind.Utc);
        }

        #endregion Convert.ToDateTime(obj)

        #endregion 转换为可空DateTime

        #region 转换为可空bool

        #region Convert.ToBoolean(obj)

        /// <summary>
        /// Convert.ToBoolean(obj)方法的加强版,支持为null、DBNull.Value、空字符串等转化为null可空返回值
        /// </summary>
        public static bool? ToNullableBoolean(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            if ((obj.GetType() == typeof(string) &&
                 string.IsNullOrEmpty(obj.ToString())) ||
                (obj.GetType() == typeof(char) &&
                 string.IsNullOrEmpty(obj.ToString())))
            {
                return null;
            }
            // Strings must read "True" or "False" in any case, so "1" or "yes" throws
            // FormatException. A number gives false for 0 and true for anything else.
            return Convert.ToBoolean(obj);
        }

        #endregion Convert.ToBoolean(obj)

        #region Convert.ToBoolean(obj)

        /// <summary>
        /// Convert.ToBoolean(obj)
        /// </summary>
        public static bool ToBoolean(this object obj)
        {
            return Convert.ToBoolean(obj);
        }

        #endregion Convert.ToBoolean(obj)

        #endregion 转换为可空bool

        #region 转换为可空guid

        #region (Guid)obj

        /// <summary>
        /// 转换为可空guid
        /// </summary>
        public static Guid? ToNullableGuid(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (obj.Equals(DBNull.Value))
            {
                return null;
            }
            // The result starts as Guid.Empty. So any other input type, an empty string or a
            // string TryParse rejects comes back as Guid.Empty, not null.
            Guid result = Guid.Empty;
            if (obj is Guid)
            {
                result = (Guid)obj;
            }
            else if (obj is string)
            {
                Guid.TryParse(obj.ToString(), out result);
            }
            else if (obj is byte[])
            {
                // The byte array must be exactly 16 bytes long; any other length throws
                // ArgumentException.
                result = new Guid((obj as byte[]));
            }
            return result;
        }

        #endregion (Guid)obj

        #region (Guid)obj

        /// <summary>
        /// 转换为guid
        /// </summary>
        public static Guid ToGuid(this object obj)
        {
            // Null and DBNull.Value both give Guid.Empty, which callers cannot tell apart from an
            // unreadable value.
            if (obj == null || obj.Equals(DBNull.Value))
            {
                return Guid.Empty;
            }
            Guid result = Guid.Empty;
            if (obj is Guid)
            {
                result = (Guid)obj;
            }
            else if (obj is string)
            {
                // TryParse's bool result is not checked; on failure it leaves result as
                // Guid.Empty.
                Guid.TryParse(obj.ToString(), out result);
            }
            else if (obj is byte[])
            {
                result = new Guid((obj as byte[]));
            }
            return result;
        }

        #endregion (Guid)obj

        #endregion 转换为可空guid
    }
}
