/*
 * Declares the form runtime and form setup operations. At run time these cover loading form
 * content, buttons and action pages, starting a form, and calling a customer stored procedure. For
 * setup they cover adding a form, importing table fields, managing phase functions, and setting
 * notice receivers. Most results come back as DataSets, with only a few typed returns. Toolbar
 * checks take a FormFunctionButtonsModel collection supplied by the caller, not one loaded by this
 * facade.
 */
using System.Collections.Generic;
using System.Data;
using SydaDor.GAIA.BPM.Model;

namespace Zallaro.Flower.Facade.Interface
{
    /// <summary>
    /// The public members of FormFacade.
    /// </summary>
    public interface IFormFacade
    {
        /// <summary>
        /// The procedure name is a string argument, so the procedure called is chosen at run time.
        /// </summary>
        DataSet CallCustomerSP(string p_SPName, string p_strFormKind, int p_intFormNo, string p_strPhaseId);
        /// <summary>
        /// isGaiaBPM defaults to true when omitted.
        /// </summary>
        DataSet GetFormContent(string p_strForm_Kind, int p_intForm_No, string p_strRegion, bool isGaiaBPM = true);
        string GetActionPage(string p_strCallerID, string p_strCallPhaseID, string p_strCalledPhaseID, string p_strFormKind, int p_intFormNo);
        DataSet GetFormButton(string p_strCallerID, string p_strCallPhaseID, string p_strCalledPhaseID, string p_strFormKind, int p_intFormNo, string p_strFormApproveId);
        void InitForm(string p_strFormKind, int p_intFormNo, string p_strApplyer);
        string GetFormVersion(string formKind, int formNo);
        string GetLatestApplyComment(string formKind, int formNo);
        /// <summary>
        /// Every form setting is a separate positional argument. Many same-typed strings and ints
        /// sit side by side, so a call must keep this exact order or values land in the wrong
        /// setting.
        /// </summary>
        int AddNewForm(string strFormKind, string strFormNameLangId, string strFormName, string strSolutionPack, string strFormType, int intLimitTime, int intAlterInterval, int intAutoApproveDays, int intValidDate, string strFormDesc, string strFormDescLangId, string strLaunchMode, string strCulture, string strIsActive, string strIsAgent, string strFormAdmin, int intAgentType, string strSaveForm, int intCloseForm, string strPreviewApproveList, string strPreviewContent, string strBatchProcess, string strNeedApprover, string strIsCrossServer, string strIsCustomForm, string strInquirer, int intApproverLimitTime, int intApproverAlertInterval, int intLayoutType, string strCustomColumnName, int intUIStyle, string strFormLanguages, int intArchiveAfter, string strPageVerType, string strSysHeaderShow, string strSysFooterShow, string strModuleStatus, string strIsCheckFormSecurity, string muid, string strIsAutoBusinessCode, string strBusinessCodeRule, int intIsValidateApprove, string strSegment1, string strSegment2);
        string GetFieldValue(string tableName, string fieldName, int formNo);
        DataSet LoadFormTable(string p_FormKind, string p_LanguageType);
        DataSet CheckFormField(string p_FormKind, string p_TableName);
        string ImportFormField(string p_FormKind, string p_TableName, string p_TableKind);
        DataSet LoadFormFunction(string formKind, string cultureCode);
        string AddFormFunction(string formKind, string phaseId, string functionId, string commentType);
        DataSet DeleteFormFunction(string formKind, string phaseId, string functionId, string operate);
        Dictionary<string, string> GetTableFields(string tableName);
        /// <summary>
        /// Both this and UpdateReceivers take a phase, a list, a send flag and an info type. This
        /// one takes receiver types, the other takes receivers.
        /// </summary>
        void UpdateReceiverType(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceiverType, string p_strSendOrNot, string p_strInfoType);
        void UpdateReceivers(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceivers, string p_strSendOrNot, string p_strInfoType);
        /// <summary>
        /// Checks one operation against the button list passed in, not a stored one.
        /// </summary>
        bool HasMatchToolbarOperate(string formKind, string formPhaseID, string functionId, string operation, ICollection<FormFunctionButtonsModel> functionButtonList);
        DataSet GetFormHelpLink(string formKind, string cultureCode);
        /// <summary>
        /// Takes a whole SQL statement as a single string.
        /// </summary>
        bool SaveFormDefault(string sql);
    }
}
