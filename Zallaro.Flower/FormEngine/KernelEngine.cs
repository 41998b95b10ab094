/*
 * Runs the approval workflow of one form instance. It loads the form header, the configured phases
 * and the approve records, and builds approve records from phase rules. It then applies approvals,
 * votes, agent auto-approvals, added, transferred and modified approvers, and recalls, and hands
 * status changes to observers and to the status notify call. Most public entry points first call
 * InitializeEngine, which reloads m_objFormHeader, m_listFormPhase and m_listFormApprove from
 * m_strFormKind and m_intFormNo and installs fresh observers; the others, such as RemoveApprover,
 * AddApprover and RecallForm, work on whatever those fields already hold. Approve records are
 * ordered by ApproveSerial, and records that share a serial are handled in parallel. Sub-flow
 * start, join, reject and withdraw are delegated to objects from SubflowFactory, and some outcomes
 * are signalled by exceptions whose messages callers inspect ("AP", "NoApprover" and the
 * ActiveRecord status name).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.FormEngine.DataAccess;
using Zallaro.Flower.Participant;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;
using Zallaro.Flower.UtilityShell;


namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// KernelEngine
    /// </summary>
    public class KernelEngine : Observerable
    {
        #region Members

        /// <summary>
        /// Domain object used here only to write the ActiveRecord status in SendForm, when a
        /// waiting join sub-flow holds a form that needs no approver.
        /// </summary>
        private SydaDor.GAIA.BPM.Domain.Interface.IFmFormHeader m_fmFormHeader = new SydaDor.GAIA.BPM.DomainCore.FmFormHeader();

        /// <summary>
        /// Used only by StartSubflowAndCheckPause to ask whether a record is the last approver of
        /// its phase, which gates both the sub-flow start step and the join step.
        /// </summary>
        private SydaDor.GAIA.BPM.Domain.Interface.IFmFormApprove m_fmFormApprove = new SydaDor.GAIA.BPM.DomainCore.FmFormApprove();
        /// <summary>
        /// Answers whether the form kind has sub-flows to start: ApproveForm asks ExistSyncSubFlow
        /// and StartSubflowAndCheckPause asks ExistStartSubFlow.
        /// </summary>
        private SydaDor.GAIA.BPM.Domain.Interface.IFmFormSubflow m_fmFormSubflow = new SydaDor.GAIA.BPM.DomainCore.FmFormSubflow();
        /// <summary>
        /// Answers whether join sub-flows exist for a form kind. The code pairs the flags (false,
        /// true) with its waiting-join checks and a first flag of true with its after-join checks,
        /// whose second flag differs between callers.
        /// </summary>
        private SydaDor.GAIA.BPM.Domain.Interface.IFmFormSubflowJoin m_fmFormSubflowJoin = new SydaDor.GAIA.BPM.DomainCore.FmFormSubflowJoin();

        #endregion

        #region Construction

        /// <summary>
        /// Leaves FormKind and FormNo unset. It suits entry points that take a FormApproveId and
        /// load the form through InitializeEngine(FormApprove), and ApproveOtherWorksInSamePhase
        /// uses a throwaway instance of it to call AddVoteResult.
        /// </summary>
        public KernelEngine()
        {
            // The manager keeps a reference back to this engine; both ActiveFormApprove overloads
            // hand activation to it.
            this.m_ActiveManager = new ActiveApproveManager(this);
            this.m_objFormStatusExtendManager = new FormStatus.FormStatusExtendManager();
            // Collects every record approved through this instance: direct, parallel-sibling,
            // agent and vote-result approvals. Nothing in this class clears it, so it grows across
            // calls on the same instance.
            this.CurrentApprovedWorks = new List<FormApprove>();
        }

        public KernelEngine(string p_strFormKind, int p_intFormNo)
        {
            // SendForm, ActiveForm, ActiveFormApprove, RecallForm and AssignAgainByPhase load the
            // form named by these fields rather than by their own arguments. The instance must
            // therefore be built with this constructor, or have FormKind and FormNo set, for the
            // same form.
            this.m_strFormKind = p_strFormKind;
            this.m_intFormNo = p_intFormNo;
            // Vote state starts cleared. ApproveForm sets m_isVotePhase again on every call, and
            // ApproveOtherWorksInSamePhase fills m_EndVoteApprove when a vote reaches a result.
            this.m_isVotePhase = false;
            this.m_EndVoteApprove = null;
            //Initialize for ActiveManager
            this.m_ActiveManager = new ActiveApproveManager(this);
            this.m_objFormStatusExtendManager = new FormStatus.FormStatusExtendManager();

            this.CurrentApprovedWorks = new List<FormApprove>();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Property FormKind
        /// </summary>
        public string FormKind
        {
            get
            {
                return m_strFormKind;
            }
            set
            {
                m_strFormKind = value;
            }
        }

        /// <summary>
        /// Property FormNo
        /// </summary>
        public int FormNo
        {
            get
            {
                return m_intFormNo;
            }
            set
            {
                m_intFormNo = value;
            }
        }

        /// <summary>
        /// Property FormHeader
        /// </summary>
        public FormHeader FormHeader
        {
            // Null until SaveForm or an InitializeEngine call has built the header.
            get
            {
                return this.m_objFormHeader;
            }
        }

        /// <summary>
        /// Property FormApproveList
        /// </summary>
        public FormApproveList FormApproveList
        {
            get
            {
                return this.m_listFormApprove;
            }
        }

        /// <summary>
        /// Property LastApproveValue
        /// </summary>
        public string LastApproveValue
        {
            get
            {
                return this.m_strCurrentAppValue;
            }
        }

        /// <summary>
        /// Property CurrentApprovedWorks
        /// </summary>
        public List<FormApprove> CurrentApprovedWorks { get; internal set; }
        
        /// <summary>
        /// Property ActionReturnMessage
        /// </summary>
        public string ActionReturnMessage
        {
            get
            {
                // Reading the message also clears it, so a second read returns an empty string
                // until the internal setter stores a new one.
                string returnMessage = m_actionReturnMessage.ToString();
                m_actionReturnMessage = "";
                return returnMessage;
            }
            internal set
            {
                this.m_actionReturnMessage = value;
            }
        }

        #endregion

        #region Methods Public

        /// <summary>
        /// Save Form
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="returnMessage"></param>
        /// <returns></returns>
        public bool SaveForm(string p_strFormKind, int p_intFormNo, out string returnMessage)
        {
            // Unlike the other entry points, SaveForm loads nothing. It builds a new in-memory
            // header at SAVE and lets the observers installed below react to the save event. Those
            // observers receive whatever approve list this instance last loaded, which is null on
            // a fresh instance.
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method [" +
                    "SaveForm" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            // Form numbers must be positive; zero or a negative value throws before any state
            // changes.
            if (p_intFormNo <= 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method [" + "SaveForm" + "] is not valid. "
                   + "FormKind" + ": " + p_strFormKind + ", " + "FormNo" + ": " + p_intFormNo);
            }

            // The header built here replaces any previously loaded one, so the observers installed
            // next are bound to it.
            this.m_objFormHeader = new FormHeader(p_strFormKind, p_intFormNo);
            this.m_objFormHeader.FormStatus = FMFormStatus.SAVE;
            this.InstallObserver();

            try
            {
                // Only observer and status-notify failures are caught; the argument checks above
                // still throw to the caller.
                returnMessage = "";
                this.NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_SAVE, this.m_objFormHeader);

                this.m_objFormStatusExtendManager.CallStatusNotifySP();
            }
            catch (Exception error)
            {
                // The exception text becomes the out message and false is returned, leaving the
                // header at SAVE in memory.
                returnMessage = error.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Send Form
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        public bool SendForm(string p_strFormKind, int p_intFormNo)
        {
            // Argument checks run first, but the loading below reads m_strFormKind and
            // m_intFormNo, so the instance must already point at the same form.
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method [" +
                    "SendForm" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            if (p_intFormNo <= 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method [" + "SendForm" + "] is not valid. "
                   + "FormKind" + ": " + p_strFormKind + ", " + "FormNo" + ": " + p_intFormNo);
            }

            // InitEngineForSendForm runs before InitializeEngine because it may append applyer
            // records and rewrite comment text. InitializeEngine then reloads the approve list,
            // keeping old records only for the statuses IsReserveOldApproveList accepts.
            this.InitEngineForSendForm(InitializeEngineType.SendForm);
            // With InitializeEngineType.SendForm, old approve records are kept only for RECALL,
            // REJECTED, REFUSE and SAVE headers; any other status loads the list with
            // DeleteFormApprove.
            if (!this.InitializeEngine(InitializeEngineType.SendForm))
            {
                throw new Exception("SendForm() -> InitializeEngine() Failed!");
            }

            // The in-memory status is forced to SAVE before the save event, whatever status was
            // loaded. In Assign(FormPhaseList) this selects AddAfter serial placement for every
            // phase.
            this.m_objFormHeader.FormStatus = FMFormStatus.SAVE;

            // Observers receive the SAVE event for the freshly loaded header before any approve
            // records are built.
            this.NotifyObserver(FormEngineEvent.EVENT_FORM_STATUS_SAVE, m_objFormHeader);

            // After the status notify, CheckPhaseRule runs ConditionParse over the phases before
            // Assign reads each rule's ConditionValue. Duplicate approvers are merged only after
            // every phase has been assigned, so merging sees the full route.
            m_objFormStatusExtendManager.CallStatusNotifySP();

            //judge whether this form field is update to phase rule
            this.CheckPhaseRule();

            //check every phase by Assign
            this.Assign(this.m_listFormPhase);
            //check some approver in approve list are the same, and do deal
            this.CheckTheSameApprover();

            // Fails when the approve list is empty or when CheckValidApprover finds no usable
            // approver.
            if (!this.CheckExistsApprover())
            {           
                // When the form needs no approver, a waiting join sub-flow may hold the form at
                // ActiveRecord (paused) and return true. Otherwise "AP" is thrown and the caller must
                // treat it as completion. When approvers are required but none exist, "NoApprover"
                // is thrown.
                if (!m_objFormHeader.CheckNeedApprover())
                {
                    bool cancelSendFormOnNeedSubFlowPause = false;
                    // Only waiting joins are checked here; a pause result keeps the form from
                    // being completed.
                    bool existJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, false,true);
                    if (existJoinSubFlow)
                    {
                        SydaDor.GAIA.BPM.FormInterface.SubflowParamModel spm = new SydaDor.GAIA.BPM.FormInterface.SubflowParamModel();
                        spm.FormKind = p_strFormKind;
                        spm.FormNo = p_intFormNo;

                        // The status passed is Waiting and the relation is Continue; a true result
                        // means the main flow must pause at this point.
                        SydaDor.GAIA.BPM.FormInterface.ISubflow subFlow= SubflowFactory.Create(spm.FormKind, true);
                        cancelSendFormOnNeedSubFlowPause = subFlow.CheckWaitJoinConditionByMain(spm,SydaDor.GAIA.BPM.Common.Enums.FormStatusType.Waiting.ToString(),
                            false, SydaDor.GAIA.BPM.FormInterface.RelativeStatusType.Continue,false);
                    }

                    if (cancelSendFormOnNeedSubFlowPause)
                    {
                        // The status is written straight through the domain object, not through
                        // the observers, and the method reports success without the AP signal.
                        m_fmFormHeader.ChangeFormStatus(p_strFormKind, p_intFormNo, SydaDor.GAIA.BPM.Common.Enums.FormStatusType.ActiveRecord.ToString());
                        return true;
                    }

                    this.m_objFormHeader.FormStatus = FMFormStatus.SAVE;
                    throw new Exception("AP");
                }
                else
                {
                    throw new Exception("NoApprover");
                }
            }

            // The header stays at SAVE in memory; ActiveForm later proceeds only when the status
            // it loads is SAVE.
            this.m_objFormHeader.FormStatus = FMFormStatus.SAVE;

            return true;
        }

        /// <summary>
        /// Active Form
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="isCheckMainflowPause"></param>
        /// <returns></returns>
        public bool ActiveForm(string p_strFormKind, int p_intFormNo, bool isCheckMainflowPause = true)
        {
            // Same argument rules as SendForm; the engine itself is then loaded from the instance
            // fields.
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method [" + 
                    "ActiveForm" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            if (p_intFormNo <= 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method " +
                    "[" + "ActiveForm" + "] is not valid. " +"FormKind" + ": " + p_strFormKind + ", " + 
                    "FormNo" + ": " + p_intFormNo);
            }

            // Normal loading keeps the existing approve records built by SendForm.
            if (!this.InitializeEngine(InitializeEngineType.Normal))
            {
                throw new Exception("ActiveForm() -> InitializeEngine() Failed!");
            }

            // A completed form returns true without reactivation, while any status other than SAVE
            // returns false.
            if (this.m_objFormHeader.FormStatus == FMFormStatus.ACCOMPLISH_PROCESS)
            {
                return true;
            }
            else if (this.m_objFormHeader.FormStatus != FMFormStatus.SAVE)
            {
                return false;
            }
            //update to waiting approve or waiting accomplish process
            this.ActiveFormApprove(isCheckMainflowPause);
            // The initialize-finish event and the status notify follow activation, so observers
            // see the state the active manager left.
            this.NotifyObserver(FormEngineEvent.EVENT_FM_INITIALIZE_FINISH, m_objFormHeader);


            m_objFormStatusExtendManager.CallStatusNotifySP();

            return true;
        }

        /// <summary>
        /// Manual Approve
        /// </summary>
        /// <param name="formApprove"></param>
        /// <returns></returns>
        internal bool ApproveManualApprove(FormApprove formApprove)
        {
            // The record is activated and its activation event raised before ApproveForm reloads
            // the engine and checks it. The approval is made as the system employee with value Y
            // and no signature, and true is returned whatever ApproveForm reports.
            formApprove.ActiveApproveRecord();
            this.NotifyObserver(FormEngineEvent.EVENT_FM_APPROVE_ACTIVE, formApprove);
            this.ApproveForm(formApprove.FormKind, formApprove.FormNo, 
                formApprove.FormApproveId,SystemConst.SYSTEM_EMP_ID, "Y", string.Empty, default(SydaDor.GAIA.BPM.Common.Enums.ApproveFromType), "");
            return true;
        }
        /// <summary>
        /// Approve Form
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strApproveId"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strApproveValue"></param>
        /// <param name="p_strApproveContent"></param>
        public bool ApproveForm(string p_strFormKind, int p_intFormNo, string p_strApproveId,
            string p_strApprover, string p_strApproveValue,string p_strApproveContent, SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = default(SydaDor.GAIA.BPM.Common.Enums.ApproveFromType), string signatureId = "")
        {
            // Unlike SendForm and ActiveForm, the target form is taken from the arguments and
            // stored in the fields, so InitializeEngine loads this form.
            this.m_strFormKind = p_strFormKind;
            this.m_intFormNo = p_intFormNo;

            // Null content is stored and passed on as an empty string.
            if (p_strApproveContent == null)
            {
                p_strApproveContent = "";
            }

            if (!this.InitializeEngine(InitializeEngineType.Normal))
            {
                throw new Exception("ApproveForm() -> InitializeEngine() Failed!");
            }
            
            // Returns false when the header status does not allow approval, the record is not at
            // status U, a parallel record has value N or H, or a later record has already acted.
            // An unknown id throws.
            if (!this.CheckForApproveForm(p_strApproveId))
            {
                return false;
            }

            // The record is taken from the freshly loaded list, so the sibling loops below that
            // scan the same list see its new status.
            FormApprove curFormApprove = this.m_listFormApprove.Get(p_strApproveId);

            string tempPhaseId = curFormApprove.PhaseId; //用以备份当前approve记录的phaseId，如果是在StartSubflow里执行了del/new formapprove的记录，就不能再用curFormApprove中的phaseid了，会引起二次处理

            if (curFormApprove == null)
            {
                return false;
            }

            // isApprovedBefore is passed on as isReApprove, which makes a vote phase skip tallying
            // this approval.
            bool isApprovedBefore = false;
            if (curFormApprove.ApproveStatus == "A")
            {
                isApprovedBefore = true;
            }

            // The value is stored on the record and in m_strCurrentAppValue, which
            // LastApproveValue returns, before any vote conversion below.
            curFormApprove.ApproveValue = p_strApproveValue;
            this.m_strCurrentAppValue = p_strApproveValue;
            curFormApprove.ApproveContent = p_strApproveContent;
            curFormApprove.ApproveActor = p_strApprover;
            // ApproveFrom holds the enum member name; the default argument stores the name of the
            // enum's default value.
            curFormApprove.ApproveFrom = Enum.GetName(typeof(SydaDor.GAIA.BPM.Common.Enums.ApproveFromType), p_approveFrom);
            curFormApprove.SignatureId = signatureId;

            //如果是驳回
            if (p_strApproveValue == "R")
            {
                // A value of R returns the record to U instead of A. Every later record (higher
                // serial) still at U is set to W and updated through UpdateFormApproveStatus; for
                // example, with the current record at serial 3 and U records at 4 and 5, both
                // become W.
                curFormApprove.ApproveStatus = "U";
                //将后续未审核的approve置为等待
                for (int i = 0; i < this.m_listFormApprove.Count; i++)
                {
                    FormApprove tempFormApprove = this.m_listFormApprove[i];
                    if (tempFormApprove != null && tempFormApprove.ApproveSerial > curFormApprove.ApproveSerial
                        && tempFormApprove.ApproveStatus == "U")
                    {
                        tempFormApprove.ApproveStatus = "W";
                        tempFormApprove.UpdateFormApproveStatus();
                    }
                }
            }
            else
            {
                // Every other value marks the record as approved.
                curFormApprove.ApproveStatus = "A";
            }

            //veryfy this phase is vote
            PhaseVote pVI = null;
            // A null phase, meaning the id is not in the loaded phase list, is treated as a
            // non-vote phase in every check below.
            FormPhase formPhase = this.m_listFormPhase.GetFormPhaseById(tempPhaseId);
            // Vote phases store N as NP, so a single vote against does not count as a rejection.
            // The vote outcome is decided by PhaseVote instead.
            // The flag lives on the engine instance, so it is set afresh for every approval.
            this.m_isVotePhase = false;
            if (formPhase != null && formPhase.Completetype == PhaseAttribute.VOTE_COMPLETE)
            {
                this.m_isVotePhase = true;
                if (curFormApprove.ApproveValue == "N")
                {
                    curFormApprove.ApproveValue = "NP";
                }
                // VoteInfoLoadByFormNo runs before the record is approved and before
                // ApproveOtherWorksInSamePhase calls VoteApprove on the same PhaseVote.
                pVI = new PhaseVote(curFormApprove.FormKind, curFormApprove.PhaseId);
                pVI.FormNo = curFormApprove.FormNo;
                pVI.VoteInfoLoadByFormNo();
            }

            // Approve() receives the final value, so in a vote phase an N is stored as NP.
            curFormApprove.Approve();

            //取呈核权限,add or voteApproveRecords
            if (formPhase == null || !this.m_isVotePhase)
            {
                // Vote approvals are not reported one by one; when the vote ends, the result
                // record is added instead.
                this.CurrentApprovedWorks.Add(curFormApprove);
            }

            // for sub-flow

            bool isCheckPause = false;
            // Sub-flow start and pause checks run only outside vote phases. A pause is raised as
            // an exception and leaves this method. A false result means a started sub-flow
            // reported failure, which skips all follow-up work below.
            if (!this.m_isVotePhase)
            {
                isCheckPause = this.StartSubflowAndCheckPause(curFormApprove);
            }

            //判断本次签核是否成功，如果成功，进行以下操作
            if (isCheckPause || this.m_isVotePhase)
            {
                // Runs for vote phases even though no sub-flow check took place, and otherwise
                // only after a successful check.
                this.AutoApproveAgentWork(p_strApproveId);
                //与该步骤相关的所有除当前签核角色的Role置为已审核/A-Accomplished
                this.ApproveOtherWorksInSamePhase(formPhase, ref curFormApprove, pVI, this.m_listFormApprove, isApprovedBefore);

                // When a vote has concluded, the result record created by AddVoteResult replaces
                // the current record for the finish event and the sub-flow parameters.
                if (formPhase != null && formPhase.Completetype == PhaseAttribute.VOTE_COMPLETE && this.m_EndVoteApprove != null)
                {
                    curFormApprove = this.m_EndVoteApprove;
                    this.CurrentApprovedWorks.Add(this.m_EndVoteApprove);
                }

                //呈核成功，Os发消息，进行后续工作，包括发Email等
                this.NotifyObserver(FormEngineEvent.EVENT_FM_APPROVE_FINISH, curFormApprove);

                // The finish event is raised before the status notify and before any sub-flow
                // reject or join, so observers act on the approval first.
                m_objFormStatusExtendManager.CallStatusNotifySP();

                //for sub-wkflow
                bool existStartSubFlow = m_fmFormSubflow.ExistSyncSubFlow(p_strFormKind);
                // A first flag of true selects after-join sub-flows here; the waiting check below
                // passes false.
                bool existJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, true, true);

                // spm carries the possibly replaced record, so after a vote the result record's id
                // and its Y or N value go to the sub-flows.
                if (existStartSubFlow || existJoinSubFlow)
                {
                    SydaDor.GAIA.BPM.FormInterface.SubflowParamModel spm = new SydaDor.GAIA.BPM.FormInterface.SubflowParamModel();
                    spm.FormKind = p_strFormKind;
                    spm.FormNo = p_intFormNo;
                    spm.FormApproveId = curFormApprove.FormApproveId;
                    spm.ApproveValue = curFormApprove.ApproveValue;
                    spm.ApproveContent = p_strApproveContent;
                    spm.Approver = p_strApprover;

                    SydaDor.GAIA.BPM.FormInterface.ISubflow subFlow= SubflowFactory.Create(p_strFormKind, true);
                    
                    bool existWaitJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, false, true);
                    if (existStartSubFlow || existWaitJoinSubFlow)
                    {
                        // Sub-flows are rejected only on value N, compared case-insensitively; R
                        // or NP leave them untouched.
                        if (string.Equals(curFormApprove.ApproveValue, "N", StringComparison.OrdinalIgnoreCase))
                        {
                            subFlow.RejectSubflow(spm);
                        }
                    }

                    // After any rejection, an after-join sub-flow is joined whatever the approval
                    // value.
                    bool existAfterJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, true, true);
                    if (existAfterJoinSubFlow)
                    {
                        subFlow.JoinSubflow(spm);
                    }
                }
            }
            return true;
        }

        public void ApproveFormVoteForRejectSubflow(string p_strFormKind, int p_intFormNo, ref string p_strApproveId,
            string p_strApproveValue, string p_strApproveContent)
        {
       
            // The record is loaded by id here, and InitializeEngine(FormApprove) loads it again
            // and points the engine at its form.
            FormApprove curFormApprove = new FormApprove();
            curFormApprove.FormApproveId = p_strApproveId;
            curFormApprove.InstallData();

            curFormApprove.ApproveValue = p_strApproveValue;
            curFormApprove.ApproveContent = p_strApproveContent;

            if (!this.InitializeEngine(curFormApprove))
            {
                throw new Exception("ApproveOtherWorksInSamePhaseVoteForRejectSubflow() -> InitializeEngine() Failed!");
            }

            FormPhase formPhase = this.m_listFormPhase.GetFormPhaseById(curFormApprove.PhaseId);

            // Outside vote phases nothing happens, and the ref id is returned unchanged.
            if (formPhase != null && formPhase.Completetype == PhaseAttribute.VOTE_COMPLETE)
            {        
                 
                if (curFormApprove.ApproveValue == "N")
                {
                    curFormApprove.ApproveValue = "NP";
                }


                // Only records still pending, at W or U, in the same phase take part.
                List<string> waitApproveStatusList = new List<string>(); 
                waitApproveStatusList.Add("W");               
                waitApproveStatusList.Add("U");

                List<FormApprove> formApproves = this.m_listFormApprove.FormApproves.Where(p => p.PhaseId == curFormApprove.PhaseId && waitApproveStatusList.Contains(p.ApproveStatus)).ToList();

                if (formApproves != null && formApproves.Count > 0)
                {
                    // The pending record with the highest serial becomes the new current id
                    // returned through the ref parameter. Among equal serials the first in list
                    // order wins, because OrderByDescending is stable.
                    FormApprove firstFormApprove=formApproves.OrderByDescending(p => p.ApproveSerial).FirstOrDefault();
                    if (firstFormApprove != null)
                    {
                        p_strApproveId = firstFormApprove.FormApproveId;
                    }

                    string curApproveId = p_strApproveId;
                    // Every other pending record at or after the current record's serial is closed
                    // by the system with status A and value VN. Example: pending records at
                    // serials 2 (the current one), 3 and 3 return the first serial-3 record, and
                    // close both the current one and the other serial-3 record.
                    List<FormApprove> otherFormApproves = formApproves.Where(p => p.FormApproveId != curApproveId).ToList();

                    if (otherFormApproves != null && otherFormApproves.Count > 0)
                    {
                        for (int i = 0; i < otherFormApproves.Count; i++)
                        {
                            FormApprove otherFormApprove = otherFormApproves[i];
                            if (otherFormApprove != null && otherFormApprove.ApproveSerial >= curFormApprove.ApproveSerial)
                            {
                                otherFormApprove.ApproveStatus = "A";
                                otherFormApprove.ApproveValue = "VN";
                                otherFormApprove.ApproveContent = p_strApproveContent;
                                otherFormApprove.ApproveActor = SystemConst.SYSTEM_EMP_ID;
                                otherFormApprove.Approve();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除指定phaseId的审核人员
        /// </summary>
        /// <param name="p_strPhaseId"></param>
        /// <param name="p_strEmpId"></param>
        public void RemoveApprover(string p_strPhaseId, string p_strEmpId)
        {
            //删除批准人——拉取批后人员需要考虑
            //1、两个批准人相邻——这个是不存在的，拉取批后人员后，要调整所有的Approver！
            //所有问题仅限于指定位置审核人相同，其余为审批后人员呈核
            //删除初始化值
            int intSerialB = 0;
            // Works on the approve list already loaded by an earlier call; it does not call
            // InitializeEngine. intSerialB is the serial of the last record in list order with
            // type A and status C, or 0 when there is none.
            int intSerialA = 0;
            //以Phase为比较基准，先核实审批步骤前的所有完成或者填写人员（既不等待或者被退回）
            for (int i = this.m_listFormApprove.Count - 1; i >= 0; i--)
            {
                if (this.m_listFormApprove[i].ApproveType == "A" && this.m_listFormApprove[i].ApproveStatus == "C")
                {
                    intSerialB = this.m_listFormApprove[i].ApproveSerial;
                    break;
                }
            }

            // intSerialA is the first record after intSerialB in the given phase for the given
            // employee, so earlier records of that employee are ignored.
            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                if (this.m_listFormApprove[i].ApproveSerial > intSerialB &&
                    this.m_listFormApprove[i].PhaseId == p_strPhaseId &&
                    this.m_listFormApprove[i].ApproveEmpId == p_strEmpId)
                {
                    intSerialA = this.m_listFormApprove[i].ApproveSerial;
                    break;
                }
            }

            // Records strictly between the two serials are collected, excluding the employee's own
            // record. Example: intSerialB 2 and the employee's record at 5 delete serials 3 and 4.
            // If no record matches, intSerialA stays 0 and nothing is collected.
            ArrayList alFormApproveId = new ArrayList();
            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                if (this.m_listFormApprove[i].ApproveSerial > intSerialB && this.m_listFormApprove[i].ApproveSerial < intSerialA)
                {
                    alFormApproveId.Add(this.m_listFormApprove[i].FormApproveId);
                }
            }

            // Ids are gathered first and deleted afterwards, so the index loops above never run
            // over a shrinking list.
            foreach (string id in alFormApproveId)
            {
                this.m_listFormApprove.DeleteFormApprove(id);
            }
        }
        /// <summary>
        /// Active Form Approve
        /// </summary>
        public void ActiveFormApprove(bool isCheckMainflowPause = true)
        {
            int count = this.m_listFormApprove.Count;
            // Loads nothing itself; the overload below and ActiveForm load the engine before
            // calling it.
            this.m_ActiveManager.ActiveFormApprove(isCheckMainflowPause);
        }

        /// <summary>
        /// Active Form Approve
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="isCheckMainflowPause"></param>
        /// <returns></returns>
        public bool ActiveFormApprove(string p_strFormKind, int p_intFormNo, bool isCheckMainflowPause = true)
        {
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method [" +
                    "ActiveFormApprove" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            if (p_intFormNo <= 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method [" +
                    "ActiveFormApprove" + "] is not valid. " + "FormKind" + ": " + p_strFormKind + ", " +
                    "FormNo" + ": " + p_intFormNo);
            }

            // The engine is loaded from the instance fields, not from the arguments checked above.
            if (!this.InitializeEngine(InitializeEngineType.Normal))
            {
                throw new Exception("ActiveFormApprove() -> InitializeEngine() Failed!");
            }

            // Activation is allowed only from WAITING_APPROVE, WAITING_PROCESS, NOT_COMPLETE,
            // UNDER_APPROVE and IN_MODIFY; any other status returns false.
            if (this.m_objFormHeader.FormStatus != FMFormStatus.WAITING_APPROVE &&
                this.m_objFormHeader.FormStatus != FMFormStatus.WAITING_PROCESS &&
                this.m_objFormHeader.FormStatus != FMFormStatus.NOT_COMPLETE &&
                this.m_objFormHeader.FormStatus != FMFormStatus.UNDER_APPROVE &&
                this.m_objFormHeader.FormStatus != FMFormStatus.IN_MODIFY)
            {
                return false;
            }

            this.ActiveFormApprove(isCheckMainflowPause);

            this.m_objFormStatusExtendManager.CallStatusNotifySP();

            return true;
        }
        /// <summary>
        /// 获取当前审批人序列号及增加审批人情况标志
        /// </summary>
        /// <param name="p_intSerial"></param>
        /// <param name="p_intLastSerial"></param>
        /// <param name="approver"></param>
        /// <returns></returns>
        public int GetSerialDynamic(int p_intSerial, int p_intLastSerial, Approver approver)
        {
            // p_intLastSerial is the SequenceNo of the previous approver, or -1 before the first.
            // The serial grows by one only when the sequence changes after the first approver:
            // serial 7 with last -1 gives 7, last 2 with SequenceNo 3 gives 8, and last 3 with
            // SequenceNo 3 gives 7.
            if (p_intLastSerial != approver.SequenceNo && p_intLastSerial != -1)
            {
                return p_intSerial + 1;
            }
            else
            {
                return p_intSerial;
            }
        }

        /// <summary>
        /// 上述函数内部调用
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        /// <param name="bolSameSeqence"></param>
        /// <param name="p_intNextSerial"></param>
        /// <param name="p_intCurrentSerial"></param>
        /// <param name="bolIfLastSequence"></param>
        public void IfChangeSerialDynamic(FormApprove p_objFormApprove, bool bolSameSeqence, int p_intNextSerial, int p_intCurrentSerial, bool bolIfLastSequence)
        {
            // Chooses the flag for AddDynamicApproverSerial. The last approver of a non-parallel
            // group passes false when the current and next rule serials are equal, and true
            // otherwise. A parallel approver that is not last passes false, and every other case
            // passes true. DynamicAssign passes the same rule serial twice for its last rule, so
            // the final approver there gets false.
            if (!bolSameSeqence)
            {
                if (bolIfLastSequence)
                {
                    if (p_intCurrentSerial == p_intNextSerial)
                    {
                        this.m_listFormApprove.AddDynamicApproverSerial(p_objFormApprove, false);
                        return;
                    }
                    else
                    {
                        this.m_listFormApprove.AddDynamicApproverSerial(p_objFormApprove, true);
                        return;
                    }
                }
            }
            if (bolSameSeqence && !bolIfLastSequence)
            {
                this.m_listFormApprove.AddDynamicApproverSerial(p_objFormApprove, false);
            }
            else
            {
                this.m_listFormApprove.AddDynamicApproverSerial(p_objFormApprove, true);
            }
        }

        /// <summary>
        /// Approver Add
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        public void ApproverAdd(string p_strFormApproveId, string p_strOperator, string p_strApprover, int p_intSerial, string p_strRoleName, string p_strApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            // The base record is loaded by id, and the engine is pointed at its form before the
            // checks.
            FormApprove curFormApprove = null;
            FormApprove baseFormApprove = new FormApprove();
            baseFormApprove.FormApproveId = p_strFormApproveId;
            baseFormApprove.InstallData();

            if (!this.InitializeEngine(baseFormApprove))
            {
                throw new Exception("ApproverAdd() -> InitializeEngine() Failed!");
            }
            // Adding is refused once any later record is approved with a non-empty value; values
            // carrying the [M] prefix set by ModifyApproving do not count.
            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                curFormApprove = this.m_listFormApprove[i];
                if (curFormApprove.ApproveStatus == "A" && curFormApprove.ApproveSerial > baseFormApprove.ApproveSerial && curFormApprove.ApproveValue != string.Empty && curFormApprove.ApproveValue.IndexOf("[M]") < 0)
                {
                    throw new Exception("Don't allow add when next approver has approved!");
                }
            }

            // The new record normally joins the base record's phase. For a base of type D, when
            // the serial differs or serials are to change, it goes to the generic phase id built
            // from the system prefix and .APPH.*.
            string m_strAddedPhaseId = baseFormApprove.PhaseId;
            if (baseFormApprove.ApproveType == "D")
            {
                if (baseFormApprove.ApproveSerial != p_intSerial || p_boolChangeApproveSerial)
                {
                    m_strAddedPhaseId = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.SystemIdPrefix + ".APPH.*";
                }
            }
            // The base record is passed along, so the new record copies its Muid.
            AddApprover(baseFormApprove, p_strOperator, p_strApprover, m_strAddedPhaseId, p_intSerial, p_strRoleName, p_strApproveType, p_boolChangeApproveSerial, p_strAddReason);
        }
        /// <summary>
        /// Applyer Add
        /// </summary>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strBaseApproveID"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        public void ApplyerAdd(string p_strOperator, string p_strApprover, string p_strBaseApproveID, int p_intSerial, string p_strRoleName, string p_strApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            // Delegates with an empty comment.
            ApplyerAdd(p_strOperator, p_strApprover, p_strBaseApproveID, p_intSerial, p_strRoleName, p_strApproveType, p_boolChangeApproveSerial, p_strAddReason, "");
        }
        /// <summary>
        /// Applyer Add
        /// </summary>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strBaseApproveID"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        /// <param name="p_strAddComment"></param>
        public void ApplyerAdd(string p_strOperator, string p_strApprover, string p_strBaseApproveID, int p_intSerial, string p_strRoleName, string p_strApproveType, bool p_boolChangeApproveSerial, string p_strAddReason, string p_strAddComment)
        {
            string m_strAddedPhaseId = "";

            if (!this.InitializeEngine(InitializeEngineType.Normal))
            {
                throw new Exception("ApplyerAdd() -> InitializeEngine() Failed!");
            }

            // An empty base id puts the record in the generic phase; otherwise
            // GetApplyerAddedPhaseID chooses the phase.
            if (p_strBaseApproveID == "")
            {
                m_strAddedPhaseId = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.SystemIdPrefix + ".APPH.*";
            }
            else
            {
                m_strAddedPhaseId = GetApplyerAddedPhaseID(p_strBaseApproveID, p_intSerial);
            }

            // No base record is passed, so AddApprover takes the Muid from the loaded header.
            AddApprover(null, p_strOperator, p_strApprover, m_strAddedPhaseId, p_intSerial, p_strRoleName, p_strApproveType, p_boolChangeApproveSerial, p_strAddReason, p_strAddComment);
        }

        private string GetApplyerAddedPhaseID(string p_strBaseApproveID, int p_intSerial)
        {
            FormApprove curFormApprove = this.m_listFormApprove.Get(p_strBaseApproveID);
            string m_strAddedPhaseId = curFormApprove.PhaseId;
            // For a base of type D, the phase of the first record one serial earlier is used, or
            // the generic phase when that serial has no record. For example, a type D base at
            // serial 4 takes the phase of a record at serial 3.
            if (curFormApprove.ApproveType == "D")
            {
                FormApproveList list = this.m_listFormApprove.GetApproveBySerial(curFormApprove.ApproveSerial - 1);
                if (list.Count > 0)
                {
                    m_strAddedPhaseId = list[0].PhaseId;
                }
                else
                {
                    m_strAddedPhaseId = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.SystemIdPrefix + ".APPH.*";
                }
            }
            return m_strAddedPhaseId;
        }

        /// <summary>
        /// Add Approver
        /// </summary>
        /// <param name="p_objAdder"></param>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strPhaseId"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        public void AddApprover(FormApprove p_objAdder, string p_strOperator, string p_strApprover, string p_strPhaseId, int p_intSerial, string p_strRoleName, string p_strApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            AddApprover(p_objAdder, p_strOperator, p_strApprover, p_strPhaseId, p_intSerial, p_strRoleName, p_strApproveType, p_boolChangeApproveSerial, p_strAddReason, "");
        }

        /// <summary>
        /// Add Approver
        /// </summary>
        /// <param name="p_objAdder"></param>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strPhaseId"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        /// <param name="p_strAddComment"></param>
        public void AddApprover(FormApprove p_objAdder, string p_strOperator, string p_strApprover, string p_strPhaseId, int p_intSerial, string p_strRoleName, string p_strApproveType, bool p_boolChangeApproveSerial, string p_strAddReason, string p_strAddComment)
        {
            // A null role and a null phase fall back to an empty role and the generic phase.
            if (p_strRoleName == null)
            {
                p_strRoleName = "";
            }

            if (p_strPhaseId == null)
            {
                p_strPhaseId = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.SystemIdPrefix + ".APPH.*";
            }
                       
            FormApprove newFormApprove = new FormApprove();
            // Muid comes from the adder record, else from the loaded header, else "0" when neither
            // exists.
            string mUID = "0";
            if (p_objAdder != null)
            {
                mUID = p_objAdder.Muid;
            }
            else if (this.m_objFormHeader != null)
            {
                mUID = this.m_objFormHeader.Muid;
            }

            newFormApprove.Muid = mUID;
            newFormApprove.FormKind = this.m_strFormKind;
            newFormApprove.FormNo = this.m_intFormNo;
            newFormApprove.PhaseId = p_strPhaseId;
            newFormApprove.ApproveAssigner = p_strOperator;
            newFormApprove.ApproveEmpId = p_strApprover;
            newFormApprove.ApproveRole = p_strRoleName;
            newFormApprove.ApproveSerial = p_intSerial;
            newFormApprove.ApproveType = p_strApproveType;
            newFormApprove.ApproveStatus = "W";
            newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_ADDAPPROVE;

            // Type B records, compared in upper case, start as approved with a normal assign type
            // instead of pending as an added approver.
            if (newFormApprove.ApproveType.ToUpper() == "B")
            {
                newFormApprove.ApproveStatus = "A";
                newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;
            }

            newFormApprove.AssginReason = p_strAddReason;

            // The record is inserted and serials adjusted only when CreateNew succeeds;
            // p_boolChangeApproveSerial is passed straight to AddBySerial.
            if (newFormApprove.CreateNew())
            {
                this.m_listFormApprove.AddBySerial(newFormApprove, p_boolChangeApproveSerial);

                this.m_listFormApprove.AdjustApproveSerial(newFormApprove);

                // A type B record is approved only after it is placed, with the approver as actor,
                // an empty value and the add comment as content; InitEngineForSendForm uses this
                // to store the applyer's comment.
                if (newFormApprove.ApproveType.ToUpper() == "B")
                {
                    newFormApprove.ApproveActor = p_strApprover;
                    newFormApprove.ApproveValue = "";
                    newFormApprove.ApproveContent = p_strAddComment;
                    newFormApprove.Approve();
                }
            }
        }


        /// <summary>
        /// Add Approver For Admin
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strFormPhaseId"></param>
        /// <param name="p_strOperator"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_intSerial"></param>
        /// <param name="p_strRoleName"></param>
        /// <param name="p_strAddApproveType"></param>
        /// <param name="p_boolChangeApproveSerial"></param>
        /// <param name="p_strAddReason"></param>
        public void AddApproverByAdmin(string p_strFormApproveId, string p_strFormPhaseId, string p_strOperator, string p_strApprover, int p_intSerial, string p_strRoleName, string p_strAddApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            // Unlike ApproverAdd, no check against later approvals is made and type B gets no
            // special handling; the new record always starts at W.
            FormApprove baseFormApprove = new FormApprove();
            baseFormApprove.FormApproveId = p_strFormApproveId;
            baseFormApprove.InstallData();

            if (!this.InitializeEngine(baseFormApprove))
            {
                throw new Exception("AddApproverByAdmin() -> InitializeEngine() Failed!");
            }

            // An empty or null phase id means the base record's phase.
            if (p_strFormPhaseId == null || p_strFormPhaseId.Length == 0)
            {
                p_strFormPhaseId = baseFormApprove.PhaseId;

            }

            FormApprove newFormApprove = new FormApprove();
            newFormApprove.Muid = baseFormApprove.Muid;
            newFormApprove.FormKind = this.m_strFormKind;
            newFormApprove.FormNo = this.m_intFormNo;
            newFormApprove.PhaseId = p_strFormPhaseId;
            newFormApprove.ApproveAssigner = p_strOperator;
            newFormApprove.ApproveEmpId = p_strApprover;
            newFormApprove.ApproveRole = p_strRoleName;
            newFormApprove.ApproveSerial = p_intSerial;
            newFormApprove.ApproveType = p_strAddApproveType;
            newFormApprove.ApproveStatus = "W";
            newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_ADDAPPROVE;
            newFormApprove.AssginReason = p_strAddReason;
            if (newFormApprove.CreateNew())
            {
                this.m_listFormApprove.AddBySerial(newFormApprove, p_boolChangeApproveSerial);

                this.m_listFormApprove.AdjustApproveSerial(newFormApprove);
            }
        }


        public void AddApproverForSubflow(string p_strFormApproveId, string p_strFormPhaseId, string p_strOperator, string p_strApprover, int p_intSerial, string p_strRoleName, string p_strAddApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            // Same steps as AddApproverByAdmin, except the new record starts at U rather than W.
            FormApprove baseFormApprove = new FormApprove();
            baseFormApprove.FormApproveId = p_strFormApproveId;
            baseFormApprove.InstallData();

            if (!this.InitializeEngine(baseFormApprove))
            {
                throw new Exception("AddApproverForSubflow() -> InitializeEngine() Failed!");
            }

            if (p_strFormPhaseId == null || p_strFormPhaseId.Length == 0)
            {
                p_strFormPhaseId = baseFormApprove.PhaseId;
            }

            FormApprove newFormApprove = new FormApprove();
            newFormApprove.Muid = baseFormApprove.Muid;
            newFormApprove.FormKind = this.m_strFormKind; 
            newFormApprove.FormNo = this.m_intFormNo; 
            newFormApprove.PhaseId = p_strFormPhaseId;
            newFormApprove.ApproveAssigner = p_strOperator;
            newFormApprove.ApproveEmpId = p_strApprover;
            newFormApprove.ApproveRole = p_strRoleName;
            newFormApprove.ApproveSerial = p_intSerial;
            newFormApprove.ApproveType = p_strAddApproveType;
            newFormApprove.ApproveStatus = "U";
            newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_ADDAPPROVE;
            newFormApprove.AssginReason = p_strAddReason;
            if (newFormApprove.CreateNew())
            {
                this.m_listFormApprove.AddBySerial(newFormApprove, p_boolChangeApproveSerial);

                this.m_listFormApprove.AdjustApproveSerial(newFormApprove);
            }
        }


        /// <summary>
        /// Add Vote Result
        /// </summary>
        /// <param name="currentFormApprove"></param>
        /// <param name="newFormApprove"></param>
        /// <param name="appValue"></param>
        /// <param name="m_listFormApprove"></param>
        /// <param name="voteResultAppSerial"></param>
        public void AddVoteResult(FormApprove currentFormApprove, out FormApprove newFormApprove, string appValue,
             FormApproveList m_listFormApprove, int voteResultAppSerial)
        {
          
            // Writes into the list passed in, not into this instance's list;
            // ApproveOtherWorksInSamePhase calls it on a new engine with its own list. The role
            // and content texts come from resource ids in the default language, and the content
            // resource depends on whether appValue is Y.
            string language = SydaDor.GAIA.CCM.Current.GlobalizationEntry.DefaultLanguage;
            FormApprove tempFormApprove = new FormApprove();
            tempFormApprove.Muid = currentFormApprove.Muid;
            tempFormApprove.FormKind = currentFormApprove.FormKind;
            tempFormApprove.FormNo = currentFormApprove.FormNo;
            tempFormApprove.PhaseId = currentFormApprove.PhaseId;
            tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
            tempFormApprove.ApproveEmpId = SystemConst.SYSTEM_EMP_ID;
            tempFormApprove.ApproveRole = SydaDor.GAIA.Infrastructure.Res.Get(30400287, language);
            tempFormApprove.ApproveSerial = voteResultAppSerial;
            tempFormApprove.ApproveType = "A";
            tempFormApprove.ApproveStatus = "A";
            tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_ADDAPPROVE;
            // The record is placed with AddBySerial(true) and serials are adjusted before it is
            // approved as the system employee.
            if (tempFormApprove.CreateNew())
            {
                m_listFormApprove.AddBySerial(tempFormApprove, true);
                m_listFormApprove.AdjustApproveSerial(tempFormApprove);
                tempFormApprove.ApproveActor = SystemConst.SYSTEM_EMP_ID;
                tempFormApprove.ApproveValue = appValue;
                if (appValue == "Y")
                {
                    tempFormApprove.ApproveContent = SydaDor.GAIA.Infrastructure.Res.Get(30400293, language);
                }
                else
                {
                    tempFormApprove.ApproveContent = SydaDor.GAIA.Infrastructure.Res.Get(30400294, language);
                }
                tempFormApprove.Approve();
            }
            // The out value is assigned even when CreateNew fails, in which case the record was
            // neither placed nor approved.
            newFormApprove = tempFormApprove;

        }

        public void Transfer(string p_strFormApproveId, string p_strActor,
            string p_strRoleName, string p_strApprover, string p_strReason)
        {
            // Only the id is set; InitializeEngine(FormApprove) loads the record and points the
            // engine at its form.
            FormApprove pApprove = null;
            string idInfo = string.Format("FormApproveId:{0}", p_strFormApproveId);
            FormApprove curFormApprove = new FormApprove();
            curFormApprove.FormApproveId = p_strFormApproveId;
            if (!this.InitializeEngine(curFormApprove))
            {
                throw new Exception(string.Format("Transfer() -> InitializeEngine() Failed({0})!", idInfo));
            }

            // Only a record at status U can be transferred; the comparison ignores case.
            if (!string.Equals(curFormApprove.ApproveStatus, "U", StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception(string.Format("Don't allow transfer when current approver has approved({0})!", idInfo));
            }

            // A single pass both refuses the transfer when a later record is approved with a
            // non-empty, non-[M] value, and reopens parallel records (same serial, other employee)
            // at R to W through UpdateFormApproveStatus. A refusal can therefore come after some
            // of those records were already reopened.
            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                pApprove = this.m_listFormApprove[i];
                if (pApprove.ApproveStatus == "A" 
                    && pApprove.ApproveSerial > curFormApprove.ApproveSerial 
                    && pApprove.ApproveValue != string.Empty  
                    && pApprove.ApproveValue.IndexOf("[M]") < 0)
                {
                    throw new Exception(string.Format("Don't allow transfer when next approver has approved({0})!", idInfo));
                }

                if (pApprove.ApproveSerial == curFormApprove.ApproveSerial 
                    && pApprove.ApproveEmpId != curFormApprove.ApproveEmpId 
                    && pApprove.ApproveStatus == "R")
                {
                    pApprove.ApproveStatus = "W";
                    pApprove.UpdateFormApproveStatus();
                }
            }

            // The loaded record is closed through TransferFormApprove. The list's copy of the same
            // id is set to T in memory, so later scans of the list see it as transferred.
            curFormApprove.TransferFormApprove(p_strActor, p_strReason);

            FormApprove baseFormApprove = this.m_listFormApprove.Get(p_strFormApproveId);

            if (baseFormApprove == null)
            {
                throw new Exception(string.Format("Transfer error. FormApproveId({0}) is not exist.({1})!", p_strFormApproveId, idInfo));
            }

            baseFormApprove.ApproveStatus = "T";

            // The replacement takes the same serial, phase and type, uses the transfer assign type
            // with the new employee and role, and starts at W.
            FormApprove newFormApprove = new FormApprove();
            newFormApprove.Muid = baseFormApprove.Muid;
            newFormApprove.FormKind = this.m_strFormKind;
            newFormApprove.FormNo = this.m_intFormNo;
            newFormApprove.ApproveSerial = baseFormApprove.ApproveSerial;
            newFormApprove.PhaseId = baseFormApprove.PhaseId;
            newFormApprove.ApproveType = baseFormApprove.ApproveType;
            newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_TRANSFER;
            newFormApprove.AssginReason = p_strReason;

            newFormApprove.ApproveRole = p_strRoleName;
            newFormApprove.ApproveEmpId = p_strApprover;
            newFormApprove.ApproveStatus = "W";
            newFormApprove.ApproveAssigner = p_strActor;
            if (newFormApprove.CreateNew())
            {
                // A REJECTED header moves back to UNDER_APPROVE in memory, and only when the new
                // record was created.
                if (this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED)
                {
                    this.m_objFormHeader.FormStatus = FMFormStatus.UNDER_APPROVE;
                }
                // The record is placed with AddBySerial(false), as ModifyApproving does for its
                // copy, and serials are then adjusted.
                this.m_listFormApprove.AddBySerial(newFormApprove, false);
                this.m_listFormApprove.AdjustApproveSerial(newFormApprove);
            }
        }

        /// <summary>
        /// Assign Once Again By PhaseId
        /// </summary>
        /// <param name="p_strPhaseId"></param>
        public void AssignAgainByPhase(string p_strPhaseId)
        {
            // Loads from the instance fields and re-evaluates all phase conditions before
            // reassigning.
            if (!this.InitializeEngine(InitializeEngineType.Normal))
            {
                throw new Exception("AssignAgainByPhase() -> InitializeEngine() Failed!");
            }

            FormPhase curFormPhase = this.m_listFormPhase.GetFormPhaseById(p_strPhaseId);
            this.CheckPhaseRule();

            //遍历Form Phase
            for (int intPhaseSeq = 0; intPhaseSeq < this.m_listFormPhase.Count; intPhaseSeq++)
            {
                FormPhase objFormPhase = this.m_listFormPhase[intPhaseSeq];
                // Every phase whose sequence is at or after the named phase is assigned again with
                // AddAfter placement, so serials come from GetSerialAfter.
                if (objFormPhase != null && objFormPhase.SequenceNo >= curFormPhase.SequenceNo)
                {
                    this.Assign(objFormPhase, AssignApproverType.AddAfter);
                }
            }

            //check some approver in approve list are the same, and do deal
            this.CheckTheSameApprover();
        }

        /// <summary>
        ///  根据Muid 更新FormHeader
        /// </summary>
        /// <param name="p_strFormApproveID"></param>
        /// <returns></returns>
        public bool UpdateInfoAfterAddApprover(string p_strFormApproveID)
        {
            // Only the id is set; InitializeEngine(FormApprove) fills in the rest of the record.
            FormApprove baseFormApprove = new FormApprove();
            baseFormApprove.FormApproveId = p_strFormApproveID;

            if (!this.InitializeEngine(baseFormApprove))
            {
                throw new Exception("UpdateInfoAfterAddApprover() -> InitializeEngine() Failed!");
            }

            int intSerial = baseFormApprove.ApproveSerial;
            // Work is done only when the base record is approved with a non-empty value.
            if (baseFormApprove.ApproveStatus == "A" && baseFormApprove.ApproveValue != string.Empty)
            {
                // A REJECTED form returns to UNDER_APPROVE in memory, and the base value is
                // synchronized to the database as Y.
                if (this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED)
                {
                    this.m_objFormHeader.FormStatus = FMFormStatus.UNDER_APPROVE;
                    baseFormApprove.ApproveValue = "Y";
                    baseFormApprove.SynchronizationToDB(new string[] { FM_Form_Approve.APP_VALUE });
                }

                FormApprove tempFormApprove = null;
                for (int i = 0; i < this.m_listFormApprove.Count; i++)
                {
                    tempFormApprove = this.m_listFormApprove[i];
                    // If the base employee added someone one serial earlier who is still at W, the
                    // base approval is reopened: status W, with value, actor and content cleared
                    // and synchronized. Example: base at serial 6 approved by E, E added an
                    // approver at serial 5 still waiting, so serial 6 goes back to W.
                    if (tempFormApprove.ApproveSerial == intSerial - 1 &&
                    tempFormApprove.ApproveAssigner == baseFormApprove.ApproveEmpId &&
                    tempFormApprove.ApproveStatus == "W")
                    {
                        baseFormApprove.ApproveStatus = "W";
                        baseFormApprove.ApproveValue = "";
                        baseFormApprove.ApproveActor = "";
                        baseFormApprove.ApproveContent = "";
                        string[] strArrColumn = { FM_Form_Approve.APP_STATUS, FM_Form_Approve.APP_VALUE, FM_Form_Approve.APP_ACTOR, FM_Form_Approve.APP_CONTENT };
                        baseFormApprove.SynchronizationToDB(strArrColumn);
                    }
                    // The first parallel record of another employee at status R is set to W and
                    // the loop stops, so later records are not examined.
                    if (tempFormApprove.ApproveSerial == baseFormApprove.ApproveSerial &&
                        tempFormApprove.ApproveEmpId != baseFormApprove.ApproveEmpId &&
                        tempFormApprove.ApproveStatus == "R")
                    {
                        tempFormApprove.ApproveStatus = "W";
                        tempFormApprove.UpdateFormApproveStatus();
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Modify Approving
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <returns></returns>
        public string ModifyApproving(string p_strFormApproveId)
        {
            // Loads the record by id and points the engine at its form.
            FormApprove baseFormApprove = new FormApprove();
            baseFormApprove.FormApproveId = p_strFormApproveId;
            if (!this.InitializeEngine(baseFormApprove))
            {
                throw new Exception("ModifyApproving() -> InitializeEngine() Fail!");
            }

            FormApprove curFormApprove = this.m_listFormApprove.Get(p_strFormApproveId);
            if (curFormApprove == null)
            {
                throw new Exception("Current Form Approve record don’t exist!");
            }

            // CheckModifyApproving throws when the change is not allowed, so nothing below runs on
            // refusal; the modify event is raised before the new record exists.
            this.CheckModifyApproving(curFormApprove);
            this.NotifyObserver(FormEngineEvent.EVENT_FM_MODIFY_APPROVE, curFormApprove);
            // The copy starts at U with the modify assign type at the same serial. When CreateNew
            // fails nothing else changes and an empty string is returned.
            FormApprove pModifyApproveRecord = this.AddModifyApproving(curFormApprove);
            if (pModifyApproveRecord != null)
            {
                if (this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED)
                {
                    this.m_objFormHeader.FormStatus = FMFormStatus.UNDER_APPROVE;
                }
                // The old record gets the [M] prefix, which the later-approval checks in this
                // class skip, and its phase moves to the generic phase id; only value, reason and
                // phase are synchronized.
                curFormApprove.ApproveValue = "[M]" + curFormApprove.ApproveValue;
                // The reason text uses the current user's culture code when present, else the
                // default language.
                string language = SydaDor.GAIA.BPM.Core.BPMPrincipal.BPMUser.Current != null
                                      && !string.IsNullOrWhiteSpace(
                                          SydaDor.GAIA.BPM.Core.BPMPrincipal.BPMUser.Current.CultureCode)
                                          ? SydaDor.GAIA.BPM.Core.BPMPrincipal.BPMUser.Current.CultureCode
                                          : SydaDor.GAIA.CCM.Current.GlobalizationEntry.DefaultLanguage;

                Zallaro.Flower.DataAccessLayer.ApproveModel.Employee employee = new Zallaro.Flower.DataAccessLayer.ApproveModel.Employee();
                System.Data.DataSet empDS = employee.GetEmployee(curFormApprove.ApproveEmpId, "IDL");
                string displayName = "";
                if (empDS != null && empDS.Tables.Count != 0 && empDS.Tables[0].Rows.Count > 0)
                {
                    displayName = empDS.Tables[0].Rows[0]["DISPLAY_NAME"].ToString();
                }

                // The reason is a resource format string filled with the employee's display name,
                // or with an empty name when the lookup returns no row.
                curFormApprove.AssginReason = string.Format(SydaDor.GAIA.Infrastructure.Res.Get(30001194, language), displayName);
                curFormApprove.PhaseId = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.SystemIdPrefix + ".APPH.*";
                curFormApprove.SynchronizationToDB(new string[] { FM_Form_Approve.APP_VALUE, FM_Form_Approve.ASSIGN_REASON, FM_Form_Approve.PHASE_ID });

                // Parallel records of other employees at R are set to U and updated.
                for (int i = 0; i < m_listFormApprove.Count; i++)
                {
                    baseFormApprove = m_listFormApprove[i];
                    if (baseFormApprove.ApproveSerial == curFormApprove.ApproveSerial && baseFormApprove.ApproveEmpId != curFormApprove.ApproveEmpId && baseFormApprove.ApproveStatus == "R")
                    {
                        baseFormApprove.ApproveStatus = "U";
                        baseFormApprove.UpdateFormApproveStatus();
                    }
                }
                // The copy is placed with AddBySerial(false), serials are adjusted, and its id is
                // returned.
                this.m_listFormApprove.AddBySerial(pModifyApproveRecord, false);

                this.m_listFormApprove.AdjustApproveSerial(pModifyApproveRecord);
                return pModifyApproveRecord.FormApproveId;
            }
            return "";
        }

        /// <summary>
        /// Recall Form
        /// </summary>
        /// <param name="p_strRecallOpinion"></param>
        /// <returns></returns>
        public bool RecallForm(string p_strRecallOpinion)
        {
            // Uses the instance fields and neither calls InitializeEngine nor installs observers.
            // The recall itself is written through the data access header with the current system
            // time.
            bool result = false;
            Zallaro.Flower.DataAccessLayer.Engine.FormHeader header = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
            header.RecallForm(this.m_strFormKind, this.m_intFormNo, p_strRecallOpinion, SydaDor.GAIA.SystemTime.Now());

            // The status notify for RECALL decides whether anything else runs; false skips the
            // application action and all sub-flow work.
            result = this.m_objFormStatusExtendManager.CallStatusNotifySP(new FormStatus.FormStatusEventArgs()
            {
                FormKind = this.FormKind,
                FormNo = this.FormNo
            }, FMFormStatus.RECALL);

            if (result)
            {
                object[] args = new object[] { m_strFormKind, m_intFormNo, string.Empty, p_strRecallOpinion };
                ArrayList argResult = new ArrayList();
                // The application's RecalledAction is invoked with kind, number, an empty value
                // and the opinion. A zero result makes the method return false, but the sub-flow
                // handling below still runs.
                int invokeResult = DynamicInvoke.InvokeApplicationAction(m_strFormKind, m_intFormNo, args,
                    "RecalledAction", true, out argResult);
                result = !(invokeResult == 0);

                //==============================================
                //Sub-Flow Paremeter
                //==============================================
                bool existJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(m_strFormKind, true, true);
                if (existJoinSubFlow)
                {
                    SydaDor.GAIA.BPM.FormInterface.SubflowParamModel spm = new SydaDor.GAIA.BPM.FormInterface.SubflowParamModel();
                    spm.FormKind = m_strFormKind;
                    spm.FormNo = m_intFormNo;

                    SydaDor.GAIA.BPM.FormInterface.ISubflow subFlow= SubflowFactory.Create(m_strFormKind, true);                    
                    // Waiting joins are withdrawn only when CheckWithdrawSubflow allows it.
                    bool existWaitJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(m_strFormKind, false, true);

                    if (existWaitJoinSubFlow)
                    {
                        if (subFlow.CheckWithdrawSubflow(spm))
                        {
                            subFlow.WithdrawSubflow(spm);
                        }
                    }

                    // The join uses flags (true, false), while the outer check above used (true,
                    // true).
                    bool existAfterJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(m_strFormKind, true, false);
                    if (existAfterJoinSubFlow)
                    {
                        subFlow.JoinSubflow(spm);
                    }
                }
            }

            return result;

        }

        #endregion

        #region Methods Internal & subfunction


        /// <summary>
        /// Install Observer
        /// </summary>
        private void InstallObserver()
        {
            // A new status observer is bound to the header and approve list held right now, which
            // is why every load ends by calling this method.
            m_objFormStatusControl = new FormStatus.ChangeFormStatus(this.m_objFormHeader, this.m_listFormApprove, m_objFormStatusExtendManager);
            this.AddObserver(m_objFormStatusControl);

            // The mail observer receives the kind, the number and the same header object.
            FMMailObserver mailNotifier = new FMMailObserver(this.m_strFormKind, this.m_intFormNo, this.m_objFormHeader);
            this.AddObserver(mailNotifier);
        }

        /// <summary>
        /// verify this phase is vote
        /// </summary>
        /// <param name="formPhase"></param>
        /// <param name="currentFormApprove"></param>
        /// <param name="pVI"></param>
        /// <param name="m_listFormApprove"></param>
        /// <param name="isReApprove"></param>
        private void ApproveOtherWorksInSamePhase(FormPhase formPhase, ref FormApprove currentFormApprove, PhaseVote pVI, FormApproveList m_listFormApprove, bool isReApprove)
        {
            // mark is set for need-one phases when the value is Y or N, and isRecord when a vote
            // reaches TRUE or FALSE; with neither set, nothing is changed.
            bool mark = false;
            bool isRecord = false;
            string appValue = string.Empty;
            int voteResultAppSerial = 0;
            if (formPhase != null)
            {
                // In a need-one phase, one Y or N closes the other pending records at the same
                // serial; other values such as R leave them open.
                if (formPhase.Completetype == PhaseAttribute.NEED_ONE_COMPLETE)
                {
                    if (currentFormApprove.ApproveValue == "N"
                        || currentFormApprove.ApproveValue == "Y")
                    {
                        mark = true;
                    }
                }
                if (formPhase.Completetype == PhaseAttribute.VOTE_COMPLETE)
                {
                    // A re-approval is not tallied again, and nothing else in this method runs.
                    if (isReApprove)
                    {
                        return;
                    }
                    // VoteApprove tallies the current record. TRUE gives Y, FALSE gives N, and any
                    // other result leaves the vote open.
                    pVI.VoteApprove(currentFormApprove);
                    if (pVI.Approve_VoteResult == Zallaro.Flower.Model.VoteResult.TRUE
                        || pVI.Approve_VoteResult == Zallaro.Flower.Model.VoteResult.FALSE)
                    {
                        appValue = pVI.Approve_VoteResult == Zallaro.Flower.Model.VoteResult.TRUE ? "Y" : "N";
                        voteResultAppSerial = pVI.VoteResultAppSerial;
                        isRecord = true;
                    }
                }
                if (mark || isRecord)
                {
                    FormApprove tempFormApprove = null;
                    for (int i = 0; i < m_listFormApprove.Count; i++)
                    {
                        FormApprove f = m_listFormApprove[i];
                        if (f != null && f.PhaseId == currentFormApprove.PhaseId)
                        {
                            // Need-one closes only the same serial; a concluded vote closes that
                            // serial and every later one in the phase.
                            if ((f.ApproveSerial == currentFormApprove.ApproveSerial && mark != false)
                                || (f.ApproveSerial >= currentFormApprove.ApproveSerial && isRecord != false))
                            {
                                if (f.ApproveStatus == "W" || f.ApproveStatus == "U")
                                {
                                    if (f.FormApproveId != currentFormApprove.FormApproveId)
                                    {
                                        // Closed siblings are approved by the system with status
                                        // P, or with status A and value VP when a vote ended; only
                                        // need-one closures are added to CurrentApprovedWorks.
                                        // Example: in a need-one phase at serial 4, A answers Y
                                        // while B (W) and C (U) wait, so B and C become P.
                                        f.ApproveStatus = "P";
                                        f.ApproveActor = SystemConst.SYSTEM_EMP_ID;
                                        if (isRecord)
                                        {
                                            f.ApproveStatus = "A";
                                            f.ApproveValue = "VP";
                                        }
                                        f.Approve();
                                        if (!isRecord)
                                        {
                                            this.CurrentApprovedWorks.Add(f);
                                        }
                                        // On Y the last closed sibling is used for the sub-flow
                                        // check; otherwise the current record is.
                                        tempFormApprove = currentFormApprove.ApproveValue == "Y" ? f : currentFormApprove;
                                    }
                                }
                            }
                        }
                    }
                    // For need-one phases the sub-flow check runs once, and its pause exception
                    // propagates through ApproveForm.
                    if (mark && !isRecord && tempFormApprove != null)
                    {
                        this.StartSubflowAndCheckPause(tempFormApprove);
                    }
                }

                if (isRecord)
                {
                    // A throwaway engine writes the vote result record into this list at the
                    // serial PhaseVote reports, and the current record's value is set to Y or N in
                    // memory. The result record then gets its own sub-flow check.
                    new KernelEngine().AddVoteResult(currentFormApprove, out this.m_EndVoteApprove, appValue, m_listFormApprove, voteResultAppSerial);
                    currentFormApprove.ApproveValue = appValue;
                    if (this.m_EndVoteApprove != null)
                    {
                        //start sub-flow if exist in vote end approver(add vote result record)
                        this.StartSubflowAndCheckPause(this.m_EndVoteApprove);
                    }
                }
            }
        }

        /// <summary>
        /// Reserve the old approve list or not?
        /// </summary>
        /// <param name="p_initEngineType"></param>
        /// <returns></returns>
        private bool IsReserveOldApproveList(InitializeEngineType p_initEngineType)
        {
            ///The Kernel should judge whether reserve the old approve list data or not by the actual situation(InitializeEngine())
            ///The judge rule are as follow:
            ///<1>In normal, we should reserve the old approve list data
            ///<2>In SendForm, we should reserve the old approve list data in some cases
            ///<3>In ActiveForm, we should delete the old approve list data and instead by a new info 
            if (p_initEngineType == InitializeEngineType.Normal ||
                (p_initEngineType == InitializeEngineType.SendForm &&
                (this.m_objFormHeader.FormStatus == FMFormStatus.RECALL ||
                this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED ||
                this.m_objFormHeader.FormStatus == FMFormStatus.REFUSE ||
                this.m_objFormHeader.FormStatus == FMFormStatus.SAVE)))
            {
                // The header must already be loaded, because its status is read here;
                // InitializeEngine and InitEngineForSendForm both load it first.
                return true;
            }

            // For example, SendForm on a form loaded at WAITING_APPROVE returns false here, so
            // InitializeEngine loads the list with DeleteFormApprove.
            return false;
        }

        /// <summary>
        /// Initialize KernelEngine
        /// ！！Only Used For KernelEngine. void SendForm
        /// </summary>
        /// <returns></returns>
        private void InitEngineForSendForm(InitializeEngineType p_initEngineType)
        {

            /*
             * 发送申请单
             * 1.获取KernelEngine对象实例
             * 1.1获取Form_Header内容，如果是被退件，还需要获取Form_Approve内容
             * 2.Form状态判断，此时有两种状态，1）申请单保存时的状态；2）被退件状态.
             *   因为在发送时就已经进行草稿与退件的Form_Header及Form_Approve的同步，捆绑发送
             * 2.1如果是申请单保存状态，则继续发送操作
             * 2.2如果是被退件状态，则需要继续判断Form_Approve信息
             * 2.3如果是其他状态，说明此时不能发送，返回
             * 3.判断需要基于原先的Form_Approve信息继续操作，还是准备新的Form_Approve信息，
             *   重新至部门计算、批准
             * 4.主线任务继续做Assign功能。该功能可以分为两个状态：
             * 4.1 保存后直接发送，此时没有原先的审核记录信息，需要根据Form_Phase的配置信息
             *     创建一篇新的审核记录信息
             * 4.2 被退件后发送，此时就有了原先的审核记录信息，如果继续使用原先的审核记录信息，
             *     所建立的时间上没有任何的先后关系，排序时，会造成审核路线完全乱掉，因此需要
             *     动态的重建审批记录，并且保留原先的历史信息
             * 
             */
            this.InstallFormHeader(this.m_strFormKind, this.m_intFormNo);


            // The header is loaded from the instance fields. The rest runs only when the old
            // approve list is kept and loads successfully with KeepCompletedApprove.
            string defaultLanguage = SydaDor.GAIA.CCM.Current.GlobalizationEntry.DefaultLanguage;
            if (IsReserveOldApproveList(p_initEngineType))
            {
                //the send after rejected with a non-empty applyer comment is recorded in the form approve list
                if (this.InstallApproveList(this.m_strFormKind, this.m_intFormNo, InitFormApproveType.KeepCompletedApprove))
                {
                    // hasApplyerCommentRow tells whether the apply comment row exists even when
                    // its text is empty. A non-empty comment is prefixed with a resource text and
                    // has its single quotes replaced before use.
                    bool hasApplyerCommentRow = false;
                    string applyerComment = "";
                    DataSet ds = (new Zallaro.Flower.DataAccessLayer.Module.Apply()).GetApplyComment(m_strFormKind, m_intFormNo);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        applyerComment = TableFieldsHelper.GetStringValue((new Zallaro.Flower.DataAccessLayer.Module.Apply()).GetApplyComment(this.m_strFormKind, this.m_intFormNo).Tables[0].Rows[0]["APPLYER_COMMENT"], "");
                        hasApplyerCommentRow = true;
                    }
                    if (!string.IsNullOrEmpty(applyerComment))
                    {
                        applyerComment = SydaDor.GAIA.Infrastructure.Res.Get(30400198, defaultLanguage) + StringHelper.ReplaceSingleQuotes(applyerComment);
                    } 
                    if (this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED || this.m_objFormHeader.FormStatus == FMFormStatus.REFUSE)//如果是Form被退件重新发送，则需要保证有一次Applyer呈核动作
                    {
                        // ApplyerAdd appends a type B record at the list's maximum serial plus
                        // one, which AddApprover creates already approved with the comment as
                        // content. ApplyerAdd also reloads header, phases and the approve list
                        // with KeepFormApprove, so the checks below read that reloaded list.
                        this.ApplyerAdd(SystemConst.SYSTEM_EMP_ID, this.m_objFormHeader.Applyer, "", this.m_listFormApprove.GetMaxSerial() + 1, SydaDor.GAIA.Infrastructure.Res.Get(30001165, defaultLanguage), "B", false, "",applyerComment);
                    }
                    if (this.m_objFormHeader.FormStatus == FMFormStatus.SAVE)
                    {
                        FormApprove tempFormApprove;
                        //修复因为network问题，review完成后的驳回流程异常
                        int tempMaxSerial = this.m_listFormApprove.GetMaxSerial();
                        // A saved form whose highest-serial records include a value N gets one
                        // applyer record after them. For example, with maximum serial 7 and an N
                        // at 7, the record goes to 8 and the loop stops.
                        for (int k = 0; k < this.m_listFormApprove.Count; k++)
                        {
                            tempFormApprove = this.m_listFormApprove[k];
                            if (tempFormApprove != null)
                            {
                                if (tempFormApprove.ApproveSerial == tempMaxSerial &&
                                    tempFormApprove.ApproveValue == "N")
                                {
                                    this.ApplyerAdd(SystemConst.SYSTEM_EMP_ID, this.m_objFormHeader.Applyer, "", this.m_listFormApprove.GetMaxSerial() + 1, SydaDor.GAIA.Infrastructure.Res.Get(30001165, defaultLanguage), "B", false, "", applyerComment);
                                    break;
                                }
                            }
                        }
                    }
                    // A recalled form appends the comment to the last record's content. The
                    // separator is the four characters backslash, r, backslash, n, because the
                    // literal escapes its backslashes.
                    if (this.m_objFormHeader.FormStatus == FMFormStatus.RECALL && !string.IsNullOrEmpty(applyerComment))
                    {
                        FormApprove lastFormApprove = this.m_listFormApprove.GetLastFormApprove();
                        lastFormApprove.ApproveContent = StringHelper.ReplaceSingleQuotes(lastFormApprove.ApproveContent)+"\\r\\n"+applyerComment;
                        lastFormApprove.SynchronizationToDB(new string[] { "APP_CONTENT" });
                    }
                    if (this.m_objFormHeader.FormStatus == FMFormStatus.SAVE)
                    {
                        if (hasApplyerCommentRow)
                        {
                            FormApprove applyerAgreeApprove = null;
                            //find last applyer
                            for (int i = 0; i < this.m_listFormApprove.Count; i++)
                            {
                                // The loop keeps the last type B record in list order.
                                FormApprove tempFormApprove = m_listFormApprove[i];
                                if (tempFormApprove.ApproveType == "B")
                                {
                                    applyerAgreeApprove = tempFormApprove;
                                }
                            }
                            if (applyerAgreeApprove != null)
                            {
                                string appliedRejectSign = SydaDor.GAIA.Infrastructure.Res.Get(30400198, defaultLanguage);
                                // Text from the last prefix onward is replaced by the new comment,
                                // which carries the prefix again, and earlier text is kept;
                                // without the prefix the whole content is replaced. Example: "ok"
                                // followed by the prefix and an old comment becomes "ok" plus the
                                // new comment, and an empty new comment leaves just "ok".
                                int lastIndexOfRejectSign = applyerAgreeApprove.ApproveContent.LastIndexOf(appliedRejectSign);
                                if (lastIndexOfRejectSign != -1)
                                {
                                    string lastApplyerAgreeApproveContent = StringHelper.ReplaceSingleQuotes(applyerAgreeApprove.ApproveContent.Substring(0, lastIndexOfRejectSign));
                                    applyerAgreeApprove.ApproveContent = lastApplyerAgreeApproveContent + applyerComment;
                                }
                                else
                                {
                                    applyerAgreeApprove.ApproveContent = applyerComment;
                                }
                                applyerAgreeApprove.SynchronizationToDB(new string[] { "APP_CONTENT" });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initialize KernelEngine
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        /// <returns></returns>
        private bool InitializeEngine(FormApprove p_objFormApprove)
        {
            // The record is loaded first so that its FormKind and FormNo can retarget the engine;
            // normal loading then keeps all existing records.
            p_objFormApprove.InstallData();
            this.m_strFormKind = p_objFormApprove.FormKind;
            this.m_intFormNo = p_objFormApprove.FormNo;
            return this.InitializeEngine(InitializeEngineType.Normal);
        }

        /// <summary>
        /// Initialize KernelEngine
        /// </summary>
        /// <returns></returns>
        private bool InitializeEngine(InitializeEngineType p_initEngineType)
        {
            // Order matters: the phase list needs the header's Muid, the approve list mode depends
            // on the header status, and observers must bind to the objects just loaded. Any failed
            // step returns false.
            if (!this.InstallFormHeader(this.m_strFormKind, this.m_intFormNo))
            {
                return false;
            }

            if (!this.InstallPhaseList(this.m_strFormKind, this.m_objFormHeader.Muid))
            {
                return false;
            }

            if (this.IsReserveOldApproveList(p_initEngineType))
            {
                if (!this.InstallApproveList(this.m_strFormKind, this.m_intFormNo, InitFormApproveType.KeepFormApprove))
                {
                    return false;
                }
            }
            else
            {
                if (!this.InstallApproveList(this.m_strFormKind, this.m_intFormNo, InitFormApproveType.DeleteFormApprove))
                {
                    return false;
                }
            }

            this.InstallObserver();

            return true;
        }

        /// <summary>
        /// Install FormHeader
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <returns></returns>
        private bool InstallFormHeader(string p_strFormKind, int p_intFormNo)
        {
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method " +
                    "[" + "InstallFormHeader" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            // Only zero is rejected here, while the public entry points also reject negative
            // numbers.
            if (p_intFormNo == 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method "
                    + "[" + "InstallFormHeader" + "] is not valid. " + "FormKind" + ": "
                    + p_strFormKind + ", " + "FormNo" + ": " + p_intFormNo);
            }

            // A new header object replaces the old one, so observers bound to the old object do
            // not see changes to it until InstallObserver runs again.
            this.m_objFormHeader = new FormHeader(p_strFormKind, p_intFormNo);
            return this.m_objFormHeader.InstallData();
        }

        /// <summary>
        /// Install PhaseList
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_strMuid"></param>
        /// <returns></returns>
        private bool InstallPhaseList(string p_strFormKind, string p_strMuid)
        {
            if (p_strFormKind == null)
            {
                return false;
            }
            // Phases are loaded into a fresh list for the kind and the header's Muid.
            this.m_listFormPhase = new FormPhaseList();
            return this.m_listFormPhase.InstallData(p_strFormKind, p_strMuid);

            /* 
             * 根据Form Kind和Mouid获取Phase
             * 1.输入Form Kind和Mouid，从Database中查找Form Phase信息
             * 2.要求Form Phase能按照Sequence排序
             * 3.建立m_listFormPhase对象
             */
        }

        /// <summary>
        /// InstallFormApprovec
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_initFormApprove"></param>
        /// <returns></returns>
        private bool InstallApproveList(string p_strFormKind, int p_intFormNo, InitFormApproveType p_initFormApprove)
        {
            if (p_strFormKind == null || p_strFormKind == "")
            {
                throw new ApplicationException("Parameter [" + "p_strFormKind" + "] in Method " +
                    "[" + "InstallApproveList" + "] is not valid. " + "FormKind" + ": " + p_strFormKind
                    + ", " + "FormNo" + ": " + p_intFormNo);
            }

            if (p_intFormNo <= 0)
            {
                throw new ApplicationException("Parameter [" + "p_intFormNo" + "] in Method " +
                    "[" + "InstallApproveList" + "] is not valid. " + "FormKind" + ": " + p_strFormKind + ", " +
                    "FormNo" + ": " + p_intFormNo);
            }

            // A fresh list replaces the old one, so FormApprove references taken from the old list
            // are no longer part of the engine's list.
            this.m_listFormApprove = new FormApproveList();

            this.m_listFormApprove.FormKind = p_strFormKind;
            this.m_listFormApprove.FormNo = p_intFormNo;

            return this.m_listFormApprove.InitializeFormApprove(p_initFormApprove);
        }

        /// <summary>
        /// 判断Phase属性Is Dynamic和Parse Condition on Send的配置，需要进行的相关工作
        /// 
        /// </summary>
        private void CheckPhaseRule()
        {
            /*
             * 根据Form Header的主线状态，使用ConditionAdapter
             * 判断Phase属性Is Dynamic和Parse Condition on Send的配置
             */
            ConditionAdapter conditionAdapter = new ConditionAdapter(this.m_strFormKind, this.m_intFormNo, this.m_objFormHeader.Muid);
            // ConditionParse evaluates the rules of every phase, giving the ConditionValue that
            // Assign reads.
            conditionAdapter.ConditionParse(this.m_listFormPhase);
        }

        /// <summary>
        /// Get Serial
        /// </summary>
        /// <param name="p_formPhase"></param>
        /// <param name="p_phaseRule"></param>
        /// <returns></returns>
        private int GetSerial(FormPhase p_formPhase, PhaseRule p_phaseRule)
        {
            // Serial for Normal placement: the value just before the new group, so the first
            // approver record goes one above it.
            if (p_formPhase == null)
            {
                return 0;
            }

            if (p_phaseRule == null)
            {
                throw new Exception("Ger Serial error,the phase rule is null");
            }

            int nApproveCount = this.m_listFormApprove.Count;

            // An empty list starts at 0, so the first approver gets serial 1.
            if (nApproveCount == 0)
            {
                return 0;
            }
            // When the phase is not in the loaded phase list, the result is the list's maximum
            // serial.
            FormPhase curFormPhase = this.m_listFormPhase.GetFormPhaseById(p_formPhase.PhaseId);
            if (curFormPhase == null)
            {
                for (int i = 0; i < nApproveCount; i++)
                {
                    FormApprove curApprove = this.m_listFormApprove[i];

                    if (curApprove != null)
                    {
                        FormPhase tempFormPhase = this.m_listFormPhase.GetFormPhaseById(curApprove.PhaseId);

                        if (curFormPhase != null && tempFormPhase.SequenceNo == p_formPhase.SequenceNo)
                        {
                            if (curApprove.ApproveStatus == "U" || curApprove.ApproveStatus =="W" ) 
                            {
                                return this.m_listFormApprove.GetMinSerialByPhaseId(curFormPhase.PhaseId);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < nApproveCount; i++)
                {
                    FormApprove curApprove = this.m_listFormApprove[i];
                    if (curApprove != null && curApprove.PhaseRuleSerial == p_phaseRule.RuleSerial && curApprove.PhaseId == p_formPhase.PhaseId)
                    {
                        // If this rule already produced a record in the phase, the new group
                        // starts just before the phase's smallest serial. Example: phase records
                        // at serials 3 to 5 give 2, so the first new approver lands at 3.
                        return this.m_listFormApprove.GetMinSerialByPhaseId(curFormPhase.PhaseId) - 1;
                    }
                }
                // A phase without a record of this rule starts after its own largest serial.
                return this.m_listFormApprove.GetMaxSerialByPhaseId(p_formPhase.PhaseId);//for rollback logic
            }
            return this.m_listFormApprove.GetMaxSerial();//for rollback logic
        }
        /// <summary>
        /// Get Serial After
        /// </summary>
        /// <param name="p_formPhase"></param>
        /// <param name="p_phaseRule"></param>
        /// <returns></returns>
        private int GetSerialAfter(FormPhase p_formPhase, PhaseRule p_phaseRule)
        {
            // Serial for AddAfter placement, based on the last type B or status H record rather
            // than on the phase's own earlier records.
            if (p_formPhase == null)
            {
                return 0;
            }

            if (p_phaseRule == null)
            {
                throw new Exception("Ger Serial error,the phase rule is null");
            }

            int nApproveCount = this.m_listFormApprove.Count;
            int tempSerial = 0;
            if (nApproveCount == 0)
            {
                return 0;
            }
            // tempSerial is the largest serial of a type B or status H record, or 0 when there is
            // none; for example, an applyer record at 8 makes it 8.
            for (int j = 0; j < nApproveCount; j++)
            {
                if (this.m_listFormApprove[j].ApproveType == "B" || this.m_listFormApprove[j].ApproveStatus == "H")
                {
                    if (this.m_listFormApprove[j].ApproveSerial > tempSerial)
                    {
                        tempSerial = this.m_listFormApprove[j].ApproveSerial;
                    }
                }
            }

            FormPhase curFormPhase = this.m_listFormPhase.GetFormPhaseById(p_formPhase.PhaseId);
            if (curFormPhase != null)
            {
                int seq = curFormPhase.SequenceNo;
                // SameSeqCount counts the phases sharing this phase's sequence number; more than
                // one means parallel phases.
                int SameSeqCount = this.m_listFormPhase.GetCountByPhaseSequence(this.m_strFormKind, seq,curFormPhase.Muid);
                #region Step1.
                if (SameSeqCount > 1)
                {
                    // Parallel phases without records after tempSerial start together after the
                    // latest earlier phase through GetSerialByPhase; otherwise placement follows
                    // the rule checks of GetSerialByPhaseRule.
                    bool hasLaterRecordInPhase = false;
                    for (int k = 0; k < this.m_listFormApprove.Count; k++)
                    {
                        if (this.m_listFormApprove[k].ApproveSerial > tempSerial && curFormPhase.PhaseId == this.m_listFormApprove[k].PhaseId)
                        {
                            hasLaterRecordInPhase = true;
                            break;
                        }
                    }
                    if (!hasLaterRecordInPhase)
                    {
                        return GetSerialByPhase(curFormPhase, tempSerial);
                    }
                    else
                    {
                        return GetSerialByPhaseRule(curFormPhase, p_phaseRule, tempSerial);
                    }
                }
                else
                {
                    return GetSerialByPhaseRule(curFormPhase, p_phaseRule, tempSerial);
                }
                #endregion
            }
            // A phase missing from the phase list starts straight after tempSerial.
            return tempSerial;
        }
        /// <summary>
        /// Get Serial By Phase
        /// </summary>
        /// <param name="p_formPhase"></param>
        /// <param name="p_intStartSerial"></param>
        /// <returns></returns>
        private int GetSerialByPhase(FormPhase p_formPhase, int p_intStartSerial)
        {
            #region Step2.
            //intStartSerial :The current maximum serial number of the PDA process

            ArrayList arrayPhaseId = new ArrayList();
            // Finds the highest sequence number below this phase's that already has approve
            // records. Phases are scanned in list order, and a lower sequence than one already
            // found is skipped.
            int phaseSeq = p_formPhase.SequenceNo;
            int phaseExistsSeq = 0;
            for (int i = 0; i < this.m_listFormPhase.Count; i++)
            {
                if (this.m_listFormPhase[i].SequenceNo < phaseSeq && this.m_listFormPhase[i].SequenceNo > phaseExistsSeq)
                {
                    for (int j = 0; j < this.m_listFormApprove.Count; j++)
                    {
                        if (this.m_listFormApprove[j].PhaseId == this.m_listFormPhase[i].PhaseId)
                        {
                            phaseExistsSeq = this.m_listFormPhase[i].SequenceNo;
                            break;
                        }
                    }
                }
            }
            // When no earlier phase has records, the start serial is used as it is.
            if (phaseExistsSeq == 0)
            {
                return p_intStartSerial;
            }

            // All phases at that earlier sequence are collected, so parallel predecessors count
            // together.
            for (int k = 0; k < this.m_listFormPhase.Count; k++)
            {
                if (this.m_listFormPhase[k].SequenceNo == phaseExistsSeq)
                {
                    arrayPhaseId.Add(this.m_listFormPhase[k].PhaseId);
                }
            }

            int count = arrayPhaseId.Count;

            if (count == 0)
            {
                return p_intStartSerial;
            }

            ArrayList arraySerial = new ArrayList();
            // The largest serial among their records is the result, unless the start serial is
            // larger. Example: predecessors at sequence 20 with records up to 12 and a start of 8
            // give 12; with a start of 14 the result is 14.
            for (int i = this.m_listFormApprove.Count - 1; i >= 0; i--)
            {
                if (arrayPhaseId.Contains(this.m_listFormApprove[i].PhaseId))
                {
                    arraySerial.Add(this.m_listFormApprove[i].ApproveSerial);
                }
            }
            if (arraySerial.Count == 0)
            {
                throw new Exception("phase error");
            }
            int intLastSerial = int.Parse(arraySerial[0].ToString());

            for (int i = 1; i < arraySerial.Count; i++)
            {
                if (int.Parse(arraySerial[i].ToString()) > intLastSerial)
                {
                    intLastSerial = int.Parse(arraySerial[i].ToString());
                }
            }
            if (intLastSerial < p_intStartSerial)
            {
                return p_intStartSerial;
            }
            return intLastSerial;
            #endregion
        }
        /// <summary>
        /// Get Serial By PhaseRule
        /// </summary>
        /// <param name="p_formPhase"></param>
        /// <param name="p_phaseRule"></param>
        /// <param name="p_intStartSerial"></param>
        /// <returns></returns>
        private int GetSerialByPhaseRule(FormPhase p_formPhase, PhaseRule p_phaseRule, int p_intStartSerial)
        {
            //intStartSerial :The current maximum serial number of the PDA process

            int intRetSerial = m_listFormApprove[0].ApproveSerial;
            //找出PDA的最大Serial,如果有多个审核人呈核
            for (int i = 1; i < this.m_listFormApprove.Count; i++)
            {
                // intRetSerial ends as the largest serial in the list.
                if (m_listFormApprove[i].ApproveSerial > intRetSerial)
                {
                    intRetSerial = m_listFormApprove[i].ApproveSerial;
                }
            }
            #region Step3
            int intApproverCount = this.m_listFormApprove.Count;
            if (intApproverCount == 0)
            {
                return p_intStartSerial;
            }


            // The decision below looks only at the record at the end of the list.
            FormApprove tempFormApprove = this.m_listFormApprove[intApproverCount - 1];
            FormPhase tempFormPhase = this.m_listFormPhase.GetFormPhaseById(tempFormApprove.PhaseId);
            if (tempFormApprove != null && tempFormPhase != null)
            {
                // If that last record comes from the same rule serial, in a parallel phase or in
                // this phase, and is waiting (W) or is an approved type P record, the group starts
                // one below it. Example: last record at serial 9, W, same phase and rule gives 8,
                // and Assign's first increment places the new approvers at 9.
                if (tempFormPhase.SequenceNo == p_formPhase.SequenceNo && tempFormApprove.PhaseId != p_formPhase.PhaseId
                    && tempFormApprove.PhaseRuleSerial == p_phaseRule.RuleSerial)
                {
                    if ((tempFormApprove.ApproveStatus == "W"
                        || (tempFormApprove.ApproveStatus == "A" && tempFormApprove.ApproveType == "P")))
                    {
                        return m_listFormApprove[m_listFormApprove.Count - 1].ApproveSerial - 1;
                    }
                }
                if (tempFormApprove.PhaseRuleSerial == p_phaseRule.RuleSerial && tempFormApprove.PhaseId == p_formPhase.PhaseId)
                {
                    if ((tempFormApprove.ApproveStatus == "W"
                        || (tempFormApprove.ApproveStatus == "A" && tempFormApprove.ApproveType == "P")))
                    {
                        return m_listFormApprove[m_listFormApprove.Count - 1].ApproveSerial - 1;
                    }
                }
            }
            #endregion
            // Otherwise the first rule of a phase starts after the largest serial, and later rules
            // start after the last record's serial.
            if (p_phaseRule.RuleSerial == 1)
            {
                return intRetSerial;
            }

            return m_listFormApprove[m_listFormApprove.Count - 1].ApproveSerial;

        }

        /// <summary>
        /// Assign
        /// </summary>
        /// <param name="p_listFormPhase"></param>
        private void Assign(FormPhaseList p_listFormPhase)
        {
            // Phases are assigned in list order, so serials written for earlier phases are visible
            // to later ones.
            int intCount = p_listFormPhase.Count;
            for (int i = 0; i < intCount; i++)
            {
                FormPhase pFormPhase = p_listFormPhase[i];
                if (pFormPhase != null)
                {
                    // These statuses use AddAfter placement and any other status uses Normal.
                    // SendForm has set the in-memory status to SAVE, so there it is always
                    // AddAfter.
                    if (this.m_objFormHeader.FormStatus == FMFormStatus.RECALL ||
                        this.m_objFormHeader.FormStatus == FMFormStatus.IN_MODIFY ||
                        this.m_objFormHeader.FormStatus == FMFormStatus.REJECTED ||
                        this.m_objFormHeader.FormStatus == FMFormStatus.SAVE ||
                        this.m_objFormHeader.FormStatus == FMFormStatus.REFUSE ||
                        this.m_objFormHeader.FormStatus == FMFormStatus.NOT_COMPLETE )
                    {
                        this.Assign(pFormPhase, AssignApproverType.AddAfter);
                    }
                    else
                    {
                        this.Assign(pFormPhase, AssignApproverType.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// Assign
        /// </summary>
        /// <param name="p_objFormPhase"></param>
        /// <param name="p_assignType"></param>
        private void Assign(FormPhase p_objFormPhase, AssignApproverType p_assignType)
        {
            // Rules are expanded only when their condition is true or the phase is dynamic.
            PhaseRuleList rulelist = p_objFormPhase.RuleList;
            System.Collections.Generic.IList<AddApproverRule> listAddApproverRule = p_objFormPhase.AddApproverRule;

            // Nothing happens when the phase has neither rules nor auto-add rules.
            if (rulelist == null && listAddApproverRule == null)
            {
                return;
            }

            FormParticipant participant = new FormParticipant(this.m_strFormKind, this.m_intFormNo);
            int RuleCount = rulelist.Count;
            for (int k = 0; k < RuleCount; k++)
            {
                PhaseRule pRule = rulelist[k];
                if (pRule != null)
                {
                    if (pRule.ConditionValue || p_objFormPhase.IsDynamic == PhaseAttribute.DYNAMIC_TRUE)
                    {
                        ApproverList listApprover = new ApproverList();

                        // Non-dynamic phases resolve the rule's actor to approvers now and apply
                        // every auto-add rule to that list. Dynamic phases keep an empty list, and
                        // DynamicAssign resolves their approvers later.
                        if (p_objFormPhase.IsDynamic != PhaseAttribute.DYNAMIC_TRUE)
                        {
                            listApprover = participant.GetApprover(pRule.Actor);

                            foreach (AddApproverRule addApproverRule in listAddApproverRule)
                            {
                                this.AssignAutoAddApprover(p_objFormPhase, addApproverRule, listApprover);
                            }
                        }

                        // Applicant filtering removes the applyer from the list before serials are
                        // assigned.
                        if (p_objFormPhase.IsFilterApplicant == "Y")
                        {
                            listApprover.Remove(this.m_objFormHeader.Applyer);
                        }


                        // The start serial is the value before the first new record; Normal uses
                        // GetSerial and AddAfter uses GetSerialAfter.
                        int startSerial = 0;
                        //如果还没有Approver
                        if (p_assignType == AssignApproverType.Normal)
                        {
                            startSerial = this.GetSerial(p_objFormPhase, pRule);
                        }
                        //增加审批人到形成单已当前Form Approve Serial+1作为新的的位置，需要前提判断。
                        //需要保存呈核在后面的已呈核过人员的记录信息，添加新的呈核人到当前Max Serial的后面
                        else if (p_assignType == AssignApproverType.AddAfter)
                        {
                            startSerial = GetSerialAfter(p_objFormPhase, pRule);
                        }
                        this.Assign(p_objFormPhase, pRule, listApprover, startSerial);
                    }
                }
            }
        }

        /// <summary>
        /// Assign approvers of a phase rule
        /// </summary>
        /// <param name="p_formPhase"></param>
        /// <param name="p_phaseRule"></param>
        /// <param name="p_listApprover"></param>
        /// <param name="p_intStartSerial"></param>
        private void Assign(FormPhase p_formPhase, PhaseRule p_phaseRule, ApproverList p_listApprover, int p_intStartSerial)
        {
            // A null phase or a null approver list adds nothing.
            if (p_formPhase == null)
            {
                return;
            }

            if (p_listApprover == null)
            {
                return;
            }

            string tempmuid = this.m_objFormHeader.Muid;
            int intCurrentSerial = p_intStartSerial;

            // A dynamic phase gets a single placeholder record at status D instead of approvers,
            // when conditions are not parsed on send or the rule's condition is true;
            // DynamicAssign later expands it. Later rules skip creation once GetDynamicPhase
            // returns a record for the phase.
            if (p_formPhase.IsDynamic == PhaseAttribute.DYNAMIC_TRUE)
            {
                if (p_formPhase.ParseConditionOnSend == PhaseAttribute.PARSE_CONDITION_ON_SEND_FALSE ||
                    (p_formPhase.ParseConditionOnSend == PhaseAttribute.PARSE_CONDITION_ON_SEND_TRUE && p_phaseRule.ConditionValue == true))
                {
                    string tempPhaseId = p_formPhase.PhaseId;

                    if (this.m_listFormApprove.GetDynamicPhase(tempPhaseId) == null)
                    {

                        // The placeholder sits one after the start serial and records the rule's
                        // actor as its employee id.
                        intCurrentSerial++;
                        FormApprove tempFormApprove = new FormApprove();
                        tempFormApprove.Muid = tempmuid;
                        tempFormApprove.FormKind = this.m_strFormKind;
                        tempFormApprove.FormNo = this.m_intFormNo;
                        tempFormApprove.ApproveSerial = intCurrentSerial;
                        tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
                        tempFormApprove.ApproveEmpId = p_phaseRule.Actor.ToString();
                        tempFormApprove.ApproveRole = p_formPhase.PhaseName;
                        tempFormApprove.ApproveName = p_formPhase.PhaseName;
                        tempFormApprove.ApproveStatus = "D";
                        tempFormApprove.ApproveType = p_formPhase.PhaseType;
                        tempFormApprove.PhaseId = p_formPhase.PhaseId;
                        tempFormApprove.PhaseRuleSerial = p_phaseRule.RuleSerial;
                        tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;

                        if (tempFormApprove.CreateNew())
                        {
                            this.m_listFormApprove.Add(tempFormApprove);
                        }
                    }

                    return;
                }
            }

            // A dynamic phase whose placeholder conditions above are not met falls through here
            // with its empty list.
            int countapprover = p_listApprover.Count;
            int lastSerial = -1;
            int approverRoleNameMode = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMCompatibleEntry.ApproverRoleNameMode;
            // A rule with no approvers writes a record at status E at the start serial, which is
            // not incremented, with the actor as employee id. It is created but not added to the
            // in-memory list.
            if (countapprover == 0)
            {
                FormApprove tempFormApprove = new FormApprove();
                tempFormApprove.Muid = tempmuid;
                tempFormApprove.FormKind = this.m_strFormKind;
                tempFormApprove.FormNo = this.m_intFormNo;
                tempFormApprove.ApproveSerial = intCurrentSerial;
                tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
                tempFormApprove.ApproveEmpId = p_phaseRule.Actor.ToString();
                tempFormApprove.ApproveRole = p_formPhase.PhaseName;
                tempFormApprove.ApproveName = p_formPhase.PhaseName;
                tempFormApprove.ApproveStatus = "E";
                tempFormApprove.ApproveType = p_formPhase.PhaseType;
                tempFormApprove.PhaseId = p_formPhase.PhaseId;
                tempFormApprove.PhaseRuleSerial = p_phaseRule.RuleSerial;
                tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;

                tempFormApprove.CreateNew();
            }

            for (int i = 0; i < countapprover; i++)
            {
                Approver pApprover = p_listApprover[i];
                if (pApprover != null)
                {
                    FormApprove tempFormApprove = new FormApprove();
                    tempFormApprove.Muid = tempmuid;
                    tempFormApprove.FormKind = this.m_strFormKind;
                    tempFormApprove.FormNo = this.m_intFormNo;
                    // 同一个部门要么都是平行审核,要么都是串行审核!
                    // 这里只考虑某一配置中的序号比上一配置中的序号
                    // 大的情况，反之，不考虑，配置时应予以注意
                    if (lastSerial != pApprover.SequenceNo)
                    {
                        // The serial increases only when SequenceNo changes, so approvers with the
                        // same sequence share a serial and are parallel. Example: start 4 with
                        // sequences 1, 1, 2 gives serials 5, 5, 6.
                        intCurrentSerial++;
                        tempFormApprove.ApproveSerial = intCurrentSerial;
                        // 保存当前配置中的序号
                        lastSerial = pApprover.SequenceNo;
                    }
                    else
                    {
                        tempFormApprove.ApproveSerial = intCurrentSerial;
                    }
                    tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
                    tempFormApprove.ApproveEmpId = pApprover.ApproverId;
                    //因为某个角色可能会被多个Phase使用，所以这里需要强制设置为当前Phase名称
                    if (pApprover.ApproveRole == "" || pApprover.ApproveRole == null)
                    {
                        tempFormApprove.ApproveRole = p_formPhase.PhaseName;
                    }
                    else
                    {
                        #region applyer role name mode
                        // Role naming: mode 1 keeps the approver's role. Mode 2 keeps it when it
                        // equals the phase name, ignoring case, and otherwise appends the phase
                        // name in brackets, e.g. Manager (Review). Any other mode uses the phase
                        // name.
                        if (approverRoleNameMode == 1)
                        {
                            tempFormApprove.ApproveRole = pApprover.ApproveRole;
                        }
                        else if (approverRoleNameMode == 2)
                        {
                            if (pApprover.ApproveRole.Equals(p_formPhase.PhaseName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                tempFormApprove.ApproveRole = pApprover.ApproveRole;
                            }
                            else
                            {
                                tempFormApprove.ApproveRole = pApprover.ApproveRole + " (" + p_formPhase.PhaseName + ")";
                            }
                        }
                        else //approverRoleNameMode ==0
                        {
                            tempFormApprove.ApproveRole = p_formPhase.PhaseName;
                        }
                        #endregion
                    }
                    tempFormApprove.ApproveName = "";
                    tempFormApprove.ApproveStatus = "W";
                    tempFormApprove.ApproveType = p_formPhase.PhaseType;
                    tempFormApprove.PhaseId = p_formPhase.PhaseId;
                    tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;
                    tempFormApprove.PhaseRuleSerial = p_phaseRule.RuleSerial;

                    // Only records that CreateNew accepts are added to the in-memory list.
                    if (tempFormApprove.CreateNew())
                    {
                        this.m_listFormApprove.Add(tempFormApprove);
                    }

                    // In type P phases each record is approved at once by its own approver with an
                    // empty value.
                    if (p_formPhase.PhaseType == "P")
                    {
                        tempFormApprove.ApproveStatus = "A";
                        tempFormApprove.ApproveActor = pApprover.ApproverId;
                        tempFormApprove.ApproveValue = "";
                        tempFormApprove.Approve();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts each auto-add rule's employee next to the rule's base employee in the approver
        /// list. AddPosition 0 puts it before the base, 2 after it, and any other value in parallel
        /// with it at the base's sequence.
        /// </summary>
        private void AssignAutoAddApprover(FormPhase p_formPhase, AddApproverRule p_addApproverRule, ApproverList p_approverList)
        {
            if (p_formPhase == null)
            {
                return;
            }

            for (int i = 0; i < p_approverList.Count; i++)
            {
                int intCurrentSerial = 0;
                int intArrayIndex = 0;
                int baseSerial = 0;

                // Matching is by approver id, so one rule can insert several times if the base
                // employee appears more than once.
                if (p_approverList[i].ApproverId == p_addApproverRule.BaseEmpId)
                {
                    baseSerial = p_approverList[i].SequenceNo;
                    if (p_addApproverRule.AddPosition == 0)
                    {
                        // Before: the new approver takes the base sequence, and ChangeSequenceNo
                        // shifts the base and all later sequences up by one. Example: sequences 1,
                        // 2, 3 with the base at 2 become 1, new 2, 3, 4.
                        intCurrentSerial = p_approverList[i].SequenceNo;
                        intArrayIndex = ChangeSequenceNo(p_approverList, baseSerial, 0);
                    }
                    else if (p_addApproverRule.AddPosition == 2)
                    {
                        // After: the new approver takes the base sequence plus one, and only later
                        // sequences shift. Example: 1, 2, 3 with the base at 2 become 1, 2, new 3,
                        // 4.
                        intCurrentSerial = p_approverList[i].SequenceNo + 1;
                        intArrayIndex = ChangeSequenceNo(p_approverList, baseSerial, 2);
                    }
                    else
                    {
                        // Parallel: inserted at the base's index with the same sequence, and
                        // nothing is shifted.
                        intArrayIndex = i;
                        intCurrentSerial = p_approverList[i].SequenceNo;
                    }

                    Approver tempApprover = new Approver();

                    tempApprover.ApproverId = p_addApproverRule.AddedEmpId;
                    tempApprover.ApproverName = p_addApproverRule.AddedEmpId.ToString();
                    tempApprover.ApproveRole = p_addApproverRule.RoleName;
                    tempApprover.SequenceNo = intCurrentSerial;
                    tempApprover.LevelNumber = 0;

                    p_approverList.InsertAhead(intArrayIndex, tempApprover);
                    
                    //增加审批后，需要增加列表的长度
                    //需要向后移动一位
                    i++;
                }
            }
        }


        private int ChangeSequenceNo(ApproverList p_approverList, int currentSequenceNo, int addPosition)
        {
            // Shifts sequences for an insertion and returns the list index for the new approver.
            // For position 0 that is the first entry with the base sequence, and for position 2
            // the first entry with a larger sequence. When none exists it returns the list count,
            // so the insertion goes at the end.
            bool indexNotFound = true;
            int index = 0;

            for (int i = 0; i < p_approverList.Count; i++)
            {
                if (addPosition == 0)
                {
                    if (p_approverList[i].SequenceNo == currentSequenceNo)
                    {
                        if (indexNotFound)
                        {
                            index = i;
                            indexNotFound = false;
                        }
                    }


                    // The equality test runs before the increment in the same pass, so the base
                    // entry itself is found and then shifted.
                    if (p_approverList[i].SequenceNo >= currentSequenceNo)
                    {
                        p_approverList[i].SequenceNo++;
                    }
                }
                else if (addPosition == 2)
                {
                    if (p_approverList[i].SequenceNo > currentSequenceNo)
                    {
                        if (indexNotFound)
                        {
                            index = i;
                            indexNotFound = false;
                        }
                    }

                    if (p_approverList[i].SequenceNo > currentSequenceNo)
                    {
                        p_approverList[i].SequenceNo++;
                    }
                }
            }

            if (indexNotFound)
            {
                return p_approverList.Count;
            }

            return index;
        }


        /// <summary>
        ///
        /// 处理重复的审批人员
        /// </summary>
        private void CheckTheSameApprover()
        {
            // Duplicate handling is delegated to DealWithSameApprover for this form and applied to
            // the loaded list.
            DealWithSameApprover dealSameApprover = new DealWithSameApprover(this.m_strFormKind, this.m_intFormNo);

            dealSameApprover.Deal(this.m_listFormApprove);
        }

        /// <summary>
        /// Dynamic Assign
        ///
        /// 当动态构建阶段的Form Approve记录需呈核时才触发
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        /// <returns></returns>
        private bool DynamicAssign(FormApprove p_objFormApprove)
        {
            // Expands a dynamic placeholder at status D into real approve records; any other
            // record returns false untouched.
            if (p_objFormApprove == null)
            {
                return false;
            }

            if (p_objFormApprove.ApproveStatus != "D")
            {
                return false;
            }

            string tempMuid = p_objFormApprove.Muid;

            try
            {
                string strPhaseId = p_objFormApprove.PhaseId;
                FormPhase pFormPhase = this.m_listFormPhase.GetFormPhaseById(strPhaseId);
                // Conditions are parsed only for this phase, at expansion time rather than at send
                // time.
                ConditionAdapter condiAdapter = new ConditionAdapter(this.m_strFormKind, this.m_intFormNo, tempMuid);
                condiAdapter.ConditionParse(pFormPhase);

                PhaseRuleList rulelist = pFormPhase.RuleList;
                IList<AddApproverRule> listAddApproverRule = pFormPhase.AddApproverRule;
                if (rulelist == null)
                {
                    return false;
                }
                FormParticipant participant = new FormParticipant(this.m_strFormKind, this.m_intFormNo);
                int ruleCount = rulelist.Count;
                // rulenext holds the next rule's serial, or the current one for the last rule.
                // Example: rule serials 1, 2, 3 give next values 2, 3, 3.
                int rulenext = -1;
                for (int k = 0; k < ruleCount; k++)
                {
                    PhaseRule pRule = rulelist[k];
                    if (pRule != null)
                    {
                        if (k == ruleCount - 1)
                        {
                            rulenext = rulelist[ruleCount - 1].RuleSerial;
                        }
                        else
                        {
                            rulenext = rulelist[k + 1].RuleSerial;
                        }
                        int rulecurrent = pRule.RuleSerial;
                        if (pRule.ConditionValue)
                        {
                            ApproverList listApprover = participant.GetApprover(pRule.Actor);

                            // Auto-add rules run only for rules whose condition is true.
                            foreach (AddApproverRule addApproverRule in listAddApproverRule)
                            {
                                this.AssignAutoAddApprover(pFormPhase, addApproverRule, listApprover);
                            }

                            if (listApprover != null)
                            {
                                // Records start at the placeholder's serial, not one after it.
                                int currentIntSerial = p_objFormApprove.ApproveSerial;
                                int lastSerial = -1;

                                // An empty approver list writes an E record at that serial, which
                                // is not added to the in-memory list.
                                if (listApprover.Count == 0)
                                {
                                    FormApprove tempFormApprove = new FormApprove();
                                    tempFormApprove.Muid = tempMuid;
                                    tempFormApprove.FormKind = this.m_strFormKind;
                                    tempFormApprove.FormNo = this.m_intFormNo;
                                    tempFormApprove.ApproveSerial = currentIntSerial;
                                    tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
                                    tempFormApprove.ApproveEmpId = pRule.Actor.ToString();
                                    tempFormApprove.ApproveRole = pFormPhase.PhaseName;
                                    tempFormApprove.ApproveName = pFormPhase.PhaseName;
                                    tempFormApprove.ApproveStatus = "E";
                                    tempFormApprove.ApproveType = pFormPhase.PhaseType;
                                    tempFormApprove.PhaseId = pFormPhase.PhaseId;
                                    tempFormApprove.PhaseRuleSerial = pRule.RuleSerial;
                                    tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;

                                    tempFormApprove.CreateNew();
                                }

                                int approverRoleNameMode = SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMCompatibleEntry.ApproverRoleNameMode;
                                for (int i = 0; i < listApprover.Count; i++)
                                {
                                    Approver pApprover = listApprover[i];
                                    if (pApprover != null)
                                    {
                                        //filter applicant
                                        if (pFormPhase.IsFilterApplicant == "Y" &&
                                            pApprover.ApproverId == this.m_objFormHeader.Applyer)
                                        {
                                            // Applicant filtering skips the record here instead of
                                            // removing it from the list, so the skipped approver
                                            // also leaves the sequence tracking untouched.
                                            continue;
                                        }
                                        FormApprove tempFormApprove = new FormApprove();
                                        tempFormApprove.Muid = tempMuid;
                                        tempFormApprove.FormKind = this.m_strFormKind;
                                        tempFormApprove.FormNo = this.m_intFormNo;
                                        tempFormApprove.ApproveAssigner = SystemConst.SYSTEM_EMP_ID;
                                        tempFormApprove.ApproveEmpId = pApprover.ApproverId;
                                        //因为某个角色可能会被多个Phase使用，所以这里需要强制设置为当前Phase名称
                                        if (pApprover.ApproveRole == "" || pApprover.ApproveRole == null)
                                        {
                                            tempFormApprove.ApproveRole = pFormPhase.PhaseName;
                                        }
                                        else
                                        {
                                            #region applyer role name mode
                                            if (approverRoleNameMode == 1)
                                            {
                                                tempFormApprove.ApproveRole = pApprover.ApproveRole;
                                            }
                                            else if (approverRoleNameMode == 2)
                                            {
                                                if (pApprover.ApproveRole.Equals(pFormPhase.PhaseName, StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    tempFormApprove.ApproveRole = pApprover.ApproveRole;
                                                }
                                                else
                                                {
                                                    tempFormApprove.ApproveRole = pApprover.ApproveRole + " (" + pFormPhase.PhaseName + ")";
                                                }
                                            }
                                            else //approverRoleNameMode ==0
                                            {
                                                tempFormApprove.ApproveRole = pFormPhase.PhaseName;
                                            }
                                            #endregion
                                        }
                                        tempFormApprove.ApproveName = "";
                                        tempFormApprove.ApproveStatus = "W";
                                        tempFormApprove.ApproveType = pFormPhase.PhaseType;
                                        tempFormApprove.PhaseId = pFormPhase.PhaseId;
                                        tempFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_NORMAL;
                                        tempFormApprove.PhaseRuleSerial = pRule.RuleSerial;
                                        // The first approver takes the placeholder serial, and
                                        // each change of sequence adds one. Example: placeholder
                                        // at 6 with sequences 1, 1, 2 gives 6, 6, 7.
                                        tempFormApprove.ApproveSerial = this.GetSerialDynamic(currentIntSerial, lastSerial, pApprover);

                                        bool bolSameSequence = false;
                                        bool bolIfLastSequence = false;

                                        // bolIfLastSequence marks the final approver of this rule,
                                        // and bolSameSequence marks an approver whose next
                                        // neighbour shares its sequence; both feed
                                        // IfChangeSerialDynamic.
                                        if (i == listApprover.Count - 1)
                                        {
                                            bolIfLastSequence = true;
                                        }

                                        if ((i != listApprover.Count - 1) && (pApprover.SequenceNo == listApprover[i + 1].SequenceNo))
                                        {
                                            bolSameSequence = true;
                                        }

                                        if (tempFormApprove.CreateNew())
                                        {
                                            IfChangeSerialDynamic(tempFormApprove, bolSameSequence, rulenext, rulecurrent, bolIfLastSequence);

                                            // currentIntSerial follows the serial just used, and
                                            // lastSerial is updated only after CreateNew succeeds.
                                            if (lastSerial != pApprover.SequenceNo && lastSerial != -1)
                                            {
                                                currentIntSerial++;
                                            }
                                            lastSerial = pApprover.SequenceNo;
                                        }

                                        // Type P phases approve each record immediately, as in
                                        // Assign.
                                        if (pFormPhase.PhaseType == "P")
                                        {
                                            tempFormApprove.ApproveStatus = "A";
                                            tempFormApprove.ApproveActor = pApprover.ApproverId;
                                            tempFormApprove.ApproveValue = "";
                                            tempFormApprove.Approve();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The placeholder is removed only after every rule has been expanded.
                this.m_listFormApprove.Remove(p_objFormApprove);
                return true;
            }
            catch (Exception)
            {
                // On any failure, the phase's records returned by GetApproveByPhase are passed one
                // by one to that list's Remove. The dynamic phase error event is then raised and
                // the exception rethrown.
                FormApproveList deleteList = this.m_listFormApprove.GetApproveByPhase(p_objFormApprove.PhaseId, false);
                while (deleteList.Count > 0)
                {
                    FormApprove tempFormApprove = deleteList[0];
                    deleteList.Remove(tempFormApprove);
                }

                this.NotifyObserver(FormEngineEvent.EVENT_FM_DYNAMIC_PHASE_ERROR, p_objFormApprove);

                throw;
            }
        }


        /// <summary>
        /// 动态创建并判断
        /// </summary>
        /// <param name="dynamicApprove"></param>
        /// <returns></returns>
        internal bool DynamicAssignAndCheck(FormApprove dynamicApprove)
        {
            // Duplicates are merged and the application's BeforeActiveAction is invoked only when
            // an expansion happened; the method returns true in both cases.
            if (this.DynamicAssign(dynamicApprove))
            {          
                this.CheckTheSameApprover();
                object[] args = new object[] { this.m_strFormKind, this.m_intFormNo };
                ArrayList actionOutputs = new ArrayList();
                DynamicInvoke.InvokeApplicationAction(this.m_strFormKind, this.m_intFormNo, args, "BeforeActiveAction", true, out actionOutputs);
            }
            return true;
        }

        /// <summary>
        /// Check For ApproveForm
        /// </summary>
        /// <param name="p_strApproveId"></param>
        /// <returns></returns>
        private bool CheckForApproveForm(string p_strApproveId)
        {
            if (this.m_objFormHeader == null)
            {
                return false;
            }

            if (this.m_listFormApprove == null)
            {
                return false;
            }
            //与InitializeEngine()中要检查的条件比较一致
            if (this.m_objFormHeader.FormStatus != FMFormStatus.WAITING_APPROVE &&
                this.m_objFormHeader.FormStatus != FMFormStatus.UNDER_APPROVE &&
                this.m_objFormHeader.FormStatus != FMFormStatus.WAITING_PROCESS &&
                this.m_objFormHeader.FormStatus != FMFormStatus.REJECTED &&
                this.m_objFormHeader.FormStatus != FMFormStatus.PAUSE)
            {
                // Approval needs a loaded header and list and a status of WAITING_APPROVE,
                // UNDER_APPROVE, WAITING_PROCESS, REJECTED or PAUSE; other statuses return false.
                return false;
            }

            // An id missing from the list throws rather than returning false.
            FormApprove curFormApprove = this.m_listFormApprove.Get(p_strApproveId);

            if (curFormApprove == null)
            {
                throw new Exception(string.Format("CheckForApproveForm Error! FormApproveId({0} is not exist.)", p_strApproveId));
            }

            if (!string.Equals(curFormApprove.ApproveStatus, "U", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                FormApprove tmpFormApprove = this.m_listFormApprove[i];
                // Records whose value contains [M] are skipped in every check below.
                if (tmpFormApprove != null && tmpFormApprove.ApproveValue.IndexOf("[M]") < 0)
                {
                    if (tmpFormApprove.ApproveSerial == curFormApprove.ApproveSerial
                        && tmpFormApprove.FormApproveId != curFormApprove.FormApproveId)
                    {
                        // A parallel record at the same serial with value N or H blocks the
                        // approval.
                        if (tmpFormApprove.ApproveValue == "N" || tmpFormApprove.ApproveValue == "H")
                        {
                            return false;//表示呼叫者需能处理兄弟节点或后续审核节点驳回或被退件的情况
                        }
                    }

                    // Later records are checked only when the current record's assign type is not
                    // A.
                    if (tmpFormApprove.ApproveSerial > curFormApprove.ApproveSerial && curFormApprove.AssignType != "A")
                    {
                        // A later approved record blocks unless it is type P. A later F or P
                        // record also blocks, and so does a later U record whose value is R or
                        // whose assign type is T, since && binds tighter than || in that
                        // condition.
                        if (tmpFormApprove.ApproveStatus == "A" && tmpFormApprove.ApproveType != "P")
                        {
                            return false;
                        }
                        else if (tmpFormApprove.ApproveStatus == "F" ||
                            tmpFormApprove.ApproveStatus == "P" ||
                            tmpFormApprove.ApproveStatus == "U" && (tmpFormApprove.ApproveValue == "R" || tmpFormApprove.AssignType == "T"))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool CheckExistsApprover()
        {
            // An empty list means no approver; otherwise CheckValidApprover decides.
            if (this.m_listFormApprove.Count == 0)
            {
                return false;
            }
            else
            {
                if (this.m_listFormApprove.CheckValidApprover())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 例如给主管班经理发一个email，当他审核一份申请单，而他的代理人也收到主管班经理审核的相关通告时，
        /// 可让代理人也擅自动核准这些通告，而免除其手动核准通告的负担。(See FormPhase.AllowAgentAutoApprove)
        /// </summary>
        /// <param name="p_strApproveId">当前被审核的Approve Id</param>
        /// <returns></returns>
        private bool AutoApproveAgentWork(string p_strApproveId)
        {
            // AllowAgentAutoApprove values: 1 allows the current phase, 2 other phases, 3 both.
            string ALLOW_AGENT_AUTO_APPROVE_CURRENT_PHASE = "1";
            string ALLOW_AGENT_AUTO_APPROVE_OTHER_PHASES = "2";
            string ALLOW_AGENT_AUTO_APPROVE_CURRENT_OTHER = "3";

            ArrayList autoApproveList = new ArrayList();
            FormApprove baseFormApprove = this.m_listFormApprove.Get(p_strApproveId);
            if (baseFormApprove == null)
            {
                return false;
            }

            // Runs only when someone other than the assigned employee acted on the record, the
            // value is Y or P, and the record's phase is not a vote phase.
            if (baseFormApprove.ApproveActor == baseFormApprove.ApproveEmpId)
            {
                //表示不是代理人审核，无需自动审核
                return false;
            }
            else
            {
                if (baseFormApprove.ApproveValue != "Y" && baseFormApprove.ApproveValue != "P")
                {
                    //代理人点击退件或者驳回时，不允许自动帮助其的下线审核通过。
                    return false;
                }
                else
                {
                    FormPhase curFormPhase = this.m_listFormPhase.GetFormPhaseById(baseFormApprove.PhaseId);
                    if (curFormPhase != null && curFormPhase.Completetype == PhaseAttribute.VOTE_COMPLETE)
                    {
                        //代理人代投票情况不允许
                        return false;
                    }
                }
            }

            bool allowAgentAutoApprove = true;

            // First pass, over pending U records at the same serial: records of the acting person
            // with type A in non-vote phases are collected when their phase setting allows. A
            // disallowed one, or a pending record of anyone else, clears allowAgentAutoApprove,
            // while vote-phase records of the actor are neither collected nor blocking.
            FormApproveList listTemp = this.m_listFormApprove.GetApproveBySerial(baseFormApprove.ApproveSerial);

            for (int i = 0; i < listTemp.Count; i++)
            {
                FormApprove tempFormApprove = listTemp[i];
                if (tempFormApprove.ApproveStatus == "U")
                {
                    if (tempFormApprove.ApproveEmpId == baseFormApprove.ApproveActor &&
                        tempFormApprove.ApproveType == "A") //记录为审核记录
                    {                        

                        FormPhase tempFormPhase = this.m_listFormPhase.GetFormPhaseById(tempFormApprove.PhaseId);
                        if (tempFormPhase == null || tempFormPhase.Completetype != PhaseAttribute.VOTE_COMPLETE)
                        {
                            if (tempFormApprove.PhaseId == baseFormApprove.PhaseId && tempFormPhase != null &&
                                (tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_PHASE ||
                                tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_OTHER))
                            {
                                autoApproveList.Add(tempFormApprove);
                            }
                            else if (tempFormApprove.PhaseId != baseFormApprove.PhaseId && tempFormPhase != null &&
                                (tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_OTHER_PHASES ||
                                tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_OTHER))
                            {
                                autoApproveList.Add(tempFormApprove);
                            }
                            else
                            {
                                allowAgentAutoApprove = false;
                            }
                        }                        
                    }
                    else
                    {
                        allowAgentAutoApprove = false;
                    }
                }
            }
            // The next serial is scanned only when nothing at the current serial blocked it.
            // There, any non-approved type A record of the actor qualifies under the same phase
            // settings, and others are ignored.
            if (allowAgentAutoApprove)
            {
                listTemp = this.m_listFormApprove.GetApproveBySerial(baseFormApprove.ApproveSerial + 1);
                for (int i = 0; i < listTemp.Count; i++)
                {
                    FormApprove tempFormApprove = listTemp[i];
                    if (tempFormApprove.ApproveEmpId == baseFormApprove.ApproveActor &&
                        tempFormApprove.ApproveType == "A" && //记录为审核记录
                        tempFormApprove.ApproveStatus != "A")
                    {
                        FormPhase tempFormPhase = this.m_listFormPhase.GetFormPhaseById(tempFormApprove.PhaseId);
                        if (tempFormPhase == null || tempFormPhase.Completetype != PhaseAttribute.VOTE_COMPLETE)
                        {
                            if (tempFormApprove.PhaseId == baseFormApprove.PhaseId && tempFormPhase != null &&
                                   (tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_PHASE ||
                                   tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_OTHER))
                            {
                                autoApproveList.Add(tempFormApprove);
                            }
                            else if (tempFormApprove.PhaseId != baseFormApprove.PhaseId && tempFormPhase != null &&
                                (tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_OTHER_PHASES ||
                                tempFormPhase.AllowAgentAutoApprove == ALLOW_AGENT_AUTO_APPROVE_CURRENT_OTHER))
                            {
                                autoApproveList.Add(tempFormApprove);
                            }
                        }
                    }
                }
            }


            // Same-serial records collected before a block are still approved. Each collected
            // record is approved by the system with the base value and the text [Auto Approve],
            // reported in CurrentApprovedWorks and checked for sub-flows; a false check stops the
            // remaining records.
            IEnumerator autoApproveEnumerator = autoApproveList.GetEnumerator();
            while (autoApproveEnumerator.MoveNext())
            {
                FormApprove tempFormApprove = autoApproveEnumerator.Current as FormApprove;
                tempFormApprove.ApproveActor = SystemConst.SYSTEM_EMP_ID;
                tempFormApprove.ApproveValue = baseFormApprove.ApproveValue;
                tempFormApprove.ApproveContent = "[Auto Approve]";
                tempFormApprove.ApproveStatus = "A";

                tempFormApprove.Approve();
                this.CurrentApprovedWorks.Add(tempFormApprove);

                // for sub-flow
                bool bolIsCheckPause = StartSubflowAndCheckPause(tempFormApprove);
                if (!bolIsCheckPause)
                {
                    break;
                }
                else
                {
                    //==============================================
                    //Sub-Flow Paremeter
                    //==============================================
                    bool existJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(tempFormApprove.FormKind, true, true);
                    // The after-join check here uses flags (true, true), while the join call below
                    // is gated by (true, false).
                    if (existJoinSubFlow)
                    {
                        SydaDor.GAIA.BPM.FormInterface.SubflowParamModel spm= new SydaDor.GAIA.BPM.FormInterface.SubflowParamModel();
                        spm.FormKind = tempFormApprove.FormKind;
                        spm.FormNo = tempFormApprove.FormNo;
                        spm.FormApproveId = tempFormApprove.FormApproveId;
                        spm.ApproveValue = tempFormApprove.ApproveValue;
                        spm.ApproveContent = tempFormApprove.ApproveContent;
                        spm.Approver = tempFormApprove.ApproveEmpId;

                        SydaDor.GAIA.BPM.FormInterface.ISubflow subFlow= SubflowFactory.Create(tempFormApprove.FormKind, true);
                        bool existWaitJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(tempFormApprove.FormKind, false, true);
                        if (existWaitJoinSubFlow)
                        {
                            if (string.Equals(tempFormApprove.ApproveValue, "N", StringComparison.OrdinalIgnoreCase))
                            {
                                subFlow.RejectSubflow(spm);
                            }
                        }

                        bool existAfterJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(tempFormApprove.FormKind, true, false);
                        if (existAfterJoinSubFlow)
                        {
                            subFlow.JoinSubflow(spm);
                        }
                    }

                }


            }

            return true;
        }

        private FormApprove AddModifyApproving(FormApprove p_objBaseFormApprove)
        {
            // Copies serial, phase, type, role, employee, name and assigner into a new U record
            // with the modify assign type; returns null when CreateNew fails.
            FormApprove newFormApprove = new FormApprove();
            newFormApprove.Muid = p_objBaseFormApprove.Muid;
            newFormApprove.FormKind = this.m_strFormKind;
            newFormApprove.FormNo = this.m_intFormNo;
            newFormApprove.ApproveSerial = p_objBaseFormApprove.ApproveSerial;
            newFormApprove.PhaseId = p_objBaseFormApprove.PhaseId;
            newFormApprove.ApproveType = p_objBaseFormApprove.ApproveType;
            newFormApprove.AssignType = FormApproveAssignType.ASSIGN_TYPE_MODIFY;
            newFormApprove.ApproveRole = p_objBaseFormApprove.ApproveRole;//修改审核意见时需要添加人员角色
            newFormApprove.ApproveEmpId = p_objBaseFormApprove.ApproveEmpId;
            newFormApprove.ApproveName = p_objBaseFormApprove.ApproveName;
            newFormApprove.ApproveStatus = "U";
            newFormApprove.ApproveAssigner = p_objBaseFormApprove.ApproveAssigner;

            if (newFormApprove.CreateNew())
            {
                return newFormApprove;
            }
            else
            {
                return null;
            }
        }

        private void CheckModifyApproving(FormApprove p_objFormApprove)
        {
            // Returned (H) or transferred (T) records cannot be modified.
            if (p_objFormApprove.ApproveStatus == "H" || p_objFormApprove.ApproveStatus == "T")
            {
                throw new Exception("Don't allow modify approving when approver has returned or transfered!");
            }

            // Completed, recalled or refused forms refuse modification.
            if (this.m_objFormHeader.FormStatus == FMFormStatus.ACCOMPLISH_PROCESS || this.m_objFormHeader.FormStatus == FMFormStatus.RECALL || this.m_objFormHeader.FormStatus == FMFormStatus.REFUSE)
            {
                throw new Exception("Don’t allow modify approving when Form_Status in (AP/RC/RF)!");
            }

            // A record already marked [M] cannot be modified again.
            if (p_objFormApprove.ApproveValue.Contains("[M]"))
            {
                throw new Exception("This work have been changed!");
            }

            FormApprove curFormApprove = new FormApprove();

            for (int i = 0; i < this.m_listFormApprove.Count; i++)
            {
                curFormApprove = this.m_listFormApprove[i];
                // A later non-P record that is approved (A) or at H, and is not marked [M], blocks
                // the change.
                if (curFormApprove.ApproveSerial > p_objFormApprove.ApproveSerial && curFormApprove.ApproveType != "P")
                {
                    if (curFormApprove.ApproveStatus == "A" || curFormApprove.ApproveStatus == "H")
                    {
                        if (curFormApprove.ApproveValue.IndexOf("[M]") < 0)
                        {
                            throw new Exception("Don't allow modify approving when next approver has approved!");
                        }
                    }
                }

                // A parallel record of another employee with value N or status H also blocks it.
                if (curFormApprove.ApproveSerial == p_objFormApprove.ApproveSerial
                    && curFormApprove.ApproveEmpId != p_objFormApprove.ApproveEmpId)
                {
                    if (curFormApprove.ApproveValue == "N" || curFormApprove.ApproveStatus == "H")
                    {
                        throw new Exception("Don't allow modify approving when parallel approver has rejected or returned!");
                    }
                }
            }
        }

        private bool StartSubflowAndCheckPause(FormApprove formApprove)
        {
            // flag becomes false only when StartSubflow returns false; a pause throws instead of
            // returning.
            bool flag = true;
            //==============================================
            //Sub-Flow Paremeter
            //==============================================
            bool existStartSubFlow = m_fmFormSubflow.ExistStartSubFlow(formApprove.FormKind);
            bool existJoinSubFlow = m_fmFormSubflowJoin.ExistJoinSubFlow(formApprove.FormKind, false,true);
            if (existStartSubFlow || existJoinSubFlow)
            {
                SydaDor.GAIA.BPM.FormInterface.SubflowParamModel spm = new SydaDor.GAIA.BPM.FormInterface.SubflowParamModel();
                spm.FormKind = formApprove.FormKind;
                spm.FormNo = formApprove.FormNo;
                spm.FormApproveId = formApprove.FormApproveId;
                spm.ApproveValue = formApprove.ApproveValue;
                spm.ApproveContent = formApprove.ApproveContent;
                spm.Approver = formApprove.ApproveEmpId;

                // Both steps act only for the last approver of the phase, as IsLastApproverByPhase
                // reports with true, and only for a value of Y, P, NP, VY or VP or a record at
                // status P.
                bool existLastApprover = m_fmFormApprove.IsLastApproverByPhase(formApprove.FormApproveId, true);

                bool isValidValue = new string[] { "Y", "P", "NP", "VY", "VP" }.Contains(formApprove.ApproveValue) ||
                    formApprove.ApproveStatus == "P";

                //==============================================
                //step1. StartSubflow
                //==============================================
                SydaDor.GAIA.BPM.FormInterface.ISubflow subFlow= SubflowFactory.Create(formApprove.FormKind, true);
                if (existStartSubFlow)
                {
                    if (existLastApprover)
                    {
                        if (isValidValue)
                        {
                            // A start sub-flow is started only when a start condition exists and
                            // CheckStartCondition passes.
                            bool existStartCondition = subFlow.ExistStartCondition(spm);
                            bool isStartSubflow = false;
                            if (existStartCondition)
                            {
                                isStartSubflow = subFlow.CheckStartCondition(spm);
                            }

                            if (existStartCondition)
                            {
                                if (isStartSubflow)
                                {
                                    flag = subFlow.StartSubflow(spm);
                                }
                            }
                        }
                    }
                }

                //==============================================
                //step2. IfWaitjoin Interrupt MainWorkflow or Not
                //==============================================
                if (flag)
                {
                    // The waiting-join check runs after the start step, and only when that step
                    // did not fail.
                    if (existJoinSubFlow)
                    {
                        if (existLastApprover)
                        {
                            if (isValidValue)
                            {
                                // Unlike the check in SendForm, no status is passed here (null).
                                bool IsPause = subFlow.CheckWaitJoinConditionByMain(spm, null, false, SydaDor.GAIA.BPM.FormInterface.RelativeStatusType.Continue, false);
                                if (IsPause)
                                {
                                    // The thrown message is the ActiveRecord status name.
                                    // Callers up the stack, such as the active manager, catch it
                                    // to pause the main flow. Do not change the text or turn it
                                    // into a return value without updating those callers.
                                    throw new Exception(SydaDor.GAIA.BPM.Common.Enums.FormStatusType.ActiveRecord.ToString());//Return to Activemanager.
                                }
                            }
                        }
                    }
                }
            }


            // ApproveForm and AutoApproveAgentWork treat true as permission to go on with their
            // follow-up work.
            return flag;
        }

        #endregion

        #region Members

        /// <summary>
        /// Form kind the engine loads; set by the constructor, the FormKind setter, ApproveForm or
        /// InitializeEngine(FormApprove).
        /// </summary>
        private string m_strFormKind;

        /// <summary>
        /// Form number paired with m_strFormKind and set at the same places.
        /// </summary>
        private int m_intFormNo;

        /// <summary>
        /// True while the current ApproveForm call handles a vote phase.
        /// </summary>
        private bool m_isVotePhase;

        /// <summary>
        /// Value given to the latest ApproveForm call, returned by LastApproveValue.
        /// </summary>
        private string m_strCurrentAppValue;

        /// <summary>
        /// Read-once message; the ActionReturnMessage getter clears it.
        /// </summary>
        private string m_actionReturnMessage = "";

        /// <summary>
        /// Created in both constructors with this engine.
        /// </summary>
        private ActiveApproveManager m_ActiveManager;

        /// <summary>
        /// Vote result record written by AddVoteResult; ApproveForm reports it when a vote phase
        /// ends.
        /// </summary>
        private FormApprove m_EndVoteApprove;

        /// <summary>
        /// Replaced by SaveForm and by every header load.
        /// </summary>
        private FormHeader m_objFormHeader;

        /// <summary>
        /// Replaced by every InstallPhaseList call.
        /// </summary>
        private FormPhaseList m_listFormPhase;

        /// <summary>
        /// Replaced by every InstallApproveList call; most methods read and change this list in
        /// place.
        /// </summary>
        private FormApproveList m_listFormApprove;

        /// <summary>
        /// The status observer installed most recently.
        /// </summary>
        private FormStatus.ChangeFormStatus m_objFormStatusControl;

        /// <summary>
        /// Created once per instance and passed to every status observer, so all status notify
        /// calls share it.
        /// </summary>
        private FormStatus.FormStatusExtendManager m_objFormStatusExtendManager;

        #region private enum
        /// <summary>
        /// SendForm lets IsReserveOldApproveList drop old records depending on the header status;
        /// Normal always keeps them.
        /// </summary>
        private enum InitializeEngineType
        {
            SendForm = 0,
            Normal = 1
        }

        /// <summary>
        /// Normal places serials with GetSerial, AddAfter with GetSerialAfter.
        /// </summary>
        private enum AssignApproverType
        {
            Normal = 0,
            AddAfter = 1
        }
        #endregion

        #endregion
    }
}
