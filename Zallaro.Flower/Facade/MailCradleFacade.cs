/*
 * Passes lookups straight to one MailCradle data-layer object and returns the results unchanged.
 * The lookups cover an employee's mail language, a form's mail content in a given language, the
 * form kind's sub-table names and their content.
 */
using System.Data;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.Facade
{
    public class MailCradleFacade
    {
        /// <summary>
        /// Created with the facade and reused by all its lookups.
        /// </summary>
        private MailCradle m_MailCradleDal = new MailCradle();

        public MailCradleFacade()
        {
        }

        public string GetEmpLanguage(string empId, string mailAccount)
        {
            return m_MailCradleDal.GetEmpLanguage(empId, mailAccount);
        }

        public DataSet GetMailContentByFormKindAndFormNo(string formKind, int formNo, string languageType)
        {
            return m_MailCradleDal.GetMailContentByFormKindAndFormNo(formKind, formNo, languageType);
        }

        public DataSet GetSubTableName(string formKind)
        {
            return m_MailCradleDal.GetSubTableName(formKind);
        }

        public DataSet GetSubTableContentByFormKindAndFormNo(string formKind, int formNo, string subTableName, string languageType)
        {
            return m_MailCradleDal.GetSubTableContentByFormKindAndFormNo(formKind, formNo, subTableName, languageType);
        }
    }
}
