/*
 * Resolves a condition variant's values by running a configured SQL statement against a system
 * data source and adding each non-null result to the variant. GetVariantValue calls
 * GetExternalFieldValue, which reads the extend criteria and attribute records, picks the
 * applicant's or filler's employee id and substitutes that id, or the employee's department code,
 * into the statement. It then runs the statement and keeps only the configured column. The values
 * are then quoted according to the variant type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Zallaro.Flower.DataAccessLayer.Admin;
using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.Kernel.Entity;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.BPM.Common.Enums;
using Zallaro.Flower.UtilityShell;
using System.Text.RegularExpressions;

namespace Zallaro.Flower.FMCondition
{
	public class ExternalVariantValue : VariantValueBase
	{
		public ExternalVariantValue(string p_strFormKind, int p_intFormNo)
		{
			this.m_strFormKind = p_strFormKind;
			this.m_intFormNo = p_intFormNo;
		}

		public override void GetVariantValue(ConditionVariant p_conditionVariant)
		{
			DataTable tableExternalValue = this.GetExternalFieldValue(p_conditionVariant);
			// With no table or no rows, the variant is marked unresolved and no values are added.
			if (tableExternalValue == null || tableExternalValue.Rows.Count <= 0)
			{
				p_conditionVariant.GotValue = false;
				return;
			}
			for (int row = 0; row < tableExternalValue.Rows.Count; row++)
			{
				if (System.DBNull.Value != tableExternalValue.Rows[row][0])
				{

					object rowValue = tableExternalValue.Rows[row][0];

					string strValue = "";
					// Date columns are formatted as yyyy-MM-dd, while other values lose trailing
					// spaces, so a padded "A01   " becomes "A01".
					if (tableExternalValue.Columns[0].DataType == typeof(DateTime))
					{
						strValue = GlobalizationHelper.FormatDateToString(tableExternalValue.Rows[row][0], "yyyy-MM-dd");
					}
					else if(rowValue != null) {
						strValue = rowValue.ToString().TrimEnd();
					}

					// String variants are wrapped in single quotes and datetime variants in hash
					// marks, so "A01" becomes "'A01'".
					if (VariantType.VARIANT_TYPE_STRING.Contains(p_conditionVariant.VariantType))
						strValue = "'" + strValue + "'";
					if (VariantType.VARIANT_TYPE_DATETIME.Contains(p_conditionVariant.VariantType))
						strValue = "#" + strValue + "#";
					p_conditionVariant.AddValue(strValue);
				}
			}
			// GotValue is set true even when every row was DBNull and nothing was added.
			p_conditionVariant.GotValue = true;
		}

		private DataTable GetExternalFieldValue(ConditionVariant p_conditionVariant)
		{
			ExtendProperty extendProperty = new ExtendProperty();
			DataSet ds = extendProperty.GetExtendCriteria(p_conditionVariant.Source);
			DataSet dsExternal = extendProperty.GetAttributeById(p_conditionVariant.FieldValue);
			// Only the first criteria row supplies the data source id and the extend type.
			string dataSourceId = ds.Tables[0].Rows[0]["data_source_id"].ToString();
			string extendType = ds.Tables[0].Rows[0]["extend_type"].ToString();
			SystemDataSourceEntity sysDataSource = new SydaDor.GAIA.Kernel.Services.SystemDataSource().Get(dataSourceId);
			if (sysDataSource == null) return null;
			// 外部扩充属性记录
			string sqlStatement = string.Empty;
			string dbColumnName = string.Empty;
			string switchValue = string.Empty;
			string employeeId = string.Empty;
			// 表单所有人的工号
			if (p_conditionVariant.VariantCode.StartsWith("FORM_APPLYER"))
			{
				employeeId = this.GetFormApplyer();
			}
			else
			{
				employeeId = this.GetFormFiller();
			}
			if (dsExternal != null && dsExternal.Tables.Count > 0 && dsExternal.Tables[0].Rows.Count > 0)
			{
				sqlStatement = dsExternal.Tables[0].Rows[0]["SQL_STATEMENT"].ToString();
				dbColumnName = dsExternal.Tables[0].Rows[0]["DB_COLUMN_NAME"].ToString();
			}
			if(string.Equals(extendType, "DEPARTMENT", StringComparison.OrdinalIgnoreCase))
			{
				switchValue = GetEmployeeAttribute(employeeId, "DEPT_CODE");
				sqlStatement = Regex.Replace(sqlStatement, "@dept_code", EscapeSqlLiteral(switchValue), RegexOptions.IgnoreCase);
			}
			else
			{
				sqlStatement = Regex.Replace(sqlStatement, "@emp_id", EscapeSqlLiteral(employeeId.ToString()), RegexOptions.IgnoreCase);
			}
			//执行sql
			DataSet ds2 = new DataSet();
			// If the query fails, the error is logged and ds2 stays an empty DataSet with no
			// tables, so null is returned.
			try
			{
				ds2 = CacheService.DatabaseSourceCacheMgr.GetSqlData(dataSourceId, sqlStatement, null);
			}
			catch (System.Exception ex)
			{
				BPMLogHelper.Exception(BPMSubModule.BPM_APPLICATION, this.GetType().FullName, IdHelper.New(), ex);
			}
			if (ds2 != null && ds2.Tables.Count > 0)
			{
				DataTable dt = ds2.Tables[0];

				// The loop walks backwards so that removing a column does not shift indexes still
				// to be visited, and it keeps only the column whose name matches DB_COLUMN_NAME,
				// ignoring case.
				for (int col = dt.Columns.Count - 1; col >= 0; col--)
				{
					DataColumn cl = dt.Columns[col];
					if(cl.ColumnName.ToUpper() != dbColumnName.ToUpper())
                    {
						dt.Columns.Remove(cl);
					}
				}

				return dt;
			}
			else return null;
		}

		/// <summary>
		/// Doubles single quotes, so it's becomes it''s inside a quoted SQL literal, and null is
		/// returned unchanged.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			if (value == null) return value;
			return value.Replace("'", "''");
		}
	}
}
