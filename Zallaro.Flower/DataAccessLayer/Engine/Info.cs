/*
 * Wraps the workflow engine's notification database work: it queues mail tasks, raises engine mail
 * from events, reads and updates SMS and mail status, looks up hurry limits, and keeps per-mobile
 * SMS approval markers. Most methods build an array of typed SqlParameter objects and run a named
 * stored procedure through a new Connection made from the database type set at construction. The
 * three marker lookup and delete methods instead format text SQL from the constant templates,
 * after doubling single quotes. Calls share no state beyond that database type, so they need no
 * particular order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DBUtility.Database;

namespace Zallaro.Flower.DataAccessLayer.Engine
{
    /// <summary>
    /// Summary description for Info.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// Template for the marker list of one mobile number; string.Format puts the escaped mobile
        /// in place of {0}, inside the quoted literal.
        /// </summary>
        private const string GET_SMS_APPROVE_MARKER = @"SELECT MARKER FROM FM_FORM_SMS_APPROVE WHERE MOBILE = '{0}' ORDER BY MARKER";

        //按marker 获得签核信息
        private const string GET_SMS_APPROVE_INFO_BY_MARKER = @"SELECT * FROM FM_FORM_SMS_APPROVE WHERE MOBILE = '{0}' AND MARKER='{1}' ORDER BY MARKER";

        //按marker 删除签核信息
        private const string DELETE_SMS_APPROVE_INFO_BY_MARKER = @"DELETE FROM FM_FORM_SMS_APPROVE WHERE MOBILE = '{0}' AND MARKER='{1}'";

        /// <summary>
        /// Chooses which database every new Connection in this class targets.
        /// </summary>
        private DatabaseType m_databaseType;

        /// <summary>
        /// Leaves m_databaseType at the enum's default value, so every call then uses that default
        /// database.
        /// </summary>
        public Info()
        {
        }

        public Info(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
        {
            m_databaseType = databaseType;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null input returns null, which string.Format writes as empty
        /// text, giving ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Queues one mail task by sending all twelve values to sp_Facade_AddMailTask. The
        /// parameter names, types and sizes must match that procedure's signature. weixinContent is
        /// optional and defaults to null.
        /// </summary>
        public void AddMailTask(string formKind, int formNo, string formApproveId, string mailType, string empId, string receiver, string mailSubject, string mailContent, string smsContent, string smsReceiver, string sendKind, string weixinContent = null)
        {
            // SqlClient binds stored procedure parameters by name, so the order of the slots below
            // does not have to follow the procedure's argument order.
            SqlParameter[] parameters = new SqlParameter[12];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@intForm_No";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.Int;
            parameters[0].Value = formNo;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strForm_Kind";
            // For NVarChar inputs, Size is the most data sent. Longer strings are cut to it, so a
            // subject over 255 characters or a receiver over 100 arrives shortened.
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = formKind;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strForm_Approve_ID";
            parameters[2].Size = 30;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = formApproveId;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strMailType";
            parameters[3].Size = 30;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = mailType;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@strReceiver";
            parameters[4].Size = 100;
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = receiver;
            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@strEmp_ID";
            parameters[5].Size = 30;
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = empId;
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@strSubject";
            parameters[6].Size = 255;
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = mailSubject;
            parameters[7] = new SqlParameter();
            parameters[7].ParameterName = "@strContent";
            parameters[7].Size = 4000;
            parameters[7].Direction = ParameterDirection.Input;
            parameters[7].SqlDbType = SqlDbType.NVarChar;
            parameters[7].Value = mailContent;
            parameters[8] = new SqlParameter();
            parameters[8].ParameterName = "@strSMSContent";
            parameters[8].Size = 4000;
            parameters[8].Direction = ParameterDirection.Input;
            parameters[8].SqlDbType = SqlDbType.NVarChar;
            parameters[8].Value = smsContent;
            parameters[9] = new SqlParameter();
            parameters[9].ParameterName = "@strSMSReceiver";
            parameters[9].Size = 30;
            parameters[9].Direction = ParameterDirection.Input;
            parameters[9].SqlDbType = SqlDbType.NVarChar;
            parameters[9].Value = smsReceiver;
            parameters[10] = new SqlParameter();
            parameters[10].ParameterName = "@strSendKind";
            parameters[10].Size = 100;
            parameters[10].Direction = ParameterDirection.Input;
            parameters[10].SqlDbType = SqlDbType.NVarChar;
            parameters[10].Value = sendKind;
            parameters[11] = new SqlParameter();
            parameters[11].ParameterName = "@strWeixinContent";
            parameters[11].Size = 4000;
            parameters[11].Direction = ParameterDirection.Input;
            parameters[11].SqlDbType = SqlDbType.NVarChar;
            parameters[11].Value = weixinContent;          
            // A fresh Connection is made for this one call. The bool that
            // ExecuteStoreProcedureNonQuery returns, as SendMail shows, is not passed back here.
            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_Facade_AddMailTask", parameters);
        }

        /// <summary>
        /// Returns, as the procedure's own DataSet, the contacts that sp_InfoModel_QueryContact
        /// finds for a function name and form kind.
        /// </summary>
        public DataSet GetAdministrators(string functionName, string formKind)
        {
            SqlParameter[] parameters = new SqlParameter[2];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@STRFUNCTIONNAME";
            parameters[0].Size = 50;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = functionName;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@STRFORM_KIND";
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = formKind;
            return new Connection(m_databaseType).ExecuteStoreProcedure("sp_InfoModel_QueryContact", parameters);
        }

        /// <summary>
        /// Passes an event code and the form's kind, number and approve id to
        /// sp_InfoModel_Interception. Nothing is read back.
        /// </summary>
        public void CreateEngineMail(int eventCode, string formKind, int formNo, string formApproveId)
        {
            SqlParameter[] parameters = new SqlParameter[4];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@intEvent_Code";
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.Int;
            parameters[0].Value = eventCode;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strForm_Kind";
            parameters[1].Size = 30;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = formKind;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@intForm_No";
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[2].Value = formNo;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strForm_Approve_ID";
            parameters[3].Size = 30;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = formApproveId;
            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_InfoModel_Interception", parameters);
        }

        /// <summary>
        /// Passes null as the parameter array because no arguments are sent to sp_InfoModel_GetSMS.
        /// The DataSet is returned unchanged.
        /// </summary>
        public DataSet GetSMS()
        {  
            return new Connection(m_databaseType).ExecuteStoreProcedure("sp_InfoModel_GetSMS", null);
        }

        /// <summary>
        /// Sets the status of one mail row by its id. The status has Size 10, so only its first ten
        /// characters are sent.
        /// </summary>
        public void UpdateMailStatus(string mailId, string status)
        {
            SqlParameter[] parameters = new SqlParameter[2];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strMail_ID";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = mailId;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strStatus";
            parameters[1].Size = 10;
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.NVarChar;
            parameters[1].Value = status;
            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_InfoModel_UpdateMailStatus", parameters);
        }

        /// <summary>
        /// Runs usp_InfoModel_TransferSendedSMS with no parameters and returns nothing.
        /// </summary>
        public void TransferSendedSMS()
        {
            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("usp_InfoModel_TransferSendedSMS", null);
        }

        /// <summary>
        /// Fetches subject values for one form, identified by kind and number, from
        /// usp_InfoModel_GetMailSubjectValue.
        /// </summary>
        public DataSet GetMailSubjectValue(string formKind, int formNo)
        {
            SqlParameter[] parameters = new SqlParameter[2];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@form_kind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;

            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@form_no";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = formNo;

            return new Connection(m_databaseType).ExecuteStoreProcedure("usp_InfoModel_GetMailSubjectValue", parameters);
        }

        /// <summary>
        /// Unlike the other writers, returns the bool reported by the connection's non-query call
        /// for sp_InfoModel_SendMail. The approve id here allows 36 characters instead of the 30
        /// used elsewhere, and optionColumn allows up to 500.
        /// </summary>
        public bool SendMail(string formKind, int formNo, string formApproveId, string mailType, string sendId, string receiverId ,string optionColumn)
        {
            SqlParameter[] parameters = new SqlParameter[7];

            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strForm_Kind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@intForm_No";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = formNo;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strForm_Approve_ID";
            parameters[2].Size = 36;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = formApproveId;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strMailType";
            parameters[3].Size = 20;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = mailType;
            parameters[4] = new SqlParameter();
            // No Size is set for sendId or receiverId, so SqlClient takes the length from each
            // value.
            parameters[4].ParameterName = "@strSend_ID";
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = sendId;
            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@strReceiverID";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.NVarChar;
            parameters[5].Value = receiverId;
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@strOptionColumn";
            parameters[6].Size = 500;
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = optionColumn;
            return new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_InfoModel_SendMail", parameters);
        }
        public void GetHurryLimit(string formKind, int formNo, out DateTime? beginDate, out int hurryLimit)
        {
            SqlParameter[] parameters = new SqlParameter[4];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strFormKind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@strFormNO";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = formNo;
            parameters[2] = new SqlParameter();
            // Nothing is assigned as input; only the value the procedure writes back is used.
            parameters[2].ParameterName = "@hurryLimit";
            parameters[2].Direction = ParameterDirection.InputOutput;
            parameters[2].SqlDbType = SqlDbType.Int;
            parameters[3] = new SqlParameter();
            // Despite the str prefix, this output is a DateTime and becomes beginDate.
            parameters[3].ParameterName = "@strReturn";
            parameters[3].Direction = ParameterDirection.Output;
            parameters[3].SqlDbType = SqlDbType.DateTime;
            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery(@"usp_Facade_GetHurryLimit", parameters);
            // Output values exist only after the execute call, so these two reads must stay after
            // it. ToInt32 and ToNullableDateTime are imported extension conversions. The nullable
            // type lets beginDate carry no date.
            hurryLimit = parameters[2].Value.ToInt32();
            beginDate = parameters[3].Value.ToNullableDateTime();
        }

        /// <summary>
        /// Lists every marker stored for a mobile number, in MARKER order. Each marker is padded on
        /// the left with zeros to three characters, so 7 becomes 007 while 1234 stays 1234. A
        /// mobile with no rows yields an empty list.
        /// </summary>
        public IList<string> GetSMSApproveMarker(string mobile)
        {
            IList<string> retList = new List<string>();

            // The SQL text is built on the client, so the mobile goes through EscapeSqlValue
            // before it is formatted into the quoted literal.
            string sql = string.Format(GET_SMS_APPROVE_MARKER, EscapeSqlValue(mobile));

            // ExecuteSqlQuery returns object; asking for AsDataReader is what lets the cast to
            // SqlDataReader hold. The using block disposes the reader after the loop.
            using (SqlDataReader reader = (SqlDataReader)new Connection(m_databaseType).ExecuteSqlQuery(sql, ReturnValueType.AsDataReader))
            {
                while (reader.Read())
                {
                    // Column 0 is MARKER. It is turned to text before padding, so a numeric or
                    // string column both work.
                    retList.Add(reader.GetValue(0).ToString().PadLeft(3,'0'));
                }
            }

            return retList;
        }

        /// <summary>
        /// Returns every column of the approval rows that match both the mobile and the marker.
        /// Each value is escaped before formatting.
        /// </summary>
        public DataSet GetSMSApproveInfoByMarker(string mobile, string marker)
        {
            string sql = string.Format(GET_SMS_APPROVE_INFO_BY_MARKER, EscapeSqlValue(mobile), EscapeSqlValue(marker));

            return new Connection(m_databaseType).ExecuteQuery(sql);
        }

        /// <summary>
        /// Deletes a mobile's rows for one marker and returns the connection's bool result. The int
        /// is written as its plain decimal text, so marker 7 becomes MARKER='7'.
        /// </summary>
        public bool DeleteSMSApproveInfoByMarker(string mobile, int marker)
        {
            string sql = string.Format(DELETE_SMS_APPROVE_INFO_BY_MARKER, EscapeSqlValue(mobile), marker.ToString());

            return new Connection(m_databaseType).ExecuteSqlNonQuery(sql);
        }

        /// <summary>
        /// Stores an approval marker through sp_InfoModel_AddSMSMarker, tying a form step,
        /// approver, mobile and company to an int marker. The other marker methods in this class
        /// query and delete FM_FORM_SMS_APPROVE by mobile and marker.
        /// </summary>
        public void AddSMSMarker(string formKind, int formNo, string formApproveId, string approver, string mobile, int marker, string companyId)
        {
            SqlParameter[] parameters = new SqlParameter[7];
            parameters[0] = new SqlParameter();
            parameters[0].ParameterName = "@strFormKind";
            parameters[0].Size = 30;
            parameters[0].Direction = ParameterDirection.Input;
            parameters[0].SqlDbType = SqlDbType.NVarChar;
            parameters[0].Value = formKind;
            parameters[1] = new SqlParameter();
            parameters[1].ParameterName = "@intFormNo";
            parameters[1].Direction = ParameterDirection.Input;
            parameters[1].SqlDbType = SqlDbType.Int;
            parameters[1].Value = formNo;
            parameters[2] = new SqlParameter();
            parameters[2].ParameterName = "@strFormApproveID";
            parameters[2].Size = 30;
            parameters[2].Direction = ParameterDirection.Input;
            parameters[2].SqlDbType = SqlDbType.NVarChar;
            parameters[2].Value = formApproveId;
            parameters[3] = new SqlParameter();
            parameters[3].ParameterName = "@strApprover";
            parameters[3].Size = 30;
            parameters[3].Direction = ParameterDirection.Input;
            parameters[3].SqlDbType = SqlDbType.NVarChar;
            parameters[3].Value = approver;
            parameters[4] = new SqlParameter();
            parameters[4].ParameterName = "@strMobile";
            parameters[4].Size = 30;
            parameters[4].Direction = ParameterDirection.Input;
            parameters[4].SqlDbType = SqlDbType.NVarChar;
            parameters[4].Value = mobile;
            parameters[5] = new SqlParameter();
            parameters[5].ParameterName = "@intMarker";
            parameters[5].Direction = ParameterDirection.Input;
            parameters[5].SqlDbType = SqlDbType.Int;
            parameters[5].Value = marker;
            parameters[6] = new SqlParameter();
            parameters[6].ParameterName = "@strCompanyID";
            parameters[6].Size = 30;
            parameters[6].Direction = ParameterDirection.Input;
            parameters[6].SqlDbType = SqlDbType.NVarChar;
            parameters[6].Value = companyId;


            new Connection(m_databaseType).ExecuteStoreProcedureNonQuery("sp_InfoModel_AddSMSMarker", parameters);
        }
    }
}
