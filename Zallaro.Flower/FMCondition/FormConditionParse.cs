/*
 * Evaluates a form's condition expression to true or false. The constructor first loads the form
 * kind's sub-conditions, named by SubCode, and then the variable definitions, so both are ready
 * before ConditoinParse runs. Evaluation has two levels. Each identifier in the top expression is
 * looked up as a sub-condition and evaluated, either through a stored-procedure call when its
 * CodeType is "SP" or by substituting resolved variable values into its own expression with
 * Condition.getValue. The resulting "true"/"false" strings are then substituted into the top
 * expression for one final getValue. Variable values and SP results are cached per instance by
 * code, so each one is fetched from the database at most once per parser.
 */
using System;
using System.Collections;
using Zallaro.Flower.DataAccessLayer.Engine;
using System.Collections.Generic;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.Kernel.Entity;
using System.Linq;

namespace Zallaro.Flower.FMCondition
{
    /// <summary>
    /// Summary description for FormConditoinParse.
    /// </summary>
    public class FormConditionParse : IConditionParse
    {
        private string m_strMuid;
        private string m_strFormKind;
        private int m_intFormNo;
        /// <summary>
        /// Filled once by InstallData. ConditoinParse writes each sub-condition's result back into
        /// these shared objects, so they keep the latest evaluation.
        /// </summary>
        private SubConditionList m_listSubCondition;
        private VariantParse variantParse;
        /// <summary>
        /// Resolved variables keyed by variable code. A null from Analyse for an unknown code is
        /// cached as well, so the lookup isn't repeated.
        /// </summary>
        private Dictionary<string, ConditionVariant> m_VariantCacheDict = new Dictionary<string, ConditionVariant>();
        /// <summary>
        /// Stored-procedure results keyed by the sub-condition's Express text.
        /// </summary>
        private Dictionary<string, bool> m_spVariantCacheDict = new Dictionary<string, bool>();

        /// <summary>
        /// Loads nothing and leaves variantParse null. No identifier then finds a sub-condition, so
        /// the top expression is evaluated without substitutions.
        /// </summary>
        public FormConditionParse()
        {
            m_listSubCondition = new SubConditionList();
        }

        public FormConditionParse(string p_strFormKind, int p_intFormNo, string p_strMuid)
        {
            m_listSubCondition = new SubConditionList();
            m_strMuid = p_strMuid;
            m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;

            // InstallData reads by m_strFormKind and m_strMuid, so both must be assigned before
            // this call.
            this.InstallData();

            variantParse = new VariantParse(m_strFormKind, m_intFormNo, p_strMuid);
            variantParse.InstallData();
        }

