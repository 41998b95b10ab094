/*
 * Reads and updates application-form data. Form types, form lists by type or by name, and
 * favourite forms come from stored procedures, and location display settings come from a fixed
 * query. Apply comments in FM_FORM_ATTRIBUTE are read or marked inactive with SQL text built from
 * the arguments. Every method creates a new Connection for the database type chosen at
 * construction, so no connection is kept between calls.
 */
namespace Zallaro.Flower.DataAccessLayer.Module
{
    using Zallaro.Flower.DBUtility.Database;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class Apply
    {
        /// <summary>
        /// Only the second constructor sets this field. The parameterless constructor leaves it at
        /// the enum's default value, and that value then decides the database every method uses.
        /// </summary>
        private DatabaseType m_databaseType;

        public Apply()
        {
        }

        public Apply(DatabaseType databaseType)
        {
            this.m_databaseType = databaseType;
        }

        public DataSet GetFormType(string p_strModuleType, string p_strRegion)
        {
            // Both values are passed through SqlParameter(name, value), so their SQL types are
            // inferred from the .NET values rather than declared.
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@strModuleType", p_strModuleType), new SqlParameter("@nvchRegion", p_strRegion) };
            Connection connection = new Connection(this.m_databaseType);
            return connection.ExecuteStoreProcedure("sp_Common_GetApplyFormType", parameterValues);
        }

        public DataSet GetFormListAll(string p_strModuleType, string p_strFormTypeID, string p_strLanguageType)
        {
            string cmdText = "sp_Common_GetApplyFormListByFormType";
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@strModuleType", p_strModuleType), new SqlParameter("@strFormTypeID", p_strFormTypeID), new SqlParameter("@nvchRegin", p_strLanguageType) };
            Connection connection = new Connection(this.m_databaseType);
            return connection.ExecuteStoreProcedure(cmdText, parameterValues);
        }

        public DataSet GetAppFormListByName(string p_strModuleType, string p_strFormName, string p_strLanguageType)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@strModuleType", p_strModuleType), new SqlParameter("@strFormName", p_strFormName), new SqlParameter("@nvchRegin", p_strLanguageType) };
            Connection connection = new Connection(this.m_databaseType);
            return connection.ExecuteStoreProcedure("usp_Facade_GetFormListByName", parameterValues);
        }

        public DataSet GetFavoriteForms(string empId, string languageType)
        {
            // Both parameters are declared NVarChar with explicit sizes: 0x24, which is 36
            // characters, for the employee ID, and 10 for the language type.
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter() {
                    ParameterName = "@emp_id",
                    Size = 0x24,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.NVarChar,
                    Value = empId
                }, new SqlParameter() {
                    ParameterName = "@language_type",
                    Size = 10,
                    Direction = ParameterDirection.Input,
                    SqlDbType = SqlDbType.NVarChar,
                    Value = languageType
                } };
            Connection connection = new Connection(this.m_databaseType);
            return connection.ExecuteStoreProcedure("usp_Common_GetFavoriteForms", parameterValues);
        }

        public DataSet GetFormsLocationSetting()
        {
            string sql = "SELECT FORM_KIND, VALUE FROM PM_APPLY_FORM WHERE TYPE = 'LOCATION' AND OPERATE = 'DISPLAY'";
            Connection connection = new Connection(this.m_databaseType);
            return connection.ExecuteQuery(sql);
        }

        public DataSet GetApplyComment(string formkind, int formno)
        {
            // The form kind has its quotes doubled, and the integer form number is written inside
            // quotes. For kind A'B and number 12 this gives FORM_KIND='A''B' AND FORM_NO='12'.
            // Ordering by INSERTED_DATE DESC puts the newest comment first.
            string cmdText = "SELECT * FROM FM_FORM_ATTRIBUTE WHERE FORM_KIND='" + (formkind ?? "").Replace("'", "''") + "' AND FORM_NO='" + formno.ToString() + "' ORDER BY INSERTED_DATE DESC";
            Connection connection = new Connection(this.m_databaseType);
            return (DataSet) connection.ExecuteSqlQuery(cmdText, ReturnValueType.DataSet);
        }

        public void InactiveApplyComment(string formkind, int formno)
        {
            // Marks every comment row of that form kind and number as IS_ACTIVE='N' without
            // deleting anything. GetApplyComment has no IS_ACTIVE filter, so it still returns
            // these rows.
            string sql = "UPDATE FM_FORM_ATTRIBUTE SET IS_ACTIVE='N' WHERE FORM_KIND='" + (formkind ?? "").Replace("'", "''") + "' AND FORM_NO=" + formno.ToString();
            Connection connection = new Connection(this.m_databaseType);
            connection.ExecuteSqlNonQuery(sql);
        }
    }
}
