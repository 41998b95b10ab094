/*
 * Exposes workflow-form operations (form content, buttons, comments, approval-state labels, form
 * definitions and field metadata) as one facade over several data-access classes. Instance methods
 * go through a per-facade form data-access object chosen at construction, while other methods
 * create a fresh helper such as ParticipantModel, FormHeader, Apply or Flow on each call, or call
 * static admin handlers directly. The static methods share one approval helper held for the whole
 * process. The methods keep no state between calls, so they can be called in any order.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web.Services;
using SydaDor.GAIA.BPM.Model;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.Infrastructure;
using Unity;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.Facade.Interface;
using System.Linq;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// Thin delegating layer: nearly every member forwards its arguments unchanged, and the logic
    /// that lives here is the approval-flag mapping, the wildcard button lookup and the comment-row
    /// selection.
    /// </summary>
    public class FormFacade : IFormFacade
    {
        #region "Member variables"
        /// <summary>
        /// Form data-access object set once by whichever constructor runs; the database type passed
        /// to the second constructor decides how it is built.
        /// </summary>
        private Zallaro.Flower.DataAccessLayer.Engine.Form m_FormDal;
        /// <summary>
        /// Static and created at type load, so one instance is shared by all facades and by the
        /// static IsRequireCommentByPhase.
        /// </summary>
        private static IFmFormApprove m_formApprove = new FmFormApprove();

        #endregion

        #region "Constructor"

        /// <summary>
        /// Marked so that Unity uses this parameterless constructor when resolving the facade,
        /// rather than the overload that takes a database type.
        /// </summary>
        [InjectionConstructor]
        public FormFacade()
        {
            m_FormDal = new Zallaro.Flower.DataAccessLayer.Engine.Form();
        }

        /// <summary>
        /// Lets callers pick the database type for the form data access instead of the default used
        /// by the parameterless constructor.
        /// </summary>
        public FormFacade(Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
        {
            m_FormDal = new Zallaro.Flower.DataAccessLayer.Engine.Form(databaseType);
        }

        #endregion

        //传入存储过程的名称 返回存储过程里面 返回的DataSet
        public DataSet CallCustomerSP(string p_SPName, string p_strFormKind, int p_intFormNo, string p_strPhaseId)
        {
            // Uses a new ParticipantModel instead of m_FormDal, so the database type chosen at
            // construction is not passed along here.
            Zallaro.Flower.DataAccessLayer.Engine.ParticipantModel model = new Zallaro.Flower.DataAccessLayer.Engine.ParticipantModel();
            return model.CallCustomerSP(p_SPName, p_strFormKind, p_intFormNo, p_strPhaseId);
        }

        /// <summary>
        /// 取得表单内容(表头及表身)
        /// </summary>
        /// <param name="p_strForm_Kind">表单编号</param>
        /// <param name="p_intForm_No">表单序号</param>
        /// <param name="p_strRegion">语系代码</param>
        /// <returns> 表头表身所有的信息的DataTable</returns>
        public DataSet GetFormContent(string p_strForm_Kind, int p_intForm_No, string p_strRegion, bool isGaiaBPM = true)
        {
            // isGaiaBPM defaults to true and is passed straight through, so callers that omit it
            // get the BPM variant of the query.
            return m_FormDal.QueryFormContentByFormKindFormNo(p_strForm_Kind, p_intForm_No, p_strRegion, isGaiaBPM);
        }

        public string GetActionPage(string p_strCallerID, string p_strCallPhaseID, string p_strCalledPhaseID, string p_strFormKind, int p_intFormNo)
        {
            // Passes the caller and both phase ids straight through; the page returned is whatever
            // the data layer resolves for that form instance.
            return this.m_FormDal.GetFormActionPage(p_strCallerID, p_strCallPhaseID, p_strCalledPhaseID, p_strFormKind, p_intFormNo);
        }

        /// <summary>
        /// 根据表单编号  和表单序号获取表单的按扭
        /// </summary>
        /// <param name="p_strCallerID">调用者ID</param>
        /// <param name="p_strCallPhaseID">表单阶段编号</param>
        /// <param name="p_strFormKind">表单编号</param>
        /// <param name="p_intFormNo">表单序号</param>
        /// <returns>返回表单的按扭的DataSet</returns>
        public DataSet GetFormButton(string p_strCallerID, string p_strCallPhaseID, string p_strCalledPhaseID, string p_strFormKind, int p_intFormNo, string p_strFormApproveId)
        {
            // Unlike GetActionPage, this also passes the approve id, so the button set can depend
            // on the current approval record.
            return m_FormDal.GetFormButton(p_strCallerID, p_strCallPhaseID, p_strCalledPhaseID, p_strFormKind, p_intFormNo, p_strFormApproveId);
        }

        public void InitForm(string p_strFormKind, int p_intFormNo, string p_strApplyer)
        {
            // A new FormHeader is built per call; nothing is cached between InitForm and
            // GetFormVersion.
            Zallaro.Flower.DataAccessLayer.Engine.FormHeader obj = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
            obj.InitForm(p_strFormKind, p_intFormNo, p_strApplyer);
        }


        /// <summary>
        /// 获取表单版本
        /// </summary>
        public string GetFormVersion(string formKind, int formNo)
        {
            Zallaro.Flower.DataAccessLayer.Engine.FormHeader obj = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
            return obj.GetFormVersion(formKind, formNo);
        }
        /// <summary>
        /// 取得表单联系人字串
        /// </summary>
        /// <param name="p_strFunctionName">函数的名称</param>
        /// <param name="p_strFormKind">表单类型</param>
        /// <returns>联系人字符串</returns>
        public static string GetFormContacterString(string p_strFunctionName, string p_strFormKind)
        {
            // Overload that fills in SqlServer as the database type.
            return GetFormContacterString(p_strFunctionName, p_strFormKind, Zallaro.Flower.DBUtility.Database.DatabaseType.SqlServer);
        }

        /// <summary>
        /// 取得表单联系人字串
        /// </summary>
        /// <param name="p_strFunctionName">函数的名称</param>
        /// <param name="p_strFormKind">表单类型</param>
        public static string GetFormContacterString(string p_strFunctionName, string p_strFormKind, Zallaro.Flower.DBUtility.Database.DatabaseType databaseType)
        {
            // Returns the fixed text "N/A" for every input; none of the parameters are read.
            return "N/A";
        }

        /// <summary>
        /// 取最新的审批人意见
        /// </summary>
        /// <param name="formKind">表单编号</param>
        /// <param name="formNo">表单序号</param>
        /// <returns>最新的审批人意见</returns>
        public string GetLatestApplyComment(string formKind, int formNo)
        {
            // Passing true makes GetApplyComment take row 0 of the comment result, so "latest"
            // relies on how the data layer orders those rows.
            return GetApplyComment(formKind, formNo, true);
        }

        /// <summary>
        /// 取表单审批状态图片对应的中文解释
        /// </summary>
        /// <param name="p_strRegion">语系code</param>
        /// <param name="p_strApproveValueFlag">图片标识</param>
        /// <returns>表单审批状态图片对应的中文解释</returns>
        public static string GetApproveValue(string p_strRegion, string p_strApproveValueFlag)
        {
            // Removes every "[M]" marker before matching, and the null-conditional keeps a null
            // flag null instead of throwing; for example "[M]vy" becomes "vy", and upper-casing
            // then matches "VY".
            p_strApproveValueFlag = p_strApproveValueFlag?.Replace("[M]", "");
            switch (p_strApproveValueFlag?.ToUpper())
            {
                case "Y":
                    return Res.Get(30001182, p_strRegion);//同意
                case "N":
                    return Res.Get(30001183, p_strRegion);//否决
                case "P":
                    return Res.Get(30001184, p_strRegion);//表单保存
                case "R":
                    return Res.Get(30001185, p_strRegion);//回退
                case "H":
                    return Res.Get(30001186, p_strRegion);//表单抬头
                case "NP":
                    // "NP" resolves to the same resource text as "N".
                    return Res.Get(30001183, p_strRegion);
                case "VY":
                    return Res.Get(30400288, p_strRegion);//通过
                case "VN":
                    return Res.Get(30400289, p_strRegion);//不通过
                case "VP":
                    return Res.Get(30400292, p_strRegion);//审核中
                default:
                    // Unknown flags come back as given after the "[M]" removal, keeping their
                    // original case, while a null flag gives an empty string.
                    if (p_strApproveValueFlag != null)
                    {
                        return p_strApproveValueFlag;
                    }
                    else
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// 当前表单是否可以添加评论
        /// </summary>
        public static bool IsAddComment(string p_strFormkind, string p_strApproveId, string p_strOpinion, string p_strAction)
        {
            // A null approve id is sent to the data layer as an empty string.
            if (p_strApproveId == null)
            {
                p_strApproveId = string.Empty;
            }

            // Builds a new Form with the default constructor because this method is static and
            // cannot reach m_FormDal.
            int l_intIsAddComment = new Zallaro.Flower.DataAccessLayer.Engine.Form().IsAddComment(p_strFormkind, p_strApproveId, p_strOpinion, p_strAction);

            // Only a result of exactly 1 means true; 0, -1, 2 or any other value gives false.
            if (l_intIsAddComment != 1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 当前流程是否要求必须输入意见
        /// </summary>
        public static bool IsRequireCommentByPhase(string p_strFormkind, string p_strPhaseId, string p_strOpinion, string p_strAction)
        {
            // A null phase id becomes empty before the shared m_formApprove is called, and the
            // final argument is passed as null.
            if (p_strPhaseId == null) { p_strPhaseId = string.Empty; }

            return m_formApprove.IsRequireCommentByPhase(p_strFormkind, p_strPhaseId, p_strOpinion, p_strAction, null);
        }

        public int AddNewForm(string strFormKind, string strFormNameLangId, string strFormName, string strSolutionPack, string strFormType, int intLimitTime, int intAlterInterval, int intAutoApproveDays, int intValidDate, string strFormDesc, string strFormDescLangId, string strLaunchMode, string strCulture, string strIsActive, string strIsAgent, string strFormAdmin, int intAgentType, string strSaveForm, int intCloseForm, string strPreviewApproveList, string strPreviewContent, string strBatchProcess, string strNeedApprover, string strIsCrossServer, string strIsCustomForm, string strInquirer, int intApproverLimitTime, int intApproverAlertInterval, int intLayoutType, string strCustomColumnName, int intUIStyle, string strFormLanguages, int intArchiveAfter, string strPageVerType, string strSysHeaderShow, string strSysFooterShow, string strModuleStatus, string strIsCheckFormSecurity, string muid, string strIsAutoBusinessCode, string strBusinessCodeRule, int intIsValidateApprove, string strSegment1, string strSegment2)
        {
            // Passes every form-definition setting through in the same order and returns the data
            // layer's integer result unchanged.
            return m_FormDal.AddNewForm(strFormKind, strFormNameLangId, strFormName, strSolutionPack, strFormType, intLimitTime, intAlterInterval, intAutoApproveDays, intValidDate, strFormDesc, strFormDescLangId, strLaunchMode, strCulture, strIsActive, strIsAgent, strFormAdmin, intAgentType, strSaveForm, intCloseForm, strPreviewApproveList, strPreviewContent, strBatchProcess, strNeedApprover, strIsCrossServer, strIsCustomForm, strInquirer, intApproverLimitTime, intApproverAlertInterval, intLayoutType, strCustomColumnName, intUIStyle, strFormLanguages, intArchiveAfter, strPageVerType, strSysHeaderShow, strSysFooterShow, strModuleStatus, strIsCheckFormSecurity, muid, strIsAutoBusinessCode, strBusinessCodeRule, intIsValidateApprove, strSegment1, strSegment2);
        }

        #region 获取表单字段值
        /// <summary>
        /// 取得表单指定表中指定字段的值
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="fieldName">字段名称</param>
        /// <param name="formNo">表单序号</param>
        /// <returns>第一笔资料的字段值，无资料时返回空字符串</returns>
        public string GetFieldValue(string tableName, string fieldName, int formNo)
        {
            Zallaro.Flower.DataAccessLayer.Engine.ParticipantModel model = new Zallaro.Flower.DataAccessLayer.Engine.ParticipantModel();
            DataSet dsResult = model.GetFieldValue(tableName, fieldName, formNo);
            // Yields an empty string when the DataSet is null or its first table has no rows;
            // otherwise reads the named column of the first row, where a DBNull value also turns
            // into an empty string.
            if (dsResult != null && dsResult.Tables[0].Rows.Count > 0)
            {
                return dsResult.Tables[0].Rows[0][fieldName].ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region CodeList
        /// <summary>
        /// 加载表单省略
        /// </summary>
        public DataSet LoadFormTable(string p_FormKind, string p_LanguageType)
        {
            // This group of static DbHandler calls does not use m_FormDal, so the database type
            // chosen at construction does not apply to them.
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.LoadFormTable(p_FormKind, p_LanguageType);
        }

        public DataSet CheckFormField(string p_FormKind, string p_TableName)
        {
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.CheckFormField(p_FormKind, p_TableName);
        }

        public string ImportFormField(string p_FormKind, string p_TableName, string p_TableKind)
        {
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.ImportFormField(p_FormKind, p_TableName, p_TableKind);
        }

        public DataSet LoadFormFunction(string formKind, string cultureCode)
        {
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.LoadFormFunction(formKind, cultureCode);
        }

        public string AddFormFunction(string formKind, string phaseId, string functionId, string commentType)
        {
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.AddFormFunction(formKind, phaseId, functionId, commentType);
        }

        public DataSet DeleteFormFunction(string formKind, string phaseId, string functionId, string operate)
        {
            return Zallaro.Flower.DataAccessLayer.Admin.DbHandler.DeleteFormFunction(formKind, phaseId, functionId, operate);
        }

        public Dictionary<string, string> GetTableFields(string tableName)
        {
            // Keys are compared without regard to case, so "Name" and "NAME" find the same entry.
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            DataSet ds = m_FormDal.GetTableSchema(tableName);

            // Column 0 of each schema row becomes the key and column 1 the value; a repeated key,
            // including one differing only in case, makes Add throw ArgumentException.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                result.Add(dr[0].ToString(), dr[1].ToString());
            }

            return result;
        }

        public static DataSet GetFormFieldsGeneral(string formKind, string cultureCode)
        {
            // Static, and uses a new CodeList rather than the facade's data-access object.
            return new Zallaro.Flower.DataAccessLayer.Admin.CodeList().LoadColumnGeneral(formKind, cultureCode);
        }

        public void UpdateReceiverType(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceiverType, string p_strSendOrNot, string p_strInfoType)
        {
            // The receiver-type list is passed as given, together with the send flag and info
            // type, for the given form kind and phase.
            Zallaro.Flower.DataAccessLayer.Admin.DbHandler.UpdateReceiverType(p_strFormKind, p_strPhaseID, p_arrReceiverType, p_strSendOrNot, p_strInfoType);
        }

        public void UpdateReceivers(string p_strFormKind, string p_strPhaseID, List<string> p_arrReceivers, string p_strSendOrNot, string p_strInfoType)
        {
            Zallaro.Flower.DataAccessLayer.Admin.DbHandler.UpdateReceivers(p_strFormKind, p_strPhaseID, p_arrReceivers, p_strSendOrNot, p_strInfoType);
        }

        /// <summary>
        /// 工具栏验证按钮是否匹配
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="formPhaseID"></param>
        /// <param name="functionId"></param>
        /// <param name="operation"></param>
        /// <param name="functionButtonList"></param>
        public bool HasMatchToolbarOperate(string formKind, string formPhaseID, string functionId,string operation, ICollection<FormFunctionButtonsModel> functionButtonList)
        {
            // First looks for an exact match on form kind, phase and function id, compared after
            // upper-casing, and takes the first hit in collection order.
            FormFunctionButtonsModel button = functionButtonList.Where(p => p.FormKind.ToUpper()==formKind.ToUpper() && p.FormPhaseId.ToUpper()==formPhaseID.ToUpper() && p.FunctionId.ToUpper()==functionId.ToUpper()).FirstOrDefault();
            if (button == null)
            {
                // Then falls back to a button for this form kind defined for every phase with "*",
                // and last to a global entry with "*" for both kind and phase; the "*" is compared
                // exactly, not after upper-casing.
                button = functionButtonList.Where(p => p.FormKind.ToUpper() == formKind.ToUpper() && p.FormPhaseId == "*" && p.FunctionId.ToUpper() == functionId.ToUpper()).FirstOrDefault();
                if (button == null)
                    button = functionButtonList.Where(p => p.FormKind == "*" && p.FormPhaseId == "*" && p.FunctionId.ToUpper() == functionId.ToUpper()).FirstOrDefault();
            }
            // For example, with no row for kind "A" and phase "P1" but a row ("A", "*", "SAVE"), a
            // call for function "save" uses that row.
            return IsMatchButtonOperate(button, operation);
        }

        /// <summary>
        /// 判断操作
        /// </summary>
        private bool IsMatchButtonOperate(FormFunctionButtonsModel button, string operate)
        {
            // When no tier matched, every operation is reported as not matching.
            if (button == null)
            {
                return false;
            }
            // "operate" asks whether the button's Operate value is "ADD", ignoring case.
            if (operate.Equals("operate", StringComparison.InvariantCultureIgnoreCase))
            {
                return button.Operate.Equals("ADD", StringComparison.InvariantCultureIgnoreCase);
            }
            else if (operate.Equals("NeedComment", StringComparison.InvariantCultureIgnoreCase))
            {
                return button.NeedComment.Equals("NeedComment", StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                // Any operation name other than the three checked here gives false.
                return operate.Equals("NeedSignature", StringComparison.InvariantCultureIgnoreCase) && button.NeedSignature.Equals("NeedSignature", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        #endregion

        public DataSet GetFormHelpLink(string formKind, string cultureCode)
        {
            // A new Flow is created per call to fetch the help link for the form kind and culture.
            Flow obj = new Flow();
            return obj.GetFormHelpLink(formKind, cultureCode);
        }

        public bool SaveFormDefault(string sql)
        {
            // The SQL text goes to the data layer unchanged, and its boolean result is returned as
            // is.
            return m_FormDal.SaveFormDefault(sql);
        }

        // PURPOSE : 取最新或者第一条的表身评论
        private string GetApplyComment(string formKind, int formNo, bool isLatestComment)
        {
            // Starts as an empty string, which is returned when there is no DataSet, no table or
            // no rows.
            string strApplyerComment = "";
            Zallaro.Flower.DataAccessLayer.Module.Apply obj = new Zallaro.Flower.DataAccessLayer.Module.Apply();
            DataSet dtsResult = obj.GetApplyComment(formKind, formNo);
            if (dtsResult != null && dtsResult.Tables.Count > 0 && dtsResult.Tables[0].Rows.Count > 0)
            {
                // true takes row 0 and false takes the last row; the only caller in this class
                // passes true.
                if (isLatestComment == true)
                { strApplyerComment = dtsResult.Tables[0].Rows[0]["APPLYER_COMMENT"].ToString(); }
                else
                    if (isLatestComment == false)
                    { strApplyerComment = dtsResult.Tables[0].Rows[dtsResult.Tables[0].Rows.Count - 1]["APPLYER_COMMENT"].ToString(); }
            }
            // The APPLYER_COMMENT value of the chosen row is returned as text, so a DBNull value
            // also comes back as an empty string.
            return strApplyerComment;
        }
    }
}