        public bool ConditoinParse(string p_strExpress)
        {
            // Null, empty or FALSE in any letter case returns false, and TRUE in any case returns
            // true, without reading any data; so "false" gives false and "True" gives true.
            if (p_strExpress == null || p_strExpress == "" || p_strExpress.ToUpper() == ConditionConst.FALSE_CONDITION.ToUpper())
            {
                return false;
            }
            if (p_strExpress != null && p_strExpress.ToUpper() == ConditionConst.TRUE_CONDITION.ToUpper())
            {
                return true;
            }

            // Identifiers with no matching SubCode are skipped, so they get no value in the final
            // evaluation. An expression without identifiers (null from getVariants) is evaluated
            // as it stands.
            ArrayList l_listVariant = Condition.getVariants(p_strExpress) ?? new ArrayList();

            // One single-element list per identifier index; indexes whose identifier has no
            // sub-condition stay null.
            int l_intVariantsCount = l_listVariant.Count;
            ArrayList l_listParseCondition = new ArrayList();
            ArrayList[] l_listCondition = new ArrayList[l_intVariantsCount];


            // variant
            for (int i = 0; i < l_intVariantsCount; i++)
            {
                string l_strVariantExpress = (string)l_listVariant[i];

                if (l_strVariantExpress != null)
                {
                    // Identifiers are matched to sub-conditions by exact, case-sensitive SubCode.
                    SubCondition l_subCondition = this.GetSubConditionBySubCode(l_strVariantExpress);
                    if (l_subCondition != null)
                    {
                        // CodeType must be exactly "SP". A null CODE_TYPE column was turned into
                        // "" by InstallData, so such rows take the expression branch.
                        if (l_subCondition.CodeType == "SP")
                        {
                            l_subCondition.ConditionValue = this.GetCachedVariantValue<bool>(l_subCondition.Express);
                            // Recorded only for logging. For example, Express "CHECK_X" with form
                            // kind "PR" and form number 12 gives "CHECK_X PR, 12".
                            l_subCondition.ResultExpress = string.Format("{0} {1}, {2}",
                                l_subCondition.Express, this.m_strFormKind, this.m_intFormNo);
                        }
                        else
                        {
                            // An expression without variables, e.g. 1 == 1 0, is evaluated as it
                            // stands.
                            ArrayList l_listLex = Condition.getVariants(l_subCondition.Express) ?? new ArrayList();
                            ArrayList l_listParseSingleCondition = new ArrayList();

                            int l_intCondiotionListCount = l_listLex.Count;
                            for (int j = 0; j < l_intCondiotionListCount; j++)
                            {
                                string l_strLexandExpress = (string)l_listLex[j];
                                
                                if (l_strLexandExpress != null)
                                {
                                    // Variables are resolved lazily through the cache. An
                                    // undefined code returns null and is skipped, so getValue gets
                                    // no value for it.
                                    ConditionVariant conditionVariant = this.GetCachedVariantValue<ConditionVariant>(l_strLexandExpress);

                                    if(conditionVariant != null)
                                    {
                                        // Clone makes a shallow copy, so whatever getValue does
                                        // with this list leaves the cached variant's own list as
                                        // it was.
                                        ArrayList l_listConditionVariantValue = (ArrayList)conditionVariant.ListValue.Clone();
                                        // getValue takes pairs laid out as name followed by its
                                        // value list: [name1, values1, name2, values2, ...]. The
                                        // top-level call below uses the same layout.
                                        l_listParseSingleCondition.Add(l_strLexandExpress);
                                        l_listParseSingleCondition.Add(l_listConditionVariantValue);
                                    }
                                }
                            }
                            ArrayList l_listSingleConditionResult = new ArrayList();

                            int l_intConditionResult = Condition.getValue(l_subCondition.Express,
                                                                          l_listParseSingleCondition,
                                                                          l_listSingleConditionResult);
                            // getValue returns 1 for true, 0 for false, -1 when undecided and -2
                            // for a syntax error or failure; the last two are treated as false.
                            // The substituted expression is absent after most failures.
                            if (l_intConditionResult == 1)
                            {
                                l_subCondition.ConditionValue = true;
                                // The first element of the result list holds the expression after
                                // substitution.
                                l_subCondition.ResultExpress = (string)l_listSingleConditionResult[0];
                            }
                            else if (l_intConditionResult == 0)
                            {
                                l_subCondition.ConditionValue = false;
                                l_subCondition.ResultExpress = (string)l_listSingleConditionResult[0];
                            }
                            else
                            {
                                l_subCondition.ConditionValue = false;
                                l_subCondition.ResultExpress = l_listSingleConditionResult.Count > 0 ? (string)l_listSingleConditionResult[0] : null;
                            }
                        }
                        // Every evaluated sub-condition is logged, whatever its outcome.
                        FMConditionLog.WriteLog(l_subCondition);
                        // For example, for top expression "A && B" with A true and B false, the
                        // list becomes ["A", ["true"], "B", ["false"]], which getValue uses in
                        // place of A and B.
                        l_listParseCondition.Add(l_strVariantExpress);
                        l_listCondition[i] = new ArrayList();
                        l_listCondition[i].Add(((l_subCondition.ConditionValue == true) ? "true" : "false"));
                        l_listParseCondition.Add(l_listCondition[i]);
                    }
                }
            }


            ArrayList l_listTotalResultExpress = new ArrayList();
            // The top expression is evaluated once, after all its sub-conditions have been
            // decided.
            int l_intConditionTotalResult = Condition.getValue(p_strExpress,
                                                               l_listParseCondition,
                                                               l_listTotalResultExpress);

            FMConditionLog.WriteLog(p_strExpress, l_intConditionTotalResult, l_listTotalResultExpress.Count > 0 ? l_listTotalResultExpress[0].ToString() : null);
            // Only a result of exactly 1 counts as true; 0, -1 and -2 all return false.
            if (l_intConditionTotalResult == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the form kind's sub-condition rows from the first table and turns null columns
        /// into empty strings. When an expression mentions site_code in any case, the quoted site
        /// literal is replaced by the Id of the "Area" system code item whose ItemValue equals it.
        /// For example, "FORM_APPLYER_SITE_CODE == 'X1'" splits on ' into ["FORM_APPLYER_SITE_CODE
        /// == ", "X1"]; if the item with ItemValue "X1" has Id "7", the expression becomes
        /// "FORM_APPLYER_SITE_CODE == '7'". If no item matches, the expression is kept as read.
        /// This method always returns true.
        /// </summary>
        public bool InstallData()
        {
            Zallaro.Flower.DataAccessLayer.Engine.Condition l_conditionDAL = new Zallaro.Flower.DataAccessLayer.Engine.Condition();
            System.Data.DataSet l_DataSet = l_conditionDAL.GetFormCondition(this.m_strFormKind, this.m_strMuid);
            SubCondition l_subCondition;

            string l_strFormKind;
            string l_strSubCode;
            string l_strSubExpress;
            string l_strCodeType;

            IList<SystemCodeItemEntity> va_siteCodeValue = null;
            IList<SystemCodeItemEntity> va_siteCodeKeyValue = null;

            foreach (System.Data.DataRow l_drSubCondition in l_DataSet.Tables[0].Rows)
            {
                if (l_drSubCondition["FORM_KIND"] != System.DBNull.Value)
                {
                    l_strFormKind = (string)l_drSubCondition["FORM_KIND"];
                }
                else
                {
                    l_strFormKind = "";
                }

                if (l_drSubCondition["SUB_CODE"] != System.DBNull.Value)
                {
                    l_strSubCode = (string)l_drSubCondition["SUB_CODE"];
                }
                else
                {
                    l_strSubCode = "";
                }

                if (l_drSubCondition["SUB_EXPRESS"] != System.DBNull.Value)
                {
                    l_strSubExpress = (string)l_drSubCondition["SUB_EXPRESS"];
                    if (l_strSubExpress.IndexOf("site_code", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        if (va_siteCodeValue == null)
                        {
                            // The Area list is fetched at most once per InstallData call, and only
                            // when some expression needs it.
                            va_siteCodeValue = SystemCodeService.Get("Area", this.m_strMuid, true).ToList();
                        }

                        string[] quoteParts = l_strSubExpress.Split(new string[] { "'" }, StringSplitOptions.RemoveEmptyEntries);
                        if (quoteParts.Length > 1)
                        {
                            string siteCode = quoteParts[1];
                            va_siteCodeKeyValue = va_siteCodeValue.Where(p => p.ItemValue == siteCode).ToList();
                            if (va_siteCodeKeyValue != null && va_siteCodeKeyValue.Count > 0)
                            {
                                // Replace swaps every occurrence of the literal anywhere in the
                                // expression, not only the quoted one.
                                l_strSubExpress = l_strSubExpress.Replace(siteCode, va_siteCodeKeyValue.First().Id);
                            }
                        }
                    }
                }
                else
                {
                    l_strSubExpress = "";
                }
                l_strCodeType = l_drSubCondition["CODE_TYPE"].ToString();
                l_subCondition = new SubCondition(l_strFormKind,
                                                  l_strSubCode,
                                                  l_strSubExpress,
                                                  l_strCodeType);
                this.m_listSubCondition.Add(l_subCondition);
            }
            l_DataSet.Dispose();
            return true;
        }

        /// <summary>
        /// T chooses both the cache and the source. ConditionVariant reads and fills
        /// m_VariantCacheDict through variantParse.Analyse; any other T uses m_spVariantCacheDict
        /// and the stored-procedure call. The dictionary casts succeed only when T is exactly
        /// ConditionVariant or bool, which are the two types it is called with.
        /// </summary>
        private T GetCachedVariantValue<T>(string variantCode)
        {
            T value = default(T);
            IDictionary<string, T> dict;
            if (typeof(T) == typeof(ConditionVariant))
            {
                dict = (IDictionary<string, T>)m_VariantCacheDict;
            }
            else
            {
                dict = (IDictionary<string, T>)m_spVariantCacheDict;
            }

            if (dict.Keys.Contains(variantCode))
            {
                value = dict[variantCode];
            }
            else
            {
                object dynValue;
                if (typeof(T) == typeof(ConditionVariant))
                {
                    dynValue = this.variantParse.Analyse(variantCode);
                }
                else
                {
                    dynValue = new Zallaro.Flower.DataAccessLayer.Engine.Condition().GetSPConditionValue(variantCode, this.m_strFormKind, this.m_intFormNo);
                }
                // On a miss, the fetched value is cast to T and stored before it is returned, so
                // later calls with the same code return the cached value.
                value = (T)dynValue;
                dict.Add(variantCode, value);
            }
            return value;
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive compare; the first match wins, null entries
        /// are skipped, and null is returned when nothing matches.
        /// </summary>
        private SubCondition GetSubConditionBySubCode(string p_strSubCode)
        {
            SubCondition l_subCondition = null;
            int l_intSubConditionCount = this.m_listSubCondition.Count;
            for (int i = 0; i < l_intSubConditionCount; i++)
            {
                l_subCondition = this.m_listSubCondition[i];
                if (l_subCondition != null && l_subCondition.SubCode == p_strSubCode)
                {
                    return l_subCondition;
                }
            }
            return null;
        }
    }
}
