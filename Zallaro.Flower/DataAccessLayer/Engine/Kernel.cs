/*
 * Runs two stored procedures and returns each one's answer from an NVarChar output parameter, read
 * after the call. sp_System_GetMaxID gives a max id for an object type and form kind. sp_Encrypt
 * takes a string and an action code. Each call uses a new Connection built from the database type
 * given at construction.
 */
using System.Data;
using System.Data.SqlClient;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
	/// <summary>
	/// Summary description for Kernel.
	/// </summary>
	public class Kernel
	{
        /// <summary>
        /// Database target for each new Connection; the parameterless constructor leaves it at the
        /// enum default.
        /// </summary>
        private DatabaseType m_databaseType;

        public Kernel()
        {
        }

        public Kernel(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
        {
            m_databaseType = databaseType;
        }

        public string GetMaxId(string objectType, string formKind)
        {
            SqlParameter[] parameters = new SqlParameter[3];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strObjectType";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = objectType;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strMaxID";
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Output;
            parameters[1].SqlDbType = SqlDbType.NVarChar;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strFormKind";
            parameters[2].Size = 30;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = formKind;



            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_System_GetMaxID", parameters);


            // The output is filled only once the procedure has run, so this read must follow the
            // execute call.
            return parameters[1].Value.ToString();



        }

        public string EncryptQueryString(string queryString, int action)
        {
            SqlParameter[] parameters = new SqlParameter[3];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strInput";
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Size = 500;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].Value = queryString;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@intAction";
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].Value = action;

            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strOutput";
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Size = 500;
            parameters[2].Direction = ParameterDirection.Output;

            // Running the procedure fills @strOutput, which is read on the next line.
            new Connection(m_databaseType).ExecuteStoreProcedure("sp_Encrypt", parameters);

            return (string)parameters[2].Value;
        }
    
	}
}
