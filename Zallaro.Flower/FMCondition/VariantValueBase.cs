/*
 * Base for the value providers. Subclasses override GetVariantValue and reuse the helpers that
 * look up the form's applicant, its filler and an employee attribute through the form data-access
 * object. The base GetVariantValue does nothing, so a provider that doesn't override it leaves the
 * variable without values and unmarked.
 */
using Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for VariantValueBase.
	/// </summary>
    public class VariantValueBase : IVariantValue
    {
        protected string m_strFormKind;
        protected int m_intFormNo;

        private Form m_FormDal;

		public VariantValueBase()
		{
            m_FormDal = new Form();
        }

        public VariantValueBase(string p_strFormKind, int p_intFormNo)
        {
            m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;
            m_FormDal = new Form();
        }

        public virtual void GetVariantValue(ConditionVariant p_conditionVariant)
		{
		}

        public string GetFormApplyer()
        {
            return m_FormDal.GetFormApplyer(m_strFormKind, m_intFormNo);
        }

        public string GetFormFiller()
        {
            return m_FormDal.GetFormFiller(m_strFormKind, m_intFormNo);
        }

        /// <summary>
        /// A blank or whitespace id or column returns an empty string without any data access;
        /// FormAttribute then adds ''.
        /// </summary>
        public string GetEmployeeAttribute(string empId, string columnName)
        {
            if (string.IsNullOrWhiteSpace(empId) || string.IsNullOrWhiteSpace(columnName))
            {
                return string.Empty;
            }

            return m_FormDal.GetEmployeeAttribute(empId, columnName);
        }
	}
}
