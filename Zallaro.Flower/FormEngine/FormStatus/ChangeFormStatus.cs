/*
 * Keeps a form header's FormStatus in step with events from the form engine and passes the
 * resulting status-change events to its own observers. It is both an observer, through Update, and
 * an observable; the constructor registers the status extend manager as its observer. Activation
 * events move a saved form to waiting approval and later groups to under approval. Finish events
 * handle rejection and pick the next status. The no-record event either completes the form or,
 * while a sub-flow join is pending, stores a paused status. Two fields carry state between calls:
 * the last finished approval value and the serial of the group that moved the form out of SAVE.
 */
using System;
using System.Reflection;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.FormEngine.DataAccess;

using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.FormInterface;

namespace Zallaro.Flower.FormEngine.FormStatus
{
    /// <summary>
    /// 改变表单头的状态
    /// </summary>
    class ChangeFormStatus : Observerable, IObserver
    {
        #region Public Property
        /// <summary>
        /// 表单头
        /// </summary>
        public FormHeader m_objFormHeader;

        /// <summary>
        /// 表单状态扩充管理器
        /// </summary>
        private FormStatusExtendManager m_objStatusExtendManager;

        #endregion
        #region Private Data


        /// <summary>
        /// Set by each finish event; while it is "N", activation events leave the status alone.
        /// </summary>
        private string strCurrentAppValue;
        /// <summary>
        /// Writes the paused status straight to storage when a sub-flow join is pending.
        /// </summary>
        private IFmFormHeader m_fmFormHeader = new FmFormHeader();
        /// <summary>
        /// Used to ask whether the form kind has a sub-flow join.
        /// </summary>
        private IFmFormSubflowJoin m_fmFormSubflowJoin = new FmFormSubflowJoin();

        #endregion

        #region Constructor

