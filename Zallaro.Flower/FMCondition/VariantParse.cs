/*
 * Keeps the variable definitions of one form kind and resolves a variable on request. InstallData
 * must run first to load the definitions into a list. Analyse then finds a definition by code, and
 * Analyser asks VariantValueFactory for the provider that matches its kind, which fills the
 * variant's value list. Once a provider has set GotValue, later calls return the variant as it is
 * without reading any data. Providers that return early without setting it, such as FormAttribute
 * for a kind it doesn't handle, leave the variant open to another attempt.
 */
using System;
using System.Data;
using Zallaro.Flower.DataAccessLayer.Engine;
using System.Collections;

namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for VariantParse.
	/// </summary>
	public class VariantParse
	{
        private string m_strMuid;
		private string m_strFormKind;
		private int m_intFormNo;
        private ArrayList m_listConditionVariant;

        /// <summary>
        /// Leaves the form kind null, so the factory returns no provider and Analyser returns every
        /// variant unresolved.
        /// </summary>
        public VariantParse()
		{
            m_listConditionVariant = new ArrayList();
		}

		public VariantParse(string p_strFormKind,int p_intFormNo, string p_strMuid)
		{
            m_listConditionVariant = new ArrayList();
			m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;
            m_strMuid = p_strMuid;
        }
        #region 新的实现
        /// <summary>
        /// Returns null when the code isn't among the loaded definitions.
        /// </summary>
        public ConditionVariant Analyse(string p_strVariantCode)
        {         
            ConditionVariant l_conditionVariant = GetVariantByVariantCode(p_strVariantCode);
            if (l_conditionVariant == null)
            {
                return null;
            }
            return this.Analyser(l_conditionVariant);
        }
        public ConditionVariant Analyser(ConditionVariant p_conditionVariant)
        {
            if (p_conditionVariant == null)
            {
                return p_conditionVariant;
            }
            if (p_conditionVariant.GotValue == true)
            {
                return p_conditionVariant;
            }
            

            // The factory returns null for a null form kind, a form number of 0 or an unknown
            // kind. The variant then comes back with an empty list and GotValue still false, so a
            // later call tries again.
            IVariantValue l_IVariant = VariantValueFactory.CreateVariantValue(m_strFormKind, m_intFormNo, p_conditionVariant.VariantKind);
            if (l_IVariant == null)
            {
                return p_conditionVariant;
            }
            
            l_IVariant.GetVariantValue(p_conditionVariant);

            return p_conditionVariant;
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive compare, where the first match wins. Before
        /// InstallData runs, the list is empty and every lookup returns null.
        /// </summary>
        public ConditionVariant GetVariantByVariantCode(string p_strVariantCode)
        {
            ConditionVariant l_conditionVariant = null;
            int ls_intCount = m_listConditionVariant.Count;
            for (int i = 0; i < ls_intCount; i++)
            {
                l_conditionVariant = (ConditionVariant)m_listConditionVariant[i];
                if ((l_conditionVariant != null) && (l_conditionVariant.VariantCode == p_strVariantCode))
                {
                    return l_conditionVariant;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads only the first table. Rows with a null in any of the five columns are skipped.
        /// Each call appends, so a second call adds duplicate definitions, and lookups still return
        /// the first one.
        /// </summary>
        public void InstallData()
        {
            Zallaro.Flower.DataAccessLayer.Engine.Condition l_conditionDAL = new Zallaro.Flower.DataAccessLayer.Engine.Condition();
            DataSet l_dataSet = l_conditionDAL.GetVariant(m_strFormKind, m_strMuid);

            DataTableCollection dtc = l_dataSet.Tables;
            int dtcCount = dtc.Count;
            ConditionVariant l_conditionVariant;
            foreach (DataRow dr in l_dataSet.Tables[0].Rows)
            {
                if (dr["VARIANT_CODE"] != System.DBNull.Value
                    && dr["VARIANT_TYPE"] != System.DBNull.Value
                    && dr["VARIANT_KIND"] != System.DBNull.Value
                    && dr["VARIANT_VALUE"] != System.DBNull.Value
                    && dr["SOURCE"] != System.DBNull.Value)
                {
                    l_conditionVariant = new ConditionVariant(
                        (string)dr["VARIANT_CODE"],
                        (string)dr["VARIANT_TYPE"],
                        (string)dr["VARIANT_KIND"],
                        (string)dr["VARIANT_VALUE"],
                        (string)dr["SOURCE"]);
                    m_listConditionVariant.Add(l_conditionVariant);
                }
            }
        }
        #endregion
    }
}
