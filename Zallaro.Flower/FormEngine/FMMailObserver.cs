/*
 * Reacts to form engine events as an observer whose form kind, number and header are fixed by the
 * constructor. Update ignores events when the header or the source is missing, reads the approve
 * id from FormApprove sources on approval events, and passes everything to SendMail, which logs
 * the event and has Info create the engine mail. The dynamic-phase-error event instead sends a
 * localized system notice and skips the engine mail.
 */
using System;
using System.Reflection;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 邮件广播器
    /// </summary>
    public class FMMailObserver : FormEngine.CommonBase.IObserver
    {
        /// <summary>
        /// These fields are set only by the second constructor; SendMail uses this form kind and
        /// number, not values taken from the event source.
        /// </summary>
        protected string m_strFormKind;
        protected int m_intFormNo;
        protected FormEngine.DataAccess.FormHeader m_objFormHeader;


        /// <summary>
        /// Leaves the header null, so an object built this way returns from Update at once on every
        /// event.
        /// </summary>
        public FMMailObserver()
        {
        }

        public FMMailObserver(string p_strFormKind, int p_intFormNo, FormEngine.DataAccess.FormHeader p_objFormHeader)
        {
            m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;
            m_objFormHeader = p_objFormHeader;
        }
        /// <summary>
        /// 更新消息
        /// </summary>
        /// <param name="p_objSource">事件源</param>
        /// <param name="caller">调用者</param>
        public void Update(int p_intEvent, object p_objSource, object caller)
        {
            //FormHeader不能为null

            if (m_objFormHeader == null)
            {
                return;
            }
            //事件源是null
            if (p_objSource == null)
            {
                return;
            }
            // Stays empty for other events, and for approval events whose source is not a
            // FormApprove; the mail is still sent with the empty id.
            string strFormApproveId = "";

            if (p_intEvent == FormEngine.CommonBase.FormEngineEvent.EVENT_FM_APPROVE_ACTIVE ||
                p_intEvent == FormEngine.CommonBase.FormEngineEvent.EVENT_FM_APPROVE_FINISH ||
                p_intEvent == FormEngine.CommonBase.FormEngineEvent.EVENT_FM_APPROVER_VALUE_CHANGE ||
                p_intEvent == FormEngine.CommonBase.FormEngineEvent.EVENT_FM_MODIFY_APPROVE)
            {
                if (p_objSource is FormEngine.DataAccess.FormApprove)
                {
                    // Reads the FormApproveId property through reflection and casts the result to
                    // string.
                    strFormApproveId = (string)p_objSource.GetType().InvokeMember(
                        "FormApproveId",
                        BindingFlags.GetProperty,
                        null,
                        p_objSource,
                        null);
                }
            }
            else if (p_intEvent == FormEngine.CommonBase.FormEngineEvent.EVENT_FM_DYNAMIC_PHASE_ERROR)
            {
                // The source must be a FormApprove here, since it is cast without a check; subject
                // and body are resource texts in the system default language.
                var cultureId = SydaDor.GAIA.CCM.Current.GlobalizationEntry.DefaultLanguage;
                var formKind = ((FormEngine.DataAccess.FormApprove)p_objSource).FormKind;
                var formNo = ((FormEngine.DataAccess.FormApprove)p_objSource).FormNo.ToString();
                var phaseId = ((FormEngine.DataAccess.FormApprove)p_objSource).PhaseId;
                var subject = SydaDor.GAIA.Infrastructure.Res.Get(30008001, cultureId);
                var msg = SydaDor.GAIA.Infrastructure.Res.Get(30008002, cultureId);
                var notice = new FunctionNotice();
                notice.FunctionMailSend("SYSTEM", subject, msg);
                // Returning here means this event gets no engine mail through SendMail.
                return;
            }

            SendMail(p_intEvent, m_strFormKind, m_intFormNo, strFormApproveId);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        private void SendMail(int p_intEvent, string p_strFormKind, int p_intFormNo, string p_strFormApproveId)
        {
            // Example log text: " FormKind:X, \t FormNo:5, \t ApproveID:, \t Event:3, \t".
            string strDescription = " FormKind:" + p_strFormKind + ", \t";
            strDescription += " FormNo:" + p_intFormNo + ", \t";
            strDescription += " ApproveID:" + p_strFormApproveId + ", \t";
            strDescription += " Event:" + p_intEvent + ", \t";

            BPMLogHelper.Info(BPMSubModule.FormEngine, GetType().FullName, SydaDor.GAIA.IdHelper.New(), strDescription);

            Info objInfoEngine = new Info();
            objInfoEngine.CreateEngineMail(p_intEvent, p_strFormKind, p_intFormNo, p_strFormApproveId);
        }
    }
}