        /// <summary>
        /// 初始化
        /// </summary>
        public ChangeFormStatus()
        {
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="p_objFormHeader">表单头</param>
        /// <param name="p_listFormApprove">审批记录</param>
        /// <param name="p_objStatusExtendManager">状态扩充管理器</param>
        public ChangeFormStatus(FormHeader p_objFormHeader,
            FormApproveList p_listFormApprove, FormStatusExtendManager p_objStatusExtendManager)
        {
            this.m_objFormHeader = p_objFormHeader;
            this.m_objStatusExtendManager = p_objStatusExtendManager;

            // Every event raised here through NotifyObserver reaches the extend manager.
            AddObserver(m_objStatusExtendManager);
        }
        #endregion

        /// <summary>
        /// Starts at -100 and is set only when a saved form moves to WAITING_APPROVE; the
        /// same-group check on activation compares against it.
        /// </summary>
        private int m_LastAppSerial = -100;
        /// <summary>
        /// 响应观察者
        /// </summary>
        /// <param name="p_intEvent"></param>
        /// <param name="p_objSource"></param>
        public void Update(int p_intEvent, object p_objSource, object caller)
        {
            // Without a header or a source object, every event is ignored; ActiveApproveManager
            // passes the form header as the source of the no-record event, so that event gets past
            // this check.
            if (m_objFormHeader == null)
                return;

            if (p_objSource == null)
                return;            
            //六. 激活审核节点
            if (p_intEvent == FormEngineEvent.EVENT_FM_APPROVE_ACTIVE && p_objSource is FormApprove)
            {
                FormApprove objFormApprove = (FormApprove)p_objSource;
                if (strCurrentAppValue == "N")
                {
                    return;
                }

                //审核记录的类型
                string approveType = (string)p_objSource.GetType().InvokeMember("ApproveType",
                        BindingFlags.GetProperty, null, p_objSource, null);
                //当前审核记录序列
                int approveSerial = (int)p_objSource.GetType().InvokeMember("ApproveSerial",
                        BindingFlags.GetProperty, null, p_objSource, null);

                // A dispatch-type ("D") activation sets WAITING_PROCESS; the "A"/"M" checks below
                // do not apply to it.
                if (approveType == "D")
                {
                    m_objFormHeader.FormStatus = FMFormStatus.WAITING_PROCESS;
                }
                // Example: a saved form activates serial 1 and moves to WAITING_APPROVE with
                // m_LastAppSerial 1; a second serial 1 record then leaves the status unchanged and
                // returns, while a serial 2 record moves the form to UNDER_APPROVE.
                if (approveType == "A" || approveType == "M")
                {
                    //如果表单状态为等待审核且审核记录为同一组，则不改变表单状态
                    if ((m_objFormHeader.FormStatus == FMFormStatus.WAITING_APPROVE)
                    && approveSerial == m_LastAppSerial)
                    {
                        m_objFormHeader.FormStatus = FMFormStatus.WAITING_APPROVE;
                        return;
                    }
                }
                if (approveType == "A" || approveType == "M")
                {
                    //如果表单状态不为暂存且不是第一组审核记录，则状态改为审批中
                    if (m_objFormHeader.FormStatus != FMFormStatus.SAVE && approveSerial != 1)
                    {
                        // Serial 1 never moves the form to UNDER_APPROVE here, so the first group
                        // of a form that is not in SAVE keeps its current status.
                        m_objFormHeader.FormStatus = FMFormStatus.UNDER_APPROVE;
                    }
                }
                if (approveType == "A" || approveType == "M")
                {
                    //表单状态是暂存，则把表单状态改为等待审批，同时触发通知事件
                    if (m_objFormHeader.FormStatus == FMFormStatus.SAVE)
                    {
                        // Reached only from SAVE, so the waiting-approval event fires once per
                        // save; only this event carries the applicant.
                        m_objFormHeader.FormStatus = FMFormStatus.WAITING_APPROVE;
                        //表单状态为等待审批
                        FormStatusEventArgs args = new FormStatusEventArgs();
                        args.FormKind = objFormApprove.FormKind;
                        args.FormNo = objFormApprove.FormNo;
                        args.Applyer = m_objFormHeader.Applyer;
                        NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_WAITING_APPROVE, args);
                        // Records the group that caused the move, so later records of the same
                        // group are recognised by the check above.
                        m_LastAppSerial = approveSerial;
                    }
                }
            }
            //七. 完成审核节点
            if (p_intEvent == FormEngineEvent.EVENT_FM_APPROVE_FINISH
                && p_objSource is FormApprove)
            {
                // The value is read by reflection from the same object that is cast on the next
                // line.
                string approveValue = (string)p_objSource.GetType().InvokeMember("ApproveValue",
                        BindingFlags.GetProperty, null, p_objSource, new object[] { });
                FormApprove objFormApprove = (FormApprove)p_objSource;

                // Stored before the checks so that, after a rejection, activation events stop and
                // the lower REJECTED branch is skipped.
                strCurrentAppValue = approveValue;
                //拒绝，表单状态为“已拒绝”
                if (approveValue == "N")
                {
                    // A rejection from UNDER_APPROVE, WAITING_APPROVE or PAUSE gives REJECTED and
                    // raises the rejected event.
                    if (m_objFormHeader.FormStatus == FMFormStatus.UNDER_APPROVE ||
                        m_objFormHeader.FormStatus == FMFormStatus.WAITING_APPROVE ||
                        m_objFormHeader.FormStatus == FMFormStatus.PAUSE
                        )
                    {
                        m_objFormHeader.FormStatus = FMFormStatus.REJECTED;

                        FormStatusEventArgs args = new FormStatusEventArgs();
                        args.FormKind = objFormApprove.FormKind;
                        args.FormNo = objFormApprove.FormNo;
                        NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_REJECTED, args);
                    }

                    //分派拒绝，处理状态为已拒接
                    if (m_objFormHeader.FormStatus == FMFormStatus.WAITING_PROCESS)
                    {
                        // Only a form that was already WAITING_PROCESS gets here. A dispatch-type
                        // record's rejection gives REFUSE with no event; any other type gives
                        // REJECTED with the event.
                        string approveType = objFormApprove.ApproveType;
                        if (approveType == "D")
                        {
                            m_objFormHeader.FormStatus = FMFormStatus.REFUSE;
                        }
                        else
                        {
                            m_objFormHeader.FormStatus = FMFormStatus.REJECTED;

                            FormStatusEventArgs args = new FormStatusEventArgs();
                            args.FormKind = objFormApprove.FormKind;
                            args.FormNo = objFormApprove.FormNo;
                            NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_REJECTED, args);
                        }
                    }
                }

