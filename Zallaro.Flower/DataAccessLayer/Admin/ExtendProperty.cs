/*
 * Builds query text by formatting SQL templates with caller-supplied IDs and runs it on a
 * Connection created without a database type, returning the raw DataSet. Every ID goes through
 * EscapeLiteral before being placed inside an N'...' literal.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Admin
{
    /// <summary>
    /// 扩充属性配置
    /// </summary>
    public class ExtendProperty
    {
        /// <summary>
        /// 获取扩充条件设置SQL语句
        /// </summary>
        /// <param name="exendId">扩充属性ID</param>
        public DataSet GetExtendCriteria(string exendId)
        {
            // Doubling single quotes keeps the ID inside the N'...' literal; for example, ab'c
            // becomes ab''c.
            string sql = string.Format(GET_EXTEND_CRITERIA, EscapeLiteral(exendId));

            DataSet dataSet = new Connection().ExecuteQuery(sql);
            return dataSet;
        }

        /// <summary>
        /// 根据ID获取属性信息
        /// </summary>
        /// <param name="attributeId">属性ID</param>
        public DataSet GetAttributeById(string attributeId)
        {
            // The template contains only {0}, so string.Format ignores the second argument; the
            // culture actually used is the en-US literal written into GET_ATTRIBUTE_BY_ID.
            string sql = string.Format(GET_ATTRIBUTE_BY_ID, EscapeLiteral(attributeId), "en-US");
            return new Connection().ExecuteQuery(sql);
        }

        /// <summary>
        /// A null value is returned unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private const string GET_EXTEND_CRITERIA = @"SELECT * FROM AM_EXTEND_CRITERIA WHERE EXTEND_ID=N'{0}'";
        /// <summary>
        /// The LEFT JOIN keeps attributes that have no en-US resource row. ISNULL then falls back
        /// to the stored attribute_name, so ATTRIBUTE_NAME is filled whenever either value exists.
        /// </summary>
        private const string GET_ATTRIBUTE_BY_ID = @"SELECT
                    EXTEND_ID,ATTRIBUTE_ID,ISNULL(r.resource_value, a.attribute_name) AS ATTRIBUTE_NAME,ATTRIBUTE_NAME_LANGID,DATA_TYPE,DB_COLUMN_NAME,SQL_STATEMENT
                FROM AM_EXTEND_ATTRIBUTE AS a
                LEFT JOIN string_resources_runtime AS r ON r.resource_key = a.attribute_name_langid AND r.culture_code = 'en-US'
                WHERE ATTRIBUTE_ID=N'{0}'";
    }
}
