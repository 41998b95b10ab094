/*
 * Static helpers run admin stored procedures and raw SQL for form functions, tables, fields,
 * receivers and subflows. All of them use the static m_databaseType, which only the instance
 * constructor sets. A DbHandler must therefore be constructed with a database type before any
 * static method is called, and the most recent construction decides the database for every caller.
 * Each call opens a new Connection. The methods either return the procedure's DataSet or read an
 * output or return-value slot after execution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Admin
{
    public class DbHandler
    {
        /// <summary>
        /// Lists each distinct approver sequence number once, in ascending order.
        /// </summary>
        private const string GET_SEQUENCE_APPROVE_LIST = "SELECT DISTINCT APPROVER_SEQUENCE FROM AM_APPROVE_LIST ORDER BY APPROVER_SEQUENCE";

        /// <summary>
        /// Static and shared by all callers, yet written by the instance constructor; constructing
        /// DbHandler with a different type redirects every later static call.
        /// </summary>
        static DatabaseType m_databaseType;

        public DbHandler()
        {
        }

        public DbHandler(DatabaseType databaseType)
        {
            m_databaseType = databaseType;
        }

        /// <summary>
        /// When b_ReturnDataSet is false, the statement runs as a non-query and the fresh empty
        /// DataSet is returned, so callers always get a non-null DataSet.
        /// </summary>
        public static DataSet SQLExecute(string p_SQL, bool b_ReturnDataSet)
        {
            DataSet p_DataSet = new DataSet();
            if (b_ReturnDataSet == true)
            {
                p_DataSet = new Connection(m_databaseType).ExecuteQuery(p_SQL);
            }
            else
            {
                new Connection(m_databaseType).ExecuteSqlNonQuery(p_SQL);
            }

            return p_DataSet;
        }

        public static void UpdateReceiverType(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceiverType, string p_strSendOrNot, string p_strInfoType)
        {

            for (int intCount = 0; intCount < p_arrReceiverType.Count; intCount++)
            {
                int intFlag = intCount;
                if (intCount == 0)
                {
                    intFlag = 0;
                }

                if (intCount == p_arrReceiverType.Count - 1)
                {
                    intFlag = -1;
                }

                if (p_arrReceiverType.Count == 1)
                {
                    intFlag = -2;
                }
                SqlParameter[] sqlParamter = new SqlParameter[6];

                sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
                sqlParamter[1] = new SqlParameter("@strPhaseID", p_strPhaseID);
                // Whitespace is trimmed from each item before it is sent.
                sqlParamter[2] = new SqlParameter("@strReceiverType", p_arrReceiverType[intCount].ToString().Trim());
                sqlParamter[3] = new SqlParameter("@strSendOrNot", p_strSendOrNot);
                sqlParamter[4] = new SqlParameter("@strInfoType", p_strInfoType);
                sqlParamter[5] = new SqlParameter("@intFlag", intFlag);

                new Connection(m_databaseType).ExecuteStoreProcedure("usp_WebAdmin_UpdateReceiverType", sqlParamter);
            }
        }

        /// <summary>
        /// Unlike UpdateReceiverType, the flag is just the zero-based position (0, 1, 2, …), with
        /// no sentinel marking the last item. Each receiver is trimmed and sent as its own call,
        /// and an empty list sends nothing.
        /// </summary>
        public static void UpdateReceivers(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceivers, string p_strSendOrNot, string p_strInfoType)
        {
            for (int intCount = 0; intCount < p_arrReceivers.Count; intCount++)
            {
                SqlParameter[] sqlParamter = new SqlParameter[6];
                sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
                sqlParamter[1] = new SqlParameter("@strPhaseID", p_strPhaseID);
                sqlParamter[2] = new SqlParameter("@strReceivers", p_arrReceivers[intCount].ToString().Trim());
                sqlParamter[3] = new SqlParameter("@strSendOrNot", p_strSendOrNot);
                sqlParamter[4] = new SqlParameter("@strInfoType", p_strInfoType);
                sqlParamter[5] = new SqlParameter("@intFlag", intCount);

                new Connection(m_databaseType).ExecuteStoreProcedure("usp_WebAdmin_UpdateReceivers", sqlParamter);
            }
        }

        /// <summary>
        /// isMerge defaults to 0 when omitted.
        /// </summary>
        public static System.Data.DataSet SubflowLoad(string formKind, string phaseId, string muid, int isMerge = 0)
        {
            SqlParameter[] sqlParamter = new SqlParameter[4];
            sqlParamter[0] = new SqlParameter("@strFormKind", formKind);
            sqlParamter[1] = new SqlParameter("@strPhaseId", phaseId);
            sqlParamter[2] = new SqlParameter("@strMuid", muid);
            sqlParamter[3] = new SqlParameter("@intIsMerge", isMerge);
            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_SubFlowLoad", sqlParamter);
        }

        public static DataSet LoadFormFunction(string p_strFormKind, string p_strLanguageType)
        {
            SqlParameter[] sqlParamter = new SqlParameter[2];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@languageType", p_strLanguageType);

            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_GetFormFunction", sqlParamter);
        }

        public static DataSet DeleteFormFunction(string p_strFormKind, string p_strPhaseID, string p_strFunctionID, string p_strOperate)
        {
            SqlParameter[] sqlParamter = new SqlParameter[4];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@strPhaseID", p_strPhaseID);
            sqlParamter[2] = new SqlParameter("@strFunctionID", p_strFunctionID);
            sqlParamter[3] = new SqlParameter("@strOperate", p_strOperate);

            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_DelFormFunction", sqlParamter);
        }

        /// <summary>
        /// The fifth parameter is a return-value slot, filled only after the procedure runs; its
        /// value is then converted to a string for the caller.
        /// </summary>
        public static string AddFormFunction(string p_strFormKind, string p_strPhaseID, string p_strFunctionID, string p_strOperate)
        {
            SqlParameter[] sqlParamter = new SqlParameter[5];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@strPhaseID", p_strPhaseID);
            sqlParamter[2] = new SqlParameter("@strFunctionID", p_strFunctionID);
            sqlParamter[3] = new SqlParameter("@strOperate", p_strOperate);
            sqlParamter[4] = new SqlParameter("@strResult", SqlDbType.NVarChar, 10);

            sqlParamter[4].Direction = ParameterDirection.ReturnValue;

            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedure("usp_WebAdmin_AddFormFunction", sqlParamter);

            return sqlParamter[4].Value.ToString();
        }

        public static DataSet LoadFormTable(string p_strFormKind, string p_languageType)
        {
            SqlParameter[] sqlParamter = new SqlParameter[2];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@languageType", p_languageType);
            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_GetFormTableName", sqlParamter);
        }

        public static string ImportFormField(string p_strFormKind, string p_strTableName, string p_strTableKind)
        {
            SqlParameter[] sqlParamter = new SqlParameter[4];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@strTableName", p_strTableName);
            sqlParamter[2] = new SqlParameter("@strTableKind", p_strTableKind);
            sqlParamter[3] = new SqlParameter("@intError", SqlDbType.NVarChar, 1);

            sqlParamter[3].Direction = ParameterDirection.Output;

            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedure("usp_WebAdmin_ImportFormField", sqlParamter);

            return sqlParamter[3].Value.ToString();
        }

        public static DataSet CheckFormField(string p_strFormKind, string p_strTableName)
        {
            SqlParameter[] sqlParamter = new SqlParameter[2];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);
            sqlParamter[1] = new SqlParameter("@strTableName", p_strTableName);
            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_CheckFormField", sqlParamter);
        }

        public static DataSet LoadPhaseAdvance(string p_strPhaseID)
        {
            SqlParameter[] sqlParamter = new SqlParameter[1];

            sqlParamter[0] = new SqlParameter("@strPhaseID", p_strPhaseID);
            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_WebAdmin_GetPhaseAdvance", sqlParamter);
        }

        public static DataSet LoadDataSource(string p_strFormKind)
        {
            SqlParameter[] sqlParamter = new SqlParameter[1];

            sqlParamter[0] = new SqlParameter("@strFormKind", p_strFormKind);

            Connection connection = new Connection(m_databaseType);
            return connection.ExecuteStoreProcedure("usp_Webadmin_GetDataSource", sqlParamter);

        }
    }
}
