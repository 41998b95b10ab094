// Stand-in for IBatisNet DataMapper (not served on NuGet): a mapped statement and the SQL it
// prepares. Supported in a statement: text with #Path# parameters (properties, dictionary keys
// and list items such as #List[0].Name#), <dynamic prepend>, <isNotEmpty property prepend> and
// <iterate property conjunction> (whose #List[].Name# takes the current item).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IBatisNet.DataMapper.Scope;

namespace IBatisNet.DataMapper.MappedStatements
{
    public interface IMappedStatement
    {
        Statement Statement { get; }
    }

    public class MappedStatement : IMappedStatement
    {
        public MappedStatement(Statement statement)
        {
            Statement = statement;
        }

        public Statement Statement { get; private set; }
    }

    public class Statement
    {
        internal Statement(XElement element, string parameterPrefix)
        {
            string resultClass = (string)element.Attribute("resultClass");
            // Only "int" is taken as an alias here. Any other name goes to Type.GetType and throws
            // unless it is a full type name, whereas IBatisNet also knows aliases such as string.
            // A resultMap attribute is not read at all.
            ResultClass = resultClass == null ? null : resultClass == "int" ? typeof(int) : Type.GetType(resultClass, true);
            Sql = new DynamicSql(element, parameterPrefix);
        }

        /// <summary>The resultClass attribute ("int" or a type name), or null.</summary>
        public Type ResultClass { get; private set; }

        public DynamicSql Sql { get; private set; }
    }

    public class DynamicSql
    {
        private readonly XElement m_Element;
        private readonly string m_ParameterPrefix;

        internal DynamicSql(XElement element, string parameterPrefix)
        {
            m_Element = element;
            m_ParameterPrefix = parameterPrefix;
        }

        /// <summary>Resolves the statement's tags and parameters for parameterObject; runs nothing.</summary>
        public RequestScope GetRequestScope(IMappedStatement mappedStatement, object parameterObject, SqlMapSession session)
        {
            List<object> values = new List<object>();
            string sql = Build(m_Element, parameterObject, null, values, false);
            return new RequestScope(new PreparedStatement(Regex.Replace(sql, @"\s+", " ").Trim(), values));
        }

        /// <summary>
        /// The text of an element's children. In a dynamic element the first child that yields
        /// text drops its prepend.
        /// </summary>
        private string Build(XElement element, object parameter, string index, List<object> values, bool dynamic)
        {
            StringBuilder sql = new StringBuilder();
            bool first = true;
            foreach (XNode node in element.Nodes())
            {
                XText text = node as XText;
                XElement tag = node as XElement;
                if (text != null)
                {
                    // The text between the # signs is taken whole as a path, so an inline type
                    // such as #Name:VarChar# fails to resolve. $Name$ substitution is left as
                    // written, though IBatisNet supports both.
                    sql.Append(Regex.Replace(text.Value, "#([^#]+)#", m =>
                    {
                        values.Add(Resolve(parameter, Indexed(m.Groups[1].Value, index)));
                        return m_ParameterPrefix + "p" + (values.Count - 1);
                    }));
                }
                else if (tag != null)
                {
                    string body = Tag(tag, parameter, index, values);
                    if (body.Trim().Length > 0)
                    {
                        string prepend = (string)tag.Attribute("prepend");
                        if (prepend != null && !(dynamic && first))
                        {
                            sql.Append(' ').Append(prepend);
                        }
                        sql.Append(' ').Append(body).Append(' ');
                        first = false;
                    }
                }
            }
            return sql.ToString();
        }

        private string Tag(XElement tag, object parameter, string index, List<object> values)
        {
            string property = Indexed((string)tag.Attribute("property"), index);
            switch (tag.Name.LocalName)
            {
                case "dynamic":
                    return Build(tag, parameter, index, values, true);
                case "isNotEmpty":
                    object value = Resolve(parameter, property);
                    bool empty = value == null || value as string == string.Empty || (value is ICollection && ((ICollection)value).Count == 0);
                    return empty ? string.Empty : Build(tag, parameter, index, values, false);
                case "iterate":
                    IList list = (IList)Resolve(parameter, property);
                    List<string> items = new List<string>();
                    for (int i = 0; list != null && i < list.Count; i++)
                    {
                        items.Add(Build(tag, parameter, i.ToString(), values, false));
                    }
                    // Only conjunction is read. The open and close attributes that IBatisNet's
                    // iterate takes are ignored here.
                    return string.Join(" " + (string)tag.Attribute("conjunction") + " ", items);
                default:
                    // Any other element, such as isEqual, isNull or selectKey, throws here, though
                    // IBatisNet supports these.
                    throw new NotSupportedException("<" + tag.Name.LocalName + "> is not supported by this stand-in.");
            }
        }

        private static string Indexed(string path, string index)
        {
            return path == null || index == null ? path : path.Replace("[]", "[" + index + "]");
        }

        /// <summary>
        /// Follows a path such as "Data.FormKind" or "List[1].Name" through properties (case
        /// ignored), dictionary keys and list items. A string or value parameter is its own value.
        /// </summary>
        private static object Resolve(object value, string path)
        {
            foreach (string part in path.Split('.'))
            {
                if (value == null || value is string || value.GetType().IsValueType)
                {
                    return value;
                }
                Match match = Regex.Match(part, @"^(\w+)(?:\[(\d+)\])?$");
                string name = match.Groups[1].Value;
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    value = dictionary[name];
                }
                else
                {
                    PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property == null)
                    {
                        throw new ArgumentException(value.GetType().FullName + " has no property '" + name + "'.");
                    }
                    value = property.GetValue(value, null);
                }
                if (match.Groups[2].Success && value != null)
                {
                    value = ((IList)value)[int.Parse(match.Groups[2].Value)];
                }
            }
            return value;
        }
    }
}

namespace IBatisNet.DataMapper.Scope
{
    public class RequestScope
    {
        internal RequestScope(PreparedStatement preparedStatement)
        {
            PreparedStatement = preparedStatement;
        }

        public PreparedStatement PreparedStatement { get; private set; }
    }

    public class PreparedStatement
    {
        internal PreparedStatement(string preparedSql, IList<object> values)
        {
            PreparedSql = preparedSql;
            Values = values;
        }

        /// <summary>The SQL text, with a parameter marker (such as @p0) for each value.</summary>
        public string PreparedSql { get; private set; }

        internal IList<object> Values { get; private set; }
    }
}
