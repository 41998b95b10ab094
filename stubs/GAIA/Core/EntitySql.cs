// Stand-in for the GAIA framework's entity queries, written for this project: entities are read
// from the table their class names, one column per property in UPPER_SNAKE (FormApproveId =
// FORM_APPROVE_ID), with every value passed as a parameter. Status columns are converted between
// the stored codes and the domain's names by SydaDor.GAIA.BPM.DomainCore.StatusCodes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using SydaDor.GAIA.BPM.DomainCore;

namespace SydaDor.GAIA
{
    internal static class EntitySql
    {
        /// <summary>The column of a property: FormApproveId gives FORM_APPROVE_ID.</summary>
        public static string Column(string propertyName)
        {
            StringBuilder column = new StringBuilder();
            for (int i = 0; i < propertyName.Length; i++)
            {
                char c = propertyName[i];
                if (i > 0 && char.IsUpper(c) && !char.IsUpper(propertyName[i - 1]))
                {
                    column.Append('_');
                }
                column.Append(char.ToUpperInvariant(c));
            }
            return column.ToString();
        }

        /// <summary>Rows of a table as entities; suffix is appended after the WHERE (e.g. ORDER BY).</summary>
        public static List<T> Select<T>(string table, SqlFilter filter, string suffix = "", bool distinct = false) where T : new()
        {
            string columns = string.Join(", ", Properties<T>().Select(p => Column(p.Name)));
            string sql = "SELECT " + (distinct ? "DISTINCT " : "") + columns + " FROM " + table + filter.Where + suffix;
            return Map<T>(GaiaDb.Query(sql, filter.Parameters));
        }

        public static bool Exists(string table, SqlFilter filter)
        {
            string sql = "SELECT CASE WHEN EXISTS (SELECT 1 FROM " + table + filter.Where + ") THEN 1 ELSE 0 END";
            return Convert.ToInt32(GaiaDb.Scalar(sql, filter.Parameters)) == 1;
        }

        /// <summary>
        /// Rows matching a predicate made of p.Property == value terms joined by &amp;&amp; (values
        /// from constants or captured variables), on top of the conditions already in filter;
        /// sorted in memory by orderBy when given.
        /// </summary>
        public static List<T> Query<T>(string table, Expression<Func<T, bool>> where, Expression<Func<T, object>> orderBy, SqlFilter filter) where T : new()
        {
            if (where != null)
            {
                Translate(where.Body, where.Parameters[0], filter);
            }
            List<T> rows = Select<T>(table, filter);
            return orderBy == null ? rows : rows.OrderBy(orderBy.Compile()).ToList();
        }

        private static void Translate(Expression body, ParameterExpression entity, SqlFilter filter)
        {
            BinaryExpression binary = body as BinaryExpression;
            if (binary != null && binary.NodeType == ExpressionType.AndAlso)
            {
                Translate(binary.Left, entity, filter);
                Translate(binary.Right, entity, filter);
                return;
            }
            if (binary != null && binary.NodeType == ExpressionType.Equal)
            {
                Expression value = binary.Right;
                MemberExpression property = PropertyOf(binary.Left, entity);
                if (property == null)
                {
                    property = PropertyOf(binary.Right, entity);
                    value = binary.Left;
                }
                if (property != null)
                {
                    string column = Column(property.Member.Name);
                    object evaluated = Expression.Lambda<Func<object>>(Expression.Convert(value, typeof(object))).Compile()();
                    filter.Equal(column, StatusCodes.ToStored(column, evaluated));
                    return;
                }
            }
            throw new NotSupportedException("Only p.Property == value terms joined by && can be queried: " + body);
        }

        private static MemberExpression PropertyOf(Expression expression, ParameterExpression entity)
        {
            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            MemberExpression member = expression as MemberExpression;
            return member != null && member.Expression == entity ? member : null;
        }

        private static IEnumerable<PropertyInfo> Properties<T>()
        {
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite);
        }

        private static List<T> Map<T>(DataTable table) where T : new()
        {
            List<T> items = new List<T>();
            PropertyInfo[] properties = Properties<T>().Where(p => table.Columns.Contains(Column(p.Name))).ToArray();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (PropertyInfo property in properties)
                {
                    string column = Column(property.Name);
                    if (row[column] != DBNull.Value)
                    {
                        object value = StatusCodes.FromStored(column, row[column]);
                        property.SetValue(item, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                items.Add(item);
            }
            return items;
        }
    }

    /// <summary>A WHERE clause built from conditions, with its parameters.</summary>
    internal sealed class SqlFilter
    {
        private readonly List<string> _conditions = new List<string>();
        private readonly List<SqlParameter> _parameters = new List<SqlParameter>();

        public string Where
        {
            get { return _conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", _conditions); }
        }

        public SqlParameter[] Parameters
        {
            get { return _parameters.ToArray(); }
        }

        /// <summary>Adds a parameter holding value and returns its name.</summary>
        public string Param(object value)
        {
            string name = "@p" + _parameters.Count;
            _parameters.Add(new SqlParameter(name, value ?? DBNull.Value));
            return name;
        }

        /// <summary>A condition with no value in it, e.g. "APP_STATUS = 'U'".</summary>
        public SqlFilter Add(string condition)
        {
            _conditions.Add(condition);
            return this;
        }

        /// <summary>column = value; a null value gives column IS NULL.</summary>
        public SqlFilter Equal(string column, object value)
        {
            return Add(value == null ? column + " IS NULL" : column + " = " + Param(value));
        }

        /// <summary>A filter of column = value alone; a null value matches no row.</summary>
        public static SqlFilter Key(string column, object value)
        {
            SqlFilter filter = new SqlFilter();
            return filter.Add(column + " = " + filter.Param(value));
        }

        /// <summary>column = value, unless value is null (any value then).</summary>
        public SqlFilter EqualIfSet(string column, string value)
        {
            return value == null ? this : Equal(column, value);
        }

        /// <summary>column = value, unless value is negative (any value then).</summary>
        public SqlFilter EqualIfSet(string column, int value)
        {
            return value < 0 ? this : Equal(column, value);
        }

        /// <summary>column IN (values), unless values is null (any value then); an empty list matches nothing.</summary>
        public SqlFilter InIfSet(string column, ICollection<string> values)
        {
            if (values == null)
            {
                return this;
            }
            return Add(values.Count == 0 ? "1 = 0" : column + " IN (" + string.Join(", ", values.Select(v => Param(v))) + ")");
        }
    }
}
