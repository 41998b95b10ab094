/*
 * Reads form-design data from SQL Server. The field layout of a form kind and page comes from a
 * stored procedure, and picker settings come from SQL text built here. Both methods run on the
 * Connection the constructor creates.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.FormDesign
{
    public class DesignField
    {
        /// <summary>
        /// Created once per instance in the constructor and reused by every query of this object.
        /// </summary>
        Connection conKernal = null;

        public DesignField()
        {
            conKernal = new Connection(DatabaseType.SQLServer);
        }

        public DataSet GetFieldDesignLayout(string formKind, string formPage)
        {
            SqlParameter[] param = new SqlParameter[2];
            param[0] = new SqlParameter("@formkind", SqlDbType.NVarChar);
            param[0].Value = formKind;
            param[1] = new SqlParameter("@formpage", SqlDbType.NVarChar);
            param[1].Value = formPage;

            DataSet ds = (DataSet)conKernal.ExecuteStoreProcedureQuery("usp_FormDesign_GetLayout", param, ReturnValueType.DataSet);
            return ds;
        }

        public DataSet GetFieldDesignPickerSetting(string formKind,string fieldID)
        {
            Connection con = new Connection(DatabaseType.SQLServer);
            // A null input becomes an empty string, and each single quote is doubled so the value
            // stays inside its SQL string literal, e.g. O'Neil becomes O''Neil.
            string safeFormKind = (formKind ?? "").Replace("'", "''");
            string safeFieldID = (fieldID ?? "").Replace("'", "''");
            string strSql = string.Format("SELECT [SQL],[TITLE] FROM FM_DESIGN_PICKER WHERE FORM_KIND = '{0}' AND FIELD_ID = N'{1}'",
                safeFormKind,safeFieldID);            
            // Only an exact empty string drops the field filter and returns every picker row of
            // the form kind. A null fieldID keeps the first query and matches FIELD_ID = N''.
            if (fieldID=="")
            {
                strSql = string.Format("SELECT [SQL],[TITLE] FROM FM_DESIGN_PICKER WHERE FORM_KIND = '{0}'",
                    safeFormKind);
            }
            return conKernal.ExecuteQuery(strSql);
        }
    }
}
