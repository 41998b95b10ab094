/*
 * Passes approval-log writes straight through to one Account data-access object that is created
 * with the facade. Every argument reaches the data layer unchanged, and no checks or conversions
 * happen here.
 */
using Zallaro.Flower.DataAccessLayer;

namespace Zallaro.Flower.Facade
{
    public class AccountSecurityFacade
    {
        Account m_AccountDal = new Account();

        public AccountSecurityFacade() { }

        public void AddApproveLog(string formKind, int formNo, string formApproverId, string callerId, string appValue, string appContent,
            string ntAccount, string clientIP, string clientHostname, string isLogonAdm, string entrance)
        {
            m_AccountDal.AddApproveLog(formKind, formNo, formApproverId, callerId, appValue, appContent, ntAccount, clientIP,
                clientHostname, isLogonAdm, entrance);
        }
    }
}
