/*
 * Evaluates the condition expressions of phase rules for one form, using a parser created from the
 * form kind, form number and user code. The ConditionParse overloads form a cascade: a phase list
 * passes each phase on, a phase passes each of its rules, and a rule stores the parser's result in
 * its ConditionValue. The string overload evaluates a single expression and returns the result
 * directly.
 */
using System;
using Zallaro.Flower.FMCondition;
using Zallaro.Flower.FormEngine.DataAccess;
using Zallaro.Flower.FormEngine.CommonBase;
using SydaDor.GAIA.Infrastructure;

namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 条件适配器 
    /// 适配各种条件解析器
    /// 解析各种条件
    /// </summary>
    public class ConditionAdapter
    {
        #region ConditionAdapter() 构造
        /// <summary>
        /// 默认构造
        /// </summary>
        public ConditionAdapter() 
        { 
        }
        /// <summary>
        /// 开始构造
        /// </summary>
        /// <param name="p_strFormKind"></param>
        /// <param name="p_intFormNo"></param>
        /// <param name="p_strMuid"></param>
        public ConditionAdapter(string p_strFormKind, int p_intFormNo, string p_strMuid)
        {
            this.m_strFormKind = p_strFormKind;
            this.m_intFormNo = p_intFormNo;
            this.m_strMuid = p_strMuid;
            // Only this constructor creates the parser that every ConditionParse overload uses;
            // the parameterless one leaves it unset.
            this.m_ConditionParser = ConditoinParseFactory.CreateConditionParse(m_strFormKind, m_intFormNo, m_strMuid);
        }
        #endregion

        #region Private Data
        /// <summary>
        /// 用户编码
        /// </summary>
        string m_strMuid;
        /// <summary>
        /// 表单编码
        /// </summary>
        string m_strFormKind;
        /// <summary>
        /// 表单号
        /// </summary>
        int m_intFormNo;
        /// <summary>
        /// 条件解析器
        /// </summary>
        IConditionParse m_ConditionParser;
        #endregion

        #region ConditionParse() 条件解析
        /// <summary>
        /// 阶段条件解析
        /// InProgress - 进行条件解析
        /// </summary>
        /// <param name="p_listFormPhase"></param>
        public void ConditionParse(FormPhaseList p_listFormPhase) 
		{
			int iCount = p_listFormPhase.Count;

            // Called once per list, before any phase is evaluated, with the form kind and number.
            FMConditionLog.WriteLog(m_strFormKind, m_intFormNo);

			// 条件解析
			for (int i=0;i<iCount;i++)
			{
				// Null entries are skipped. A phase marked dynamic ("Y") whose
				// ParseConditionOnSend is "N" is left out here, so its rules keep whatever
				// ConditionValue they already had; every other phase, dynamic or not, is parsed.
				FormPhase objFormPhase = p_listFormPhase[i];	
				if(objFormPhase != null)
				{
					//判断阶段是否需要在发送是解析条件
                    if (objFormPhase.IsDynamic == PhaseAttribute.DYNAMIC_TRUE && objFormPhase.ParseConditionOnSend == PhaseAttribute.PARSE_CONDITION_ON_SEND_FALSE)
                    {
                        //这个阶段需要在发送前解析阶段的条件表达式
                        continue;
                    }
                    else
                        ConditionParse(objFormPhase);
				}
			}
		}

        /// <summary>
        /// 阶段条件解析
        /// </summary>
        /// <param name="p_objFormPhase"></param>
        public void ConditionParse(FormPhase p_objFormPhase)
        {
            // Any failure while parsing the rules, including a parser exception, is replaced by
            // one localized exception that names the phase; the original exception is not kept.
            try
            {
                if (p_objFormPhase == null) return;                

                // A phase without a rule list is left untouched.
                PhaseRuleList ruleList = p_objFormPhase.RuleList;
                //阶段规则是否存在
                if (ruleList == null) return;

                //阶段规则数量
                int iCount = ruleList.Count;

                // Rules are evaluated in order with no early exit, so rules after a true one still
                // get their own ConditionValue.
                for (int j = 0; j < iCount; j++)
                {
                    PhaseRule objPhaseRule = ruleList[j];

                    //逐一条解析
                    if (objPhaseRule != null)
                    {
                        this.ConditionParse(objPhaseRule);

                        //此处不加break原因：同一优先级多个规则应该是并列关系
                    }
                }
            }
            catch
            {
                // The localized template has a {0} placeholder that is filled with the phase name.
                string message = ResHelper.Localize("BPM-00001: {0}阶段，子条件解析错误，请联系管理员。", 30400766);
                message = string.Format(message, p_objFormPhase.PhaseName);

                throw new Exception(message);
            }
        }

        /// <summary>
        /// 阶段规则解析
        /// </summary>
        /// <param name="p_phaseRule"></param>
        public void ConditionParse(PhaseRule p_phaseRule)
        {
            if (p_phaseRule == null)
            {
                return;
            }
            // The boolean result overwrites any earlier ConditionValue on the rule.
            p_phaseRule.ConditionValue = m_ConditionParser.ConditoinParse(p_phaseRule.ConditionExpress);
        }

        /// <summary>
        /// 条件语句解析
        /// </summary>
        /// <param name="p_strExpress"></param>
        public bool ConditionParse(string p_strExpress)
        {
            // Null, empty or whitespace-only expressions count as false without calling the
            // parser.
            if (string.IsNullOrWhiteSpace(p_strExpress))
                return false;
            return m_ConditionParser.ConditoinParse(p_strExpress);
        }
        #endregion
    }
}
