/*
 * Loads the phases of one form kind's flow, identified by form kind and MUID, and offers lookup by
 * phase id. InstallData reads every table of the DataSet from Flow.GetFormPhaseList and starts a
 * new FormPhase whenever FORM_PHASE_ID differs from the previous row's. It adds one PhaseRule per
 * row to that phase's rule list, so the rows of one phase must be adjacent to be merged. Each
 * rule's expression combines the phase-level and rule-level condition expressions, and each phase
 * also gets its add-approver rules from a separate query. One Flow object created in the
 * constructor serves every query.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.FormEngine.DataAccess;

namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 表单流程节点列表
    /// 装配该表单种类,表单流文件对应的节点序列
    /// </summary>    
    public class FormPhaseList
    {
        /// <summary>
        /// 节点列表
        /// </summary>
        private ArrayList m_listFormPhase;

        /// <summary>
        /// DAL层Flow对象
        /// </summary>
        private Flow m_FlowDal;

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="p_intIndex"></param>
        /// <returns></returns>
        public FormPhase this[int p_intIndex]
        {
            get
            {
                // The cast holds because InstallData is the only code that adds to the list, and
                // it adds only FormPhase objects; out-of-range indexes throw from ArrayList.
                return  (FormPhase)m_listFormPhase[p_intIndex];
            }
        }

        /// <summary>
        /// 该List总共有多少个节点
        /// </summary>
        public int Count
        {
            get
            {
                return m_listFormPhase.Count;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormPhaseList()
        {
            m_listFormPhase = new ArrayList();
            // This Flow instance is kept for the list's lifetime and shared by InstallData,
            // GetCountByPhaseSequence and CheckIsExistFlowDesign.
            m_FlowDal = new Flow();
        }

        /// <summary>
        /// 装配表单流文件数据
        /// 取得某表单种类流文件的信息
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_strMuid"></param>
        /// <returns></returns>
        public bool InstallData(string p_strFormKind, string p_strMuid)
        {
            //开始装配的流文件	
            DataSet dstDataSet = m_FlowDal.GetFormPhaseList(p_strFormKind,p_strMuid);
            DataTableCollection Tables = dstDataSet.Tables;
            int intTables = Tables.Count;

            //当前节点Phase
            FormPhase objCurrentFormPhase = new FormPhase();

            //当前条件List
            PhaseRuleList objCurrentRuleList = new PhaseRuleList();

            // Tables are processed in order, and a table with no rows is skipped.
            for (int i = 0; i < intTables; i++)
            {
                int intRows = Tables[i].Rows.Count;
                if (intRows > 0)
                {
                    //当前节点Id
                    string m_strCurrentPhaseId = "";
                    // The current phase id restarts for each table, so a table whose first row
                    // repeats the previous table's last phase id still starts a new FormPhase.
                    for (int j = 0; j < intRows; j++)
                    {
                        string phaseID = TableFieldsHelper.GetStringValue(Tables, i, j, "FORM_PHASE_ID", null);
                        // Rows without a phase id are skipped entirely and contribute no rule.
                        if (phaseID == null) continue;

                        if (phaseID != m_strCurrentPhaseId)
                        {
                            // NOTE：this must be here
                            if (m_listFormPhase.Count > 0)
                            {
                                // The first phase is filled into the objects created before the
                                // loop. Every later phase needs a fresh pair, because the previous
                                // FormPhase is already in the list, and refilling it would
                                // overwrite that entry and merge the two rule lists.
                                objCurrentFormPhase = new FormPhase();
                                objCurrentRuleList = new PhaseRuleList();
                            }
                            m_strCurrentPhaseId = phaseID;

                            // Phase fields are read from the first row of each phase only; later
                            // rows of the same phase contribute just their rule columns.
                            objCurrentFormPhase.Muid = p_strMuid;
                            objCurrentFormPhase.PhaseId = phaseID;
                            objCurrentFormPhase.PhaseType = TableFieldsHelper.GetStringValue(Tables, i, j, "PHASE_TYPE");
                            objCurrentFormPhase.SequenceNo = TableFieldsHelper.GetIntValue(Tables, i, j, "SEQUENCE_NO");
                            objCurrentFormPhase.Completetype = TableFieldsHelper.GetStringValue(Tables, i, j, "COMPLETE_TYPE");
                            objCurrentFormPhase.IsDynamic = TableFieldsHelper.GetStringValue(Tables, i, j, "IS_DYNAMIC");
                            objCurrentFormPhase.ParseConditionOnSend = TableFieldsHelper.GetStringValue(Tables, i, j, "PARSE_CONDITION_ON_SEND");                            
                            objCurrentFormPhase.PhaseName = TableFieldsHelper.GetStringValue(Tables, i, j, "FORM_PHASE_NAME", "");
                            // The three flag columns default to "N" and the phase name to an empty
                            // string when the helper finds no value.
                            objCurrentFormPhase.AllowAgentAutoApprove = TableFieldsHelper.GetStringValue(Tables, i, j, "ALLOW_AGENT_AUTO_APPROVE", "N");
                            objCurrentFormPhase.IsFilterApplicant = TableFieldsHelper.GetStringValue(Tables, i, j, "IS_FILTER_APPLICANT", "N");
                            objCurrentFormPhase.IsCCMail = TableFieldsHelper.GetStringValue(Tables, i, j, "IS_CC_MAIL", "N");
                            m_listFormPhase.Add(objCurrentFormPhase);
                        }
                        PhaseRule objRules = new PhaseRule();
                        objRules.Condition = TableFieldsHelper.GetStringValue(Tables, i, j, "CONDITION_ID");

                        string phaseConditionExps = TableFieldsHelper.GetStringValue(Tables, i, j, "PHASE_CONDITION_EXPS");
                        string conditionExps = TableFieldsHelper.GetStringValue(Tables, i, j, "CONDITION_EXPS");
                        // Comparisons ignore case. A phase expression that is empty or TRUE yields
                        // the rule's own expression, and the reverse also holds; otherwise FALSE
                        // on either side yields "FALSE", and two real expressions are joined. For
                        // example, "A>1" with "TRUE" gives "A>1", and "A>1" with "B<2" gives
                        // "(A>1) && (B<2)".
                        if (string.IsNullOrEmpty(phaseConditionExps) || string.Equals(phaseConditionExps, "TRUE", StringComparison.OrdinalIgnoreCase))
                        {
                            objRules.ConditionExpress = conditionExps;
                        }
                        else if (string.IsNullOrEmpty(conditionExps) || string.Equals(conditionExps, "TRUE", StringComparison.OrdinalIgnoreCase))
                        {
                            objRules.ConditionExpress = phaseConditionExps;
                        }
                        else if (string.Equals(phaseConditionExps, "FALSE", StringComparison.OrdinalIgnoreCase)
                            || string.Equals(conditionExps, "FALSE", StringComparison.OrdinalIgnoreCase))
                        {
                            objRules.ConditionExpress = "FALSE";
                        }
                        else
                        {
                            objRules.ConditionExpress = string.Format("({0}) && ({1})", phaseConditionExps, conditionExps);
                        }                                               
                        objRules.Actor = TableFieldsHelper.GetStringValue(Tables, i, j, "PARTICIPANT_ID");
                        objRules.RuleSerial = TableFieldsHelper.GetIntValue(Tables, i, j, "RULE_SERIAL");

                        if (objCurrentRuleList != null)
                        {
                            objCurrentRuleList.Add(objRules);
                        }
                        if (objCurrentFormPhase != null)
                        {
                            objCurrentFormPhase.RuleList = objCurrentRuleList;
                            // The add-approver query runs again for every row of the phase, and
                            // each result replaces the previous one, so a phase with three rules
                            // issues three identical queries.
                            objCurrentFormPhase.AddApproverRule = InstallAddApproveRule(p_strFormKind, objCurrentFormPhase.PhaseId);
                        }
                    }
                }
            }
            dstDataSet.Dispose();
            return true;
        }

        /// <summary>
        /// 通过流程节点类型得到节点
        /// </summary>
        /// <param name="p_strFormPhaseId"></param>
        /// <returns></returns>
        public FormPhase GetFormPhaseById(string p_strFormPhaseId)
        {
            // Returns the first phase with this id in list order, or null. A phase id split over
            // non-adjacent rows yields several entries, and only the first of them is found.
            for (int i = this.Count, j = 0; j < i; j++)
            {
                FormPhase formPhase = this[j];
                if (null != formPhase)
                {
                    if (formPhase.PhaseId == p_strFormPhaseId)
                    {
                        return formPhase;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据fmid和当前签核顺序号得到该fmid中序号大于当前的个数
        /// </summary>
        /// <param name="formKind">程式编号</param>
        /// <param name="phaseSequence">当前顺序号</param>
        /// <param name="muid"></param>
        /// <returns></returns>
        public int GetCountByPhaseSequence(string formKind, int phaseSequence, string muid)
        {
            // Delegates to the data layer directly, so the result does not depend on what
            // InstallData has loaded.
            return m_FlowDal.GetCountByPhaseSequence(formKind, phaseSequence, muid);
        }

        /// <summary>
        /// 查询表单种类是否存在流程设计
        /// </summary>
        /// <returns></returns>
        public bool CheckIsExistFlowDesign(string p_strFormKind, string p_strMuid)
        {
            // Runs the same query as InstallData but only tests whether the first table has at
            // least one row; nothing is added to the list.
            bool blnFlag = false;
            System.Data.DataSet dstDataSet = m_FlowDal.GetFormPhaseList(p_strFormKind, p_strMuid);
            if (null != dstDataSet &&
                dstDataSet.Tables.Count > 0 &&
                dstDataSet.Tables[0].Rows.Count > 0)
            {
                blnFlag = true;
            }

            // The DataSet is released only when one was returned.
            if (null != dstDataSet)
            {
                dstDataSet.Dispose();
            }
            return blnFlag;
        }

        /// <summary>
        /// Builds one AddApproverRule per row of the first table, in row order; a null DataSet or
        /// one without tables yields an empty list. String columns go through ToString, so a
        /// database null becomes an empty string, while SERIAL_NO and ADD_POSITION go through
        /// Convert.ToInt32, which throws on a database null.
        /// </summary>
        private IList<AddApproverRule> InstallAddApproveRule(string formKind, string phaseId)
        {
            IList<AddApproverRule> rule = new List<AddApproverRule>();
            DataSet ds = new Zallaro.Flower.DataAccessLayer.Admin.AddApproverRule().LoadAddApproverRuleList(formKind, phaseId);
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    rule.Add(new AddApproverRule()
                    {
                        AddedEmpId = row["ADDED_EMP_ID"].ToString(),
                        BaseEmpId = row["BASE_EMP_ID"].ToString(),
                        RoleName = row["ROLE_NAME"].ToString(),
                        RuleSerial = Convert.ToInt32(row["SERIAL_NO"]),
                        AddPosition = Convert.ToInt32(row["ADD_POSITION"])
                    });
                }
            }
            return rule;
        }
    }
}
