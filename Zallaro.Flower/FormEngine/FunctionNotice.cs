/*
 * Queues notification mails through a new Info instance per call. FunctionMailSend adds one
 * "NOTIFY" mail task for each administrator returned for a function and form kind. AddToMailTask
 * queues one mail of a caller-chosen type to a single account after checking required text fields.
 */
using System.Data.OleDb;
using System.Data;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.DataAccessLayer.Engine;


namespace Zallaro.Flower.FormEngine
{
    public class FunctionNotice
    {
        public FunctionNotice()
        {
        }
        public bool FunctionMailSend( string p_strFunctionName , string p_strMailSubject , string p_strMailContent )
        {
            // Uses "SYSTEM" as the form kind when none is given.
            return FunctionMailSend( p_strFunctionName , "SYSTEM" , p_strMailSubject , p_strMailContent ) ;
        }
        public bool FunctionMailSend( string p_strFunctionName , string p_strForm_Kind , string p_strMailSubject , string p_strMailContent )
        {
            Zallaro.Flower.DataAccessLayer.Engine.Info info = new Info() ;
            DataSet ds = info.GetAdministrators( p_strFunctionName , p_strForm_Kind ) ;
            // Only the first table is read, and true is returned whether or not any administrator
            // was found.
            if( ds != null && ds.Tables.Count > 0 )
            {
                string strMail = "" ;
                foreach( DataRow dr in ds.Tables[0].Rows )
                {
                    strMail = dr["MAIL_ACCOUNT"].ToString() ;
                    // Form number 0 and empty approve and employee IDs, since these mails are not
                    // tied to a form instance.
                    info.AddMailTask( p_strForm_Kind , 0 , "" , "NOTIFY" , "" , strMail , p_strMailSubject , p_strMailContent , "" , "" , "MAIL" , null ) ;
                }
            }

            return true ;
        }

        public bool AddToMailTask(string p_strFormKind, int p_intFormNo, string p_strMailAccount, string p_strEmpID, string p_strMailType, string p_strFormApproveID, string p_strMailSubject, string p_strMailContent)
        {
            // Rejects only empty strings in these five fields; form number, employee ID and
            // approve ID are not checked.
            if (p_strFormKind == "" || p_strMailType == "" || p_strMailAccount == "" || p_strMailSubject == "" || p_strMailContent == "")
            {
                return false;
            }
            Zallaro.Flower.DataAccessLayer.Engine.Info info = new Info();
            // The account goes in the position that FunctionMailSend fills with the administrator
            // mail.
            info.AddMailTask(p_strFormKind, p_intFormNo, p_strFormApproveID, p_strMailType, p_strEmpID, p_strMailAccount, p_strMailSubject, p_strMailContent, "", "", "MAIL", null);
            return true;
        }
    }
}
