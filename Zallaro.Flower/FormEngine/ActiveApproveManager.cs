/*
 * Moves one form's approval flow forward by repeatedly choosing and advancing approval records
 * held in the engine's FormApproveList until none is eligible. ActiveFormApprove first resolves
 * approvers for dynamic phases whose record IDs are read from storage. It then loops:
 * IsHaveApproveToActive decides whether to go on, GetNextWaitingActiveApprove picks the record,
 * and that record is dynamically assigned, manually approved or activated, depending on its status
 * and type. The list is reloaded after every change because both selection methods read it and
 * must see the new statuses. When the loop ends with no record in status "U", observers get
 * EVENT_FM_NO_RECORD_APPROVE_TO_ACTIVE with the form header, and ChangeFormStatus uses that event
 * to decide whether the form completes or pauses.
 */
using System;
using System.Linq;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.FormEngine.DataAccess;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.FormInterface;

namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 审核流程管理器
    /// </summary>
    class ActiveApproveManager
    {

        #region Constructor

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="engine">流程引擎</param>
        internal ActiveApproveManager(KernelEngine engine)
        {
            // The engine is the shared state here: its FormApproveList, LastApproveValue, FormKind
            // and FormNo are read, and its methods do assignment, manual approval and event
            // notification.
            m_Engine = engine;
            // Used only to read the record IDs of dynamic phases.
            m_FormApproveDal = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
            // Used by CheckMainflowPause to ask whether the form kind has a sub-flow join to wait
            // on.
            m_fmFormSubflowJoin = new FmFormSubflowJoin();
        }

        #endregion

        #region Public Method
        /// <summary>
        /// 循环激活符合激活条件的审核人员
        /// </summary>
        /// <returns></returns>
        internal bool ActiveFormApprove(bool isCheckMainflowPause = true)    //isCheckMainflowPause--判断分支流程是否挂起以及等待汇合,主流程是否暂停自动激活
        {
            //表单处于拒绝状态时不自动激活后续的流程
            if (m_Engine.LastApproveValue == "N")
            {
                // A last approval value of "N" stops all automatic activation; this is the only
                // path that returns false.
                return false;
            }
            //流程动态阶段解析
            ParseDynamicOnPhaseComplete();
            //循环激活符合激活条件的审核人员
            while (IsHaveApproveToActive())
            {
                // GetNextWaitingActiveApprove applies the group rule of IsHaveApproveToActive, so
                // while a record is under approval only its own group is picked.
                FormApprove formApprove = GetNextWaitingActiveApprove();
                if (formApprove == null)
                {
                    break;
                }

                // A record still in status "D" gets its approvers resolved first. The reload lets
                // the next pass see the status DynamicAssignAndCheck left behind, and continue
                // restarts selection instead of activating the record in the same pass.
                if (formApprove.ApproveStatus == "D")
                {
                    m_Engine.DynamicAssignAndCheck(formApprove);
                    m_Engine.FormApproveList.Reload();
                    continue;
                }

                //如果审核记录状态是人工审批
                if (formApprove.ApproveType == "M")
                {
                    // Checked before the "W" branch, so any record of type "M" that is not in
                    // status "D" goes to manual approval and never through ActiveApproveRecord.
                    m_Engine.ApproveManualApprove(formApprove);
                    m_Engine.FormApproveList.Reload();
                    continue;
                }
                if (formApprove.ApproveStatus == "W")
                {
                    bool isPass = false;
                    // When isCheckMainflowPause is false, the sub-flow join check is skipped and
                    // the record is activated directly. CheckMainflowPause either returns true or
                    // throws, so whenever the check runs and returns, activation follows.
                    if (isCheckMainflowPause)
                    {
                        isPass = (CheckMainflowPause(formApprove));    
                    }
                    
                    if (!isCheckMainflowPause || isPass)
                    {
                        // 激活符合条件审核记录
                        formApprove.ActiveApproveRecord();
                        // 重新载入流程中所有的审核记录
                        m_Engine.FormApproveList.Reload();

                        // 触发流程引擎中的激活审核记录事件
                        m_Engine.NotifyObserver(FormEngineEvent.EVENT_FM_APPROVE_ACTIVE, formApprove);
                    }
                }
            }
            //判断是否存在审核中的审核记录
            if (!m_Engine.FormApproveList.FormApproves.Exists(p => p.ApproveStatus == "U"))
            {
                // Raised only when no record is in status "U" after the loop; the source is the
                // header, not a record.
                m_Engine.NotifyObserver(FormEngineEvent.EVENT_FM_NO_RECORD_APPROVE_TO_ACTIVE,
                                        m_Engine.FormHeader);
            }

            return true;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 获取下一个等待执行（待激活）的节点
        /// </summary>
        /// <returns></returns>
        private FormApprove GetNextWaitingActiveApprove()
        {
            // With a record in status "U", only status "W" records sharing its ApproveSerial
            // qualify; otherwise the first record in list order with status "W" or "D" wins.
            // Example: with serial 2 in "U" and records [serial 3 "W", serial 2 "W"], the serial 2
            // record is returned even though it comes later.
            FormApprove underApproveRecord = m_Engine.FormApproveList.FormApproves.FirstOrDefault(p => p.ApproveStatus == "U");
            FormApprove objFirstWaitingApprove = null;
            for (int i = 0; i < m_Engine.FormApproveList.Count; i++)
            {
                objFirstWaitingApprove = m_Engine.FormApproveList[i];
                if (objFirstWaitingApprove != null
                    && (underApproveRecord == null
                        || (objFirstWaitingApprove.ApproveSerial == underApproveRecord.ApproveSerial
                            && objFirstWaitingApprove.ApproveStatus == "W"))
                    && (objFirstWaitingApprove.ApproveStatus == "W"
                        || objFirstWaitingApprove.ApproveStatus == "D"))
                {
                    break;
                }
            }
            return objFirstWaitingApprove;
        }

        /// <summary>
        /// 是否存在等待激活的审核记录
        /// </summary>
        /// <returns></returns>
        private bool IsHaveApproveToActive()
        {
            //1、没有审核中的人，当前还有下一个待活的（待分派、待审批）的流程节点，都可以激活
            //2、有审核中的人员，当前下一个节点与审核中的节点需要满足过滤组（ApproveSerial）相同，且激活状态为（待审批）的可立即激活审核
            //3、当前存在阶段汇签节点未完成不可激活
            bool hasUnderChecking = false;
            bool nextSerialIsWaiting = false;
            bool isExitsToActive = false;

            // Example: serial 2 in "U" plus another serial 2 in "W" gives true; serial 2 in "U"
            // with only serial 3 in "W" gives false, so the next group waits until the current one
            // leaves "U".
            FormApprove underApproveRecord = m_Engine.FormApproveList.FormApproves.FirstOrDefault(p => p.ApproveStatus == "U");
            if (underApproveRecord != null)
            {
                hasUnderChecking = true;
                nextSerialIsWaiting = m_Engine.FormApproveList.FormApproves.Where(p => p.ApproveSerial == underApproveRecord.ApproveSerial).Any(p => p.ApproveStatus == "W");
            }

            // True for any "W" or "D" record anywhere; the group rule above has already ruled out
            // the blocked case.
            isExitsToActive = m_Engine.FormApproveList.FormApproves.Exists(p => p.ApproveStatus == "W"
                                      || p.ApproveStatus == "D");

            if (hasUnderChecking && !nextSerialIsWaiting)
            {
                return false;
            }

            if (!isExitsToActive)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 解析动态阶段节点中所设置的审批人
        /// </summary>
        /// <returns></returns>
        private bool ParseDynamicOnPhaseComplete()
        {

            // IDs that are not found in the list, or whose record is no longer in status "D", are
            // skipped. ActiveFormApprove ignores the true result.
            System.Collections.Generic.List<string> dynamicApproves = GetDynamicApproveOnPhaseComplete();

            foreach (var formApproveId in dynamicApproves)
            {
                var formApprove = m_Engine.FormApproveList.Get(formApproveId);
                if (formApprove != null && formApprove.ApproveStatus == "D")
                {
                    m_Engine.DynamicAssignAndCheck(formApprove);
                }
            }
            return true;
        }

        /// <summary>
        /// 获取动态阶段节点中待解析审批人的审核记录编号
        /// </summary>
        /// <returns></returns>
        private System.Collections.Generic.List<string> GetDynamicApproveOnPhaseComplete()
        {
            // A null DataSet or one with no tables gives an empty list; each row's FORM_APPROVE_ID
            // becomes one string ID.
            System.Data.DataSet ds = m_FormApproveDal.GetDynamicPhase(m_Engine.FormKind, m_Engine.FormNo);
            System.Collections.Generic.List<string> dynamicApproves = new System.Collections.Generic.List<string>();
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                {
                    dynamicApproves.Add(dr["FORM_APPROVE_ID"].ToString());
                }
            }
            return dynamicApproves;
        }

        /// <summary>
        /// 检查挂起主流程，合并分支流程
        /// </summary>
        /// <param name="formApprove"></param>
        /// <returns></returns>
        private bool CheckMainflowPause(FormApprove formApprove)
        {
            //分支流程等待条件判断，若通过则流程结束
            if (m_fmFormSubflowJoin.ExistJoinSubFlow(formApprove.FormKind, false, true))
            {
                // Runs only when the form kind has a sub-flow join; the parameters copy the
                // record's identity, value, content and approver for the join check.
                var param = new SubflowParamModel();
                param.FormKind = formApprove.FormKind;
                param.FormNo = formApprove.FormNo;
                param.FormApproveId = formApprove.FormApproveId;
                param.ApproveValue = formApprove.ApproveValue;
                param.ApproveContent = formApprove.ApproveContent;
                param.Approver = formApprove.ApproveEmpId;

                var subflowInterface = SubflowFactory.Create(formApprove.FormKind, true);
                if (subflowInterface.CheckWaitJoinConditionByMain(param, null, true, RelativeStatusType.All, true))
                {
                    // While the sub-flows' join is still pending, the main flow pauses by throwing
                    // an exception whose message is the ActiveRecord status text. Callers must
                    // catch it and treat it as a pause, not as an error.
                    throw new System.Exception(FormStatusType.ActiveRecord.ToString());
                }
            }
            // Reached when there is no join or the join is not pending, so callers see either true
            // or an exception, never false.
            return true;
        }
        #endregion

        #region Private Data
        private Zallaro.Flower.DataAccessLayer.Engine.FormApprove m_FormApproveDal;
        private KernelEngine m_Engine;
        private IFmFormSubflowJoin m_fmFormSubflowJoin;
        #endregion
    }
}
