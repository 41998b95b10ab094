/*
 * Resolves a FIELD-kind variable by reading data for the current form number and turning each
 * non-null value in the first column of every returned table into a literal string. Dates become
 * yyyy-MM-dd and other values lose trailing spaces. String-typed variables are wrapped in single
 * quotes and date-typed ones in # marks, which are the delimiters Syntax treats as string and
 * datetime constants. The variable gets one list entry per non-null cell and is then marked as
 * fetched.
 */
using System;
using System.Collections;
using System.Data;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for FieldVariantValue.
	/// </summary>
	public class FieldVariantValue:VariantValueBase
	{
		public FieldVariantValue(string p_strFormKind,int p_intFormNo)
		{
			m_strFormKind = p_strFormKind;
			m_intFormNo = p_intFormNo;
		}

        public override void GetVariantValue(ConditionVariant p_conditionVariant)
        {
            Form a_fDal = new Form();
            DataSet ds = a_fDal.GetTableFiledValue(p_conditionVariant.FieldValue, p_conditionVariant.Source, m_intFormNo);

            DataTableCollection dtc = ds.Tables;
            int dtcCount = dtc.Count;

            ArrayList listValue = new ArrayList();
            for (int i = 0; i < dtcCount; i++)
            {
                int rowCount = dtc[i].Rows.Count;

                for (int j = 0; j < rowCount; j++)
                {
                    // Null cells are skipped, so a variable whose rows are all null ends with an
                    // empty list.
                    if (System.DBNull.Value != dtc[i].Rows[j][0])
                    {
                        object Obj = dtc[i].Rows[j][0];
                        string strValue = "";
                        // The test uses the column's declared DataType, not the runtime type of
                        // the value.
                        if (dtc[i].Columns[0].DataType == typeof(DateTime))
                        {
                            strValue = GlobalizationHelper.FormatDateToString(dtc[i].Rows[j][0], "yyyy-MM-dd");
                        }
                        else
                        {
                            strValue = Obj.ToString().TrimEnd();
                        }

                        // Type membership is an exact, case-sensitive match against the lists in
                        // VariantType. For example, a VARCHAR value "ABC  " is trimmed and becomes
                        // 'ABC', while an INT value 5 stays 5.
                        if (VariantType.VARIANT_TYPE_STRING.Contains(p_conditionVariant.VariantType))
                        {
                            strValue = "'" + strValue + "'";
                        }

                        if (VariantType.VARIANT_TYPE_DATETIME.Contains(p_conditionVariant.VariantType))
                        {
                            strValue = "#" + strValue + "#";
                        }

                        p_conditionVariant.AddValue(strValue);
                    }
                }
            }
            // Set even when no rows came back, so the variable is not queried again for this
            // ConditionVariant.
            p_conditionVariant.GotValue = true;
        }
    }
}
