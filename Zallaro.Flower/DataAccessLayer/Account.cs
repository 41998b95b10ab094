/*
 * Writes one approval audit record by packing eleven typed input parameters and running a stored
 * procedure against the database chosen when the object was built. The target database comes from
 * m_databaseType, which is set only by the constructor that takes a DatabaseType. AddApproveLog
 * opens its own Connection on every call and returns nothing, so callers get no row count or
 * status back.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility.Database;
namespace Zallaro.Flower.DataAccessLayer
{
	public class Account
    {
        /// <summary>
        /// Assigned only by the DatabaseType constructor; an instance built with the parameterless
        /// constructor keeps the enum's default (zero) value and logs to whatever database that
        /// maps to.
        /// </summary>
        private DatabaseType m_databaseType;
		public Account()
		{
		}

        public Account(DatabaseType databaseType)
        {
            m_databaseType = databaseType;
        }

        /// <summary>
        /// Each argument becomes one named input parameter. All are NVarChar except formNo, which
        /// is Int. For the string parameters, Size limits how many characters are sent; for
        /// example, formKind sends at most 30 characters and appContent at most 512. The parameter
        /// names must match those the procedure declares.
        /// </summary>
        public void AddApproveLog(string formKind, int formNo, string formApproverId, string callerId, string appValue, string appContent, string ntAccount, string clientIp, string clientHostname, string isLogonadm, string entrance)
        {
            // The length must stay 11 because every slot from 0 to 10 is filled below; adding a
            // logged field means growing the array and adding a matching block.
            SqlParameter[] sqlParameter = new SqlParameter[11];

            sqlParameter[0] = new SqlParameter();
            sqlParameter[0].ParameterName = "@form_kind";
            sqlParameter[0].Size = 30;
            sqlParameter[0].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[0].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[0].Value = formKind;

            sqlParameter[1] = new SqlParameter();
            sqlParameter[1].ParameterName = "@form_no";
            sqlParameter[1].Direction = System.Data.ParameterDirection.Input;
            // Int is fixed-length, so unlike the string parameters no Size is set here.
            sqlParameter[1].SqlDbType = System.Data.SqlDbType.Int;
            sqlParameter[1].Value = formNo;

            sqlParameter[2] = new SqlParameter();
            sqlParameter[2].ParameterName = "@form_approver_id";
            sqlParameter[2].Size = 30;
            sqlParameter[2].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[2].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[2].Value = formApproverId;

            sqlParameter[3] = new SqlParameter();
            sqlParameter[3].ParameterName = "@caller_id";
            sqlParameter[3].Size = 30;
            sqlParameter[3].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[3].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[3].Value = callerId;

            sqlParameter[4] = new SqlParameter();
            sqlParameter[4].ParameterName = "@app_value";
            sqlParameter[4].Size = 30;
            sqlParameter[4].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[4].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[4].Value = appValue;

            sqlParameter[5] = new SqlParameter();
            sqlParameter[5].ParameterName = "@app_content";
            sqlParameter[5].Size = 512;
            sqlParameter[5].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[5].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[5].Value = appContent;

            sqlParameter[6] = new SqlParameter();
            sqlParameter[6].ParameterName = "@nt_account";
            sqlParameter[6].Size = 50;
            sqlParameter[6].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[6].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[6].Value = ntAccount;

            sqlParameter[7] = new SqlParameter();
            sqlParameter[7].ParameterName = "@client_ip";
            sqlParameter[7].Size = 50;
            sqlParameter[7].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[7].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[7].Value = clientIp;

            sqlParameter[8] = new SqlParameter();
            sqlParameter[8].ParameterName = "@client_hostname";
            sqlParameter[8].Size = 100;
            sqlParameter[8].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[8].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[8].Value = clientHostname;

            sqlParameter[9] = new SqlParameter();
            sqlParameter[9].ParameterName = "@is_logonadm";
            sqlParameter[9].Size = 10;
            sqlParameter[9].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[9].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[9].Value = isLogonadm;

            sqlParameter[10] = new SqlParameter();
            sqlParameter[10].ParameterName = "@entrance";
            sqlParameter[10].Size = 10;
            sqlParameter[10].Direction = System.Data.ParameterDirection.Input;
            sqlParameter[10].SqlDbType = System.Data.SqlDbType.NVarChar;
            sqlParameter[10].Value = entrance;

            // The connection is bound to this instance's database type.
            Connection connection = new Connection(m_databaseType);
            connection.ExecuteStoreProcedureNonQuery("usp_AccountSecurity_Approve_Log", sqlParameter);
        }
	}
}
