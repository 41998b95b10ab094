/*
 * Turns approval-flow mail requests into queued mail tasks through the Info data layer. Most
 * public methods pick a MailType and go through the private SendMail overloads to AddTaskToDB.
 * AddTaskToDB maps the type to a code string with GetMailType and hands the task to
 * m_InfoDal.SendMail. The notification methods instead write rows directly with AddMailTask.
 * HurryApproveMail first checks a time limit read from the data layer, then finds the current
 * approval ids, trying the active approval store before the general one. The two static approval
 * stores are shared by every instance, while each instance owns its own data-layer object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Zallaro.Flower.SystemFramework;
using WebInfo = Zallaro.Flower.Model.WebInfo;
using Zallaro.Flower.ApproveModel;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.UtilityShell;
using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Common.Enums;

namespace Zallaro.Flower.Facade
{
	public partial class InfoFacade
	{
        /// <summary>
        /// Static, so all InfoFacade instances share one store; it is searched first for approval
        /// records with Active status.
        /// </summary>
        private static IFmFormApproveActive _fmFormApproveActive = new FmFormApproveActive();
	    private static IFmFormApprove _fmFormApprove = new FmFormApprove();

		/// <summary>
		/// Data-layer object that every mail method writes through; the typed constructor replaces
		/// it.
		/// </summary>
		private DataAccessLayer.Engine.Info m_InfoDal = new DataAccessLayer.Engine.Info();

		public InfoFacade()
		{

		}

		/// <summary>
		/// Builds the data layer against the given database type instead of the default one created
		/// by the field initializer.
		/// </summary>
		public InfoFacade(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
		{
			m_InfoDal = new DataAccessLayer.Engine.Info(databaseType);
		}

		public bool ForwardApplyMail(string p_strFormKind, int p_intFormNo, string p_strSendID,string p_strReceiverID , string p_strCCReason)
		{
            // Forward mail carries the CC reason, so it uses the overload that reaches the
            // seven-argument AddTaskToDB; no approval id is attached.
            return SendMail("Forward Apply Mail", p_strFormKind, p_intFormNo, "", MailType.Forward, p_strSendID, p_strReceiverID, p_strCCReason);
		}


        /// <summary>
        /// 按QA Maile Hurry Approver申请的Team规则图取Approver并发追送件
        /// </summary>
        /// <param name="p_strFormKind">表单类型</param>
        /// <param name="p_intFormNo">表单No</param>
        /// <param name="p_strSendID">发送者</param>
        /// <returns>状态码</returns>
        public int HurryApproveMail(string p_strFormKind, int p_intFormNo, string p_strSendID, out DateTime time)
        {
            DateTime? currentApprovingTime = null;
            int hurryInterval = 0;
            time = SystemTime.Now();
            // The data layer reports when the current approval step started and how many hours
            // must pass before hurrying is allowed.
            m_InfoDal.GetHurryLimit(p_strFormKind, p_intFormNo, out currentApprovingTime, out hurryInterval);
            if (currentApprovingTime.HasValue)
            {
                // Earliest allowed hurry time: for example, approving started at 09:00 with an
                // interval of 24 gives 09:00 the next day. With no approving time, time stays at
                // the moment read above, so the check below lets the call through.
                time = currentApprovingTime.Value.AddHours(hurryInterval);
            }
            DateTime current = SystemTime.Now();
            if (current.CompareTo(time) < 0)
            {
                // Too early: the caller gets code 1, and the out time tells when hurrying becomes
                // possible.
                return 1;
            }

            bool returnSuccess = false;

            // One hurry task is queued per current approval id, so parallel approvers each get a
            // mail.
            ICollection<string> formAppIds = GetCurrentFormApproveId(p_strFormKind, p_intFormNo);
            if (!formAppIds.IsNullOrEmpty())
            {
                foreach (string strFormApproveId in formAppIds)
                {
                    returnSuccess = SendMail("Hurry Approve Mail", p_strFormKind, p_intFormNo, strFormApproveId, MailType.Hurry, p_strSendID, "");
                }
            }

            if (!returnSuccess)
            {
                // Code 2 covers both no current approval ids and a false result from the send.
                return 2;
            }

            return 0;
        }

        public bool AgentMailForAssistant(string p_strFormKind, int p_intFormNo, string p_strFormApproveID, string p_strSendID, string p_receiverId)
        {
            return SendMail("Agent Mail", p_strFormKind, p_intFormNo, p_strFormApproveID, MailType.AgentSet, p_strSendID, p_receiverId);
        }

        /// <summary>
        /// Queues a mail to each administrator returned for the function and form kind, with form
        /// number 0 and kind NOTIFY. Rows whose MAIL_ACCOUNT is blank after trimming are skipped,
        /// yet the method still returns true whenever the first table has any row; it returns false
        /// only when no rows come back.
        /// </summary>
        public bool SendNotifyMail(string functionName, string formKind, string mailSubject, string mailContent)
        {
            DataSet tempDataSet = m_InfoDal.GetAdministrators(functionName, formKind);

            if (tempDataSet != null && tempDataSet.Tables.Count > 0 && tempDataSet.Tables[0].Rows.Count > 0)
            {
                string mailAccount = string.Empty, name = string.Empty;
                foreach (DataRow dr in tempDataSet.Tables[0].Rows)
                {
                    mailAccount = dr["MAIL_ACCOUNT"].ToString().Trim();
                    if (mailAccount != "")
                    {
                        m_InfoDal.AddMailTask(formKind, 0, "", "NOTIFY", "", mailAccount, mailSubject, mailContent, "", "", "MAIL");
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

		public bool AgentApplyMail(string p_strFormKind, int p_intFormNo, string applyer)
		{
			// No approval id and no receiver are given; AddTaskToDB turns the empty receiver into
			// null before the data layer sees it.
			return SendMail("Agent Apply Mail", p_strFormKind, p_intFormNo, MailType.AgentApply, applyer, "");
		}

		/// <summary>
		/// 主副流程发送mail
		/// </summary>
		public bool SendMainSubflowMail(string p_strFormKind, int p_intFormNo, string p_strApplyer, MailType p_mailType)
		{
			string mailSubject = string.Empty;
			// Only the two main-flow types get a label. Any other type leaves the label empty and
			// still goes on to SendMail, where GetMailType decides whether a task is written.
			switch (p_mailType)
			{
				case MailType.RejectByMainAP :
					mailSubject = "Reject By Mainflow Mail";
					break;
				case MailType.WithdrawByMainAP:
					mailSubject = "Withdraw By Mainflow Mail";
					break;
			}

			return SendMail(mailSubject, p_strFormKind, p_intFormNo, p_mailType, p_strApplyer, "");
		}

		public DataSet GetMailSubjectValue(string formKind, int formNo)
		{
			return m_InfoDal.GetMailSubjectValue(formKind, formNo);
		}

        public bool SendEngineErrorMail(string mailSubject, string mailContent)
        {
            // Engine errors go to the administrators registered under SYSTEM for both function
            // name and form kind.
            return SendNotifyMail("SYSTEM", "SYSTEM", mailSubject, mailContent);
        }

        public bool SendMailApproveErrorMail(string receiverMail, string mailSubject, string mailContent)
        {
            // A blank receiver queues nothing, but the result is true either way.
            if (!string.IsNullOrWhiteSpace(receiverMail))
            {
                m_InfoDal.AddMailTask("SYSTEM", 0, "", "NOTIFY", "", receiverMail, mailSubject, mailContent, "", "", "MAIL");
            }
            return true;
        }

        private bool SendMail(string p_strSource, string p_strFormKind, int p_intFormNo, string p_strFormApproveID, MailType p_strMailType, string p_strSendID, string p_strReceiverID, string p_strCCReason)
        {
            return AddTaskToDB(p_strFormKind, p_intFormNo, p_strFormApproveID, p_strMailType, p_strSendID, p_strReceiverID, p_strCCReason);
        }

        private bool SendMail(string p_strSource, string p_strFormKind, int p_intFormNo, string p_strFormApproveID, MailType p_strMailType, string p_strSendID, string p_strReceiverID)
        {
            return AddTaskToDB(p_strFormKind, p_intFormNo, p_strFormApproveID, p_strMailType, p_strSendID, p_strReceiverID);
        }

        /// <summary>
        /// Overload for mails not tied to an approval step: it passes an empty approval id.
        /// </summary>
        private bool SendMail(string p_strSource, string p_strFormKind, int p_intFormNo, MailType p_strMailType, string p_strSendID, string p_strReceiverID)
        {
            return AddTaskToDB(p_strFormKind, p_intFormNo, "", p_strMailType, p_strSendID, p_strReceiverID);
        }

        /// <summary>
        /// Returns false without touching the database when GetMailType yields no code, as it does
        /// for a MailType without a case there. Empty sender or receiver ids are turned into null
        /// before the data layer sees them, and the CC reason is sent as an empty string.
        /// </summary>
        private bool AddTaskToDB(string p_strFormKind, int p_intFormNo, string p_strFormApproveID, MailType p_strMailType, string p_strSendID, string p_strReceiverID)
        {
            string tempMailType = GetMailType(p_strMailType);
            if (string.IsNullOrWhiteSpace(tempMailType))
            {
                return false;
            }

            string strReceiverMail = null;
            string strSenderMail = null;
            if (!string.IsNullOrEmpty(p_strSendID))
            {
                strSenderMail = p_strSendID;
            }
            if (!string.IsNullOrEmpty(p_strReceiverID))
            {
                strReceiverMail = p_strReceiverID;
            }
            return m_InfoDal.SendMail(p_strFormKind, p_intFormNo, p_strFormApproveID, tempMailType, strSenderMail, strReceiverMail, "");
        }

        /// <summary>
        /// Same as the six-argument version but forwards the CC reason. A type without a code also
        /// returns false here, because GetMailType returns an empty string rather than null.
        /// </summary>
        private bool AddTaskToDB(string p_strFormKind, int p_intFormNo, string p_strFormApproveID, MailType p_strMailType, string p_strSendID, string p_strReceiverID, string p_strCCReason)
        {
            string tempMailType = GetMailType(p_strMailType);
            if (tempMailType == "")
            {
                return false;
            }

            string strReceiverMail = null;
            string strSenderMail = null;
            if (!string.IsNullOrEmpty(p_strSendID))
            {
                strSenderMail = p_strSendID;
            }
            if (!string.IsNullOrEmpty(p_strReceiverID))
            {
                strReceiverMail = p_strReceiverID;
            }
            return m_InfoDal.SendMail(p_strFormKind, p_intFormNo, p_strFormApproveID, tempMailType, strSenderMail, strReceiverMail, p_strCCReason);
        }

        /// <summary>
        /// Returns an empty list when formKind is blank or formNo is not positive, so callers never
        /// get null.
        /// </summary>
        private ICollection<string> GetCurrentFormApproveId(string formKind, int formNo)
        {
            ICollection<string> formAppIds = new List<string>();
            if (!string.IsNullOrWhiteSpace(formKind) && formNo > 0)
            {
                // Status is compared as text, so the enum name Active is turned into a string
                // once, before the queries.
                var appStatus = ApproveStatusType.Active.ToString();
                formAppIds = _fmFormApproveActive.Query(p => p.FormKind == formKind && p.FormNo == formNo && p.AppStatus == appStatus).Select(p => p.FormApproveId).ToList();
                if (formAppIds.IsNullOrEmpty())
                {
                    // The general approval store is searched with the same filter only when the
                    // active store has no matching records.
                    formAppIds = _fmFormApprove.Query(p => p.FormKind == formKind && p.FormNo == formNo && p.AppStatus == appStatus).Select(p => p.FormApproveId).ToList();
                }
            }
            return formAppIds;
        }

        /// <summary>
        /// Maps each handled MailType to the code stored with the task; for example, AgentApply
        /// becomes APLAGENT. Any type without a case yields an empty string, which AddTaskToDB
        /// treats as failure.
        /// </summary>
        private string GetMailType(MailType p_strMailType)
        {
            string mailType = string.Empty;
            switch (p_strMailType)
            {
                case MailType.AgentCancel:
                    mailType = "AGENTCANCEL";
                    break;
                case MailType.AgentSet:
                    mailType = "AGENTSET";
                    break;
                case MailType.ApplyAlterForm:
                    mailType = "APPLYALTER";
                    break;
                case MailType.ApproveOverDue:
                    mailType = "APPROVEOVERDUE";
                    break;
                case MailType.Forward:
                    mailType = "FORWARD";
                    break;
                case MailType.Hurry:
                    mailType = "HURRY";
                    break;
                case MailType.ProcessOverDue:
                    mailType = "PROCESSOVERDUE";
                    break;
                case MailType.Reserved:
                    mailType = "RESERVED";
                    break;
                case MailType.RejectByMainAP:
                    mailType = "REJECT_BY_MAIN_AP";
                    break;
                case MailType.Withdraw:
                    mailType = "WITHDRAW";
                    break;
                case MailType.WithdrawByMainAP:
                    mailType = "WITHDRAW_BY_MAIN_AP";
                    break;
                case MailType.AgentApply:
                    mailType = "APLAGENT";
                    break;
            }
            return mailType;
        }
    }
}
