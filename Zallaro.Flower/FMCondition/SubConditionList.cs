/*
 * Ordered list of sub-conditions with index access and lookup by code. GetSubConditionByCode
 * returns the first exact match or null, so a duplicate code added later is never found. Unlike
 * the parser's own scan, it reads SubCode from each entry without skipping null entries.
 */
using System.Collections.Generic;

namespace Zallaro.Flower.FMCondition
{
    public class SubConditionList
    {
        private IList<SubCondition> m_listSubCondition;

        public SubConditionList()
        {
            this.m_listSubCondition = new List<SubCondition>();
        }

        public int Count
        {
            get { return this.m_listSubCondition.Count; }
        }

        public SubCondition this[int p_intIndex]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
                return this.m_listSubCondition[p_intIndex];
            }
        }

        public void Add(SubCondition p_subCondition)
        {
            this.m_listSubCondition.Add(p_subCondition);
        }

        public SubCondition GetSubConditionByCode(string p_strSubCode)
        {
            foreach (SubCondition l_subCondition in this.m_listSubCondition)
            {
                if (l_subCondition.SubCode == p_strSubCode)
                {
                    return l_subCondition;
                }
            }
            return null;
        }
    }
}
