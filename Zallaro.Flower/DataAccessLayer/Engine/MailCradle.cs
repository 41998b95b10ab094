/*
 * Reads the data used to build notification mail and SMS text for a form: a user's culture, the
 * main mail content, sub-table names and each sub-table's content, and a bracketed preview string.
 * Each method runs one query or stored procedure through a new Connection chosen by the database
 * type stored at construction. The content methods send their languageType as @p_strRegion.
 * Sub-table content is fetched one table name at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
    /// <summary>
    /// Summary description for MailCradle.
    /// </summary>
    public class MailCradle
    {
        /// <summary>
        /// Database target for each new Connection; the parameterless constructor leaves it at the
        /// enum default.
        /// </summary>
        private DatabaseType m_databaseType;

        public MailCradle()
        {
        }

        public MailCradle(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
        {
            m_databaseType = databaseType;
        }

        #region 获取员工的言语类型
        /// <summary>
        /// 获取员工的言语类型
        /// </summary>
        /// <param name="empId">empId</param>
        /// <param name="mailAccount">邮件账号</param>
        /// <returns></returns>
        public string GetEmpLanguage(string empId, string mailAccount)
        {
            // Calls the database function gbpm.udf_get_culture_by_user with the employee id inside
            // a quoted literal.
            string sql = @"SELECT gbpm.udf_get_culture_by_user('{0}') as ITEM_VALUE";
            // Single quotes in empId are doubled before formatting. A null empId is formatted as
            // empty text, giving ''.
            sql = string.Format(sql, empId == null ? null : empId.Replace("'", "''"));
            // Asking for AsDataSet is what lets the returned object be cast to DataSet. The first
            // table is read without checking how many tables came back.
            DataSet dset = (DataSet)new Connection(m_databaseType).ExecuteSqlQuery(sql, ReturnValueType.AsDataSet);
            // With no rows the method returns an empty string rather than null. Otherwise it
            // returns the first row's ITEM_VALUE as text.
            if (dset.Tables[0].Rows.Count > 0)
            {
                return dset.Tables[0].Rows[0]["ITEM_VALUE"].ToString();
            }
            else
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// Returns the main mail content for one form from
        /// sp_Facade_QueryMailContentByFormKind_FormNo, with languageType sent as a region of up to
        /// 30 characters.
        /// </summary>
        public DataSet GetMailContentByFormKindAndFormNo(string formKind, int formNo, string languageType)
        {
            SqlParameter[] parameters = new SqlParameter[3];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strForm_Kind";
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].Value = formKind;


            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_intForm_No";
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = formNo;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_strRegion";
            parameters[2].SqlDbType = SqlDbType.NVarChar; //使用不同语言类型来发起流程
            parameters[2].Size = 30;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = languageType;

            return new Connection(m_databaseType).ExecuteStoreProcedure("sp_Facade_QueryMailContentByFormKind_FormNo", parameters);
        }

		/// <summary>
		/// Lists the sub-table names for a form kind from usp_InfoModel_GetSubTableName.
		/// </summary>
		public DataSet GetSubTableName(string formKind)
		{
			SqlParameter[] parameters=new SqlParameter[1];

			parameters[0]=new SqlParameter();
			parameters[0].ParameterName="@strForm_Kind";
			parameters[0].SqlDbType=SqlDbType.NVarChar;
			parameters[0].Size=30;
			parameters[0].Direction=ParameterDirection.Input;
			parameters[0].Value=formKind;

			return new Connection(m_databaseType).ExecuteStoreProcedure("usp_InfoModel_GetSubTableName",parameters);
		}

		/// <summary>
		/// Returns one sub-table's content for a form. Here the form kind and table name allow 60
		/// characters, while the region allows only 10, against 30 in
		/// GetMailContentByFormKindAndFormNo.
		/// </summary>
		public DataSet GetSubTableContentByFormKindAndFormNo(string formKind, int formNo,string subTableName,string languageType) 
		{
			SqlParameter[] parameters=new SqlParameter[4];

			parameters[0]=new SqlParameter();
			parameters[0].ParameterName="@p_strForm_Kind";
			parameters[0].SqlDbType=SqlDbType.NVarChar;
			parameters[0].Size=60;
			parameters[0].Direction=ParameterDirection.Input;
			parameters[0].Value=formKind;


			parameters[1]=new SqlParameter();
			parameters[1].ParameterName="@p_intForm_No";
			parameters[1].SqlDbType=SqlDbType.Int;
			parameters[1].Direction=ParameterDirection.Input;
			parameters[1].Value=formNo;

			parameters[2]=new SqlParameter();
            parameters[2].ParameterName = "@p_strTable_Name";
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Size = 60;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = subTableName;

            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@p_strRegion";
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Size = 10;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].Value = languageType;

            return new Connection(m_databaseType).ExecuteStoreProcedure("sp_Facade_QueryMailContentByFormKind_FormNo_Mini", parameters);
		}

        /// <summary>
        /// Builds a plain-text preview from every row of every table that
        /// sp_InfoModel_SMS_Form_Preview returns. Adjacent columns are read as label and value
        /// pairs, and each pair is written as [label:value] followed by a carriage return. For
        /// example, a row holding Amount and 100 gives "[Amount:100]\r". A null DataSet, no tables,
        /// or no rows all give an empty string.
        /// </summary>
        public string GetSMSFormPreviewByFormKindAndFormNo(string formKind, int formNo, string empId)
        {
            SqlParameter[] parameters = new SqlParameter[3];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@p_strForm_Kind";
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].Value = formKind;


            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@p_intForm_No";
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = formNo;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@p_strEmpId";
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Size = 36;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].Value = empId;

            DataSet ds=new Connection(m_databaseType).ExecuteStoreProcedure("sp_InfoModel_SMS_Form_Preview", parameters);
            string reValue = string.Empty;
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // The extra i++ inside the body makes each pass take two neighbouring
                            // columns, the first as the label and the next as the value.
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                reValue += "[" + dr[i].ToString() + ":";
                                i++;
                                reValue += dr[i].ToString() + "]\r";
                            }
                        }
                    }
                }
            }
            return reValue;
        }
    }
}
