/*
 * Holds one named sub-condition of a form kind. Its code, expression and code type are fixed at
 * construction. FormConditionParse writes the evaluated boolean and the substituted expression
 * back into it during each parse. Because the same objects stay in the parser's list, these two
 * properties show the result of the latest evaluation.
 */
namespace Zallaro.Flower.FMCondition
{
    public class SubCondition
    {
        private string m_strFormKind;
        private string m_strSubCode;
        private string m_strExpress;
        private bool m_boolConditionValue;
        private string m_strResultExpress;
        private string m_strCodeType;

        public string FormKind
        {
            get { return m_strFormKind; }
        }

        public string SubCode
        {
            get { return m_strSubCode; }
        }

        public string Express
        {
            get { return m_strExpress; }
        }

        public string CodeType
        {
            get { return m_strCodeType; }
        }

        public bool ConditionValue
        {
            get { return m_boolConditionValue; }
            set { m_boolConditionValue = value; }
        }

        public string ResultExpress
        {
            get { return m_strResultExpress; }
            set { m_strResultExpress = value; }
        }

        /// <summary>
        /// Leaves every string null and ConditionValue false.
        /// </summary>
        public SubCondition()
        {
        }

        public SubCondition(string p_strFormKind, string p_strSubCode, string p_strExpress, string p_strCodeType)
        {
            this.m_strFormKind = p_strFormKind;
            this.m_strSubCode = p_strSubCode;
            this.m_strExpress = p_strExpress;
            this.m_strCodeType = p_strCodeType;
        }
    }
}
