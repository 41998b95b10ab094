/*
 * Records form status changes reported through Update as pending status/event pairs. For the
 * waiting-approve and save events it also runs the form kind's "AppliedAction" or
 * "AfterSaveAction" application action through DynamicInvoke. The parameterless CallStatusNotifySP
 * drains the pending list: it runs the stored procedure configured for each pair's form kind and
 * status name, then clears the list. The two-argument overload runs one status straight away and
 * leaves the list alone. A failed procedure is logged, except for SQL state 125, and rethrown with
 * a message that may be localized.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Domain;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.Infrastructure;

using System.Data.SqlClient;
using SydaDor.GAIA.BPM.DomainCore;

using Zallaro.Flower.FormEngine.CommonBase;
using FMFormStatus = Zallaro.Flower.FormEngine.CommonBase.FMFormStatus;

namespace Zallaro.Flower.FormEngine.FormStatus
{
    /// <summary>
    /// Queued statuses take effect only when a caller later invokes CallStatusNotifySP() on the
    /// same instance.
    /// </summary>
    class FormStatusExtendManager : IObserver 
    {
        /// <summary>
        /// Serves both to look up the procedure name and to execute it; the parameterless
        /// constructor creates an FmFormConfigSp, the other takes one from the caller.
        /// </summary>
        private IFmFormConfigSp _fmFormConfigSp;

        public FormStatusExtendManager()
        {
            _fmFormConfigSp = new FmFormConfigSp();
        }

        public FormStatusExtendManager(IFmFormConfigSp fmFormConfigSp)
        {
            _fmFormConfigSp = fmFormConfigSp;
        }

        #region IObserver Members

        /// <summary>
        /// Shared between Update and the parameterless CallStatusNotifySP; it keeps growing across
        /// Update calls until a successful drain clears it.
        /// </summary>
        List<SpParameter> m_StatusList = new List<SpParameter>();
        
        public void Update(int p_intEvent, object p_objSource, object caller)
        {
            if (p_objSource == null)
                return;

            // Any source that is not a FormStatusEventArgs makes this cast throw
            // InvalidCastException.
            FormStatusEventArgs formEventArgs = (FormStatusEventArgs)p_objSource;

            // Event codes not matched by this chain are ignored without queuing anything.
            if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_WAITING_APPROVE)
            {
                m_StatusList.Add(new SpParameter()
                    {
                        FormStatus = FMFormStatus.WAITING_APPROVE,
                        EventArgs = formEventArgs
                    });

                string formKind = formEventArgs.FormKind;
                int intFormNo = formEventArgs.FormNo;
                string empID = formEventArgs.Applyer;
                object[] actParams = new object[] { formKind, intFormNo, empID };
                System.Collections.ArrayList actOutputs = new System.Collections.ArrayList();
                // The outputs are not inspected here, so handler messages for this event are
                // dropped.
                DynamicInvoke.InvokeApplicationAction(formKind, intFormNo, actParams, "AppliedAction", true, out actOutputs, "");
            }
            else if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_RECALL)
            {
                m_StatusList.Add(new SpParameter()
                {
                    FormStatus = FMFormStatus.RECALL,
                    EventArgs = formEventArgs
                });
            }
            else if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_REJECTED)
            {
                m_StatusList.Add(new SpParameter()
                {
                    FormStatus = FMFormStatus.REJECTED,
                    EventArgs = formEventArgs
                });
            }
            else if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_ACCOMPLISH_PROCESS)
            {
                m_StatusList.Add(new SpParameter()
                {
                    FormStatus = FMFormStatus.ACCOMPLISH_PROCESS,
                    EventArgs = formEventArgs
                });
            }
            else if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_SAVE)
            {
                m_StatusList.Add(new SpParameter()
                {
                    FormStatus = FMFormStatus.SAVE,
                    EventArgs = formEventArgs
                });

                string msg = "";

                string formKind = formEventArgs.FormKind;
                int intFormNo = formEventArgs.FormNo;
                // The third argument is empty here, where the waiting-approve branch passes the
                // applicant.
                object[] actParams = new object[] { formKind, intFormNo, string.Empty };
                System.Collections.ArrayList actOutputs = new System.Collections.ArrayList();

                DynamicInvoke.InvokeApplicationAction(formKind, intFormNo, actParams, "AfterSaveAction", true, out actOutputs, "");

                // A handler that returns false gives an object array whose first element is its
                // message (a null one makes ToString throw); a load or call failure gives the
                // error text itself.
                if (actOutputs.Count > 0)
                {
                    foreach (object output in actOutputs)
                    {
                        object message = output is object[] ? ((object[])output)[0] : output;
                        if (!string.IsNullOrWhiteSpace(message.ToString()))
                        {
                            // Messages are joined with no separator, so outputs "A" and "B" give
                            // "AB".
                            msg += message.ToString();
                        }
                    }
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    // The SAVE entry was queued above and stays in m_StatusList even when this
                    // throws.
                    throw new Exception(msg);
                }
            }

        }

        #endregion

        /// <summary>
        /// Runs one status through a temporary list, so the queued statuses are neither run nor
        /// cleared.
        /// </summary>
        public bool CallStatusNotifySP(FormStatusEventArgs eventArgs, string formStatus)
        {
            List<SpParameter> tmpList = new List<SpParameter>();

            tmpList.Add(new SpParameter()
            {
                FormStatus = formStatus,
                EventArgs = eventArgs
            });

            return CallStatusNotifySP(tmpList);
        }

        public bool CallStatusNotifySP()
        {
            bool result = CallStatusNotifySP(m_StatusList);

            // Reached only when no procedure threw; after an exception the queued pairs remain.
            m_StatusList.Clear();

            return result;
        }

        /// <summary>
        /// Returns the result of the last procedure executed, so false then true gives true; it
        /// returns true if nothing ran. An exception stops the loop, and later pairs are not
        /// executed.
        /// </summary>
        private bool CallStatusNotifySP(List<SpParameter> statusSPList)
        {
            bool result = true;

            string SpName = string.Empty;
            string FormKind = string.Empty;
            int FormNo = 0;
            string FormStatus = string.Empty;

            foreach (SpParameter spPara in statusSPList)
            {
                FormKind = spPara.EventArgs.FormKind;
                FormNo = spPara.EventArgs.FormNo;
                FormStatus = spPara.FormStatus;

                
                // Takes the first config row whose ItemName equals the status string; with no row,
                // or an empty ItemValue, the pair is skipped.
                FmFormConfigSpEntity spEntity = _fmFormConfigSp.Query(p => p.FormKind == FormKind && p.ItemName == FormStatus, null).FirstOrDefault();
                if (spEntity != null)
                {
                    SpName = spEntity.ItemValue;
                    if (!string.IsNullOrEmpty(SpName))
                    {
                        string formDetail = string.Format("FormKind:{0}, FormNo:{1}, ActionType:StatusAction, Status:{2}, SPName:{3}.", FormKind, FormNo, FormStatus, SpName);
                        string logMessage = string.Format("Before execute the method(ExecStatusActionSP)! {0}", formDetail);
                        BPMLogHelper.Info(BPMSubModule.ActionType, "ActionType", IdHelper.New(), logMessage);

                        try
                        {
                            result = _fmFormConfigSp.ExecStatusActionSP(SpName, FormKind, FormNo, FormStatus);
                        }
                        catch (Exception ex)
                        {
                            bool shouldLog = true;

                            // State 125 only suppresses the log entry; the exception is still
                            // rethrown below.
                            if (ex is SqlException)
                                shouldLog = (((SqlException)ex).State == 125) ? false : true;

                            if (shouldLog)
                            {
                                logMessage = string.Format("Execute the method(ExecStatusActionSP) failed. {0}. ErrorMessage: {1}", formDetail, ex.ToString());
                                BPMLogHelper.Error(BPMSubModule.ActionType, "ExecStatusActionSP", IdHelper.New(), logMessage);
                            }

                            result = false;
                            Guid outResult = Guid.Empty;
                            // A message that parses as a GUID is used as a runtime resource key in
                            // the current principal's culture; any other message is passed on as
                            // is, with the original exception as inner.
                            Guid.TryParse(ex.Message, out outResult);
                            string errorMsg = ex.Message;
                            if (outResult != Guid.Empty)
                            {
                                errorMsg = Res.GetRuntime(string.Empty, outResult.ToString(), SecurityHelper.GetCurrentPrincipal().CultureCode);
                            }
                            throw new Exception(errorMsg, ex);
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Pairs a status name with the event that produced it, for the procedure lookup.
        /// </summary>
        private class SpParameter
        {
            internal string FormStatus { get; set; }

            internal FormStatusEventArgs EventArgs { get; set; }
        }

    }
}