                //表单状态为“待审核”
                if (m_objFormHeader.FormStatus == FMFormStatus.WAITING_APPROVE
                     || (m_objFormHeader.FormStatus == FMFormStatus.REJECTED
                         && strCurrentAppValue != "N")
                   )
                {

                    // Reached for a WAITING_APPROVE form after any value other than "N", or for a
                    // form left REJECTED by an earlier event. The record type chooses
                    // UNDER_APPROVE or WAITING_PROCESS; other types leave the status unchanged.
                    string approveType = (string)p_objSource.GetType().InvokeMember("ApproveType",
                                      BindingFlags.GetProperty, null, p_objSource, new object[] { });
                    //审核记录的审批类型是普通审批或人工审批,则表单状态为审批中
                    if (approveType == "A" || approveType == "M")
                    {
                        m_objFormHeader.FormStatus = FMFormStatus.UNDER_APPROVE;
                    }
                    //审批类型是分派处理，则表单状态为“等待处理”
                    if (approveType == "D")
                    {
                        m_objFormHeader.FormStatus = FMFormStatus.WAITING_PROCESS;
                    }
                }
            }

            //判断审核节点结束后，是否需要确认表单办理完成
            if (p_intEvent == FormEngineEvent.EVENT_FM_NO_RECORD_APPROVE_TO_ACTIVE)
            {
                //办理中并且没有新的审核节点时需要判断此时表单是否应该就办理完成了
                if (m_objFormHeader.FormStatus == FMFormStatus.UNDER_APPROVE
                    || m_objFormHeader.FormStatus == FMFormStatus.WAITING_PROCESS
                    || m_objFormHeader.FormStatus == FMFormStatus.SAVE)
                {
                    // Only UNDER_APPROVE, WAITING_PROCESS or SAVE forms are judged. canFinish
                    // stays false when the form kind has no sub-flow join, so such a form
                    // completes directly.
                    bool canFinish = false;//表单是否可以完成

                    //判断分支流程时候符合条件
                    bool isJoinSubflow = m_fmFormSubflowJoin.ExistJoinSubFlow(m_objFormHeader.FormKind, false, true);
                    if (isJoinSubflow)
                    {
                        var param = new SubflowParamModel();
                        param.FormKind = m_objFormHeader.FormKind;
                        param.FormNo = m_objFormHeader.FormNo;

                        var subflowInterface = SubflowFactory.Create(m_objFormHeader.FormKind, true);
                        // A true result means the main flow must wait for the join, so the paused
                        // status is stored instead of completing.
                        canFinish = subflowInterface.CheckWaitJoinConditionByMain(param, null, false, RelativeStatusType.All, false);
                    }

                    if (canFinish)
                    {
                        // The pause (ActiveRecord) goes straight to storage and does not update
                        // m_objFormHeader.FormStatus, and no event is raised.
                        m_fmFormHeader.ChangeFormStatus(m_objFormHeader.FormKind, m_objFormHeader.FormNo, FormStatusType.ActiveRecord.ToString());
                    }
                    else
                    {
                        // Otherwise the form becomes ACCOMPLISH_PROCESS and the accomplish event
                        // is passed on to the observers.
                        m_objFormHeader.FormStatus = FMFormStatus.ACCOMPLISH_PROCESS;

                        //处理已完成
                        FormStatusEventArgs args = new FormStatusEventArgs();
                        args.FormKind = m_objFormHeader.FormKind;
                        args.FormNo = m_objFormHeader.FormNo;
                        NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_ACCOMPLISH_PROCESS, args);
                    }
                }
            }

            //暂存时状态改变为已保存
            if (p_intEvent == FormEngineEvent.EVENT_FORM_STATUS_SAVE)
            {
                // The save event is forwarded with only the form kind and number; the header
                // status is not changed here.
                FormStatusEventArgs args = new FormStatusEventArgs();
                args.FormKind = m_objFormHeader.FormKind;
                args.FormNo = m_objFormHeader.FormNo;
                NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_SAVE, args);
            }

        }
    }
}
