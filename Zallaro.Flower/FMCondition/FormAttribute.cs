/*
 * Resolves ATTRIBUTE-kind variables from the form record. These are the form's status, applicant
 * and filler, and the applicant's or filler's site, location or department read from an employee
 * attribute column. Each result is added as one single-quoted string for comparison as a string
 * constant. A null variant, or a variant of any other kind, is left untouched and is not marked as
 * fetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zallaro.Flower.DataAccessLayer.Engine;
using SydaDor.GAIA.Kernel.Entity;
using SydaDor.GAIA.Kernel.Services;

namespace Zallaro.Flower.FMCondition
{
    /// <summary>
    /// Summary description for FormAttribute.
    /// </summary>
    public class FormAttribute : VariantValueBase
    {

        /// <summary>
        /// Separate from the base class's private data-access object; only GetFormStatus uses this
        /// one.
        /// </summary>
        private Form m_FormDal;

        public FormAttribute(string p_strFormKind, int p_intFormNo)
        {
            m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;
            m_FormDal = new Form();
        }

        public override void GetVariantValue(ConditionVariant p_conditionVariant)
        {
            if (p_conditionVariant == null)
                return;

            // The kind test is exact and case-sensitive.
            if (p_conditionVariant.VariantKind != "ATTRIBUTE")
                return;

            // These checks are independent ifs rather than else branches. "FORM_APPLYER" doesn't
            // start with "FORM_APPLYER_", so an exact code never also reaches the prefix branches
            // below.
            if (p_conditionVariant.VariantCode == "FORM_STATUS")
            {
                p_conditionVariant.AddValue(string.Format("'{0}'", GetFormStatus()));
            }

            if (p_conditionVariant.VariantCode == "FORM_APPLYER")
            {
                p_conditionVariant.AddValue(string.Format("'{0}'", GetFormApplyer()));
            }

            if (p_conditionVariant.VariantCode == "FORM_FILLER")
            {
                p_conditionVariant.AddValue(string.Format("'{0}'", GetFormFiller()));
            }

            // The keys ignore case, but the StartsWith tests below are case-sensitive, so only
            // upper-case prefixes reach this lookup. A code with a matching prefix that isn't
            // listed here, such as FORM_FILLER_NAME, makes the indexer throw KeyNotFoundException.
            IDictionary<string, string> formEmpAttrMapping = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "FORM_APPLYER_SITE_CODE" , "AREA" },
                { "FORM_APPLYER_LOCATION_CODE", "LOCATION" },
                { "FORM_APPLYER_DEPT_CODE", "DEPT_CODE" },
                { "FORM_FILLER_SITE_CODE" , "AREA" },
                { "FORM_FILLER_LOCATION_CODE", "LOCATION" },
                { "FORM_FILLER_DEPT_CODE", "DEPT_CODE" }
            };

            if (p_conditionVariant.VariantCode.StartsWith("FORM_APPLYER_"))
            {
                var formApplyer = this.GetFormApplyer();
                // For example, FORM_APPLYER_DEPT_CODE reads the DEPT_CODE column for the
                // applicant's id. A blank applicant gives an empty string from
                // GetEmployeeAttribute, so the added value is ''.
                var empAttribute = formEmpAttrMapping[p_conditionVariant.VariantCode];
                p_conditionVariant.AddValue(string.Format("'{0}'", this.GetEmployeeAttribute(formApplyer, empAttribute)));
            }

            if (p_conditionVariant.VariantCode.StartsWith("FORM_FILLER_"))
            {
                var formFiller = this.GetFormFiller();
                var empAttribute = formEmpAttrMapping[p_conditionVariant.VariantCode];
                p_conditionVariant.AddValue(string.Format("'{0}'", this.GetEmployeeAttribute(formFiller, empAttribute)));
            }

            // Codes that match none of the branches still get marked as fetched, with an empty
            // value list.
            p_conditionVariant.GotValue = true;
        }

        public string GetFormStatus()
        {
            return m_FormDal.GetFormStatus(m_strFormKind, m_intFormNo);
        }
    }
}
