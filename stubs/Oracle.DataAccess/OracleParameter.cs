// Stand-in for Oracle.DataAccess.Client.OracleParameter and OracleParameterCollection (ODP.NET,
// unmanaged; not served on NuGet): plain holders on the System.Data.Common base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public class OracleParameter : DbParameter, ICloneable
    {
        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> m_Items = new List<DbParameter>();

        public override int Count
        {
            get { return m_Items.Count; }
        }

        public override object SyncRoot
        {
            get { return m_Items; }
        }

        public override int Add(object value)
        {
            m_Items.Add((DbParameter)value);
            return m_Items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            m_Items.Clear();
        }

        public override bool Contains(object value)
        {
            return m_Items.Contains(value as DbParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)m_Items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return m_Items.IndexOf(value as DbParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return m_Items.FindIndex(p => p.ParameterName == parameterName);
        }

        public override void Insert(int index, object value)
        {
            m_Items.Insert(index, (DbParameter)value);
        }

        public override void Remove(object value)
        {
            m_Items.Remove(value as DbParameter);
        }

        public override void RemoveAt(int index)
        {
            m_Items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return m_Items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return m_Items[IndexOf(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            m_Items[index] = value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            m_Items[IndexOf(parameterName)] = value;
        }
    }
}
