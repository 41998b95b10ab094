// Stand-in for IBatisNet DataMapper (not served on NuGet): ISqlMapper runs mapped statements
// through ADO.NET, on the provider's connection class, with values bound as DbParameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Threading;
using IBatisNet.Common;
using IBatisNet.DataMapper.MappedStatements;
using IBatisNet.DataMapper.Scope;

namespace IBatisNet.DataMapper
{
    public interface ISqlMapper
    {
        DataSource DataSource { get; }

        /// <summary>The session OpenConnection opened on this thread, or null.</summary>
        SqlMapSession LocalSession { get; }

        SqlMapSession OpenConnection(string connectionString);

        IMappedStatement GetMappedStatement(string id);

        IList<T> QueryForList<T>(string statementName, object parameterObject);

        T QueryForObject<T>(string statementName, object parameterObject);

        object QueryForObject(string statementName, object parameterObject);

        object Insert(string statementName, object parameterObject);

        int Update(string statementName, object parameterObject);

        int Delete(string statementName, object parameterObject);
    }

    public class SqlMapper : ISqlMapper
    {
        private readonly string m_ConnectionClass;
        private readonly Dictionary<string, IMappedStatement> m_Statements;
        private readonly ThreadLocal<SqlMapSession> m_LocalSession = new ThreadLocal<SqlMapSession>();

        internal SqlMapper(string connectionClass, string connectionString, Dictionary<string, IMappedStatement> statements)
        {
            m_ConnectionClass = connectionClass;
            m_Statements = statements;
            DataSource = new DataSource { ConnectionString = connectionString };
        }

        public DataSource DataSource { get; private set; }

        public SqlMapSession LocalSession
        {
            get { return m_LocalSession.Value; }
        }

        public SqlMapSession OpenConnection(string connectionString)
        {
            // A session already open on this thread is replaced without being closed, whereas
            // IBatisNet throws when OpenConnection is called while one is open.
            m_LocalSession.Value = new SqlMapSession(this, Open(connectionString));
            return m_LocalSession.Value;
        }

        internal void EndSession(SqlMapSession session)
        {
            if (m_LocalSession.Value == session)
            {
                m_LocalSession.Value = null;
            }
        }

        public IMappedStatement GetMappedStatement(string id)
        {
            IMappedStatement statement;
            if (!m_Statements.TryGetValue(id, out statement))
            {
                throw new ArgumentException("No mapped statement has the id '" + id + "'.");
            }
            return statement;
        }

        public IList<T> QueryForList<T>(string statementName, object parameterObject)
        {
            IMappedStatement statement = GetMappedStatement(statementName);
            Type resultClass = statement.Statement.ResultClass ?? typeof(T);
            return Run(statement, parameterObject, command =>
            {
                List<T> list = new List<T>();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add((T)Read(reader, resultClass));
                    }
                }
                return list;
            });
        }

        public T QueryForObject<T>(string statementName, object parameterObject)
        {
            IList<T> list = QueryForList<T>(statementName, parameterObject);
            return list.Count == 0 ? default(T) : list[0];
        }

        public object QueryForObject(string statementName, object parameterObject)
        {
            return QueryForObject<object>(statementName, parameterObject);
        }

        public object Insert(string statementName, object parameterObject)
        {
            // Always null here, whereas IBatisNet returns the key that a selectKey element yields.
            // A selectKey child makes DynamicSql throw in this stub.
            Update(statementName, parameterObject);
            return null;
        }

        public int Update(string statementName, object parameterObject)
        {
            return Run(GetMappedStatement(statementName), parameterObject, command => command.ExecuteNonQuery());
        }

        public int Delete(string statementName, object parameterObject)
        {
            return Update(statementName, parameterObject);
        }

        private TResult Run<TResult>(IMappedStatement statement, object parameterObject, Func<DbCommand, TResult> execute)
        {
            SqlMapSession session = LocalSession;
            PreparedStatement prepared = statement.Statement.Sql.GetRequestScope(statement, parameterObject, session).PreparedStatement;
            DbConnection connection = session != null ? session.Connection : Open(DataSource.ConnectionString);
            try
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = prepared.PreparedSql;
                    for (int i = 0; i < prepared.Values.Count; i++)
                    {
                        DbParameter parameter = command.CreateParameter();
                        parameter.ParameterName = "p" + i;
                        parameter.Value = prepared.Values[i] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    return execute(command);
                }
            }
            finally
            {
                if (session == null)
                {
                    connection.Dispose();
                }
            }
        }

        private DbConnection Open(string connectionString)
        {
            DbConnection connection = (DbConnection)Activator.CreateInstance(Type.GetType(m_ConnectionClass, true));
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        /// <summary>
        /// A simple result class takes the first column; any other gets each column in the
        /// property of the same name (case ignored).
        /// </summary>
        private static object Read(IDataRecord record, Type resultClass)
        {
            // Columns are matched to properties by name only, with no resultMap. A dictionary
            // result class such as Hashtable is created but never gets keys, unlike in IBatisNet.
            if (resultClass == typeof(string) || resultClass.IsValueType)
            {
                return record.IsDBNull(0) ? null : ChangeType(record.GetValue(0), resultClass);
            }
            object result = Activator.CreateInstance(resultClass);
            for (int i = 0; i < record.FieldCount; i++)
            {
                PropertyInfo property = resultClass.GetProperty(record.GetName(i),
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && !record.IsDBNull(i))
                {
                    property.SetValue(result, ChangeType(record.GetValue(i), property.PropertyType), null);
                }
            }
            return result;
        }

        private static object ChangeType(object value, Type type)
        {
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }
    }

    /// <summary>The session OpenConnection returns: later calls on its thread use its connection.</summary>
    public class SqlMapSession : IDalSession
    {
        private readonly SqlMapper m_Mapper;

        internal SqlMapSession(SqlMapper mapper, DbConnection connection)
        {
            m_Mapper = mapper;
            Connection = connection;
        }

        internal DbConnection Connection { get; private set; }

        public void Dispose()
        {
            m_Mapper.EndSession(this);
            Connection.Dispose();
        }
    }
}
