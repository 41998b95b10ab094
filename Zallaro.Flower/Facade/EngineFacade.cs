/*
 * Serves as the front layer of the workflow engine for creating, sending, starting, approving,
 * returning, recalling, transferring, closing and deleting forms. Each public operation checks its
 * arguments, hands the work to KernelEngine, the Engine data-access classes or the Fm* providers,
 * and then fires named application hooks through SystemFacade, such as BeforeApproveAction,
 * Action, ReturnAction or DeletedAction. An approval runs through HandleApproveForm,
 * ApproveFormInner, ActiveFormApprove and HandleActiveAction in that order. The instance property
 * LastFormApproveWork carries the last approved work from the approval step to that final
 * notification step. Many failures are logged through BPMLogHelper and turned into false, -1 or an
 * empty string, while some methods rethrow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;

using Zallaro.Flower.Facade.Admin;
using Zallaro.Flower.Facade.GlobalWS;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.FormEngine;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.FormEngine.DataAccess;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.Model;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.ApproveModel;

using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Common;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.BPMCM;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Model;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.Infrastructure;
using SydaDor.GAIA.CCM;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.Kernel.Services.Interfaces;
using SydaDor.GAIA.Kernel.Services.Implementation;

using SydaDor.GAIA.BPM.Core;
using SydaDor.GAIA.BPM.DomainCore; 

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// Each instance holds its own data-access objects and providers, plus LastFormApproveWork.
    /// ApproveFormInner writes that property and HandleActiveAction reads it, so the approval and
    /// the activation that follows must run on the same instance to share the value.
    /// </summary>
    public class EngineFacade
    {
        #region Engine Services

        #region EngineDataAccessService declare
        //20081111 与Controller进行合并
        private Zallaro.Flower.DataAccessLayer.Engine.FormHeader _formHeaderDAL = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();


        /// <summary>
        /// Approve-level data access, used to read approve rows, manage added approvers and carry
        /// out phase returns.
        /// </summary>
        private Zallaro.Flower.DataAccessLayer.Engine.FormApprove _formApproveDAL = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
        #endregion

        #region EngineDomainDataProvider declare

        //2008/09/12 调整代码结构
        private IFmFormList _fmFormList;

        /// <summary>
        /// Reads and changes the header status. It is used when the engine reports the ActiveRecord
        /// exception, and for the finished-status check in HandleActiveAction.
        /// </summary>
        private IFmFormHeader _fmFormHeader;

        /// <summary>
        /// Re-read after a withdrawal or a transfer to get the form kind and number that the hooks
        /// need.
        /// </summary>
        private IFmFormApprove _fmFormApprove;

        //子流程相关
        private IFmFormSubflow _fmFormSubflow;
        /// <summary>
        /// The join definition is checked after an AP send and after closing, to decide whether the
        /// factory-built subflow's JoinSubflow runs.
        /// </summary>
        private IFmFormSubflowJoin _fmFormSubflowJoin;
        /// <summary>
        /// Instance providers for started subflows and their joins. OriginalSendForm sets their
        /// active flag to false when the form kind defines a start subflow.
        /// </summary>
        private IFmFormSubflowInstance _fmFormSubflowInstance;
        private IFmFormSubflowJoinInstance _fmFormSubflowJoinInstance;

        //直接使用GAIA IoC
        private ISystemActionService _systemActionService;

        //廢除BaseService, 直接使用GAIA IoC, only here for compatibility
        private ISystemSequenceService _systemSequenceService;

        #endregion

        private string p_strApproveId_New_for_MApprove = string.Empty;

        #endregion
        /// <summary>
        /// Resolves the action service from ContainerFactory and the sequence service from IoC,
        /// with SystemSequenceService named as the implementation. It then creates new provider
        /// objects, so no two facade instances share providers.
        /// </summary>
        public EngineFacade()
        {

            _systemActionService = ContainerFactory.Resolve<ISystemActionService>();
            _systemSequenceService = IoC.Resolve<ISystemSequenceService, SystemSequenceService>();

            _fmFormList = new FmFormList();

            _fmFormHeader = new FmFormHeader();

            _fmFormApprove = new FmFormApprove();

            _fmFormSubflow = new FmFormSubflow();
            
            _fmFormSubflowJoin = new FmFormSubflowJoin();

            _fmFormSubflowInstance = new FmFormSubflowInstance();

            _fmFormSubflowJoinInstance = new FmFormSubflowJoinInstance();
        }

        /// <summary>
        /// Set by ApproveFormInner to the last work the engine approved. When the engine's work
        /// list is empty and the form has finished, HandleActiveAction adds this work so the final
        /// Action hook still gets approval content. The value stays on the instance until the next
        /// approval that yields works.
        /// </summary>
        public FormApprove LastFormApproveWork { get; set; }

        public bool CheckIsExistFlowDesign(string p_strFormKind, string p_strMuid)
        {
            return new FormPhaseList().CheckIsExistFlowDesign(p_strFormKind, p_strMuid);
        }

        /// <summary>
        /// 检查FormHeader的安全性
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="formNo"></param>
        /// <param name="empId">使用者ID</param>
        /// <returns>true - 安全 false - 不安全</returns>
        public bool CheckFormHeaderSecurity(string formKind, int formNo, string empId)
        {
            //安全等级为低，则不需做与SOP登入相关的权限控管
            if (BPMCM.BPMMiscEntry.EnhenceSecurityLevel == 0)
                return true;

            // Reached only when the security level is not zero. A blank kind or employee fails the
            // check, and the form number is passed to the data layer as it is.
            if(string.IsNullOrEmpty(formKind) || string.IsNullOrEmpty(empId))
                return false;

            return _formHeaderDAL.CheckFormHeaderSecurity(formKind, formNo, empId);
        }



        public string GetPhaseIdByFormApproveId(string formApproveId)
        {
            return string.Empty;
        }

        public void GetFormSnapshot(string p_strFormKind, int p_intFormNo, string infoTag)
        {
            _formHeaderDAL.GetFormSnapshot(p_strFormKind, p_intFormNo, infoTag);
        }

        public string GetApproveRoleName(string p_strOperator)
        {
            // Supplies the display name used for the default role names of admin-added and
            // transferred approvers.
            AMEmployee amEmp = new AMEmployee(p_strOperator);
            return amEmp.DisplayName;
        }

        /// <summary>
        /// For API
        /// 取得待批簽項目
        /// </summary>
        /// <param name="p_strApproveId">待批簽ID</param>
        public DataSet GetApproveByApproveID(string p_strApproveId)
        {
            return _formApproveDAL.GetFormApprove(p_strApproveId);
        }

        /// <summary>
        /// for API
        /// 表單不存在，才會新建
        /// </summary>
        /// <param name="formKind">表單名稱</param>
        /// <param name="filler">表單填寫者</param>
        /// <returns>未來API呼叫時不需要在帶入</returns>
        public int CreateNewForm(string formKind, string filler, string muid)
        {
            // The filler also becomes the applicant.
            return CreateNewForm(formKind, filler, filler, muid);
        }

        /// <summary>
        /// Returns the new form number on success. It returns -1 for a blank kind or filler, or for
        /// any exception, which is mailed and logged first. Otherwise it returns the nonzero code
        /// from the security check.
        /// </summary>
        public int CreateNewForm(string formKind, string filler, string applyer, string muid)
        {
            int intFormNo = -1;
            if (string.IsNullOrWhiteSpace(formKind) || string.IsNullOrWhiteSpace(filler))
                return -1;

            try
            {
                // A nonzero security result ends creation and is handed back unchanged, so the
                // caller receives it in place of a form number.
                int result = new SecurityFacade().CheckApplyFormSecurityNew(filler, formKind, muid);
                if (result != 0)
                    return result;

                string businessCode = string.Empty;
                // When the form kind has no list entry, the form is still created, with an empty
                // business code.
                FmFormListEntity entityFormList = _fmFormList.Get(formKind);
                if (entityFormList != null)
                {
                    // Thrown so that the catch below mails and logs the inactive kind and the
                    // method returns -1.
                    if (string.Equals(entityFormList.IsActive, "0", StringComparison.InvariantCultureIgnoreCase))
                        throw new Exception("this form is inactive.");

                    string autoBusinessCode = entityFormList.IsAutoBusinessCode;
                    // Only a flag of Y, compared without case, generates a business code from the
                    // kind's rule; any other value leaves the code empty.
                    if (string.Equals(autoBusinessCode, "Y", StringComparison.OrdinalIgnoreCase))
                        businessCode = SequenceService.GenerateByRuleId(entityFormList.BusinessCodeRule, null);
                }

                // Creates the header with COMMON priority. The number that CreateForm returns is
                // the method's result.
                intFormNo = new FormHeader()
                {
                    Muid = muid,
                    FormKind = formKind,
                    Filler = filler,
                    Applyer = applyer,
                    Priority = FormHeaderPriority.COMMON,
                    BusinessCode = businessCode
                }.CreateForm();
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string strMailContent = exError.Message + "\n" + exError.StackTrace;
                // The error text is mailed first and then logged under the system header.
                SendErrorMail(strMailContent);
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + strMailContent + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return -1;
            }

            return intFormNo;
        }

        /// <summary>
        /// Converts the enum priority through GetPriority and applies the form without a page
        /// version. An error is mailed, logged with kind, number, actor and the APPLY phase, and
        /// then rethrown.
        /// </summary>
        public bool SaveFormHeader(string p_strFormKind, int p_intFormNo, string p_strApplyer, FormPriority p_enumPriority)
        {
            try
            {
                new FormHeader()
                {
                    FormKind = p_strFormKind,
                    FormNo = p_intFormNo,
                    Applyer = p_strApplyer,
                    Priority = GetPriority(p_enumPriority)
                }.ApplyForm();

                return true;
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string strDetail = "<FormKind>" + p_strFormKind
                    + "\n<FormNo>" + p_intFormNo.ToString()
                    + "\n<Actor>" + p_strApplyer
                    + "\n<CallPhaseID>APPLY";
                string strMailContent = exError.Message + "\n" + exError.StackTrace;
                SendErrorMail(strMailContent);
                string errorMessage = strDetail + "\n" + strMailContent;
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                throw;
            }
        }
        /// <summary>
        /// Applies the form with a page version and stores the priority string as given. Exceptions
        /// pass to the caller without a mail or a log entry.
        /// </summary>
        public bool SaveFormHeader(string p_strFormKind, int p_intFormNo, string p_strApplyer, string p_strPriority, string p_strPageVersion)
        {
            try
            {
                new FormHeader()
                {
                    FormKind = p_strFormKind,
                    FormNo = p_intFormNo,
                    Applyer = p_strApplyer,
                    Priority = p_strPriority
                }.ApplyForm(p_strPageVersion);

                return true;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Same as the enum overload, except that the priority string is stored as given.
        /// </summary>
        public bool SaveFormHeader(string p_strFormKind, int p_intFormNo, string p_strApplyer, string p_strPriority)
        {
            try
            {
                new FormHeader()
                {
                    FormKind = p_strFormKind,
                    FormNo = p_intFormNo,
                    Applyer = p_strApplyer,
                    Priority = p_strPriority
                }.ApplyForm();

                return true;
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string strDetail = "<FormKind>" + p_strFormKind
                    + "\n<FormNo>" + p_intFormNo.ToString()
                    + "\n<Actor>" + p_strApplyer
                    + "\n<CallPhaseID>APPLY";
                string strMailContent = exError.Message + "\n" + exError.StackTrace;
                SendErrorMail(strMailContent);
                string errorMessage = strDetail + "\n" + strMailContent;
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                throw;
            }
        }
        // p_intFormNo 可能等于零
        public bool SaveForm(string p_strFormKind, int p_intFormNo, out string returnMessage)
        {
            // The flow subject is updated before the engine saves, and the engine's message comes
            // back through returnMessage.
            _systemActionService.UpdateFlowSubject(p_strFormKind, p_intFormNo);
            returnMessage = "";
            KernelEngine engine = new KernelEngine();
            bool blResult = engine.SaveForm(p_strFormKind, p_intFormNo, out returnMessage);
            return blResult;
        }

        /// <summary>
        /// 统一处理表头有做设定的内容
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strApplyer"></param>
        /// <param name="p_strPriority"></param>
        /// <param name="p_intType"></param>
        /// <returns>0：成功 1：失败 2：先静态后应用</returns>
        [PerformanceLog(PerformanceLogActionType.SendForm)]
        public virtual int SendForm(string p_strFormKind, int p_intFormNo, string p_strApplyer, string p_strPriority, int p_intType, string p_strPageVer)
        {
            // Order: save the header with the page version, then send. An AP exception from
            // OriginalSendForm means its catch has already activated the form, so 2 is returned.
            // NoApprover becomes a localized exception, and any other error is rethrown.
            try
            {
                #region 正常处理
                SaveFormHeader(p_strFormKind, p_intFormNo, p_strApplyer, p_strPriority,p_strPageVer);
                //在用WebHelper调用该方法时会将p_strPriority清空，转移到SP中来做可以在p_strPriority为空时为他默认赋一个值
                if (OriginalSendForm(p_strFormKind, p_intFormNo, p_strApplyer, FormPriority.Common))
                    return 0;
                
                // Reached when OriginalSendForm returns false without throwing.
                return 1;

                #endregion
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                if (string.Equals(strMessage, "AP", StringComparison.OrdinalIgnoreCase))
                    return 2;

                if (string.Equals(strMessage, "NoApprover", StringComparison.OrdinalIgnoreCase))
                    throw new Exception(ResHelper.Localize("", 30400757));

                throw;
            }
        }

        //在用WebHelper调用该方法时会将p_strPriority清空，转移到SP中来做可以在p_strPriority为空时为他默认赋一个值
        public bool SendForm(string p_strFormKind, int p_intFormNo, string p_strApplyer, FormPriority p_enumPriority)
        {
            // Defaults to swallowing errors: with p_blThrow false, any failure other than AP
            // becomes false.
            return SendForm(p_strFormKind, p_intFormNo, p_strApplyer, p_enumPriority, false);
        }

        //在用WebHelper调用该方法时会将p_strPriority清空，转移到SP中来做可以在p_strPriority为空时为他默认赋一个值
        public bool SendForm(string p_strFormKind, int p_intFormNo, string p_strApplyer, FormPriority p_enumPriority, bool p_blThrow)
        {
            // The outcome depends on the exception message, compared upper-cased. AP counts as
            // success. NOAPPROVER becomes false, or a new exception naming the form kind. Any
            // other error becomes false or is rethrown, depending on p_blThrow.
            try
            {
                SaveFormHeader(p_strFormKind, p_intFormNo, p_strApplyer, p_enumPriority);
                return OriginalSendForm(p_strFormKind, p_intFormNo, p_strApplyer, p_enumPriority);
            }
            catch (Exception ex)
            {
                if (ex.Message.ToUpper() == "AP")
                    return true;

                if (ex.Message.ToUpper() == "NOAPPROVER")
                {
                    if (p_blThrow)
                        throw new Exception("Form " + p_strFormKind + " need approver which is not found!");
                    return false;
                }

                if (p_blThrow)
                    throw;

                return false;
            }
        }

        //20080806稽核单据调用时使用
        public bool OriginalSendForm(string p_strFormKind, int p_intFormNo, string p_strApplyer, FormPriority p_enumPriority)
        {
            // A blank kind or a form number of exactly 0 returns false before the engine is built;
            // negative numbers go on to the engine.
            if (string.IsNullOrWhiteSpace(p_strFormKind))
                return false;

            if (p_intFormNo == 0)
                return false;

            try
            {
                KernelEngine objKernelEngine = new KernelEngine(p_strFormKind, p_intFormNo);
                // After a successful send, the steps run in this order: the BeforeActiveAction
                // hook, the subject update, then the reset of the subflow instances.
                if(objKernelEngine.SendForm(p_strFormKind, p_intFormNo))
                {
                    #region new add 2009/10/27 
                    //表单启动时，请自动呼叫BeforeActiveAction API，以便还原表单签核过程中相关数据信息
                    object[] args = new object[2] { p_strFormKind, p_intFormNo };
                    SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, args, "BeforeActiveAction", string.Empty);
                    #endregion

                    //20081105 record Doc Subject
                    _systemActionService.UpdateFlowSubject(p_strFormKind, p_intFormNo);

                    //表单发送时，会启动子流程与修改子流程状态(isActive)
                    bool blExistStartSubFlow = _fmFormSubflow.ExistStartSubFlow(p_strFormKind);
                    if (blExistStartSubFlow)
                    {
                        // Sets the active flag to false on the subflow and join instances selected
                        // by this kind and number, with the other filter arguments passed as they
                        // stand.
                        _fmFormSubflowInstance.BatchUpdateActive(false, p_strFormKind, p_intFormNo, null, -1, null);
                        _fmFormSubflowJoinInstance.BatchUpdateActive(false, p_strFormKind, p_intFormNo, null, null, null, -1, null, null);
                    }

                    return true;
                }
                else
                    return false;
            }
            catch (Exception exError)
            {
                // The exception message works as a status code: AP, a BPM-00001 prefix, or
                // anything else. Every branch rethrows the original exception, so callers still
                // see it after the side effects below.
                string mesString = exError.Message;                
                //根据错误消息代码，执行相应的动作
                if (string.Equals(mesString, "AP", StringComparison.OrdinalIgnoreCase))
                {
                    //表单已经被应用(属于正常处理)

                    ActiveForm(p_strFormKind, p_intFormNo,out mesString);

                    //当表单启动时
                    object[] objsArray = new object[3] { p_strFormKind, p_intFormNo, p_strApplyer };
                    // Runs after ActiveForm above. AppliedAction gets kind, number and applicant,
                    // and a join subflow then runs when the kind defines one.
                    SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "AppliedAction", string.Empty);
                    bool blExistJoinSubFlow = _fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, true, false);
                    if (blExistJoinSubFlow)
                    {
                        //调用子流程汇聚
                        SubflowParamModel subflowParam = new SubflowParamModel();
                        subflowParam.FormKind = p_strFormKind;
                        subflowParam.FormNo = p_intFormNo;
                        ISubflow subflow = SubflowFactory.Create(p_strFormKind, true);
                        subflow.JoinSubflow(subflowParam);
                    }
                    throw;//AP;
                }                    
                else if (mesString.StartsWith("BPM-00001"))
                {
                    // For a BPM-00001 message, the form is saved through SaveForm before the
                    // exception is rethrown.
                    SaveForm(p_strFormKind, p_intFormNo,out mesString);
                    throw;
                }
                else
                    throw;//其他情况

            }
        }
        /// <summary>
        /// Returns false with a localized message in four cases: a missing kind, a form number of
        /// 0, a vetoed BeforeAppliedAction, or an engine result of false. Exceptions other than the
        /// ActiveRecord one pass to the caller.
        /// </summary>
        public bool ActiveForm(string p_strFormKind, int p_intFormNo,out string resultMessage)
        {
            resultMessage = string.Empty;
            if (p_strFormKind == null || p_strFormKind == "")
            {
                // {0}不能为空
                resultMessage = string.Format(ResHelper.Localize("{0}不能为空", 10), ResHelper.Localize("", 30002313));
                return false;
            }

            if (p_intFormNo == 0)
            {
                // {0}不能为空
                resultMessage = string.Format(ResHelper.Localize("{0}不能为空", 10), ResHelper.Localize("", 30001015));
                return false;
            }

            //當表單啟動時
            object[] parameterArray = new object[3] { p_strFormKind, p_intFormNo, string.Empty };
            ArrayList beforeAppliedActionOutputs;
            //app的启动的第一段client端
            int invokeResult = SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, parameterArray, "BeforeAppliedAction", out beforeAppliedActionOutputs, string.Empty);
            // A handler that returns false reports (message, false) and vetoes the start, as for
            // BeforeApproveAction; a handler that fails reports its error text.
            if (invokeResult == (int)InvokeResult.Failed || beforeAppliedActionOutputs.OfType<object[]>().Any(p => !(bool)p[1]))
            {
                // Builds the message from every output and joins the parts with newlines. An
                // object[] contributes its first element, and any other value is used as it is.
                // Example: outputs ("need X", false) and "err" give "need X" and "err" on two
                // lines.
                resultMessage = string.Join(Environment.NewLine, beforeAppliedActionOutputs.Cast<object>().Select(p => p is object[] ? ((object[])p)[0] : p));
                return false;
            }

            //子流程
            bool blExistStartSubFlow = _fmFormSubflow.ExistStartSubFlow(p_strFormKind);
            // The engine start below is skipped only when all four hold: a start subflow exists,
            // it has a start condition, the condition holds, and StartSubflow returns false. In
            // every other combination the engine activates the form.
            bool blExistStartCondition = false;
            bool blStartCondition = false;
            bool blStartSubflow = false;
            if (blExistStartSubFlow)
            {
                SubflowParamModel subflowParam = new SubflowParamModel();
                subflowParam.FormKind = p_strFormKind;
                subflowParam.FormNo = p_intFormNo;
                ISubflow subflow = SubflowFactory.Create(p_strFormKind, true);
                blExistStartCondition = subflow.ExistStartCondition(subflowParam);
                if (blExistStartCondition)
                    blStartCondition = subflow.CheckStartCondition(subflowParam);
                if (blExistStartCondition)
                {
                    if (blStartCondition)
                        blStartSubflow = subflow.StartSubflow(subflowParam);
                }
            }
            // Example: with the subflow defined, the condition defined and true, and StartSubflow
            // true, the engine runs. With the same setup but StartSubflow false, nothing runs and
            // the method still returns true.
            if ((!blExistStartSubFlow) || (!blExistStartCondition) || blStartCondition == false || blStartSubflow == true)
            {
                KernelEngine engine = new KernelEngine(p_strFormKind, p_intFormNo);

                bool result = true;
                bool pseudo = false;
                try
                {
                    result = engine.ActiveForm(p_strFormKind, p_intFormNo, true);
                }
                catch (Exception ex)
                {
                    // A message equal to the ActiveRecord status name is treated as success. The
                    // header status is then set to that value directly, and HandleActiveAction is
                    // skipped.
                    if (string.Equals(ex.Message, FormStatusType.ActiveRecord.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        result = true;
                        pseudo = true;
                    }
                    else
                    {
                        throw; // 继续抛出
                    }
                }

                if (pseudo)
                    result = _fmFormHeader.ChangeFormStatus(p_strFormKind, p_intFormNo, FormStatusType.ActiveRecord.ToString());
                else if (result)
                    HandleActiveAction(p_strFormKind, p_intFormNo, engine.CurrentApprovedWorks);

                if (!result)
                {
                    resultMessage = ResHelper.Localize("operation failed", 79); // 操作失敗!
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 工作流只能驱动
        /// </summary>
        /// <param name="p_strActionType"></param>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strApproveValue"></param>
        /// <param name="p_strApproveContent"></param>
        /// <param name="p_strApprover"></param>
        /// <returns></returns>
        [Obsolete("This method is obsolete, it will be removed in the next version.")]
        public virtual bool ApproveForm(SydaDor.GAIA.BPM.Common.Enums.PerformanceLogActionType p_strActionType,
                 string p_strFormKind, int p_intFormNo, string p_strFormApproveId, string p_strApproveValue,
                string p_strApproveContent, string p_strApprover,
                SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = SydaDor.GAIA.BPM.Common.Enums.ApproveFromType.Default)
        {
            string returnMessage = string.Empty;
            // The action type argument is not passed on; the call goes to the out-parameter
            // overload with the same approval values.
            return ApproveForm(p_strFormKind, p_intFormNo, p_strFormApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, out returnMessage, p_approveFrom);
        }

        /// <summary>
        /// 工作流只能驱动
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strApproveValue"></param>
        /// <param name="p_strApproveContent"></param>
        /// <param name="p_strApprover"></param>
        /// <returns></returns>
        [Obsolete("This method is obsolete, it will be removed in the next version.")]
        public bool ApproveForm(string p_strFormKind, int p_intFormNo, string p_strFormApproveId, string p_strApproveValue, string p_strApproveContent, string p_strApprover, SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = SydaDor.GAIA.BPM.Common.Enums.ApproveFromType.Default)
        {
            string returnMessage = string.Empty;
            return ApproveForm(p_strFormKind, p_intFormNo, p_strFormApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, out returnMessage, p_approveFrom);
        }

        #region 非控制器

        [PerformanceLog(PerformanceLogActionType.ApproveForm)]
        public virtual bool ApproveForm(string p_strFormKind, int p_intFormNo, string p_strFormApproveId, string p_strApproveValue, 
            string p_strApproveContent, string p_strApprover, out string returnMessage, 
            SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = SydaDor.GAIA.BPM.Common.Enums.ApproveFromType.Default,
            string signatureId = "")
        {
            // Every approval entry point ends in HandleApproveForm, which runs the
            // BeforeApproveAction hook before the engine is touched.
            return HandleApproveForm(p_strFormKind, p_intFormNo, p_strFormApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, out returnMessage, p_approveFrom, signatureId);
        }

        /// <summary>
        /// 启动适当的簽核项目
        /// </summary>
        /// <param name="p_strFormKind">表单种类</param>
        /// <param name="p_intFormNo">表单编号</param>
        /// <returns></returns>
        public bool ActiveFormApprove(string p_strFormKind, int p_intFormNo, bool isCheckMainflowPause = true)
        {
            // Same guards as OriginalSendForm: a blank kind or a form number of 0 returns false.
            if (p_strFormKind == null || p_strFormKind == "")
                return false;

            if (p_intFormNo == 0)
                return false;

            try
            {
                KernelEngine engine = new KernelEngine(p_strFormKind, p_intFormNo);
                bool result = false;
                bool pseudo = false;
                //表单结束操作发生异常会启动表单但表头状态为Paused，新申请的表单这种状态不可取状态为A
                string strFormApproveId = string.Empty;
                // The approve id for the cross-site rebound comes from the request item
                // Form_Approve_Id. Outside a web request it comes from the thread's named slot
                // Form_Approve_ID. It may hold several ids separated by semicolons and defaults to
                // empty.
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Items["Form_Approve_Id"] != null)
                {
                    strFormApproveId = System.Web.HttpContext.Current.Items["Form_Approve_Id"].ToString();
                }
                else
                {
                    LocalDataStoreSlot frmSlot = Thread.GetNamedDataSlot("Form_Approve_ID");
                    object obj = Thread.GetData(frmSlot);
                    if (obj != null)
                    {
                        strFormApproveId = obj.ToString();
                    }
                }

                try
                {
                    // isCheckMainflowPause is passed to the engine, and an ActiveRecord message
                    // again counts as success.
                    result = engine.ActiveFormApprove(p_strFormKind, p_intFormNo, isCheckMainflowPause);
                }
                catch (Exception ex)
                {
                    if (string.Equals(ex.Message, FormStatusType.ActiveRecord.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        result = true;
                        pseudo = true;

                    }
                    else
                    {
                        throw; // 继续抛出
                    }
                }


                // Unlike ActiveForm, this method runs the Action hooks even when the ActiveRecord
                // path was taken.
                HandleActiveAction(p_strFormKind, p_intFormNo, engine.CurrentApprovedWorks);

                // Only a normal activation triggers ReboundGlobalWork. The catch below catches any
                // exception it throws, so the method then returns false even though the engine
                // step succeeded.
                if (pseudo)
                {
                    result = _fmFormHeader.ChangeFormStatus(p_strFormKind, p_intFormNo, FormStatusType.ActiveRecord.ToString());
                }
                else
                {
                    ReboundGlobalWork(strFormApproveId);
                }




                return result;
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string strMailContent = exError.Message + "\n" + exError.StackTrace;
                SendErrorMail(strMailContent);
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + strMailContent + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }
        }


        /// <summary>
        /// 检查活动会签表单是否可加签
        /// </summary>
        /// <param name="formApproveId"></param>
        /// <returns></returns>
        public int CheckCanAddApprover(string formApproveId)
        {
            return _formApproveDAL.CheckCanAddApprover(formApproveId);
        }

        public int SyncAddApprovers(string formKind, int formNo, string sql, string timeKey, string formApproveId)
        {
            // Passes the caller's sql text, time key and approve id straight to the data layer and
            // returns its integer result.
            return _formApproveDAL.UpdateAddedApprover(formKind, formNo, sql, timeKey, formApproveId);
        }

        /// <summary>
        /// 管理員對表單流程加簽
        /// </summary>
        /// <param name="p_strFormApproveId">目前執行分流簽核的待簽ID</param>
        /// <param name="p_strFormPhaseId">起始的PhaseID</param>
        /// <param name="p_strOperator">操作者</param>
        /// <param name="p_strApprover">被加簽者</param>
        /// <param name="p_intSerial">簽核順序</param>
        /// <param name="p_strAddApproveType">加簽方式</param>
        /// <param name="p_boolChangeApproveSerial">是否允許調整操作起終節點的簽核順序</param>
        /// <returns></returns>
        public bool AddApproverbyAdmin(string p_strFormApproveId, string p_strFormPhaseId, string p_strOperator,
            string p_strApprover, int p_intSerial, string p_strRoleName, string p_strAddApproveType, bool p_boolChangeApproveSerial, string p_strAddReason)
        {
            KernelEngine engine = new KernelEngine();

            // A blank role name is replaced by the operator's display name in brackets; for
            // example, display name X gives "[X Added]".
            if (p_strRoleName == null || p_strRoleName.Trim() == "")
            {
                p_strRoleName = "[" + GetApproveRoleName(p_strOperator) + " Added]";
            }

            try
            {
                engine.AddApproverByAdmin(p_strFormApproveId, p_strFormPhaseId, p_strOperator,
                    p_strApprover, p_intSerial, p_strRoleName, p_strAddApproveType, p_boolChangeApproveSerial, p_strAddReason);
            }
            catch (Exception ex)
            {
                // Engine failures are logged as exceptions and reported as false instead of being
                // thrown.
                BPMLogHelper.Exception(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 管理员删除加签
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <returns></returns>
        public bool DeleteAddApprover(string p_strFormApproveId)
        {
            try
            {
                _formApproveDAL.DeleteAddApprover(p_strFormApproveId);
            }
            catch (Exception exError)
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + exError.ToString() + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 撤回签核中的项目
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <returns></returns>
        public string ModifyApproving(string p_strFormApproveId)
        {
            try
            {
                //调用引擎的撤回功能
                KernelEngine objKernelEngine = new KernelEngine();
                // The engine's result string is what the caller gets back. The
                // ModifyApprovingAction hook runs afterwards, and only when the approve row can
                // still be read.
                string str = objKernelEngine.ModifyApproving(p_strFormApproveId);

                FmFormApproveEntity fmFormApprove = _fmFormApprove.Get(p_strFormApproveId);
                if (fmFormApprove != null)
                {
                    object[] objsArray = new object[4] { fmFormApprove.FormKind, fmFormApprove.FormNo, fmFormApprove.FormApproveId, fmFormApprove.AppActor };
                    SystemFacade.InvokeApplication(fmFormApprove.FormKind, fmFormApprove.FormNo, objsArray, "ModifyApprovingAction", "");
                }

                return str;
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + exError.ToString() + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                // An empty string is returned for any exception, including one from the hook.
                return "";
            }
        }

        public ICollection<string> GetReturnPhaseList(string formApproveID)
        {
            // The list holds the FORM_APPROVE_ID value of each row the data layer reports as
            // returnable, in DataSet order, with "" as the helper's default. It is empty when
            // there are no rows.
            DataSet dSetResult = _formApproveDAL.GetPhaseCanBeReturn(formApproveID);

            ICollection<string> returnableApproveIdList = new List<string>();
            if (dSetResult != null && dSetResult.Tables.Count > 0 && dSetResult.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dRow in dSetResult.Tables[0].Rows)
                {
                    returnableApproveIdList.Add(TableFieldsHelper.GetStringValue(dRow["FORM_APPROVE_ID"],""));
                }
            }
            return returnableApproveIdList;
        }

        /// <summary>
        /// 按節點退簽
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strActor"></param>
        /// <param name="p_strApproveContent"></param>
        /// <param name="toFormApproveID"></param>
        /// <returns></returns>
        public bool ReturnFormByPhase(string p_strFormKind, int p_intFormNo, string p_strFormApproveId,
            string p_strActor, string p_strApproveContent, string toFormApproveID)
        {
            // The data layer decides whether the flow must be re-analysed and which new approve id
            // to use. A null in either output counts as a failed return, and false is returned.
            string NEW_FORM_APPROVE_ID = null;
            string RE_ANALYZE_FLAG = null;
            _formApproveDAL.ReturnFormReAnalyzed(p_strFormKind, p_intFormNo, p_strFormApproveId,
                p_strActor, p_strApproveContent, toFormApproveID, out NEW_FORM_APPROVE_ID, out RE_ANALYZE_FLAG);
            if (NEW_FORM_APPROVE_ID == null || RE_ANALYZE_FLAG == null)
                return false;

            // On the re-analysis path, the engine reassigns from the new approve id,
            // BeforeActiveAction runs, and the engine itself activates the next work. This path
            // therefore skips this facade's HandleActiveAction and ReboundGlobalWork. A flag of Y
            // with an empty id falls through to the plain data-layer return.
            if (RE_ANALYZE_FLAG == "Y" && NEW_FORM_APPROVE_ID != "")
            {
                KernelEngine engine = new KernelEngine(p_strFormKind, p_intFormNo);
                try
                {
                    engine.AssignAgainByPhase(NEW_FORM_APPROVE_ID);
                    //表单启动时，请自动呼叫BeforeActiveAction API，以便还原表单签核过程中相关数据信息
                    object[] args = new object[2] { p_strFormKind, p_intFormNo };
                    SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, args, "BeforeActiveAction", string.Empty);
                    engine.ActiveFormApprove(true);
                }
                catch (Exception exError)
                {
                    //2008/09/12 调整代码结构

                    BPMLogHelper.Exception(BPMSubModule.Engine, "Zallaro.Flower.Facade.EngineFacade", IdHelper.New(), exError);
                    throw;
                }
                object[] objsArray = new object[6] { p_strFormKind, p_intFormNo, p_strFormApproveId, p_strActor, p_strApproveContent, toFormApproveID };
                // ReturnAction receives the six call arguments, including the target approve id.
                SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "ReturnAction", string.Empty);

                return true;
            }
            else
            {
                // The data layer performs the plain return. ReturnAction fires only when it
                // reports success; otherwise the method returns false.
                bool result = _formApproveDAL.ReturnFormByPhase(p_strFormKind, p_intFormNo, p_strFormApproveId, p_strActor, p_strApproveContent, toFormApproveID);
                if (result)
                {
                    object[] objsArray = new object[6] { p_strFormKind, p_intFormNo, p_strFormApproveId, p_strActor, p_strApproveContent, toFormApproveID };
                    SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "ReturnAction", string.Empty);
                    return true;
                }
            }

            return false;
        }

        public bool RecallForm(string p_strFormKind, int p_intFormNo, string p_strRecallOpinion)
        {
            bool result = false;

            try
            {
                // Any exception is logged and leaves the result false.
                result = new KernelEngine(p_strFormKind, p_intFormNo).RecallForm(p_strRecallOpinion);
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + exError.ToString() + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
            }

            return result;
        }

        public bool RecallFormByApprover(string p_strFormKind, int p_intFormNo, string p_strFormApproveId, string phaseId, string p_strEmpId, string p_strRecallOpinion)
        {
            try
            {
                // Order matters. The header is recalled first, then the phase is reassigned, then
                // the approver recorded on the recalled work is removed from that phase, and only
                // then is the form reactivated.
                _formHeaderDAL.RecallFormByApprover(p_strFormKind, p_intFormNo, p_strEmpId, p_strRecallOpinion, p_strFormApproveId);
                KernelEngine engine = new KernelEngine(p_strFormKind, p_intFormNo);
                engine.AssignAgainByPhase(phaseId);

                DataSet ds = _formApproveDAL.GetFormApprove(p_strFormApproveId);

                // With no matching approve row, no approver is removed, but BeforeActiveAction and
                // reactivation still run.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string strOperator = string.Empty;
                    string appAssigner = ds.Tables[0].Rows[0]["APP_ASSIGNER"].ToString();

                    // The assigner is removed unless it is the system account; in that case the
                    // approving employee is removed instead.
                    if (!string.Equals(appAssigner, SystemConst.SYSTEM_EMP_ID, StringComparison.OrdinalIgnoreCase))
                        strOperator = appAssigner;
                    else
                        strOperator = ds.Tables[0].Rows[0]["APP_EMP_ID"].ToString();

                    engine.RemoveApprover(phaseId, strOperator);
                }

                //表单启动时，请自动呼叫BeforeActiveAction API，以便还原表单签核过程中相关数据信息
                object[] args = new object[2] { p_strFormKind, p_intFormNo };
                SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, args, "BeforeActiveAction", string.Empty);
                engine.ActiveFormApprove(true);
            }
            catch (Exception exError)
            {
                //2008/09/12 调整代码结构
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + exError.ToString() + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                // Unlike RecallForm, errors here are logged and rethrown, so a result of true
                // means every step completed.
                throw;
            }

            return true;
        }

        /// <summary>
        /// 转签
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <param name="p_strActor"></param>
        /// <param name="p_strApprover"></param>
        /// <param name="p_strReason"></param>
        /// <returns></returns>
        public bool Transfer(string p_strFormApproveId, string p_strActor, string p_strApprover, string p_strReason)
        {
            // Passes an empty role name, which the full overload replaces with the default.
            return Transfer(p_strFormApproveId, p_strActor, p_strApprover, "", p_strReason);
        }

        public bool Transfer(string p_strFormApproveId, string p_strActor, string p_strApprover, string p_strRoleName, string p_strReason)
        {
            KernelEngine engine = new KernelEngine();

            // Example of the default role name: display name X gives "[X Transferred]".
            if (p_strRoleName == null || p_strRoleName.Trim() == "")
            {
                p_strRoleName = "[" + GetApproveRoleName(p_strActor) + " Transferred]";
            }
            try
            {
                engine.Transfer(p_strFormApproveId, p_strActor, p_strRoleName, p_strApprover, p_strReason);

                FmFormApproveEntity fmFormApprove = _fmFormApprove.Get(p_strFormApproveId);
                if (fmFormApprove != null)
                {
                    // TransferredAction receives kind, number, approve id, actor, new approver,
                    // role name and reason. The kind and number come from the approve row read
                    // after the transfer.
                    object[] objsArray = new object[7] { fmFormApprove.FormKind, fmFormApprove.FormNo, p_strFormApproveId, p_strActor, p_strApprover, p_strRoleName, p_strReason };
                    SystemFacade.InvokeApplication(fmFormApprove.FormKind, fmFormApprove.FormNo, objsArray, "TransferredAction", string.Empty);
                }
            }
            catch (Exception ex)
            {
                BPMLogHelper.Exception(BPMSubModule.Engine, "Zallaro.Flower.Facade.EngineFacade", IdHelper.New(), ex);
                return false;
            }
            return true;
        }
        #endregion 非控制器

        public bool CloseForm(string p_strFormKind, int p_intFormNo)
        {
            if (string.IsNullOrWhiteSpace(p_strFormKind))
                return false;

            // Any number at or below zero is refused here, which is stricter than the zero-only
            // check in the send and activate paths.
            if (p_intFormNo <= 0)
                return false;

            // The Action hook receives empty strings for approve id, value, content and employee.
            object[] objsArray = new object[6] { p_strFormKind, p_intFormNo, string.Empty, string.Empty, string.Empty, string.Empty };
            try
            {
                _formHeaderDAL.CloseForm(p_strFormKind, p_intFormNo);
                SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "Action", string.Empty);

                // A join subflow runs after closing when the kind defines one, as in the AP path
                // of OriginalSendForm.
                bool blExistJoinSubFlow = _fmFormSubflowJoin.ExistJoinSubFlow(p_strFormKind, true, false);
                if (blExistJoinSubFlow)
                {
                    //调用子流程汇聚
                    SubflowParamModel subflowParam = new SubflowParamModel();
                    subflowParam.FormKind = p_strFormKind;
                    subflowParam.FormNo = p_intFormNo;
                    ISubflow subflow = SubflowFactory.Create(p_strFormKind, true);
                    subflow.JoinSubflow(subflowParam);
                }
                return true;
            }
            catch
            {
                // Any failure, in the close, the hook or the join, returns false without logging.
                return false;
            }
        }

        /// <summary>
        /// 刪除表單
        /// </summary>
        /// <param name="p_intFormNo"></param>
        /// <returns></returns>
        public bool DeleteForm(string p_strFormKind, int p_intFormNo, string p_strActor)
        {
            try
            {
                // DeletedAction runs only after the header delete succeeds. A failure in either
                // step is logged and returns false.
                _formHeaderDAL.DeleteForm(p_strFormKind, p_intFormNo);

                object[] objsArray = new object[3] { p_strFormKind, p_intFormNo, p_strActor };
                SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "DeletedAction", string.Empty);
            }
            catch (Exception exError)
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" + exError.ToString() + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            return true;
        }

        #region PrivateFunction

        /// <summary>
        /// Tells the source site through its web service that the given global works are updated.
        /// It returns at once when the request's Source_Site equals the current site code. It does
        /// nothing when no Source_Site is present, because strSite then stays empty.
        /// </summary>
        private void ReboundGlobalWork(string p_strFormApproveID)
        {
            string strSite = string.Empty;
            if ((System.Web.HttpContext.Current != null) && System.Web.HttpContext.Current.Items["Source_Site"] != null)
            {
                strSite = System.Web.HttpContext.Current.Items["Source_Site"].ToString();
                if (string.Equals(SydaDor.GAIA.CCM.Current.MiscEntry.SiteCode, strSite, StringComparison.OrdinalIgnoreCase)) return;
            }

            string reboundServiceUrl = string.Empty;
            string logMessage = string.Empty;

            if (strSite != null && strSite.Length > 0)
            {
                // Each semicolon-separated id is handled separately, and blank pieces and ids the
                // data layer does not mark as global are skipped. Example: "A;;B" gives A, an
                // empty piece that is skipped, and B.
                foreach (string formApproveId in p_strFormApproveID.Split(';'))
                {
                    if (CheckGlobalWork(formApproveId))
                    {
                        // The rebound service address is looked up for each id from the site's
                        // REBOUND_SERVICE column. A missing address throws and stops the loop, so
                        // later ids are not processed.
                        reboundServiceUrl = GlobalGetSystemInformation(strSite, "REBOUND_SERVICE");
                        if (string.IsNullOrWhiteSpace(reboundServiceUrl))
                        {
                            logMessage = string.Format(
                                "{0} Call GlobalWorkRebound failed: Can not find the web service path of site: {1}, parameters:{2}",
                                DateTime.Now, strSite, formApproveId);
                            BPMLogHelper.Error(BPMSubModule.FormHelper, typeof(EngineFacade).ToString(), IdHelper.New(),
                                logMessage);
                            throw new Exception(logMessage);
                        }

                        object result;

                        try
                        {
                            string sourceSiteCode = SydaDor.GAIA.CCM.Current.MiscEntry.SiteCode;
                            Zallaro.Flower.Facade.GlobalWS.GlobalWS ws = new Zallaro.Flower.Facade.GlobalWS.GlobalWS();
                            ws.Url = reboundServiceUrl;
                            // The current site code is sent as the source, and a failed call is
                            // logged and rethrown.
                            result = ws.UpdateGlobalWork(formApproveId, sourceSiteCode);
                        }
                        catch (Exception exError)
                        {
                            logMessage = string.Format(
                                "{0} Call GlobalWorkRebound failed: site: {1}, parameters:{2}. {3}",
                                DateTime.Now, strSite, formApproveId, exError.ToString());
                            BPMLogHelper.Error(BPMSubModule.FormHelper, typeof(EngineFacade).ToString(), IdHelper.New(),
                                logMessage);
                            throw;
                        }

                        // A false reply is logged and turned into an exception, which the calling
                        // ActiveFormApprove catches before returning false.
                        if ((bool)result)
                        {
                            logMessage = string.Format(
                                "{0} Call GlobalWorkRebound successfully: site:{1}, parameters:{2}",
                                DateTime.Now, strSite, formApproveId);
                            BPMLogHelper.Info(BPMSubModule.FormHelper, typeof(EngineFacade).ToString(), IdHelper.New(),
                                logMessage);
                        }
                        else
                        {
                            logMessage = string.Format(
                                "{0} Call GlobalWorkRebound failed: site:{1}, parameters:{2}",
                                DateTime.Now, strSite, formApproveId);
                            BPMLogHelper.Error(BPMSubModule.FormHelper, typeof(EngineFacade).ToString(), IdHelper.New(),
                                logMessage);
                            throw new Exception(logMessage);
                        }
                    }
                }
            }
        }

        private bool CheckGlobalWork(string p_strFormApproveID)
        {
            if (string.IsNullOrWhiteSpace(p_strFormApproveID))
                return false;

            // A data-layer result of 0 counts as a global work; every other value does not.
            return new Zallaro.Flower.DataAccessLayer.Engine.GlobalApprove().CheckGlobalWork(p_strFormApproveID) == 0;
        }

        /// <summary>
        /// 从[SC_GLOBAL_APPROVE_INFO]获取信息
        /// </summary>
        /// <param name="p_strSystemName"></param>
        /// <param name="p_strInfo"></param>
        /// <returns></returns>
        public string GlobalGetSystemInformation(string p_strSystemName, string p_strInfo)
        {
            // Reads the first row of the first table and returns the column named by p_strInfo, or
            // an empty string when there are no rows.
            DataSet dSetResult = new Zallaro.Flower.DataAccessLayer.Engine.GlobalApprove().GetSystemInfo(p_strSystemName);

            if (dSetResult != null && dSetResult.Tables.Count > 0 && dSetResult.Tables[0].Rows.Count > 0)
            {
                return TableFieldsHelper.GetStringValue(dSetResult.Tables, 0, 0, p_strInfo);
            }

            return string.Empty;
        }
        /// <summary>
        /// Runs the BeforeApproveAction hook with seven arguments, the last one empty, and then
        /// runs ApproveFormInner unless the hook vetoes. returnMessage keeps the hook messages even
        /// when the approval goes ahead.
        /// </summary>
        private bool HandleApproveForm(string p_strFormKind, int p_intFormNo, string p_strApproveId, string p_strApproveValue, string p_strApproveContent, string p_strApprover, out string returnMessage, SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = SydaDor.GAIA.BPM.Common.Enums.ApproveFromType.Default, string signatureId = "")
        {
            bool result = false;
            returnMessage = string.Empty;
            try
            {
                object[] objsArray = new object[7] { p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, string.Empty };

                ArrayList arrayResult = new ArrayList();//定义保存返回值
                int invokeResult = SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "BeforeApproveAction", out arrayResult, string.Empty);
                switch (invokeResult)
                {
                    case (int)InvokeResult.Success:
                        bool beforeActResult = true;
                        // Each output is an object[] holding a message and a bool. Non-blank
                        // messages are joined with ';' and all the flags are ANDed. Example: ("a",
                        // true) and ("", false) give returnMessage "a" and a veto, so false is
                        // returned before the engine runs.
                        foreach (object[] objValue in arrayResult)
                        {
                            if (!string.IsNullOrWhiteSpace(objValue[0].ToString()))
                            {
                                returnMessage = returnMessage + objValue[0].ToString() + ';';//返回值拼接字符串
                            };
                            beforeActResult = beforeActResult && (bool)objValue[1];
                        }

                        if (!string.IsNullOrWhiteSpace(returnMessage))
                        {
                            returnMessage = returnMessage.TrimEnd(';');
                        }
                        if (!beforeActResult)
                        {
                            return beforeActResult;
                        }
                        else
                        {
                            result = ApproveFormInner(p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, p_approveFrom, signatureId);
                            return result;
                        }
                    // A failed hook invocation blocks the approval, and the failure is logged with
                    // all parameters.
                    case (int)InvokeResult.Failed:
                        returnMessage = "BeforeApproveAction Failed.";
                        string errorHeader = SystemLogHelper.GetHeaderString();
                        string arguments = ApproveFormParameters(p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover);
                        errorHeader += "\n<ErrorInfor>Parameters:=" + arguments + " || Message:=" + returnMessage + "\n</ErrorInfor>";
                        BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorHeader);
                        return false;
                    // Any other invoke result goes on to the approval as if no hook had vetoed it.
                    default:
                        result = ApproveFormInner(p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover, p_approveFrom, signatureId);
                        return result;
                }
            }
            catch (Exception exError)
            {
                // Exceptions from the hook or from ApproveFormInner become false, with the message
                // prefixed for the caller.
                string errorMessage = SystemLogHelper.GetHeaderString();
                string arguments = ApproveFormParameters(p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover);
                errorMessage += "\n<ErrorInfor>Parameters:=" + arguments + " || Message:=" + exError.Message + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                returnMessage = "BeforeApproveAction Exception:" + exError.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks the approver's permission for the kind, then validates the arguments in a fixed
        /// order: kind, number, approve id, value, approver. The first missing one is logged and
        /// returns false. Engine success or the ActiveRecord case leads to hooks and activation;
        /// any other result takes a snapshot and returns false.
        /// </summary>
        private bool ApproveFormInner(string p_strFormKind, int p_intFormNo, string p_strFormApproveId, string p_strApproveValue, string p_strApproveContent, string p_strApprover, SydaDor.GAIA.BPM.Common.Enums.ApproveFromType p_approveFrom = SydaDor.GAIA.BPM.Common.Enums.ApproveFromType.Default, string signatureId = "")
        {
            //批簽時添加的權限判斷
            if ( ! new AuthorizeAppPackFacade().CheckPermission(p_strApprover.ToString(), p_strFormKind))
                return false;

            // Built once so that every log entry below shows the same parameter list.
            string strApproveParams = ApproveFormParameters(p_strFormKind, p_intFormNo,
                      p_strFormApproveId, p_strApproveValue, p_strApproveContent, p_strApprover.ToString());

            if (string.IsNullOrWhiteSpace(p_strFormKind))
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
                    string.Format("Parameter {0} missed at EngineFacade.ApproveForm(...) function. Current parameters: {1}",
                        "p_strFormKind", strApproveParams) + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            // Form numbers of zero or below are rejected here.
            if (p_intFormNo <= 0)
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
                    string.Format("Parameter {0} is no more than zero at EngineFacade.ApproveForm(...) function. Current parameters: {1}",
                        "p_intFormNo", strApproveParams) + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            if (string.IsNullOrWhiteSpace(p_strFormApproveId))
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
string.Format("Parameter {0} missed at EngineFacade.ApproveForm(...) function. Current parameters: {1}",
    "p_strApproveId", strApproveParams) + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);

                return false;
            }

            if (string.IsNullOrWhiteSpace(p_strApproveValue))
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
string.Format("Parameter {0} missed at EngineFacade.ApproveForm(...) function. Current parameters: {1}",
    "p_strApproveValue", strApproveParams) + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            if (string.IsNullOrWhiteSpace(p_strApprover))
            {
                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
string.Format("Parameter {0} missed at EngineFacade.ApproveForm(...) function. Current parameters: {1}",
    "p_strApprover", strApproveParams) + "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                return false;
            }

            bool result = false;
            bool wasPaused = false;

            KernelEngine tmpEngine = new KernelEngine(p_strFormKind, p_intFormNo);
            try
            {
                try
                {
                    result = tmpEngine.ApproveForm(p_strFormKind, p_intFormNo, p_strFormApproveId,
                            p_strApprover, p_strApproveValue, p_strApproveContent, p_approveFrom, signatureId);
                }
                catch (Exception ex)
                {
                    // The ActiveRecord message marks the paused main flow. It is handled like a
                    // success, but the header status is set afterwards instead of activating the
                    // next work.
                    if (string.Equals(ex.Message, FormStatusType.ActiveRecord.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        wasPaused = true;// error of main flow;
                    }
                    else
                    {
                        throw; // 继续抛出
                    }
                }


                if (result || wasPaused)
                {
                    // Stores the final approved work for HandleActiveAction, which is reached
                    // through ActiveFormApprove below. When the list is empty, the earlier value
                    // is kept.
                    if (!CollectionExtension.IsNullOrEmpty(tmpEngine.CurrentApprovedWorks))
                        LastFormApproveWork = tmpEngine.CurrentApprovedWorks.Last();

                    //2008/09/12 调整代码结构
                    //20081105 record Doc Subject
                    _systemActionService.UpdateFlowSubject(p_strFormKind, p_intFormNo);

                    // Fires one Action hook per approved work, each with its own id, value,
                    // content and employee.
                    foreach (FormApprove works in tmpEngine.CurrentApprovedWorks)
                    {
                        object[] objsArray = new object[6] { p_strFormKind, p_intFormNo, works.FormApproveId, works.ApproveValue, works.ApproveContent, works.ApproveEmpId };
                        SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "Action", string.Empty);
                    }

                    if (wasPaused)
                    {
                        //表头状态Paused的处理
                        result = _fmFormHeader.ChangeFormStatus(p_strFormKind, p_intFormNo, FormStatusType.ActiveRecord.ToString());
                        return result;
                    }
                    //ActiveAction moved to activeformapprove below
                    ActiveFormApprove(p_strFormKind, p_intFormNo, true);

                    // True is returned once the engine has approved, whatever ActiveFormApprove
                    // returned.
                    return true;
                }

                // The snapshot tag "false" marks an engine that returned false, and the tag
                // "exception" in the catch marks an engine that threw.
                GetFormSnapshot(p_strFormKind, p_intFormNo, "false");

                string errorMessage = SystemLogHelper.GetHeaderString();
                errorMessage += "\n<ErrorInfor>" +
                                string.Format("Approve form failed. Current parameters: {0}", strApproveParams) +
                                "\n</ErrorInfor>";
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);

                return false;

            }
            catch (Exception ex)
            {
                GetFormSnapshot(p_strFormKind, p_intFormNo, "exception");

                //将底层的异常信息全部打印到log文件中

                string errorSQLInfo = "";
                // For SQL Server errors, the server, procedure and line number are added to the
                // log entry.
                if (ex is System.Data.SqlClient.SqlException)
                {
                    var sqlEx = ex as System.Data.SqlClient.SqlException;
                    errorSQLInfo = string.Format("sqlInfo:server={0},sp={1},lineNumber={2}", sqlEx.Server, sqlEx.Procedure, sqlEx.LineNumber);

                }

                string errorMessage = SystemLogHelper.GetHeaderString() + Environment.NewLine + "<sqlInfo>" + errorSQLInfo + "</sqlInfo>" + Environment.NewLine;
                errorMessage += "<ErrorInfor>" +
                                string.Format("Approve form error occured. Current parameters: {0}, Exception: {1}", strApproveParams, ex.ToString()) +
                                "\n</ErrorInfor>";
                
                BPMLogHelper.Error(BPMSubModule.Engine, GetType().FullName, IdHelper.New(), errorMessage);
                



                return false; //修饰错误
            }
        }

        private string ApproveFormParameters(string p_strFormKind, int p_intFormNo,
                                  string p_strApproveId, string p_strApproveValue,
                                  string p_strApproveContent, string p_strApprover)
        {
            // Formats the six approval arguments as one line for the log entries.
            return string.Format(
                        "p_strFormKind: {0}, p_intFormNo: {1}, p_strApproveId: {2}, p_strApproveValue: {3}, p_strApproveContent: {4}, p_strApprover: {5}",
                        p_strFormKind, p_intFormNo, p_strApproveId, p_strApproveValue, p_strApproveContent, p_strApprover);
        }

        /// <summary>
        /// Maps Low, Common and High to their header constants; any other enum value falls back to
        /// COMMON.
        /// </summary>
        private string GetPriority(FormPriority formPriority)
        {
            string strPriority = "";
            //2008/09/12 调整代码结构
            if (formPriority == FormPriority.Low)
            {
                strPriority = FormHeaderPriority.LOW;
            }
            if (formPriority == FormPriority.Common)
            {
                strPriority = FormHeaderPriority.COMMON;
            }
            if (formPriority == FormPriority.High)
            {
                strPriority = FormHeaderPriority.HIGH;
            }

            if (strPriority == "")
            {
                strPriority = FormHeaderPriority.COMMON;
            }

            return strPriority;
        }

        private void SendErrorMail(string strMailContent)
        {
            InfoFacade objInfoFacade = new InfoFacade();
            // Sends the error text through InfoFacade with SYSTEM as the sender.
            objInfoFacade.SendEngineErrorMail("SYSTEM", strMailContent);
        }

        /// <summary>
        /// Fires one Action hook for each distinct phase among the engine's approved works, using
        /// the last work of each phase.
        /// </summary>
        private void HandleActiveAction(string p_strFormKind, int p_intFormNo, List<FormApprove> CurrentApprovedWorks)
        {
            // The status is read first; a finished status drives both the LastFormApproveWork
            // fallback and the Phase Action label.
            string formStatus = _fmFormHeader.GetFormStatus(p_strFormKind, p_intFormNo);
            bool useLastActiveWork = false;
            // CurrentApprovedWorks为空,但是表单状态已经是最后节点已经被签核，必须使用最后一个签核作为反馈内容进行通知
            if (CurrentApprovedWorks != null
                && CurrentApprovedWorks.Count == 0  //5.1.x无这个判断以下条件会死循环 在FormApprove循环中
                && formStatus == FormStatusType.FinishRecord.ToString()
               && LastFormApproveWork != null)
            {
                // 加入LastFormApproveWork 在EmailTask等app里 将LastFormApproveWork作为工作签核内容进行反馈
                CurrentApprovedWorks.Add(LastFormApproveWork);
                // 提醒不要再执行SystemAction.InvokeFormApplication(p_strFormKind, p_intFormNo, objsArray, "Action", strDocAction);
                // 因为将LastFormApproveWork作为工作签核内容进行反馈会导致action执行两次
                useLastActiveWork = true;
            }
            // A null or empty list ends here without any hook.
            if (CollectionExtension.IsNullOrEmpty(CurrentApprovedWorks))
            { return; }

            // Distinct keeps the order of first appearance. Example: works in phases A, B, A on a
            // finished form give [A, B]. A uses the third work and gets the label Phase Action,
            // and B uses the second work and gets an empty label.
            List<string> phaseIdList = CurrentApprovedWorks.Select(works => works.PhaseId).Distinct().ToList();
            foreach (String phaseId in phaseIdList)
            {
                string actionDescription = "";
                // The label is set only when the form is finished, there are at least two phases,
                // and this phase is not the last one in the list.
                if((formStatus == FormStatusType.FinishRecord.ToString()) &&( phaseId != phaseIdList.Last()) && phaseIdList.Count > 1)
                {
                    actionDescription="Phase Action";
                }

                FormApprove works = CurrentApprovedWorks.Where(p => p.PhaseId == phaseId).Last();
                object[] objsArray = new object[6] { p_strFormKind, p_intFormNo, works.FormApproveId, works.ApproveValue, works.ApproveContent, works.ApproveEmpId };
                if (useLastActiveWork)
                {
                    SystemFacade.InvokeFormApplication(p_strFormKind, p_intFormNo, objsArray, "Action", actionDescription);
                }
                else
                {
                    SystemFacade.InvokeApplication(p_strFormKind, p_intFormNo, objsArray, "Action", actionDescription);
                }
            }
        }

        #endregion
    }
}
