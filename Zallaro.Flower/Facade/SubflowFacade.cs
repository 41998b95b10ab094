/*
 * Coordinates child workflows attached to a main approval form. It checks and evaluates start
 * conditions, creates child forms and copies mapped fields into them with generated SQL, and
 * evaluates join rules that decide whether the main form continues or is aborted by its children.
 * It also passes withdraw and reject actions from a main form down to its children as recalls,
 * rejections or mails. Definition and instance rows go through the injected domain interfaces,
 * while form creation, recall and activation go through the engine facade and KernelEngine.
 * StartSubflow runs MappingData, records each created child, then syncs custom-form data, and
 * JoinSubflow tests abort rules before continue rules. Mapping and applicant-resolution failures
 * are logged and mailed through WriteErrorLog rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Zallaro.Flower.DataAccessLayer.Admin;
using Zallaro.Flower.DataAccessLayer.ApproveModel;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.SystemFramework;
using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Common;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.BPM.Model;
using Zallaro.Flower.FormEngine;
using System.Linq;
using SydaDor.GAIA.Infrastructure;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// 子流程控制
    /// </summary>
    public class SubflowFacade : ISubflow
    {
        #region define
        /// <summary>
        /// Form creation, recall and approval activation go through this instance. Neither
        /// constructor replaces it, so the injecting constructor also uses the engine facade built
        /// here.
        /// </summary>
        private EngineFacade _engineFacade = new EngineFacade();
        /// <summary>
        /// Sends the withdraw and reject mails to child applicants and the error notification mails
        /// from WriteErrorLog. Like the engine facade, it is always built here and never injected.
        /// </summary>
        private InfoFacade _infoFacade = new InfoFacade();
        private IFmFormHeader _fmFormHeader;
        private IFmFormApprove _fmFormApprove;
        private IFmFormList _fmFormList;
        private IFmFormSubflow _fmFormSubflow;
        private IFmFormSubflowJoin _fmFormSubflowJoin;
        private IFmFormSubflowInstance _fmFormSubflowInstance;
        private IFmFormSubflowJoinInstance _fmFormSubflowJoinInstance;
        private IFmFormSubflowMapping _fmFormSubflowMapping;
        /// <summary>
        /// Holds the children from the latest CheckWithdrawSubflow call that are in Finished
        /// status, then a copy carrying form names. It is null until that method runs or the
        /// property is set.
        /// </summary>
        private ICollection<FormListInfo> _subAPFormList;
        /// <summary>
        /// Collects the child forms created during one start mapping. MappingStartSubflowData
        /// resets it and CreateNewSubflowForm appends to it, so within one call the reset must come
        /// before any creation.
        /// </summary>
        private ICollection<FormSubflowInstance> _formSubflowInstanceList;
        #endregion

        #region constructor
        /// <summary>
        /// Builds each domain object itself. The engine and info facades come from the field
        /// initializers, not from here.
        /// </summary>
        public SubflowFacade()
        {
            _fmFormList = new FmFormList();
            _fmFormHeader = new SydaDor.GAIA.BPM.DomainCore.FmFormHeader();
            _fmFormApprove = new FmFormApprove();
            _fmFormSubflow = new FmFormSubflow();
            _fmFormSubflowJoin = new FmFormSubflowJoin();
            _fmFormSubflowInstance = new FmFormSubflowInstance();
            _fmFormSubflowJoinInstance = new FmFormSubflowJoinInstance();
            _fmFormSubflowMapping = new FmFormSubflowMapping();
        }


        /// <summary>
        /// Every dependency is stored as passed, with no null checks, so a null argument shows up
        /// only when the matching member is first used.
        /// </summary>
        public SubflowFacade(
            IFmFormList fmFormList,
            IFmFormHeader fmFormHeader,
            IFmFormApprove fmFormApprove,
            IFmFormSubflow fmFormSubflow,
            IFmFormSubflowJoin fmFormSubflowJoin,
            IFmFormSubflowInstance fmFormSubflowInstance,
            IFmFormSubflowJoinInstance fmFormSubflowJoinInstance,
            IFmFormSubflowMapping fmFormSubflowMapping
            )
        {
            _fmFormList = fmFormList;
            _fmFormHeader = fmFormHeader;
            _fmFormApprove = fmFormApprove;
            _fmFormSubflow = fmFormSubflow;
            _fmFormSubflowJoin = fmFormSubflowJoin;
            _fmFormSubflowInstance = fmFormSubflowInstance;
            _fmFormSubflowJoinInstance = fmFormSubflowJoinInstance;
            _fmFormSubflowMapping = fmFormSubflowMapping;
        }
        #endregion

        #region Public
        /// <summary>
        /// CheckWithdrawSubflow fills this with the finished child forms. Each entry carries kind
        /// and number, plus the display name when the form list knows the kind.
        /// </summary>
        public ICollection<FormListInfo> SubAPFormList
        {
            get { return _subAPFormList; }
            set { _subAPFormList = value; }
        }

        /// <summary>
        /// 判断是否存在启动条件
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <returns></returns>
        public bool ExistStartCondition(SubflowParamModel paramModel)
        {
            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;
            // The muid read from the main form's header is the key that every definition lookup in
            // this class uses, together with form kind and phase.
            string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
            // Without an approve id the phase is the empty string, so the definition lookup below
            // asks for the definition stored under no phase.
            string mainFormPhaseId = string.IsNullOrWhiteSpace(mainFormApproveId) ? string.Empty : _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);

            FmFormSubflowEntity fmFormSubflowEntity = _fmFormSubflow.Get(mainFormKind, mainFormPhaseId, muid);
            // Only tests that a definition exists and that its start expression is not blank. The
            // expression is not evaluated here; CheckStartCondition does that.
            return (fmFormSubflowEntity != null && !string.IsNullOrWhiteSpace(fmFormSubflowEntity.StartConditionExps));
        }

        /// <summary>
        /// 是否满足启动条件
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <returns></returns>
        public bool CheckStartCondition(SubflowParamModel paramModel)
        {
            // Stays false when no subflow definition matches the main form's kind, phase and muid.
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;
            string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
            string mainFormPhaseId = string.IsNullOrWhiteSpace(mainFormApproveId) ? string.Empty : _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);

            FmFormSubflowEntity fmFormSubflowEntity = _fmFormSubflow.Get(mainFormKind, mainFormPhaseId, muid);
            if (fmFormSubflowEntity != null)
            {
                // ConditionAdapter is bound to the main form's kind, number and muid and parses
                // the definition's start expression against that form. The expression is handed
                // over as it is stored, so a blank one gives whatever ConditionParse returns for
                // it.
                ConditionAdapter conditionAdapter = new ConditionAdapter(mainFormKind, mainFormNo, muid);
                result = conditionAdapter.ConditionParse(fmFormSubflowEntity.StartConditionExps);
            }
            return result;
        }

        /// <summary>
        /// 启动子流程：创建子流程单据（申请人由GetApplyer解析）并映射数据，记录后再同步自定义表单数据
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <returns>创建了子流程单据时为true；否则主流程不继续</returns>
        public bool StartSubflow(SubflowParamModel paramModel)
        {
            // The start mapping leaves the last detail row's item number on paramModel.
            int? itemNo = paramModel.ItemNo;
            // GetApplyer serves as the applicant resolver, but only on the start path. MappingData
            // sends a model whose IsJoinSubflow flag is set to the join mapping, which never calls
            // the delegate.
            ICollection<FormSubflowInstance> formSubflowInstances = MappingData(paramModel, GetApplyer);
            // A null list (the start mapping caught an exception) or an empty one ends here with
            // false. No instance rows are written and the custom-form sync does not run.
            if (formSubflowInstances.IsNullOrEmpty())
            {
                return false;
            }
            // The children are recorded with their join rules, so that the join, withdraw and
            // reject steps find them.
            string muid = _fmFormHeader.GetMuid(paramModel.FormKind, paramModel.FormNo);
            // Each created child is stored under the main form's muid, one row per child, in the
            // order the mapping produced them.
            foreach (FormSubflowInstance formSubflowInstance in formSubflowInstances)
            {
                _fmFormSubflowInstance.Add(formSubflowInstance, muid);
            }
            // 初始化、映射以及同步由主单据创建的子流程自定义表单的数据
            paramModel.ItemNo = itemNo;
            // The caller's item number was put back on the line above, so the sync sees it instead
            // of the last detail row's number or the null set by the single-form path. The sync's
            // boolean result is not checked, so once children are recorded this method returns
            // true even if the sync reports failure.
            MappingCustomInstanceData(paramModel);
            return true;
        }

        /// <summary>
        /// 是否满足会签条件（存在失败的或未满足条件的子流程由子流程主导，否则由主流程主导）
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <param name="relativeStatus">关系状态</param>
        /// <param name="isUpdateCheckResult">是否刷新检查结果</param>
        /// <returns></returns>
        public bool CheckJoinCondition(SubflowParamModel paramModel, RelativeStatusType relativeStatus = RelativeStatusType.All, bool isUpdateCheckResult = false)
        {
            // The check short-circuits: the main-side check runs only when the sub-side check is
            // false. It always uses the current phase, a status read from the header and no
            // check-result refresh, so isUpdateCheckResult reaches only the sub side.
            return (CheckJoinConditionBySub(paramModel, relativeStatus, isUpdateCheckResult) || CheckJoinConditionByMain(paramModel, null, true, relativeStatus));
        }

        #region Sub
        /// <summary>
        /// 是否满足会签条件（子流程）
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <param name="relativeStatus">关系状态</param>
        /// <param name="isUpdateCheckResult">是否刷新检查结果</param>
        /// <returns></returns>
        public bool CheckJoinConditionBySub(SubflowParamModel paramModel, RelativeStatusType relativeStatus = RelativeStatusType.All, bool isUpdateCheckResult = false)
        {
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // 提交或者加签或者减签之后当前记录已经为空
            string mainFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
            FormStatusType formStatusType = FormStatusType.Draft;
            // The parse result is not checked. A status that does not parse leaves the enum's
            // default value in formStatusType, and the three tests below treat that value like any
            // parsed one.
            Enum.TryParse<FormStatusType>(mainFormStatus, true, out formStatusType);
            bool isRejectedOrFinished = (formStatusType == FormStatusType.Finished || formStatusType == FormStatusType.Recalled || formStatusType == FormStatusType.Rejected);
            // IsLastApproverByPhase is asked only when there is an approve id. Without one, this
            // flag is false.
            bool isLastApprover = !string.IsNullOrWhiteSpace(mainFormApproveId) && _fmFormApprove.IsLastApproverByPhase(mainFormApproveId, true);
            bool isApproveFinish = _fmFormApprove.IsApproveFinish(mainFormKind, mainFormNo);
            // Nothing is queried and the result stays false unless one holds: the main form is
            // Finished, Recalled or Rejected, its approver is the last of the phase, or its
            // approvals are complete. Example: an Approving form whose approver is not last and
            // whose approvals are open returns false without reading any instance rows.
            if (isRejectedOrFinished || isLastApprover || isApproveFinish)
            {
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
                // The list holds the approval's own phase, plus the "ALL" marker when the status
                // is terminal or approvals are complete. Example: the last approver of phase P2 on
                // an Approving form gives ["P2"]; a Finished form with no approve id gives
                // ["ALL"].
                List<string> mainFormPhaseIdList = new List<string>();
                if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                {
                    string mainFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                    if (!string.IsNullOrWhiteSpace(mainFormPhaseId))
                    {
                        mainFormPhaseIdList.Add(mainFormPhaseId);
                    }
                }
                if (isRejectedOrFinished || isApproveFinish)
                {
                    mainFormPhaseIdList.Add("ALL");
                }

                // JoinSubflow asks for this refresh only on its abort check. The stored check
                // results for this main form, its phases and its status are then refreshed before
                // any join rule is read, and the later continue check reads what that refresh
                // left.
                if (isUpdateCheckResult)
                {
                    // 批量刷新检查结果为失败（fm_form_subflow_join_instance）
                    _fmFormSubflowJoinInstance.BatchUpdateCheckResult(true, null, -1, null, muid, mainFormKind, mainFormNo, mainFormPhaseIdList, mainFormStatus);
                }

                // 获取主流程单据会签子流程单据列表（通过fm_form_subflow_instance）
                ICollection<FmFormSubflowInstanceEntity> subflowInstanceList = _fmFormSubflowInstance.QueryEntities(mainFormKind, mainFormNo, muid, true, false, false, true);

                // With no instance rows for this form the result stays false.
                if (!subflowInstanceList.IsNullOrEmpty())
                {
                    foreach (FmFormSubflowInstanceEntity p in subflowInstanceList)
                    {
                        if (p != null)
                        {
                            // 子流程也要通过主流程通过阶段来关联
                            string subFormKind = p.MasterFormKind;
                            // Despite the sub names, these hold each row's master form. The join
                            // rules below are evaluated for that form's current phases.
                            int subFormNo = p.MasterFormNo;

                            // 判断主流程当前阶段是否为空或当前阶段下一阶段是否非正式单据
                            ICollection<string> subformPhaseIdList = _fmFormApprove.GetCurrentFormPhaseID(subFormKind, subFormNo, true, true);
                            // The looked-up form's phases get the empty phase in two cases. One is
                            // when none are returned. The other is when the empty phase is missing
                            // and either this form is Recalled or Rejected or the looked-up form
                            // has finished approving. Example: phases ["P3"] on a form whose
                            // approvals are complete become ["P3", ""].
                            if (subformPhaseIdList.IsNullOrEmpty() || (!subformPhaseIdList.Contains(string.Empty) && (formStatusType == FormStatusType.Recalled || formStatusType == FormStatusType.Rejected || _fmFormApprove.IsApproveFinish(subFormKind, subFormNo))))
                            {
                                subformPhaseIdList.Add(string.Empty);
                            }

                            // 判断页签后面或中间是否存在会签条件
                            result = CheckJoinConditionItem(subFormKind, subFormNo, subformPhaseIdList, muid, relativeStatus);

                            // The first row whose rules are met stops the loop with true.
                            // Otherwise each row overwrites result, so the last row's false is
                            // what is returned.
                            if (result)
                            {
                                // 发现一个失败的或未满足条件的会签子流程立刻返回结果，导致主流程刷新
                                break;
                            }
                        }
                    }
                }


            }

            return result;
        }
        #endregion

        #region Main
        /// <summary>
        /// 存在会签条件（主流程）
        /// 注：存在一个没有会签子流程的页签，否则传入的会签条件方向无法区分主流程和子流程
        /// </summary>
        /// <param name="paramModel"></param>
        /// <param name="mainFormStatus"></param>
        /// <param name="isCurrentPhase"></param>
        /// <param name="relativeStatus"></param>
        /// <param name="isIncludeJoined"></param>
        /// <returns></returns>
        public bool ExistJoinConditionByMain(SubflowParamModel paramModel, string mainFormStatus = null, bool isCurrentPhase = true, RelativeStatusType relativeStatus = RelativeStatusType.All, bool isIncludeJoined = false)
        {
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;

            // 判断主流程当前页签或下一页签
            ICollection<string> mainFormPhaseIdList = GetMainFormPhaseIdList(paramModel, mainFormStatus, isCurrentPhase);

            // The phase list comes from GetMainFormPhaseIdList. An empty list returns false
            // without reading the muid or any join row.
            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);

                // 通过会签条件中的FormKind / FormNo判断是主流程页签还是子流程页签
                result = ExistJoinConditionItem(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, relativeStatus, isIncludeJoined);
            }

            return result;
        }

        /// <summary>
        /// 是否满足会签条件（主流程）
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <param name="mainFormStatus"></param>
        /// <param name="isCurrentPhase"></param>
        /// <param name="relativeStatus">关系状态</param>
        /// <param name="isIncludeJoined"></param>
        /// <returns></returns>
        public bool CheckJoinConditionByMain(SubflowParamModel paramModel, string mainFormStatus = null, bool isCurrentPhase = true, RelativeStatusType relativeStatus = RelativeStatusType.All, bool isIncludeJoined = false)
        {
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;

            // 判断主流程当前页签或下一页签
            ICollection<string> mainFormPhaseIdList = GetMainFormPhaseIdList(paramModel, mainFormStatus, isCurrentPhase);

            // Uses the same phase list as the existence check. CheckJoinConditionItem then judges
            // the join rows of those phases with the requested relative status, so Abort, Continue
            // and All can give different answers for the same rows.
            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);

                // 通过会签条件中的FormKind / FormNo判断是主流程页签还是子流程页签
                result = CheckJoinConditionItem(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, relativeStatus, isIncludeJoined);
            }

            return result;
        }
        #endregion
        #endregion

        #region Extension
        /// <summary>
        /// 会签子流程等待
        /// </summary>
        /// <param name="paramModel">表单信息</param>
        /// <param name="mainFormStatus"></param>
        /// <param name="isCurrentPhase"></param>
        /// <param name="relativeStatus">关系状态</param>
        /// <param name="isIncludeJoined"></param>
        /// <returns></returns>
        public bool CheckWaitJoinConditionByMain(SubflowParamModel paramModel, string mainFormStatus = null, bool isCurrentPhase = true, RelativeStatusType relativeStatus = RelativeStatusType.All, bool isIncludeJoined = false)
        {
            // True only when every gate below passes. The phases must exist, join rows must exist,
            // and their rules must not be met. Join rules must also be defined for the form kind
            // in those phases, and the form must have at least one matching instance row.
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;

            // 判断主流程当前页签或下一页签
            ICollection<string> mainFormPhaseIdList = GetMainFormPhaseIdList(paramModel, mainFormStatus, isCurrentPhase);

            // This phase list feeds only the join-definition check. The existence and check calls
            // below each compute it again from the same arguments.
            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                // The muid is used only by the join-definition check. That check and the instance
                // check build their own domain objects instead of using the injected ones, so
                // objects passed to the constructor do not affect them.
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);

                // 存在会签条件
                if (ExistJoinConditionByMain(paramModel, mainFormStatus, isCurrentPhase, relativeStatus, isIncludeJoined))
                {
                    // 不满足会签条件
                    if (!CheckJoinConditionByMain(paramModel, mainFormStatus, isCurrentPhase, relativeStatus, isIncludeJoined))
                    {
                        // 存在完整的会签规则
                        if (new FmFormSubflowJoin().Exist(mainFormKind, mainFormPhaseIdList, muid, null))
                        {
                            // 表示存在子流程的申请，判断子流程存在会签条件，会通知检查子流程条件做调整
                            if (new FmFormSubflowInstance().Exist(mainFormKind, mainFormNo, true, null))
                            {
                                // JoinSubflowContinue calls this for a child it would mark
                                // Finished, with the next phase and joined rows included. True
                                // there keeps that child from being set to Finished.
                                result = true;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region 子流程会签
        /// <summary>
        /// 会签子流程
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        public bool JoinSubflow(SubflowParamModel paramModel)
        {
            // When neither abort nor continue rules are met, nothing runs and the method returns
            // true.
            bool result = true;
            // Changes the caller's model: from here on, MappingData sends this model to the join
            // mapping. JoinSubflowAbort sets the same flag again.
            paramModel.IsJoinSubflow = true;

            // Abort rules are checked first, with the stored check results refreshed. When they
            // hold, the continue branch is skipped even if its rules also hold. The continue check
            // that follows runs without a refresh and reads the results this abort check's refresh
            // left.
            if (CheckJoinCondition(paramModel, RelativeStatusType.Abort, true))
            {
                // 如果子流程存在失败则中止流程失败或待定的主流程和依附于这些主流程的子流程
                result = JoinSubflowAbort(paramModel);
            }
            else if (CheckJoinCondition(paramModel, RelativeStatusType.Continue))
            {
                // 如果子流程任何一个失败将不会调用此方法，此时主流程处于失败或待定状态
                // 子流程会签全成功的情况
                result = JoinSubflowContinue(paramModel);
            }

            return result;
        }
        #endregion

        #region 子流程撤回
        /// <summary>
        /// 检查是否撤回子流程（存在子批单据且子批单据在审批中或已撤回）
        /// </summary>
        /// <param name="paramModel"></param>
        public bool CheckWithdrawSubflow(SubflowParamModel paramModel)
        {
            // The list is rebuilt on every call, so SubAPFormList describes only the most recent
            // check.
            _subAPFormList = new List<FormListInfo>();
            bool result = false;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;

            // 通过(fm_form_subflow_instance)查询SubflowFormKind => SubflowFormNo，存在多对一的情况，所以查出的数据要进行分组
            ICollection<FmFormSubflowInstanceEntity> fmFormSubflowInstanceEntities = _fmFormSubflowInstance.QueryEntities(mainFormKind, mainFormNo, null, false, false, false, false);

            // With no instance rows the result is false and the list stays empty.
            if (!fmFormSubflowInstanceEntities.IsNullOrEmpty())
            {
                foreach (FmFormSubflowInstanceEntity fmFormSubflowInstanceEntity in fmFormSubflowInstanceEntities)
                {
                    if (fmFormSubflowInstanceEntity != null)
                    {
                        // Unlike the join checks, this reads each row's own kind and number, the
                        // child side, not its master.
                        string subFormKind = fmFormSubflowInstanceEntity.FormKind;
                        int subFormNo = fmFormSubflowInstanceEntity.FormNo;

                        // 查询子批单据状态
                        string subFormStatus = _fmFormHeader.GetFormStatus(subFormKind, subFormNo);
                        FormStatusType subFormStatusType = FormStatusType.Draft;
                        // Children whose status text does not parse are neither counted nor
                        // listed.
                        if (Enum.TryParse<FormStatusType>(subFormStatus, true, out subFormStatusType))
                        {
                            // Once one child is Waiting, Approving or Finished, the result stays
                            // true. Later rows can only add finished children to the list.
                            if (!result)
                            {
                                // 子流程在审批中或已撤回
                                if (subFormStatusType == FormStatusType.Waiting || subFormStatusType == FormStatusType.Approving || subFormStatusType == FormStatusType.Finished)
                                {
                                    result = true;
                                }
                            }

                            // 子流程审批完成
                            if (subFormStatusType == FormStatusType.Finished)
                            {
                                // Only Finished children go into the list callers display. Waiting
                                // and Approving children make the result true but are not listed.
                                FormListInfo subAPFormInfo = new FormListInfo();
                                subAPFormInfo.FormKind = subFormKind;
                                subAPFormInfo.FormNo = subFormNo;

                                // Contains uses FormListInfo's own equality, so whether two
                                // instance rows for the same child collapse here depends on that
                                // type.
                                if (!_subAPFormList.Contains(subAPFormInfo))
                                {
                                    _subAPFormList.Add(subAPFormInfo);
                                }
                            }
                        }
                    }
                }
            }

            // 子流程单据去重以及获取子流程单据名称
            ICollection<string> subAPFormKindList = _subAPFormList.Select(p => p.FormKind).Distinct().ToList();
            // Form names are fetched once per distinct kind, not once per child.
            if (!subAPFormKindList.IsNullOrEmpty())
            {
                // The kinds are looked up in the form list together with the true flag; only the
                // returned rows can supply names below.
                ICollection<FmFormListEntity> fmFormListEntities = _fmFormList.GetFormList(subAPFormKindList, true);
                if (!fmFormListEntities.IsNullOrEmpty())
                {
                    // This is an inner join on form kind: children whose kind has no form-list row
                    // drop out, and a kind matching two rows yields the child twice. Example:
                    // children (K1, 5) and (K2, 7) with only K1 in the form list give [(K1, its
                    // name, 5)]. With no form-list rows at all, this line is skipped and the
                    // entries keep no names.
                    _subAPFormList = _subAPFormList.Join(fmFormListEntities, p => p.FormKind, f => f.FormKind, (p, f) => { return new FormListInfo() { FormKind = p.FormKind, FormName = f.FormName, FormNo = p.FormNo }; }).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// 撤回子流程
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        public bool WithdrawSubflow(SubflowParamModel paramModel)
        {
            // With no child rows, or none in a handled status, the result stays true.
            bool result = true;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // 通过(fm_form_subflow_instance)查询SubflowFormKind => SubflowFormNo，存在多对一的情况，所以查出的数据要进行分组
            ICollection<FmFormSubflowInstanceEntity> fmFormSubflowInstanceEntities = _fmFormSubflowInstance.QueryDistinctEntities(mainFormKind, mainFormNo, null, false, false, false, false);

            // The distinct query returns each child once even when several instance rows point at
            // it.
            if (!fmFormSubflowInstanceEntities.IsNullOrEmpty())
            {
                string mainFormName = _fmFormList.GetFormName(mainFormKind);
                // The main form's description, such as "Name No.42", is built once and goes into
                // every recall remark below.
                string mainFormNoIntroduce = string.Format("{0} No.{1}", mainFormName, mainFormNo);

                foreach (FmFormSubflowInstanceEntity fmFormSubflowInstanceEntity in fmFormSubflowInstanceEntities)
                {
                    if (fmFormSubflowInstanceEntity != null)
                    {
                        string subFormKind = fmFormSubflowInstanceEntity.FormKind;
                        int subFormNo = fmFormSubflowInstanceEntity.FormNo;

                        // 查询子批单据状态
                        string subFormStatus = _fmFormHeader.GetFormStatus(subFormKind, subFormNo);
                        FormStatusType subFormStatusType = FormStatusType.Draft;
                        // Statuses that do not parse are skipped. Inside the switch only Waiting,
                        // Approving and Finished lead to an action; every other status leaves the
                        // child untouched.
                        if (Enum.TryParse<FormStatusType>(subFormStatus, true, out subFormStatusType))
                        {
                            string remarks;

                            // true:在审批中 将暂停保存为编辑状态，以便编辑后可继续提交
                            // false:已审批完 将子流程的如何处理更改为暂停，以便查看时不能撤回（可以启动新的子流程，目前流程中还未控制）
                            switch (subFormStatusType)
                            {
                                case FormStatusType.Waiting:
                                case FormStatusType.Approving:
                                    remarks = string.Format(ResHelper.Localize("主流程{0}已被撤回", 30400848), mainFormNoIntroduce);
                                    // Each child acted on overwrites result, so the returned value
                                    // reflects the last child handled, not all of them.
                                    result = _engineFacade.RecallForm(subFormKind, subFormNo, remarks);
                                    break;
                                case FormStatusType.Finished:
                                    // A finished child is not recalled; its applicant gets a
                                    // withdraw mail instead, and the mail's success becomes the
                                    // result.
                                    result = SendMainSubflowMail(MailType.WithdrawByMainAP, mainFormKind, mainFormNo, mainFormApproveId, subFormKind, subFormNo);
                                    break;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region 子流程否决
        /// <summary>
        /// 否决子流程
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        public bool RejectSubflow(SubflowParamModel paramModel)
        {
            // Follows the same pattern as WithdrawSubflow: true when no child is handled,
            // otherwise the outcome of the last child acted on.
            bool result = true;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // 通过(fm_form_subflow_instance)查询SubflowFormKind => SubflowFormNo，存在多对一的情况，所以查出的数据要进行分组
            ICollection<FmFormSubflowInstanceEntity> fmFormSubflowInstanceEntities = _fmFormSubflowInstance.QueryDistinctEntities(mainFormKind, mainFormNo, null, false, false, false, false);

            if (!fmFormSubflowInstanceEntities.IsNullOrEmpty())
            {
                string mainFormName = _fmFormList.GetFormName(mainFormKind);
                string mainFormNoIntroduce = string.Format("{0} No.{1}", mainFormName, mainFormNo);

                foreach (FmFormSubflowInstanceEntity fmFormSubflowInstanceEntity in fmFormSubflowInstanceEntities)
                {
                    if (fmFormSubflowInstanceEntity != null)
                    {
                        string subFormKind = fmFormSubflowInstanceEntity.FormKind;
                        int subFormNo = fmFormSubflowInstanceEntity.FormNo;

                        // 查询子批单据状态
                        string subFormStatus = _fmFormHeader.GetFormStatus(subFormKind, subFormNo);
                        FormStatusType subFormStatusType = FormStatusType.Draft;
                        if (Enum.TryParse<FormStatusType>(subFormStatus, true, out subFormStatusType))
                        {
                            string approveId, approveStatus, approveComments;

                            switch (subFormStatusType)
                            {
                                case FormStatusType.Waiting:
                                case FormStatusType.Approving:
                                    // The child's current approval id, fetched with the false
                                    // flag, is the approval that the vote step and the rejection
                                    // act on.
                                    approveId = _fmFormApprove.GetCurrentFormApproveID(subFormKind, subFormNo, false);
                                    // "N" is the status string passed to both the vote step and
                                    // ApproveForm for this rejection.
                                    approveStatus = "N";
                                    approveComments = string.Format(ResHelper.Localize("主流程{0}已被否决", 30400849), mainFormNoIntroduce);
                                    KernelEngine kernelEngine = new KernelEngine(subFormKind, subFormNo);
                                    // approveId is passed by reference, so the vote step may
                                    // replace it before ApproveForm uses it.
                                    kernelEngine.ApproveFormVoteForRejectSubflow(subFormKind, subFormNo, ref approveId, approveStatus, approveComments);
                                    string message;
                                    // The engine facade is resolved from the container here
                                    // instead of taken from the field. The same fixed identifier
                                    // used for form creation is passed, and the returned message
                                    // is discarded.
                                    result = InterceptionContainerFactory.Resolve<EngineFacade>().ApproveForm(subFormKind, subFormNo, approveId, approveStatus, approveComments, "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF", out message);
                                    break;
                                case FormStatusType.Finished:
                                    // A finished child gets a reject mail instead of a rejection,
                                    // and the mail's success becomes the result.
                                    result = SendMainSubflowMail(MailType.RejectByMainAP, mainFormKind, mainFormNo, mainFormApproveId, subFormKind, subFormNo);
                                    break;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region 子流程创建&数据映射
        /// <summary>
        /// 初始化、映射、同步数据（主改子）
        /// 启动单据需要动态创建子流程的情况
        /// 注：映射部分的代码在这里实现是因为启动子流程时创建的表单没有其他时间可以做动态配置
        /// </summary>
        /// <param name="paramModel"></param>
        /// <param name="getApplyerMethod">　委托接口实现　</param>
        /// <returns></returns>
        public ICollection<FormSubflowInstance> MappingData(SubflowParamModel paramModel, GetApplyerDelegate getApplyerMethod)
        {
            ICollection<FormSubflowInstance> result;

            // The model's IsJoinSubflow flag, set by JoinSubflow and JoinSubflowAbort, picks the
            // path. Only the start path calls the applicant delegate.
            if (paramModel.IsJoinSubflow)
            {
                result = MappingJoinSubflowData(paramModel);
            }
            else
            {
                result = MappingStartSubflowData(paramModel, getApplyerMethod);
            }

            return result;
        }

        /// <summary>
        /// 获取子流程申请人
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns>申请人账号</returns>
        public string GetApplyer(SubflowParamModel paramModel)
        {
            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            // The start mapping sets this item number per detail row, and only the
            // stored-procedure rule reads it.
            int? mainItemNo = paramModel.ItemNo;
            string mainFormApprover = paramModel.Approver;
            string mainFormApproveId = paramModel.FormApproveId;

            // These are declared outside the try so the catch can log them. An exception returns
            // whatever subApplyer held at that point, which is the empty string if no rule had
            // run.
            string mainFormPhaseId = string.Empty;
            string subFormKind = string.Empty;
            string subApplyer = string.Empty;
            string logMessage;
            try
            {
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
                // The phase is derived as in the start-condition checks: it is empty without an
                // approve id.
                mainFormPhaseId = string.IsNullOrWhiteSpace(mainFormApproveId) ? string.Empty : _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                // 获取子流程定义
                ICollection<FmFormSubflowEntity> fmFormSubflowEntities = _fmFormSubflow.Query(mainFormKind, mainFormPhaseId, muid);

                // 所有子流程类型都是同样的申请人类型规则
                if (fmFormSubflowEntities != null)
                {
                    // Only the first definition is read. An empty collection gives null here; the
                    // next line then throws into the catch, which logs it and returns the empty
                    // string.
                    FmFormSubflowEntity fmFormSubflowEntity = fmFormSubflowEntities.FirstOrDefault();

                    subFormKind = fmFormSubflowEntity.SubflowFormKind;
                    // The type and parameter are upper-cased for the switch. The ORG and FIELD
                    // cases read the parameter in its stored case, while the SP case uses the
                    // upper-cased form as the procedure name.
                    string subApplyerType = fmFormSubflowEntity.SubflowApplyerType.ToUpper();
                    string subApplyerPara = fmFormSubflowEntity.SubflowApplyerPara.ToUpper();

                    FmFormHeaderEntity fmFormHeaderEntity = null;

                    // A type that no case matches leaves the applicant as the empty string, which
                    // then goes through the employee check below.
                    switch (subApplyerType)
                    {
                        // 关联
                        case "RELATION":
                            // RELATION takes the filler or the applicant from the main form's
                            // header. A missing header, or a parameter other than FILLER or
                            // APPLYER, leaves the applicant empty.
                            switch (subApplyerPara)
                            {
                                // 主流程单据制单人
                                case "FILLER":
                                    fmFormHeaderEntity = _fmFormHeader.Get(mainFormKind, mainFormNo);
                                    if (fmFormHeaderEntity != null)
                                    {
                                        subApplyer = fmFormHeaderEntity.Filler;
                                    }
                                    break;
                                // 主流程单据申请人
                                case "APPLYER":
                                    fmFormHeaderEntity = _fmFormHeader.Get(mainFormKind, mainFormNo);
                                    if (fmFormHeaderEntity != null)
                                    {
                                        subApplyer = fmFormHeaderEntity.Applyer;
                                    }
                                    break;
                            }
                            break;
                        // 组织
                        case "ORG":
                            // ORG uses the stored parameter itself as the applicant account.
                            subApplyer = fmFormSubflowEntity.SubflowApplyerPara;
                            break;
                        // 字段
                        case "FIELD":
                            // FIELD expects "table.column", and the main form number selects the
                            // row. Example: "T_HEAD.OWNER" reads column OWNER of table T_HEAD for
                            // that number. A parameter without a dot makes the column index throw,
                            // which the catch turns into an empty applicant.
                            string[] applyerParas = fmFormSubflowEntity.SubflowApplyerPara.Split('.');
                            string tableName = applyerParas[0];
                            string columnName = applyerParas[1];
                            DataSet ds = new ParticipantModel().GetFieldValue(tableName, columnName, mainFormNo);
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                // Only the first row is read, by column name. A null cell becomes
                                // an empty string through ToString.
                                subApplyer = ds.Tables[0].Rows[0][columnName].ToString();
                            }
                            break;
                        // 最后审批人
                        case "LASTAPPROVER":
                            // LASTAPPROVER takes the approver from the caller's model, unchanged.
                            subApplyer = mainFormApprover;
                            break;
                        // 自定义存储过程
                        // 目前需要传入的参数有：   表单类型、表单号、节点编号（当前流程状态）
                        case "SP":
                            string spName = subApplyerPara;
                            // SP calls the named procedure with the main kind, number, item number
                            // (null on the single-form path) and phase. The first column of the
                            // first row is the applicant.
                            DataSet spDataSet = new ParticipantModel().CallCustomerSP(spName, mainFormKind, mainFormNo, mainItemNo, mainFormPhaseId);
                            if (spDataSet != null && spDataSet.Tables.Count > 0 && spDataSet.Tables[0].Rows.Count > 0)
                            {
                                subApplyer = spDataSet.Tables[0].Rows[0][0].ToString();
                            }
                            break;
                    }

                    // Turns a null or blank result into the empty string, so the lookup and the
                    // logs always get a string.
                    subApplyer = string.IsNullOrWhiteSpace(subApplyer) ? string.Empty : subApplyer;

                    #region 判断申请人在组织架构中是否存在
                    // The employee check only chooses between an info log and an error log; the
                    // applicant is returned either way. Tables[0] is read without a count check,
                    // so a result with no tables lands in the catch.
                    DataSet employeeSet = new Employee().GetEmployee(subApplyer, "ALL");
                    if (employeeSet.Tables[0].Rows.Count > 0)
                    {
                        logMessage = string.Format("Resolve the applicant successfully.\r\n(MainFormKind:={0}; MainFormNo:={1}; MainFormPhaseID:={2}; SubApplyerType:={3}; SubApplyerPara:={4}; SubFormKind:={5}; SubApplyer:={6};)", mainFormKind, mainFormNo, mainFormPhaseId, subApplyerType, subApplyerPara, subFormKind, subApplyer);
                        WriteInfoLog(logMessage);
                    }
                    else
                    {
                        logMessage = string.Format("The applicant does not exist.\r\n(MainFormKind:={0}; MainFormNo:={1}; MainFormPhaseID:={2}; SubApplyerType:={3}; SubApplyerPara:={4}; SubFormKind:={5}; SubApplyer:={6};)", mainFormKind, mainFormNo, mainFormPhaseId, subApplyerType, subApplyerPara, subFormKind, subApplyer);
                        WriteErrorLog(subFormKind, logMessage);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The error is logged and mailed under the child kind resolved so far, which is
                // empty if the failure came before that.
                string message = string.Format("Failed to resolve the applicant.\r\n(MainFormKind:={0}; MainFormNo:={1}; MainFormPhaseID:={2}; SubflowFormKind:={3};)\r\n{4}", mainFormKind, mainFormNo, mainFormPhaseId, subFormKind, ex.Message);
                WriteErrorLog(subFormKind, message);
            }

            return subApplyer;
        }

        /// <summary>
        /// 会签子流程时更新已创建的自定义表单数据
        /// 启动子流程时更新已创建的自定义表单数据
        /// 注：启动主流程时创建的表单需要修改的代码在表单引擎的自定义表里创建代码中
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        public bool MappingCustomInstanceData(SubflowParamModel paramModel)
        {
            // All data work happens in the mapping domain object. The model's kind, number, item
            // number, approver, approve id and join flag are passed through, so callers must set
            // ItemNo and IsJoinSubflow first.
            return _fmFormSubflowMapping.MappingCustomInstanceData(paramModel.FormKind, paramModel.FormNo, paramModel.ItemNo, paramModel.Approver, paramModel.FormApproveId, paramModel.IsJoinSubflow);
        }
        #endregion

        #region Private
        /// <summary>
        /// 获取主流程单据阶段编号列表
        /// </summary>
        /// <param name="paramModel"></param>
        /// <param name="mainFormStatus"></param>
        /// <param name="isCurrentPhase"></param>
        /// <returns></returns>
        private ICollection<string> GetMainFormPhaseIdList(SubflowParamModel paramModel, string mainFormStatus = null, bool isCurrentPhase = true)
        {
            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            // Current mode merges the approval's own phase with the form's current phases, and
            // next mode uses the next phases. Both modes add the empty phase in the cases below.
            ICollection<string> mainFormPhaseIdList = new List<string>();
            // 判断是否为当前页签（根据FormApproveId => FormPhaseId）
            if (isCurrentPhase)
            {
                string mainFormApproveId = paramModel.FormApproveId;
                if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                {
                    string mainFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                    if (!string.IsNullOrWhiteSpace(mainFormPhaseId))
                    {
                        mainFormPhaseIdList.Add(mainFormPhaseId);
                    }
                }
                ICollection<string> currentFormPhaseIds = _fmFormApprove.GetCurrentFormPhaseID(mainFormKind, mainFormNo, false, false);
                // Union drops duplicates, so an approval phase that is also a current phase
                // appears once.
                mainFormPhaseIdList = mainFormPhaseIdList.Union(currentFormPhaseIds).ToList();


                // 已完成审核的流程或否决，即没有下一阶段的情况，没有下一阶段存在空阶段，是为了处理手动创建子流程时通过自定义表单规则创建的特殊延迟流程
                if (!mainFormPhaseIdList.Contains(string.Empty))
                {
                    // The header status replaces the passed one only when the empty phase is
                    // missing. When it is already present, the caller's status, possibly null, is
                    // what gets tested below.
                    mainFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
                }
                FormStatusType formStatusType = FormStatusType.Draft;
                // A Finished status or completed approvals add the empty phase. Example: approval
                // phase P1, current phases [P1, P2] and status Finished give [P1, P2, ""].
                if ((Enum.TryParse<FormStatusType>(mainFormStatus, true, out formStatusType) && formStatusType == FormStatusType.Finished) || _fmFormApprove.IsApproveFinish(mainFormKind, mainFormNo))
                {
                    mainFormPhaseIdList.Add(string.Empty);
                }
            }
            else
            {
                // Next mode ignores both the passed status and the approve id.
                mainFormPhaseIdList = _fmFormApprove.GetNextFormPhaseID(mainFormKind, mainFormNo);
                if (mainFormPhaseIdList.IsNullOrEmpty())
                {
                    // With no next phase the list becomes the single empty phase, so join rows
                    // stored under the empty phase are still looked up.
                    mainFormPhaseIdList.Add(string.Empty);
                }
            }

            return mainFormPhaseIdList;
        }

        #region 存在会签条件（主流程）
        /// <summary>
        /// 存在会签条件（主流程）
        /// </summary>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="mainFormPhaseIdList"></param>
        /// <param name="muid"></param>
        /// <param name="relativeStatus"></param>
        /// <param name="isIncludeJoined"></param>
        /// <returns></returns>
        private bool ExistJoinConditionItem(string mainFormKind, int mainFormNo, ICollection<string> mainFormPhaseIdList, string muid, RelativeStatusType relativeStatus, bool isIncludeJoined = false)
        {
            bool result = false;

            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                // relativeStatus is not passed on: the query asks for All here, so any join row in
                // these phases, abort or continue, makes the result true. Only isIncludeJoined
                // changes which rows count.
                ICollection<FmFormSubflowJoinInstanceModel> fmFormSubflowJoinInstanceModels = _fmFormSubflowJoin.QueryJoinInstance(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, null, -1, null, null, RelativeStatusType.All, -1, false, false, isIncludeJoined);
                result = !fmFormSubflowJoinInstanceModels.IsNullOrEmpty();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 是否满足会签条件（存在检查失败的中止条件，或继续条件全部检查通过）
        /// </summary>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="mainFormPhaseIdList"></param>
        /// <param name="muid"></param>
        /// <param name="relativeStatus"></param>
        /// <param name="isIncludeJoined"></param>
        /// <returns></returns>
        private bool CheckJoinConditionItem(string mainFormKind, int mainFormNo, ICollection<string> mainFormPhaseIdList, string muid, RelativeStatusType relativeStatus, bool isIncludeJoined = false)
        {
            bool result = false;

            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                // All join rows of the phases are fetched once. The requested relative status only
                // decides which tests run on them in memory.
                ICollection<FmFormSubflowJoinInstanceModel> fmFormSubflowJoinInstanceModels = _fmFormSubflowJoin.QueryJoinInstance(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, null, -1, null, null, RelativeStatusType.All, -1, false, false, isIncludeJoined);
                if (!fmFormSubflowJoinInstanceModels.IsNullOrEmpty())
                {
                    bool isAll = relativeStatus == RelativeStatusType.All;
                    bool isAbort = relativeStatus == RelativeStatusType.Abort;
                    // All and Abort run the abort test; Continue skips it.
                    if (isAll || isAbort)
                    {
                        // 存在检查失败的中止条件
                        ICollection<FmFormSubflowJoinInstanceModel> abortModels = fmFormSubflowJoinInstanceModels.Where(p => p.RelativeStatus == RelativeStatusType.Abort.ToString() && p.CheckResult == Convert.ToInt32(true)).ToList();
                        // The abort test holds when any Abort row has check result 1, the value
                        // that Convert.ToInt32(true) gives.
                        result = !abortModels.IsNullOrEmpty();
                    }
                    // Under All, the continue test runs only if no abort row matched. Under Abort
                    // it never runs, because both parts of the inner condition are false.
                    if (!result)
                    {
                        if (isAll || !isAbort)
                        {
                            // 继续条件全部检查通过
                            ICollection<FmFormSubflowJoinInstanceModel> continueModels = fmFormSubflowJoinInstanceModels.Where(p => p.RelativeStatus == RelativeStatusType.Continue.ToString()).ToList();
                            ICollection<FmFormSubflowJoinInstanceModel> passedModels = fmFormSubflowJoinInstanceModels.Where(p => p.RelativeStatus == RelativeStatusType.Continue.ToString() && p.CheckResult == Convert.ToInt32(true)).ToList();
                            // The continue test holds only when there is at least one Continue row
                            // and every one of them has result 1. Example: Continue rows with
                            // results 1, 1, 0 give 3 rows against 2 passed, so false; results 1,
                            // 1, 1 give true.
                            result = !continueModels.IsNullOrEmpty() && !passedModels.IsNullOrEmpty() && continueModels.Count == passedModels.Count;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 会签子流程成功的情况
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private bool JoinSubflowContinue(SubflowParamModel paramModel)
        {
            // Each processed child overwrites result, and with no instances the method returns
            // true.
            bool result = true;

            // The model arrives with IsJoinSubflow set, so this is the join mapping and the null
            // delegate is never called. The custom-form sync that follows also runs in join mode.
            ICollection<FormSubflowInstance> formSubflowInstanceList = MappingData(paramModel, null);
            // 初始化、映射以及同步由主单据创建的子流程自定义表单的数据
            MappingCustomInstanceData(paramModel);

            if (!formSubflowInstanceList.IsNullOrEmpty())
            {
                foreach (FormSubflowInstance formSubflowInstance in formSubflowInstanceList)
                {
                    // Each entry names the main-side form of one mapping update, which is what
                    // UpdateMappingSubflowItemData returns in join mode.
                    string subFormKind = formSubflowInstance.FormKind;
                    int subFormNo = formSubflowInstance.FormNo;

                    #region 检查子流程是否可以提交
                    string subFormStatus = null;
                    // A missing header leaves the status null, so the parse below fails and the
                    // form is skipped.
                    FmFormHeaderEntity fmFormHeaderEntity = _fmFormHeader.Get(subFormKind, subFormNo);
                    if (fmFormHeaderEntity != null)
                    {
                        subFormStatus = fmFormHeaderEntity.FormStatus;
                    }
                    FormStatusType formStatusType = FormStatusType.Draft;
                    if (Enum.TryParse<FormStatusType>(subFormStatus, true, out formStatusType))
                    {
                        // Only children paused in Suspend are moved on. A form in any other status
                        // is left alone.
                        if (formStatusType == FormStatusType.Suspend)
                        {
                            // 启动子流程
                            IFmFormApprove fmFormApprove = InterceptionContainerFactory.Resolve<IFmFormApprove>();
                            // The approval rows come from a container-resolved approve object, not
                            // from the injected one.
                            ICollection<ApproveListViewModel> approveListViewModels = fmFormApprove.GetApproveListByFormKindFormNo(subFormKind, subFormNo);
                            // Three groups are built: approvals still Ready or Waiting, approvals
                            // answered Yes, and Agree approvals of type "A".
                            ICollection<ApproveListViewModel> arrApprove = approveListViewModels.Where(p => p.AppStatus == ApproveStatusType.Ready.ToString() || p.AppStatus == ApproveStatusType.Waiting.ToString()).ToList();
                            ICollection<ApproveListViewModel> arrAgree = approveListViewModels.Where(p => p.AppStatus == ApproveStatusType.Yes.ToString()).ToList();
                            ICollection<ApproveListViewModel> arrAgreeAdd = approveListViewModels.Where(p => p.AppStatus == ApproveStatusType.Agree.ToString() && p.AppType == "A").ToList();

                            // 判断审核状态是唤醒还是完成
                            bool isCanSubmit = !arrApprove.IsNullOrEmpty();
                            bool isCanFinish = !arrAgree.IsNullOrEmpty();
                            bool isFlowAgreeAdd = !arrAgreeAdd.IsNullOrEmpty();
                            // The decision works like this. If any approval is open or answered
                            // Yes, the child becomes Approving when a Yes or Agree "A" row exists,
                            // and Waiting otherwise. If neither, it becomes Finished. Example:
                            // [Yes, Ready] is Approving and [Ready] is Waiting. [Agree "A"] alone
                            // is Finished, because the Agree group is consulted only inside the
                            // first branch.
                            if (isCanSubmit || isCanFinish)
                            {
                                // FormStatus
                                if (isCanFinish || isFlowAgreeAdd)
                                {
                                    subFormStatus = FormStatusType.Approving.ToString();
                                }
                                else
                                {
                                    subFormStatus = FormStatusType.Waiting.ToString();
                                }
                            }
                            else
                            {
                                subFormStatus = FormStatusType.Finished.ToString();
                            }
                            // 子流程启动进入审批
                            if (subFormStatus == FormStatusType.Waiting.ToString())
                            {
                                // A Waiting child is first set to Normal and then activated
                                // through KernelEngine; the activation's result replaces this one.
                                result = _fmFormHeader.ChangeFormStatus(subFormKind, subFormNo, FormStatusType.Normal.ToString());


                                #region 启动引擎
                                try
                                {
                                    KernelEngine kernelEngine = new KernelEngine(subFormKind, subFormNo);
                                    result = kernelEngine.ActiveForm(subFormKind, subFormNo, false);
                                }
                                catch (Exception ex)
                                {
                                    // The engine raises an exception whose message is
                                    // "ActiveRecord" when the child must stay paused. That case
                                    // returns with the status reset to Suspend, and any other
                                    // exception is rethrown.
                                    if (string.Equals(ex.Message, FormStatusType.ActiveRecord.ToString(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        return _fmFormHeader.ChangeFormStatus(subFormKind, subFormNo, FormStatusType.Suspend.ToString());
                                    }
                                    throw;

                                }
                                #endregion
                            }
                            else if (subFormStatus == FormStatusType.Approving.ToString())
                            {
                                result = _fmFormHeader.ChangeFormStatus(subFormKind, subFormNo, subFormStatus);
                                if (!isCanFinish)
                                {
                                    // When no approval was answered Yes, the pending approval is
                                    // activated after the status change. With a Yes row, only the
                                    // status changes.
                                    result = _engineFacade.ActiveFormApprove(subFormKind, subFormNo, false);
                                }
                            }
                            else if (subFormStatus == FormStatusType.Finished.ToString())
                            {
                                SubflowParamModel subParamModel = new SubflowParamModel();
                                subParamModel.FormKind = subFormKind;
                                subParamModel.FormNo = subFormNo;
                                // The child is checked as a main form in its own right, on its
                                // next phase and with joined rows included.
                                bool isWaitingForJoin = CheckWaitJoinConditionByMain(subParamModel, null, false, RelativeStatusType.All, true);
                                // 子流程会签失败返回待定
                                if (isWaitingForJoin)
                                {
                                    // break leaves the whole loop, so later children are not
                                    // processed and result keeps its earlier value.
                                    break;
                                }
                                else
                                {
                                    // Finished is written only when the child is not waiting on a
                                    // join of its own.
                                    result = _fmFormHeader.ChangeFormStatus(subFormKind, subFormNo, subFormStatus);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }

            return result;
        }

        #region 子流程中止
        /// <summary>
        /// 会签子流程失败的情况
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        public bool JoinSubflowAbort(SubflowParamModel paramModel)
        {
            // Returns true when neither side's abort rules hold.
            bool result = true;
            // The flag is set again because this public method can be called without going through
            // JoinSubflow.
            paramModel.IsJoinSubflow = true;

            if (CheckJoinConditionBySub(paramModel, RelativeStatusType.Abort))
            {

                result = JoinSubflowAbortBySub(paramModel);
            }
            // Both sides are checked and both may act. When both hold, the main-side result
            // overwrites the sub-side one.
            if (CheckJoinConditionByMain(paramModel, null, true, RelativeStatusType.Abort))
            {
                result = JoinSubflowAbortByMain(paramModel);
            }

            return result;
        }

        #region JoinSubflowAbortBySub
        /// <summary>
        /// 会签子流程失败的情况（子流程主导）
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private bool JoinSubflowAbortBySub(SubflowParamModel paramModel)
        {
            bool result = true;
            
            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // 提交或者加签之后当前记录已经为空
            string mainFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
            FormStatusType formStatusType = FormStatusType.Draft;
            Enum.TryParse<FormStatusType>(mainFormStatus, true, out formStatusType);
            bool isRejectedOrFinished = (formStatusType == FormStatusType.Finished || formStatusType == FormStatusType.Recalled || formStatusType == FormStatusType.Rejected);
            bool isLastApprover = !string.IsNullOrWhiteSpace(mainFormApproveId) && _fmFormApprove.IsLastApproverByPhase(mainFormApproveId, true);
            bool isApproveFinish = _fmFormApprove.IsApproveFinish(mainFormKind, mainFormNo);

            // Uses the same gate as CheckJoinConditionBySub: a terminal status, the last approver
            // of the phase, or completed approvals. Otherwise nothing happens and true is
            // returned.
            if (isRejectedOrFinished || isLastApprover || isApproveFinish)
            {
                string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
                // Uses the same phase rule as CheckJoinConditionBySub: the approval's phase, plus
                // "ALL" for a terminal status or completed approvals.
                ICollection<string> mainFormPhaseIdList = new List<string>();
                if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                {
                    string mainFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                    if (!string.IsNullOrWhiteSpace(mainFormPhaseId))
                    {
                        mainFormPhaseIdList.Add(mainFormPhaseId);
                    }
                }
                if (isRejectedOrFinished || isApproveFinish)
                {
                    mainFormPhaseIdList.Add("ALL");
                }

                // QueryJoinInstance - 会用到子流程状态，和存储过程查询不一样的是这个默认没有通过内连接过滤
                ICollection<FmFormSubflowJoinInstanceModel> fmFormSubflowJoinInstanceModels = _fmFormSubflowJoin.QueryJoinInstance(null, -1, null, muid, mainFormKind, mainFormNo, mainFormPhaseIdList, mainFormStatus, RelativeStatusType.Abort, Convert.ToInt32(true), false, false);

                // The query puts this form on the sub side of the join rows and asks only for
                // Abort rows whose check result is 1.
                if (!fmFormSubflowJoinInstanceModels.IsNullOrEmpty())
                {
                    // Rows are reduced to their main and child kinds and numbers and passed
                    // through the comparer, so repeated pairs are handled once.
                    fmFormSubflowJoinInstanceModels = fmFormSubflowJoinInstanceModels.Select(p => new FmFormSubflowJoinInstanceModel() { FormKind = p.FormKind, FormNo = p.FormNo, SubflowFormKind = p.SubflowFormKind, SubflowFormNo = p.SubflowFormNo }).Distinct(new FmFormSubflowJoinInstanceModelComparer()).ToList();
                }

                if (!fmFormSubflowJoinInstanceModels.IsNullOrEmpty())
                {

                    foreach (FmFormSubflowJoinInstanceModel fmFormSubflowJoinInstanceModel in fmFormSubflowJoinInstanceModels)
                    {
                        if (fmFormSubflowJoinInstanceModel != null)
                        {
                            // 子流程也要通过主流程通过阶段来关联
                            string subFormKind = fmFormSubflowJoinInstanceModel.FormKind;
                            // These are read from each row's FormKind and FormNo, the row's main
                            // side, not from its subflow columns.
                            int subFormNo = fmFormSubflowJoinInstanceModel.FormNo;
                            FormStatusType subFormStatusType = FormStatusType.Draft;
                            // A form whose status does not parse, or that is Recalled or Rejected,
                            // is skipped.
                            if (Enum.TryParse<FormStatusType>(_fmFormHeader.GetFormStatus(subFormKind, subFormNo), true, out subFormStatusType))
                            {
                                // 子流程没有审批完成
                                if (subFormStatusType != FormStatusType.Recalled && subFormStatusType != FormStatusType.Rejected)
                                {
                                    // 判断子流程当前阶段是否为空或当前阶段下一阶段是否非正式单据
                                    ICollection<string> subformPhaseIdList = _fmFormApprove.GetCurrentFormPhaseID(subFormKind, subFormNo, true, true);

                                    // The phases are built as in CheckJoinConditionBySub. The
                                    // empty phase is added when none exist, or when it is missing
                                    // and this form is Recalled or Rejected or the row's form has
                                    // finished approving.
                                    if (subformPhaseIdList.IsNullOrEmpty() || (!subformPhaseIdList.Contains(string.Empty) && (formStatusType == FormStatusType.Recalled || formStatusType == FormStatusType.Rejected || _fmFormApprove.IsApproveFinish(subFormKind, subFormNo))))
                                    {
                                        subformPhaseIdList.Add(string.Empty);
                                    }

                                    // The row's form goes in the main position with its phases and
                                    // status. This form goes in the sub position with its phase
                                    // list and status text. JoinSubflowAbortItem therefore matches
                                    // rules by this form's state and acts on the row's form. Each
                                    // row overwrites result.
                                    result = JoinSubflowAbortItem(subFormKind, subFormNo, subformPhaseIdList, subFormStatusType, muid, mainFormKind, mainFormNo, mainFormPhaseIdList, mainFormStatus);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region JoinSubflowAbortByMain
        /// <summary>
        /// 会签子流程失败的情况（主流程主导）
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private bool JoinSubflowAbortByMain(SubflowParamModel paramModel)
        {
            bool result = true;

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // 提交或者加签或者减签之后当前记录已经为空
            bool isLastApprover = !string.IsNullOrWhiteSpace(mainFormApproveId) && _fmFormApprove.IsLastApprover(mainFormKind, mainFormNo, mainFormApproveId);
            bool isApproveFinish = _fmFormApprove.IsApproveFinish(mainFormKind, mainFormNo);
            string mainFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
            FormStatusType formStatusType = FormStatusType.Draft;
            // Main forms whose status does not parse, or that are Recalled or Rejected, are left
            // alone and true is returned.
            if (Enum.TryParse<FormStatusType>(mainFormStatus, true, out formStatusType) && formStatusType != FormStatusType.Recalled && formStatusType != FormStatusType.Rejected)
            {
                if (formStatusType == FormStatusType.Finished || isLastApprover || isApproveFinish)
                {
                    string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
                    ICollection<string> mainFormPhaseIdList = new List<string>();
                    if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                    {
                        string mainFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                        if (!string.IsNullOrWhiteSpace(mainFormPhaseId))
                        {
                            mainFormPhaseIdList.Add(mainFormPhaseId);
                        }
                    }
                    // This repeats the enclosing condition, so inside this block the empty phase
                    // is added every time and the list is never empty at the check below.
                    if (formStatusType == FormStatusType.Finished || isLastApprover || isApproveFinish)
                    {
                        mainFormPhaseIdList.Add(string.Empty);
                    }

                    if (!mainFormPhaseIdList.IsNullOrEmpty())
                    {
                        // QueryJoinInstance - 会用到子流程状态，和存储过程查询不一样的是这个默认没有通过内连接过滤
                        ICollection<FmFormSubflowJoinInstanceModel> fmFormSubflowJoinInstanceModels = _fmFormSubflowJoin.QueryJoinInstance(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, null, -1, null, null, RelativeStatusType.Abort, Convert.ToInt32(true), false, false);

                        // Only Abort rows with check result 1 that have this form on the main side
                        // are read.
                        if (!fmFormSubflowJoinInstanceModels.IsNullOrEmpty())
                        {
                            // Removes duplicates with the comparer, so each main/child pair is
                            // handled once.
                            fmFormSubflowJoinInstanceModels = fmFormSubflowJoinInstanceModels.Select(p => new FmFormSubflowJoinInstanceModel() { FormKind = p.FormKind, FormNo = p.FormNo, SubflowFormKind = p.SubflowFormKind, SubflowFormNo = p.SubflowFormNo , SubflowStatus = p.SubflowStatus}).Distinct(new FmFormSubflowJoinInstanceModelComparer()).ToList();

                            if (!fmFormSubflowJoinInstanceModels.IsNullOrEmpty())
                            {
                                foreach (FmFormSubflowJoinInstanceModel fmFormSubflowJoinInstanceModel in fmFormSubflowJoinInstanceModels)
                                {
                                    if (fmFormSubflowJoinInstanceModel != null)
                                    {
                                        // 子流程也要通过主流程通过阶段来关联
                                        string subFormKind = fmFormSubflowJoinInstanceModel.SubflowFormKind;
                                        int subFormNo = fmFormSubflowJoinInstanceModel.SubflowFormNo;
                                        // The child's status comes from the join row itself, not
                                        // from a fresh header read.
                                        string subFormStatus = fmFormSubflowJoinInstanceModel.SubflowStatus;

                                        // This form takes the main position with its status type,
                                        // and the child takes the sub position with a null phase
                                        // list and the status read from the row.
                                        result = JoinSubflowAbortItem(mainFormKind, mainFormNo, mainFormPhaseIdList, formStatusType, muid, subFormKind, subFormNo, null, subFormStatus);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 子流程流程失败后的通知及处理（会修改单据状态，需要在外部控制刷新局部页面）
        /// </summary>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="mainFormPhaseIdList"></param>
        /// <param name="mainFormStatusType"></param>
        /// <param name="muid"></param>
        /// <param name="subFormKind"></param>
        /// <param name="subFormNo"></param>
        /// <param name="subFormPhaseIdList"></param>
        /// <param name="subFormStatus"></param>
        /// <returns></returns>
        private bool JoinSubflowAbortItem(string mainFormKind, int mainFormNo, ICollection<string> mainFormPhaseIdList, FormStatusType mainFormStatusType, string muid, string subFormKind, int subFormNo, ICollection<string> subFormPhaseIdList, string subFormStatus)
        {
            // Returns true when the guards or the rule lookup stop it. A Finished main form or an
            // empty phase list is left untouched.
            bool result = true;

            // 主流程提交中或子流程已经检查失败的情况不再调整避免死循环，主流程暂停一定会重新创建流程
            if (mainFormStatusType != FormStatusType.Finished && !mainFormPhaseIdList.IsNullOrEmpty())
            {
                FormStatusType subFormStatusType = FormStatusType.Draft;
                // The sub status arrives as text; if it does not parse, nothing happens.
                if (Enum.TryParse<FormStatusType>(subFormStatus, true, out subFormStatusType))
                {
                    ICollection<FmFormSubflowJoinEntity> fmFormSubflowJoinEntities = _fmFormSubflowJoin.Query(mainFormKind, mainFormPhaseIdList, muid, subFormKind, subFormPhaseIdList, subFormStatus, RelativeStatusType.Abort);

                    // Anything changes only when an Abort join rule matches the main kind and
                    // phases, the child kind and phases, and the child's status.
                    if (!fmFormSubflowJoinEntities.IsNullOrEmpty())
                    {
                        // 获取子流程的单据名称
                        string subFormName = _fmFormList.GetFormName(subFormKind);
                        // The description reads like "Name No.77" and names the child in the
                        // remarks below. Before any action, the main form is set to Approving
                        // unless it already is.
                        string subFormNoIntroduce = string.Format("{0} No.{1}", subFormName, subFormNo);

                        // 主流程已经检查失败的情况不再检查避免死循环
                        if (mainFormStatusType != FormStatusType.Approving)
                        {
                            // 主流程单据
                            result = _fmFormHeader.ChangeFormStatus(mainFormKind, mainFormNo, FormStatusType.Approving.ToString());
                        }


                        string remarks;

                        // Only Recalled and Rejected children act on the main form. For any other
                        // child status, the Approving change above is all that happens.
                        switch (subFormStatusType)
                        {
                            // 子流程已撤回
                            case FormStatusType.Recalled:
                                remarks = string.Format(ResHelper.Localize("子流程{0}已被撤回", 30400858), subFormNoIntroduce);
                                // The main form is recalled with a remark naming the child, and
                                // the recall's result replaces the status-change result.
                                result = _engineFacade.RecallForm(mainFormKind, mainFormNo, remarks);
                                break;
                            // 子流程已否决
                            case FormStatusType.Rejected:
                                // The main form's current approval id, fetched with the true flag.
                                string approveId = _fmFormApprove.GetCurrentFormApproveID(mainFormKind, mainFormNo, true);
                                string approveStatus = string.Empty;
                                string approveComments = string.Format(ResHelper.Localize("子流程{0}已被否决", 30400859), subFormNoIntroduce);
                                #region 这种方式的否决，不会将VOTE活动的意见带入后续活动，所以这里便通过增加一笔中止子流程的意见，让后续活动操作的时候，可以带入这条意见数据。
                                {
                                    // 如果当前活动遇到一个APPROVE信息，如何获得最近一条 APPROVE信息
                                    string oldapproveID = approveId;

                                    if (string.IsNullOrWhiteSpace(oldapproveID))
                                    {
                                        // Without a current approval, the latest approval id is
                                        // used to anchor the extra approval.
                                        oldapproveID = _fmFormApprove.GetLastFormApproveID(mainFormKind, mainFormNo);
                                    }

                                    // The added approval takes the next serial. Example: a last
                                    // serial of 4 gives 5.
                                    int currentMaxAppSerial = _fmFormApprove.GetLastAppSerial(mainFormKind, mainFormNo) + 1;

                                    // The default option is the localized rejection text formatted
                                    // with an empty form description.
                                    string defaultVoteOption = string.Format(ResHelper.Localize("子流程{0}已被否决", 30400859), string.Empty);
                                    // Adds a type "A" approval anchored on the id found above,
                                    // with that option and serial, passing the fixed identifier
                                    // twice.
                                    new KernelEngine().AddApproverForSubflow(oldapproveID, null, "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF", "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF", currentMaxAppSerial, defaultVoteOption,
                                        "A", true, string.Empty);

                                    // The id is read again so that ApproveForm targets the
                                    // approval the line above may have added.
                                    approveId = _fmFormApprove.GetCurrentFormApproveID(mainFormKind, mainFormNo, true);
                                }
                                approveStatus="N";
                                #endregion
                                string message;
                                // As in RejectSubflow, the engine facade is resolved from the
                                // container and the returned message is discarded.
                                result = InterceptionContainerFactory.Resolve<EngineFacade>().ApproveForm(mainFormKind, mainFormNo, approveId, approveStatus, approveComments, "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF",out message);
                                break;
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region 子流程创建&数据映射
        /// <summary>
        /// 新建新流程及映射数据
        /// </summary>
        /// <param name="paramModel"></param>
        /// <param name="getApplyerMethod">　委托接口实现　</param>
        /// <returns></returns>
        private ICollection<FormSubflowInstance> MappingStartSubflowData(SubflowParamModel paramModel, GetApplyerDelegate getApplyerMethod)
        {
            // 子流程表单实例列表
            _formSubflowInstanceList = new List<FormSubflowInstance>();

            // These locals are filled before the try so the catch can log the main kind and
            // number.
            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            // Holds the item number of the detail row in progress and keeps its value from one row
            // to the next.
            int subItemNo = 0;
            // Whether the main form is custom is used only by the final sync.
            bool mainIsCustomForm = _fmFormList.IsCustomForm(mainFormKind);
            string mainFormApprover = paramModel.Approver;
            string mainFormApproveId = paramModel.FormApproveId;

            string mainFormPhaseId = string.Empty;
            string subFormKind = string.Empty, subApplyer = string.Empty;
            string muid = string.Empty;
            bool isSubCustomForm = false;
            int newSubNo;

            try
            {
                // Set inside the try, so a failing lookup is logged and mailed instead of thrown.
                muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
                mainFormPhaseId = string.IsNullOrWhiteSpace(mainFormApproveId) ? string.Empty : _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);

                // 通过会签条件的主流程（fm_form_subflow_mapping）查找SubflowFormKind
                ICollection<FmFormSubflowMappingEntity> fmFormSubflowMappingEntities = _fmFormSubflowMapping.QueryEntityList(mainFormKind, mainFormPhaseId, muid, null, false);
                // Mapping rows for the main kind, phase and muid. Whether any exist decides where
                // the child kind comes from and whether any data is copied.
                bool isMappingExist = !fmFormSubflowMappingEntities.IsNullOrEmpty();

                // Only the first child kind is used, even when the mappings or definitions list
                // several.
                if (isMappingExist)
                {
                    // 存在通过会签条件：启动新流程方式
                    // 取出子流程的类型（所有类型相同的子流程都群发出去了，实际上只需要考虑一次）
                    subFormKind = fmFormSubflowMappingEntities.Select(p => p.SubflowFormKind).FirstOrDefault();
                }
                else
                {
                    #region 不存在通过会签条件：抽取fm_form_subflow中的数据映射关系启动新流程方式
                    // 所有子流程都是相同的申请人
                    ICollection<FmFormSubflowEntity> fmFormSubflowEntities = _fmFormSubflow.Query(mainFormKind, mainFormPhaseId, muid);
                    // Without mappings, the first definition's child kind is used and no data
                    // groups are built, so no field copying happens in this method. A null
                    // definition list makes Select throw into the catch.
                    subFormKind = fmFormSubflowEntities.Select(p => p.SubflowFormKind).FirstOrDefault();
                    #endregion
                }

                // 判断子流程模板表单（启动新流程方式 / 不存在通过会签条件：抽取fm_form_subflow中的数据映射关系启动新流程方式）
                isSubCustomForm = _fmFormList.IsCustomForm(subFormKind);

                // 取出分组
                ICollection<FmFormSubflowMappingEntity> subflowMappingEntitiesG1 = new List<FmFormSubflowMappingEntity>();
                // Group two: Foot source to Head destination. These rows drive one child per
                // detail row.
                ICollection<FmFormSubflowMappingEntity> subflowMappingEntitiesG2 = new List<FmFormSubflowMappingEntity>();
                // Group three: Foot source to Foot destination, copied into every child after the
                // other group succeeds.
                ICollection<FmFormSubflowMappingEntity> subflowMappingEntitiesG3 = new List<FmFormSubflowMappingEntity>();
                // Group one takes Head-to-Head rows. Head-to-Foot rows fall into no group but
                // still take part in the final update, which receives the whole mapping list.
                if (isMappingExist)
                {
                    // 第一组：待创建的子批单据与主批单据字段映射
                    subflowMappingEntitiesG1 = fmFormSubflowMappingEntities.Where(p => string.Equals(p.SourceTableType, TableType.Head.ToString(), StringComparison.OrdinalIgnoreCase) && string.Equals(p.DestinationTableType, TableType.Head.ToString(), StringComparison.OrdinalIgnoreCase)).ToList();
                    // 第二组：待创建的子批单据主表与主批单据独立表字段映射
                    subflowMappingEntitiesG2 = fmFormSubflowMappingEntities.Where(p => string.Equals(p.SourceTableType, TableType.Foot.ToString(), StringComparison.OrdinalIgnoreCase) && string.Equals(p.DestinationTableType, TableType.Head.ToString(), StringComparison.OrdinalIgnoreCase)).ToList();
                    // 第三组：待创建的子批单据主表与已存在的子批单据字段映射
                    subflowMappingEntitiesG3 = fmFormSubflowMappingEntities.Where(p => string.Equals(p.SourceTableType, TableType.Foot.ToString(), StringComparison.OrdinalIgnoreCase) && string.Equals(p.DestinationTableType, TableType.Foot.ToString(), StringComparison.OrdinalIgnoreCase)).ToList();
                }

                #region 查主表单源数据（主表单）
                // The detail query runs only when Foot-to-Head rows exist; then one child is
                // created per returned row.
                bool hasSourceRowsQuery = false;
                DataSet set = new DataSet();
                string sourceTable = string.Empty;
                string currentSql = string.Empty;
                if (!subflowMappingEntitiesG2.IsNullOrEmpty())
                {
                    hasSourceRowsQuery = true;
                    foreach (FmFormSubflowMappingEntity subflowMappingEntity in subflowMappingEntitiesG2)
                    {
                        // 初始化表名
                        if (string.IsNullOrWhiteSpace(sourceTable))
                        {
                            // The table comes from the first row. Fields of later rows are
                            // selected from that same table.
                            sourceTable = subflowMappingEntity.SourceTable;
                        }
                        // 字段组
                        currentSql += subflowMappingEntity.SourceField + ",";
                    }

                    // Item_No
                    if (!currentSql.Contains("ITEM_NO"))
                    {
                        // Contains is a case-sensitive substring test. A lower-case item_no is not
                        // found, so ITEM_NO is appended, while a longer name containing ITEM_NO
                        // counts as present.
                        currentSql += "ITEM_NO,";
                    }

                    // Example: fields AMOUNT and QTY of T_DETAIL for main form 42 give "SELECT
                    // AMOUNT,QTY,ITEM_NO FROM T_DETAIL WHERE FORM_NO = 42".
                    currentSql = string.Format("SELECT {0} FROM {1} WHERE FORM_NO = {2}", currentSql.TrimEnd(','), sourceTable, mainFormNo);

                    set = DbHandler.SQLExecute(currentSql, true);

                }
                #endregion
                bool isMappingCreated = false;
                // If detail rows exist, one child is created per row; otherwise one child is
                // created for the whole form.
                if (hasSourceRowsQuery && set.Tables.Count > 0 && set.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow sourceRow in set.Tables[0].Rows)
                    {
                        // A null ITEM_NO keeps the previous row's number, and text that does not
                        // parse sets it to 0.
                        if (sourceRow["ITEM_NO"] != DBNull.Value)
                        {
                            int.TryParse(sourceRow["ITEM_NO"].ToString().Trim(), out subItemNo);
                        }
                        // The applicant resolver reads the row's item number from the model.
                        // StartSubflow restores the caller's value afterwards.
                        paramModel.ItemNo = subItemNo;

                        #region 解析子流程申请人
                        // The applicant is resolved per row, so the stored-procedure rule can give
                        // each child a different applicant.
                        subApplyer = getApplyerMethod(paramModel);
                        #endregion

                        // 创建新的表单实例
                        newSubNo = CreateNewSubflowForm(muid, mainFormPhaseId, mainFormKind, mainFormNo, subItemNo, subFormKind, subApplyer);

                        // A zero or negative number means creation failed. That row gets no data
                        // and the loop moves on.
                        if (newSubNo > 0)
                        {
                            // 待创建的子批单据主表与主批单据独立表字段映射
                            isMappingCreated = CreateEmptyStartSubflowData(mainFormKind, mainFormNo, subFormKind, newSubNo, subApplyer, isSubCustomForm, subflowMappingEntitiesG2, true);
                            if (!isMappingCreated)
                            {
                                // A failed copy stops the loop. Children created earlier stay in
                                // the list, and isMappingCreated is false, so the final sync is
                                // skipped.
                                break;
                            }

                            // 待创建的子批单据主表与已存在的子批单据字段映射
                            isMappingCreated = CreateEmptyStartSubflowData(mainFormKind, mainFormNo, subFormKind, newSubNo, subApplyer, isSubCustomForm, subflowMappingEntitiesG3, false);
                            if (!isMappingCreated)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {

                    #region 解析子流程申请人
                    // The single-form path resolves the applicant with no item number, and the
                    // child is created with master item 0.
                    paramModel.ItemNo = null;
                    subApplyer = getApplyerMethod(paramModel);
                    #endregion

                    // 创建新的表单实例
                    newSubNo = CreateNewSubflowForm(muid, mainFormPhaseId, mainFormKind, mainFormNo, 0, subFormKind, subApplyer);

                    // Group one, the Head-to-Head rows, is copied first and then group three.
                    if (newSubNo > 0)
                    {
                        // 待创建的子批单据与主批单据字段映射
                        isMappingCreated = CreateEmptyStartSubflowData(mainFormKind, mainFormNo, subFormKind, newSubNo, subApplyer, isSubCustomForm, subflowMappingEntitiesG1, false);

                        // 待创建的子批单据主表与已存在的子批单据字段映射
                        isMappingCreated = isMappingCreated && CreateEmptyStartSubflowData(mainFormKind, mainFormNo, subFormKind, newSubNo, subApplyer, isSubCustomForm, subflowMappingEntitiesG3, false);
                    }
                }

                // 按映射关系同步已创建的子批单据数据
                if (isMappingExist && isMappingCreated)
                {
                    // Runs only when mappings exist and the last copy succeeded. Each created
                    // child is updated with the full mapping list in start mode, with child item
                    // 0.
                    foreach (FormSubflowInstance formSubflowInstance in _formSubflowInstanceList)
                    {
                        UpdateMappingSubflowItemData(formSubflowInstance.MasterFormKind, formSubflowInstance.MasterFormNo, formSubflowInstance.MasterItemNo, mainIsCustomForm, formSubflowInstance.FormKind, formSubflowInstance.FormNo, 0, isSubCustomForm, fmFormSubflowMappingEntities, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the full exception text and mailed. null is
                // returned, so StartSubflow records none of the children the engine already
                // created.
                string message = string.Format("Start subflow failed.\r\n(MainFormKind={0}; MainFormNo={1}; MainFormPhaseID={2}; Approver={3};)\r\n{4}", mainFormKind, mainFormNo, mainFormPhaseId, mainFormApprover, ex.ToString());
                WriteErrorLog(subFormKind, message);
                return null;
            }

            return _formSubflowInstanceList;
        }

        /// <summary>
        /// 创建子流程单据
        /// </summary>
        /// <param name="muid"></param>
        /// <param name="mainFormPhaseId"></param>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="mainItemNo"></param>
        /// <param name="subFormKind"></param>
        /// <param name="subApplyer"></param>
        /// <returns></returns>
        private int CreateNewSubflowForm(string muid, string mainFormPhaseId, string mainFormKind, int mainFormNo, int mainItemNo, string subFormKind, string subApplyer)
        {
            string message = string.Empty;

            // The engine creates the child with the resolved applicant and the main form's muid,
            // passing the fixed identifier. A positive number means success.
            int subFormNo = _engineFacade.CreateNewForm(subFormKind, "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF", subApplyer, muid);
            if (subFormNo > 0)
            {
                message = string.Format("Create subflow form successfullly!\r\n(SubFormKind={0}; SubFormNo={1}; SubApplyer={2}; MainFormKind={3}; MainFormNo={4}; MainItemNo={5}; MainFormPhaseID={6};)", subFormKind, subFormNo, subApplyer, mainFormKind, mainFormNo, mainItemNo, mainFormPhaseId);
                WriteInfoLog(message);

                // 记录创建的子流程实例
                FormSubflowInstance formSubflowInstance = new FormSubflowInstance();
                formSubflowInstance.MasterFormKind = mainFormKind;
                formSubflowInstance.MasterFormNo = mainFormNo;
                formSubflowInstance.MasterItemNo = mainItemNo;
                formSubflowInstance.FormKind = subFormKind;
                formSubflowInstance.FormNo = subFormNo;
                // Contains depends on FormSubflowInstance's own equality to skip a repeated entry.
                if (!_formSubflowInstanceList.Contains(formSubflowInstance))
                {
                    _formSubflowInstanceList.Add(formSubflowInstance);
                }

            }
            else
            {
                // The failure is logged and mailed, and the number is returned unchanged so the
                // caller's positive check skips this child.
                message = string.Format("Failed to create subflow form.\r\n(SubFormKind={0}; SubFormNo={1}; SubApplyer={2}; MainFormKind={3}; MainFormNo={4}; MainItemNo={5}; MainFormPhaseID={6};)", subFormKind, subFormNo, subApplyer, mainFormKind, mainFormNo, mainItemNo, mainFormPhaseId);
                WriteErrorLog(subFormKind, message);
            }

            return subFormNo;
        }

        /// <summary>
        /// 初始化启动子流程数据
        /// </summary>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="subFormKind"></param>
        /// <param name="subFormNo"></param>
        /// <param name="subApplyer"></param>
        /// <param name="subIsCustomForm"></param>
        /// <param name="mappingList"></param>
        /// <param name="isSub2Main"></param>
        private bool CreateEmptyStartSubflowData(string mainFormKind, int mainFormNo, string subFormKind, int subFormNo, string subApplyer, bool subIsCustomForm, ICollection<FmFormSubflowMappingEntity> mappingList, bool isSub2Main = false)
        {
            // An empty mapping list copies nothing and counts as success.
            bool result = true;

            if (!mappingList.IsNullOrEmpty())
            {
                // From here on the default is failure; only a full run through the SQL sets it
                // back to true.
                result = false;
                string message = string.Empty;
                string sqlCriteria = null;

                try
                {
                    // Doubling single quotes lets the applicant sit inside a quoted SQL literal in
                    // the insert.
                    string safeApplyer = (subApplyer ?? string.Empty).Replace("'", "''");
                    bool isSourceCustomForm = false, isDestinationCustomForm = false;
                    string sourceTableName = string.Empty, destinationTableName = string.Empty;
                    string sFields = "", sValues = "", sSql = "";
                    // The upper-cased field names feed the presence tests for ITEM_NO, CREATED_ON
                    // and CHANGED_ON.
                    List<string> sFieldList = new List<string>();
                    List<string> dFieldList = new List<string>();
                    foreach (FmFormSubflowMappingEntity p in mappingList)
                    {
                        string sField = p.SourceField.ToUpper();
                        if (!sFieldList.Contains(sField))
                        {
                            sFieldList.Add(sField);
                        }
                        string dField = p.DestinationField.ToUpper();
                        if (!dFieldList.Contains(dField))
                        {
                            dFieldList.Add(dField);
                        }
                    }
                    // Rows are grouped by source and destination table. Each change of table pair
                    // closes the previous statement, so rows for one pair must be adjacent to end
                    // up in a single insert.
                    foreach (FmFormSubflowMappingEntity fmFormSubflowMappingEntity in mappingList)
                    {
                        TableType sourceTableType = TableType.Head;
                        // A Foot table type marks the custom-form side; a type that does not parse
                        // counts as not custom.
                        isSourceCustomForm = Enum.TryParse<TableType>(fmFormSubflowMappingEntity.SourceTableType, true, out sourceTableType) && sourceTableType == TableType.Foot;
                        TableType destinationTableType = TableType.Head;
                        isDestinationCustomForm = Enum.TryParse<TableType>(fmFormSubflowMappingEntity.DestinationTableType, true, out destinationTableType) && destinationTableType == TableType.Foot;

                        // 如果源表单或目标表单存在不相等的情况
                        if (!string.Equals(sourceTableName, fmFormSubflowMappingEntity.SourceTable, StringComparison.OrdinalIgnoreCase) || !string.Equals(destinationTableName, fmFormSubflowMappingEntity.DestinationTable, StringComparison.OrdinalIgnoreCase))
                        {
                            // 非首次执行
                            if (!string.IsNullOrWhiteSpace(sourceTableName) && !string.IsNullOrWhiteSpace(destinationTableName))
                            {
                                // 兼容自定义表，自定义表没有FormItem，和后传值
                                if (isSourceCustomForm && !sFieldList.Contains("ITEM_NO") && isDestinationCustomForm != false && !dFieldList.Contains("ITEM_NO"))
                                {
                                    // ITEM_NO is copied when both sides are Foot and neither side
                                    // maps it. A non-Foot destination gets the applicant and the
                                    // number instead; otherwise only the number is added.
                                    sFields += "ITEM_NO, FORM_NO) ";
                                    sValues += string.Format("ITEM_NO, '{0}'", subFormNo);
                                }
                                else if (!isDestinationCustomForm)
                                {
                                    sFields += "FORM_APPLICANT, FORM_NO) ";
                                    sValues += string.Format("'{0}', '{1}'", safeApplyer, subFormNo);
                                }
                                else
                                {
                                    sFields += "FORM_NO) ";
                                    sValues += string.Format("'{0}'", subFormNo);
                                }

                                #region Build SQL
                                // Each statement first deletes the child's rows in the destination
                                // and then inserts from the main form's source rows, so running it
                                // again replaces rows instead of adding more.
                                sSql = string.Format(" INSERT INTO {0} {1} {2} FROM {3} WHERE FORM_NO = '{4}';", destinationTableName, sFields, sValues, sourceTableName, mainFormNo);
                                sSql = string.Format(" DELETE FROM {0} WHERE FORM_NO = {1};{2}", destinationTableName, subFormNo, sSql);
                                sqlCriteria += sSql;
                                #endregion
                            }

                            // 加括号
                            sFields = " (";
                            // Each group opens the column list and the SELECT, using TOP 1 when
                            // isSub2Main is set.
                            sValues = isSub2Main ? " SELECT TOP 1 " : " SELECT ";
                            // For a non-custom child, creation and change timestamps are added
                            // unless they are mapped. CHANGED_ON gets one second more, written in
                            // the syntax of the configured database.
                            if (!subIsCustomForm)
                            {
                                if (!dFieldList.Contains("CREATED_ON"))
                                {
                                    sFields += " CREATED_ON,";
                                    sValues += " gbpm.udf_get_system_date(),";
                                }
                                if (!dFieldList.Contains("CHANGED_ON"))
                                {
                                    sFields += " CHANGED_ON,";
                                    if (string.Equals(ApplicationConfig.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
                                    {
                                        sValues += " gbpm.udf_get_system_date() + numtodsinterval(1, 'second'), ";
                                    }
                                    else
                                    {
                                        sValues += " dateadd(s, 1, gbpm.udf_get_system_date()),";
                                    }
                                }
                            }
                            sourceTableName = fmFormSubflowMappingEntity.SourceTable;
                            destinationTableName = fmFormSubflowMappingEntity.DestinationTable;
                        }

                        // Destination columns and source expressions are appended in the same
                        // order, so their positions match in the insert.
                        sFields += fmFormSubflowMappingEntity.DestinationField + ",";
                        sValues += fmFormSubflowMappingEntity.SourceField + ",";
                    }

                    // This closes the last group, which the loop never closed because no later
                    // table change followed it.
                    if (!string.IsNullOrWhiteSpace(sourceTableName) && !string.IsNullOrWhiteSpace(destinationTableName))
                    {
                        // 兼容自定义表，自定义表没有FormItem，和后传值
                        if (isSourceCustomForm && !sFieldList.Contains("ITEM_NO") && isDestinationCustomForm != false && !dFieldList.Contains("ITEM_NO"))
                        {
                            sFields += "ITEM_NO, FORM_NO) ";
                            sValues += string.Format("ITEM_NO, '{0}'", subFormNo);
                        }
                        else if (!isDestinationCustomForm)
                        {
                            sFields += "FORM_APPLICANT, FORM_NO) ";
                            sValues += string.Format("'{0}', '{1}'", safeApplyer, subFormNo);
                        }
                        else
                        {
                            sFields += "FORM_NO) ";
                            sValues += string.Format("'{0}'", subFormNo);
                        }

                        #region Build SQL
                        // Example: one Head row maps SUBJECT of T_MAIN to TITLE of T_SUB, with
                        // main 42, child 77, applicant u1 and a non-custom child. It gives "DELETE
                        // FROM T_SUB WHERE FORM_NO = 77; INSERT INTO T_SUB ( CREATED_ON,
                        // CHANGED_ON,TITLE,FORM_APPLICANT, FORM_NO) SELECT now,
                        // now+1s,SUBJECT,'u1', '77' FROM T_MAIN WHERE FORM_NO = '42';".
                        sSql = string.Format(" INSERT INTO {0}{1}{2} FROM {3} WHERE FORM_NO = '{4}';", destinationTableName, sFields, sValues, sourceTableName, mainFormNo);
                        sSql = string.Format(" DELETE FROM {0} WHERE FORM_NO = {1};{2}", destinationTableName, subFormNo, sSql);
                        sqlCriteria += sSql;
                        #endregion
                    }

                    message = string.Format("Begin executing sql to create empty start subflow data.\r\n(MainFormKind={0}; MainFormNo={1}; SubFormKind={2}; SubFormNo={3};)\r\nSQL:{4}", mainFormKind, mainFormNo, subFormKind, subFormNo, sqlCriteria);
                    WriteInfoLog(message);

                    if (!string.IsNullOrEmpty(sqlCriteria))
                    {
                        // For Oracle, the statements are wrapped in begin/end so they run as one
                        // block; otherwise they are sent as they are.
                        if (string.Equals(ApplicationConfig.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
                        {
                            DbHandler.SQLExecute("begin " + sqlCriteria + " end;", false);
                        }
                        else
                        {
                            DbHandler.SQLExecute(sqlCriteria, false);
                        }
                    }

                    message = string.Format("Create empty start subflow data successfully.\r\n(MainFormKind={0}; MainFormNo={1}; SubFormKind={2}; SubFormNo={3};)\r\nSQL:{4}", mainFormKind, mainFormNo, subFormKind, subFormNo, sqlCriteria);
                    WriteInfoLog(message);

                    result = true;
                }
                catch (Exception ex)
                {
                    // The error log includes the SQL built so far, and result stays false.
                    message = string.Format("Failed to create empty start subflow data!\r\n(MainFormKind={0}; MainFormNo={1}; SubFormKind={2}; SubFormNo={3};)\r\nSQL:{4}\r\n{5}", mainFormKind, mainFormNo, subFormKind, subFormNo, sqlCriteria, ex.ToString());
                    WriteErrorLog(subFormKind, message);
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 会签子流程动态映射数据创建与同步
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private ICollection<FormSubflowInstance> MappingJoinSubflowData(SubflowParamModel paramModel)
        {
            ICollection<FormSubflowInstance> result = new List<FormSubflowInstance>();

            // 主体流程遇到会签子流程检查是否可以触发子流程
            if (CheckJoinConditionBySub(paramModel, RelativeStatusType.Continue))
            {
                // Sub-side mapping runs when the sub-side Continue check holds, and main-side
                // mapping when the main-side one holds. Both can run in one call.
                result = MappingJoinSubflowDataBySub(paramModel);
            }

            ICollection<FormSubflowInstance> byMainInstances = new List<FormSubflowInstance>();

            // Checked regardless of the sub-side outcome, using the current phase and a status
            // read from the header.
            if (CheckJoinConditionByMain(paramModel, null, true, RelativeStatusType.Continue))
            {
                byMainInstances = MappingJoinSubflowDataByMain(paramModel);
            }

            // Union and Distinct both rely on FormSubflowInstance's equality to drop repeated
            // entries.
            return result.Union(byMainInstances).Distinct().ToList();
        }

        /// <summary>
        /// 会签子流程动态映射数据创建与同步（子流程主导）
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private ICollection<FormSubflowInstance> MappingJoinSubflowDataBySub(SubflowParamModel paramModel)
        {
            ICollection<FormSubflowInstance> result = new List<FormSubflowInstance>();

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            string mainFormApproveId = paramModel.FormApproveId;

            // The same muid scopes the instance, join and mapping lookups for every master form
            // below.
            string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
            // 通过(fm_form_subflow_instance)查询SubflowFormKind => SubflowFormNo，存在多对一的情况，所以查出的数据要进行分组
            ICollection<FmFormSubflowInstanceEntity> subFormSubflowInstanceEntities = _fmFormSubflowInstance.QueryEntities(mainFormKind, mainFormNo, muid, true, false, false, true);


            // With no instance rows the result is empty.
            if (!subFormSubflowInstanceEntities.IsNullOrEmpty())
            {
                // Despite the variable name, this is this form's status. A status that does not
                // parse ends with an empty result.
                string subFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
                FormStatusType subFormStatusType = FormStatusType.Draft;
                if (Enum.TryParse<FormStatusType>(subFormStatus, true, out subFormStatusType))
                {
                    ICollection<string> subFormPhaseIdList = new List<string>();
                    if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                    {
                        string subFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                        if (!string.IsNullOrWhiteSpace(subFormPhaseId))
                        {
                            subFormPhaseIdList.Add(subFormPhaseId);
                        }
                    }
                    switch (subFormStatusType)
                    {
                        case FormStatusType.Finished:
                        case FormStatusType.Recalled:
                        case FormStatusType.Rejected:
                            subFormPhaseIdList.Add("ALL");
                            break;
                    }

                    string masterFormKind;
                    int masterFormNo;
                    int masterItemNo;
                    bool isCustomForm;
                    foreach (FmFormSubflowInstanceEntity p in subFormSubflowInstanceEntities)
                    {
                        if (p != null)
                        {
                            // Each row's master form becomes the main side of the mapping, with
                            // its item number.
                            masterFormKind = p.MasterFormKind;
                            masterFormNo = p.MasterFormNo;
                            masterItemNo = p.MasterItemNo;
                            // The master form's custom flag and its own instance rows (queried
                            // just below) give the item numbers used by the mapping update.
                            isCustomForm = _fmFormList.IsCustomForm(masterFormKind);

                            // 处理存在会签条件的情况
                            // 获取单据实例对应的子批单据实例列表
                            ICollection<FmFormSubflowInstanceEntity> tempEntities = _fmFormSubflowInstance.QueryEntities(masterFormKind, masterFormNo, muid, false, false, false, true);
                            // 按照先后顺序来执行存储过程
                            ICollection<string> mainFormPhaseIdList = _fmFormApprove.GetCurrentFormPhaseID(masterFormKind, masterFormNo, true, true);
                            // The empty phase is added to the master's current phases when it is
                            // missing and either the master has finished approving or this form is
                            // Recalled or Rejected.
                            if (!mainFormPhaseIdList.Contains(string.Empty))
                            {
                                if (_fmFormApprove.IsApproveFinish(masterFormKind, masterFormNo) || subFormStatusType == FormStatusType.Recalled || subFormStatusType == FormStatusType.Rejected)
                                {
                                    mainFormPhaseIdList.Add(string.Empty);
                                }
                            }

                            // 传入FormNo大于0,表示为子流程页签显示的会签子流程
                            ICollection<FormSubflowInstance> formSubflowInstances = MappingJoinSubflowDataByMainItem(muid, mainFormPhaseIdList, masterFormKind, masterFormNo, masterItemNo, isCustomForm, tempEntities);
                            // Results from several master forms accumulate through Union, so the
                            // same entry from two masters appears once.
                            if (!formSubflowInstances.IsNullOrEmpty())
                            {
                                // Only entries with a positive number are kept. A mapping update
                                // that threw returns 0.
                                formSubflowInstances = formSubflowInstances.Where(p2 => p2.FormNo > 0).ToList();
                                result = result.Union(formSubflowInstances).ToList();
                            }
                        }
                    }
                }
            }

            if (!result.IsNullOrEmpty())
            {
                // This last filter applies the same positive-number rule to the merged list.
                result = result.Where(p => p.FormNo > 0).ToList();
            }
            return result;
        }

        /// <summary>
        /// 会签子流程动态映射数据创建与同步
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private ICollection<FormSubflowInstance> MappingJoinSubflowDataByMain(SubflowParamModel paramModel)
        {
            ICollection<FormSubflowInstance> result = new List<FormSubflowInstance>();

            string mainFormKind = paramModel.FormKind;
            int mainFormNo = paramModel.FormNo;
            // Starts at 0; the item mapping takes the real item numbers from each matched instance
            // row.
            int mainItemNo = 0;
            string mainFormApproveId = paramModel.FormApproveId;

            string muid = _fmFormHeader.GetMuid(mainFormKind, mainFormNo);
            // 通过(fm_form_subflow_instance)查询SubflowFormKind => SubflowFormNo，存在多对一的情况，所以查出的数据要进行分组
            ICollection<FmFormSubflowInstanceEntity> subFormSubflowInstanceEntities = _fmFormSubflowInstance.QueryEntities(mainFormKind, mainFormNo, muid, false, false, false, true);
            // Reads the instance rows for this form with the false flag. With none, the result is
            // empty.
            if (!subFormSubflowInstanceEntities.IsNullOrEmpty())
            {
                // This form's status. A status that does not parse ends with an empty result.
                string mainFormStatus = _fmFormHeader.GetFormStatus(mainFormKind, mainFormNo);
                FormStatusType mainFormStatusType = FormStatusType.Draft;
                if (Enum.TryParse<FormStatusType>(mainFormStatus, true, out mainFormStatusType))
                {
                    bool isCustomForm = _fmFormList.IsCustomForm(mainFormKind);
                    ICollection<string> mainFormPhaseIdList = new List<string>();
                    if (!string.IsNullOrWhiteSpace(mainFormApproveId))
                    {
                        string mainFormPhaseId = _fmFormApprove.GetFormPhaseIDByApproveID(mainFormApproveId);
                        if (!string.IsNullOrWhiteSpace(mainFormPhaseId))
                        {
                            mainFormPhaseIdList.Add(mainFormPhaseId);
                        }
                    }
                    // Here only a Finished status adds the empty phase, unlike the sub side, which
                    // also considers completed approvals and Recalled or Rejected states.
                    if (mainFormStatusType == FormStatusType.Finished)
                    {
                        mainFormPhaseIdList.Add(string.Empty);
                    }

                    // 传入FormNo小于0,表示为主流程页签显示的会签子流程
                    result = MappingJoinSubflowDataByMainItem(muid, mainFormPhaseIdList, mainFormKind, mainFormNo, mainItemNo, isCustomForm, subFormSubflowInstanceEntities);
                }
            }

            // Entries whose mapping update threw carry number 0 and are dropped here.
            if (!result.IsNullOrEmpty())
            {
                result = result.Where(p => p.FormNo > 0).ToList();
            }

            return result;
        }

        /// <summary>
        /// 会签子流程动态映射数据单独创建与同步（子流程主导传入空主单据编号，主流程主导传入空子单据编号）
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        private ICollection<FormSubflowInstance> MappingJoinSubflowDataByMainItem(string muid, ICollection<string> mainFormPhaseIdList, string mainFormKind, int mainFormNo, int mainItemNo, bool mainIsCustomForm, ICollection<FmFormSubflowInstanceEntity> subInstanceList)
        {
            ICollection<FormSubflowInstance> result = new List<FormSubflowInstance>();

            // Without phases nothing is queried and an empty list is returned.
            if (!mainFormPhaseIdList.IsNullOrEmpty())
            {
                // 存在会签子流程（按照主单据单号；主单据阶段；子实例列表（不包括组合主键））
                ICollection<FmFormSubflowJoinInstanceModel> joinInstances = _fmFormSubflowJoin.QueryJoinInstance(mainFormKind, mainFormNo, mainFormPhaseIdList, muid, null, -1, null, null, RelativeStatusType.Continue, Convert.ToInt32(true), false, false);
                // Needs a main kind, phases and at least one Continue row with check result 1.
                if (!string.IsNullOrWhiteSpace(mainFormKind) && !mainFormPhaseIdList.IsNullOrEmpty() && !joinInstances.IsNullOrEmpty())
                {
                    foreach (FmFormSubflowJoinInstanceModel p in joinInstances)
                    {
                        // The list is narrowed to the row's own phase, so only that phase's
                        // mappings are loaded. The caller's list is not changed.
                        mainFormPhaseIdList = new List<string>() { p.FormPhaseId };

                        // 子流程实例
                        string subFormKind = p.SubflowFormKind;
                        int subFormNo = p.SubflowFormNo;
                        int subItemNo = 0;

                        // 判断子流程是否为自定义表单
                        bool subIsCustomForm = _fmFormList.IsCustomForm(subFormKind);

                        // 获取Item号
                        FmFormSubflowInstanceEntity subflowInstanceEntity = subInstanceList.Where(p2 => p2.FormKind == subFormKind && p2.FormNo == subFormNo).FirstOrDefault();
                        // Item numbers come from the instance row of the same child. Without one,
                        // both are 0, and the mapping update then adds no item filter.
                        if (subflowInstanceEntity != null)
                        {
                            mainItemNo = subflowInstanceEntity.MasterItemNo;
                            subItemNo = subflowInstanceEntity.ItemNo;
                        }
                        else
                        {
                            mainItemNo = 0;
                            subItemNo = 0;
                        }


                        // Loads the mappings for the main kind, the row's phase, the muid and the
                        // child kind, with the true flag.
                        ICollection<FmFormSubflowMappingEntity> subflowmappingEntityList = _fmFormSubflowMapping.QueryEntityList(mainFormKind, mainFormPhaseIdList, muid, subFormKind, true);

                        // Join mode makes the returned entry name the main-side form, not the
                        // child.
                        FormSubflowInstance formSubflowInstance = UpdateMappingSubflowItemData(mainFormKind, mainFormNo, mainItemNo, mainIsCustomForm, subFormKind, subFormNo, subItemNo, subIsCustomForm, subflowmappingEntityList, true);
                        // Entries with number 0 (the update threw) are skipped, and each entry is
                        // added once.
                        if (formSubflowInstance.FormNo > 0 && !result.Contains(formSubflowInstance))
                        {
                            result.Add(formSubflowInstance);
                            // 标记会签中子流程实例已经被创建
                            FmFormSubflowJoinInstanceEntity subflowJoinInstanceEntity = FmFormSubflowJoinInstanceMapper.ToEntity(p);
                            // The join row is copied into an entity and marked as joined. A row
                            // whose entry was already in the result is not marked.
                            subflowJoinInstanceEntity.IsJoin = true;
                            // UpdateSmartly writes the joined flag back to the join-instance
                            // store.
                            _fmFormSubflowJoinInstance.UpdateSmartly(subflowJoinInstanceEntity);
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// 更新待创建的子批单据与主批单据字段映射
        /// 注：非常多重载方法前面没任何参数，在IoC注入接口时会导致无法注入，我把该重载删掉调用的地方通过设置默认值来控制
        /// </summary>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="mainItemNo"></param>
        /// <param name="subFormKind"></param>
        /// <param name="subFormNo"></param>
        /// <param name="subItemNo"></param>
        /// <param name="mappingList"></param>
        /// <param name="isJoinSubflow"></param>
        /// <returns></returns>
        private FormSubflowInstance UpdateMappingSubflowItemData(string mainFormKind, int mainFormNo, int mainItemNo, bool mainIsCustomForm, string subFormKind, int subFormNo, int subItemNo, bool subIsCustomForm, ICollection<FmFormSubflowMappingEntity> mappingList, bool isJoinSubflow)
        {
            // An empty mapping list runs no SQL but still fills the result below.
            FormSubflowInstance result = new FormSubflowInstance();

            if (!mappingList.IsNullOrEmpty())
            {
                string message = string.Empty;
                // Only labels the log messages.
                string joinActionDesc = isJoinSubflow ? "Join Subflow" : "Start Subflow";
                string sqlCriteria = string.Empty;

                try
                {
                    // 出错的时候打印
                    int sourceFormNo = 0;
                    int sourceItemNo = 0;
                    int destinationFormNo = 0;
                    int destinationItemNo = 0;
                    bool isNeedFormItem = false;
                    string mappingPhaseId = string.Empty;
                    string sourceTable = string.Empty;
                    string itemJoinSql = string.Empty;
                    string destinationTable = string.Empty;
                    string timestampSql = string.Empty;
                    string mappingSetSql = string.Empty;
                    string whereSourceItemNoSql = string.Empty;
                    string whereItemNoSql = string.Empty;

                    // The upper-cased destination names feed the CHANGED_ON test.
                    List<string> dFieldList = new List<string>();
                    string dField;
                    foreach (FmFormSubflowMappingEntity fmFormSubflowMappingEntity in mappingList)
                    {
                        dField = fmFormSubflowMappingEntity.DestinationField.ToUpper();
                        if (!dFieldList.Contains(dField))
                        {
                            dFieldList.Add(dField);
                        }
                    }

                    string sourceField, destinationField;
                    TableType sourceTableType, destinationTableType;
                    bool isSourceCustomForm, isDestinationCustomForm;
                    DataFlowDirectionType direction;
                    #region Foreach
                    // Rows are grouped by phase, source table and destination table. Each change
                    // flushes one UPDATE for the previous group, so rows of one group must be
                    // adjacent.
                    foreach (FmFormSubflowMappingEntity fmFormSubflowMappingEntity in mappingList)
                    {
                        // 表名
                        if (!string.Equals(mappingPhaseId, fmFormSubflowMappingEntity.FormPhaseId, StringComparison.OrdinalIgnoreCase) || !string.Equals(sourceTable, fmFormSubflowMappingEntity.SourceTable, StringComparison.OrdinalIgnoreCase) || !string.Equals(destinationTable, fmFormSubflowMappingEntity.DestinationTable, StringComparison.OrdinalIgnoreCase))
                        {
                            // 非首次执行
                            if (!string.IsNullOrWhiteSpace(sourceTable) && !string.IsNullOrWhiteSpace(destinationTable))
                            {
                                // 去掉最后一个逗号
                                if (string.IsNullOrWhiteSpace(timestampSql))
                                {
                                    // The trailing comma stays when a timestamp clause follows,
                                    // because the comma then separates the last mapped column from
                                    // it. Example: "T.A = mainform.X," followed by " T.changed_on
                                    // = …" stays joined by that comma; without a timestamp it
                                    // becomes "T.A = mainform.X".
                                    mappingSetSql = mappingSetSql.TrimEnd(',');
                                }

                                // 更新子批单据
                                sqlCriteria += string.Format(" update {0} set {1} {2} from {3} mainform,{0} where mainform.form_no = {4} {5} and {0}.form_no = {6} {7} {8};", destinationTable, mappingSetSql, timestampSql, sourceTable, sourceFormNo, whereSourceItemNoSql, destinationFormNo, whereItemNoSql, itemJoinSql);

                                // 再温习一遍变量初始化
                                mappingSetSql = string.Empty;
                                timestampSql = string.Empty;
                                whereSourceItemNoSql = string.Empty;
                                whereItemNoSql = string.Empty;
                                itemJoinSql = string.Empty;
                            }

                            // 赋新值
                            mappingPhaseId = fmFormSubflowMappingEntity.FormPhaseId;
                            sourceTable = fmFormSubflowMappingEntity.SourceTable;
                            destinationTable = fmFormSubflowMappingEntity.DestinationTable;
                        }

                        sourceField = fmFormSubflowMappingEntity.SourceField;
                        sourceTableType = TableType.Head;
                        isSourceCustomForm = Enum.TryParse<TableType>(fmFormSubflowMappingEntity.SourceTableType, true, out sourceTableType) && sourceTableType == TableType.Foot;
                        destinationField = fmFormSubflowMappingEntity.DestinationField;
                        destinationTableType = TableType.Head;
                        isDestinationCustomForm = Enum.TryParse<TableType>(fmFormSubflowMappingEntity.DestinationTableType, true, out destinationTableType) && destinationTableType == TableType.Foot;

                        // This is the default direction. A missing or unparsable direction string
                        // keeps the row master-to-sub.
                        direction = DataFlowDirectionType.MasterToSub;
                        // 如果配置文件中的流向并且传入的参数表示是从子流程主导（会签子流程是）
                        if (!string.IsNullOrWhiteSpace(fmFormSubflowMappingEntity.Direction) && Enum.TryParse<DataFlowDirectionType>(fmFormSubflowMappingEntity.Direction, true, out direction) && direction == DataFlowDirectionType.SubToMaster)
                        {
                            // Mapping rows marked SubToMaster swap the main and sub numbers. The
                            // "mainform" alias then reads from the passed sub form and the update
                            // writes into the passed main form. The item-number rule follows the
                            // side that gets written.
                            destinationFormNo = mainFormNo;
                            destinationItemNo = mainItemNo;
                            sourceFormNo = subFormNo;
                            sourceItemNo = subItemNo;
                            isNeedFormItem = mainIsCustomForm;
                        }
                        else
                        {
                            // For a master-to-sub row, the passed main form is read and the passed
                            // sub form is written, and the item rule follows the sub side.
                            destinationFormNo = subFormNo;
                            destinationItemNo = subItemNo;
                            sourceFormNo = mainFormNo;
                            sourceItemNo = mainItemNo;
                            isNeedFormItem = subIsCustomForm;
                        }

                        // changed_on is set only when the written side is not custom and
                        // CHANGED_ON is not mapped. Once a row sets the clause, it stays for the
                        // rest of the group.
                        if (!isNeedFormItem && !dFieldList.Contains("CHANGED_ON"))
                        {
                            if (string.Equals(ApplicationConfig.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
                            {
                                timestampSql = "gbpm.udf_get_system_date() + numtodsinterval(1, 'second')";
                            }
                            else
                            {
                                timestampSql = "dateadd(s, 1, gbpm.udf_get_system_date())";
                            }
                            timestampSql = string.Format(" {0}.changed_on = {1}", destinationTable, timestampSql);
                        }

                        // There are three item rules. Both sides Foot: item numbers are joined row
                        // to row. Foot source with a positive item: the source is filtered. Foot
                        // destination with a positive item: the destination is filtered. Example:
                        // Foot source, Head destination and source item 3 give " and
                        // mainform.item_no = 3".
                        if (isSourceCustomForm && isDestinationCustomForm != false)
                        {
                            itemJoinSql = string.Format(" and mainform.item_no = {0}.item_no", destinationTable);
                        }
                        else if (isSourceCustomForm && sourceItemNo > 0)
                        {
                            whereSourceItemNoSql = string.Format(" and mainform.item_no = {0}", sourceItemNo);
                        }
                        else if (isDestinationCustomForm && destinationItemNo > 0)
                        {
                            whereItemNoSql = string.Format(" and {0}.item_no = {1}", destinationTable, destinationItemNo);
                        }

                        // Each mapped column becomes "destination.column = mainform.source,"
                        // appended to the SET list.
                        mappingSetSql += string.Format("{0}.{1} = mainform.{2},", destinationTable, destinationField, sourceField);
                    }
                    #endregion

                    // 上面的循环有判断条件！
                    if (!string.IsNullOrWhiteSpace(sourceTable) && !string.IsNullOrWhiteSpace(destinationTable))
                    {
                        // 去掉最后一个逗号
                        if (string.IsNullOrWhiteSpace(timestampSql))
                        {
                            // Closes the last group the loop left open, trimming the comma under
                            // the same rule as inside the loop.
                            mappingSetSql = mappingSetSql.TrimEnd(',');
                        }

                        // 更新子批单据
                        sqlCriteria += string.Format(" update {0} set {1} {2} from {3} mainform,{0} where mainform.form_no = {4} {5} and {0}.form_no = {6} {7} {8};", destinationTable, mappingSetSql, timestampSql, sourceTable, sourceFormNo, whereSourceItemNoSql, destinationFormNo, whereItemNoSql, itemJoinSql);
                    }

                    message = string.Format("Begin executing sql to {0}.\r\n(MainFormKind={1}; MainFormNo={2}; MainItemNo={3}; SubFormKind={4}; SubFormNo={5}; SubItemNo={6};)\r\nSQL:{7}", joinActionDesc, mainFormKind, mainFormNo, mainItemNo, subFormKind, subFormNo, subItemNo, sqlCriteria);
                    WriteInfoLog(message);

                    // All UPDATEs go out together; for Oracle they are wrapped in one begin/end
                    // block, as in the insert path.
                    if (!string.IsNullOrEmpty(sqlCriteria))
                    {
                        if (string.Equals(ApplicationConfig.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
                        {
                            DbHandler.SQLExecute("begin " + sqlCriteria + " end;", false);
                        }
                        else
                        {
                            DbHandler.SQLExecute(sqlCriteria, false);
                        }
                    }

                    message = string.Format("{0} successfully.\r\n(MainFormKind={1}; MainFormNo={2}; MainItemNo={3}; SubFormKind={4}; SubFormNo={5}; SubItemNo={6};)\r\nSQL:{7}", joinActionDesc, mainFormKind, mainFormNo, mainItemNo, subFormKind, subFormNo, subItemNo, sqlCriteria);
                    WriteInfoLog(message);
                }
                catch (Exception ex)
                {
                    // Failures are logged and mailed, and an empty result with no form number is returned.
                    message = string.Format("Failed to {0}.\r\n(MainFormKind={1}; MainFormNo={2}; MainItemNo={3}; SubFormKind={4}; SubFormNo={5}; SubItemNo={6};)\r\n{7}", joinActionDesc, mainFormKind, mainFormNo, mainItemNo, subFormKind, subFormNo, subItemNo, ex.ToString());
                    WriteErrorLog(subFormKind, message);
                    return result;
                }
            }

            // 记录此次创建的子批单据
            if (isJoinSubflow)
            {
                // Join mode records the main-side form as the entry's form; start mode records the
                // child. Example: a start with main (K, 42) and child (S, 77) gives master K/42
                // and form S/77.
                result.MasterFormKind = mainFormKind;
                result.MasterFormNo = mainFormNo;
                result.MasterItemNo = mainItemNo;
                result.FormKind = mainFormKind;
                result.FormNo = mainFormNo;
            }
            else
            {
                result.MasterFormKind = mainFormKind;
                result.MasterFormNo = mainFormNo;
                result.MasterItemNo = mainItemNo;
                result.FormKind = subFormKind;
                result.FormNo = subFormNo;
            }

            return result;
        }
        #endregion

        #region 撤回驳回子流程发送邮件
        /// <summary>
        /// 撤回驳回子流程发送邮件
        /// </summary>
        /// <param name="mailType"></param>
        /// <param name="mainFormKind"></param>
        /// <param name="mainFormNo"></param>
        /// <param name="subFormKind"></param>
        /// <param name="subFormNo"></param>
        /// <returns></returns>
        private bool SendMainSubflowMail(MailType mailType, string mainFormKind, int mainFormNo, string mainFormApproveId, string subFormKind, int subFormNo)
        {
            // Stays false unless a mail is actually sent.
            bool result = false;

            string message = string.Empty;
            string notifyFormKind = string.Empty;
            int notifyFormNo = 0;
            string notifyStatus = string.Empty;
            string notifyType = string.Empty;
            string notifyProperty = string.Empty;
            // Both handled types mail the child's applicant. Any other type leaves the target as
            // an empty kind and number 0.
            switch (mailType)
            {

                // 邮件通知子批单据撤回
                case MailType.RejectByMainAP:
                case MailType.WithdrawByMainAP:
                    notifyFormKind = subFormKind;
                    notifyFormNo = subFormNo;
                    notifyType = "subflow";
                    notifyProperty = "SubApplyer";
                    break;
            }

            // Without a header for the target, nothing is sent or logged and false is returned.
            FmFormHeaderEntity fmFormHeaderEntity = _fmFormHeader.Get(notifyFormKind, notifyFormNo);
            if (fmFormHeaderEntity != null)
            {
                // 邮件通知子单据的申请人处理
                string subApplyer = fmFormHeaderEntity.Applyer;
                // 发送邮件
                result = _infoFacade.SendMainSubflowMail(notifyFormKind, notifyFormNo, subApplyer, mailType);
                // The info facade's success flag decides whether an info log or an error log, with
                // mail, is written.
                if (result)
                {
                    message = string.Format("Send mail to {0} applicant successfully.\r\n(MainFormKind={1}; MainFormNo={2}; MainFormApproveId={3}; SubFormKind={4}; SubFormNo={5}; {6}={7};)", notifyType, mainFormKind, mainFormNo, mainFormApproveId, subFormKind, subFormNo, notifyProperty, subApplyer);
                    WriteInfoLog(message);
                }
                else
                {
                    message = string.Format("Failed to send mail to {0} applicant.\r\n(MainFormKind={1}; MainFormNo={2}; MainFormApproveId={3}; SubFormKind={4}; SubFormNo={5}; {6}={7};)", notifyType, mainFormKind, mainFormNo, mainFormApproveId, subFormKind, subFormNo, notifyProperty, subApplyer);
                    // The failure is logged and mailed under the child's kind.
                    WriteErrorLog(subFormKind, message);
                }
            }

            return result;
        }
        #endregion

        #region 记录日志
        /// <summary>
        /// 记录错误日志并发送邮件
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="message"></param>
        private void WriteErrorLog(string formKind, string message)
        {
            // Logged under the form-engine module with the class name as the source.
            BPMLogHelper.Error(BPMSubModule.FormEngine, "SubflowFacade", string.Empty, message);
            // Every error also sends a notification mail for the form kind, which may be empty,
            // with the subject taken from resources in the default language.
            _infoFacade.SendNotifyMail("FORM+SYSTEM", formKind, Res.Get(30400173, SydaDor.GAIA.CCM.Current.GlobalizationEntry.DefaultLanguage), message);
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="message"></param>
        private void WriteInfoLog(string message)
        {
            // Info messages are only logged, never mailed.
            BPMLogHelper.Info(BPMSubModule.FormEngine, "SubflowFacade", string.Empty, message);
        }
        #endregion
    }
}
