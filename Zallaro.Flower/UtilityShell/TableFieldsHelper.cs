/*
 * Reads typed values from a table collection by table index, row index and column name, and turns
 * single field values into strings. Each table-based getter first calls the private IsNull check,
 * which treats a missing table, row or column the same as a DBNull value. In that case the
 * overloads with a default return it, the string getter without one returns null, and the numeric
 * ones throw ArgumentNullException named after the field. Only when the check passes do they index
 * into the collection and convert with Convert or ToString. The catch blocks rethrow
 * IndexOutOfRangeException unchanged, so the caller sees it as raised.
 */
using System;
using System.Data;

namespace Zallaro.Flower.UtilityShell
{
	public class TableFieldsHelper
	{
		public static string GetStringValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount, string p_strFieldName  )
		{
			try
			{              
				
				// A missing table, row or column counts as null here, so a misspelled field name
				// yields null instead of an exception.
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					return null;
				}
				return p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName].ToString();
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static string GetStringValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount, string p_strFieldName, string p_strNullDefault  )
		{
			try
			{              
				
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					return p_strNullDefault;
				}
				return p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName].ToString();
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static string GetStringValue(object p_objFieldValue, string p_strNullDefault)
		{
			try
			{  			
				 
				// Only DBNull maps to the default; the caller must not pass a null reference,
				// since ToString would then be called on it.
				if (System.DBNull.Value == p_objFieldValue)
				{ 
					return p_strNullDefault;
				}               
				             
				return p_objFieldValue.ToString(); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static int GetIntValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName    )
		{
			try
			{            
				 
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					// The field name becomes the exception's parameter name, and this is also
					// thrown when the table, row or column does not exist.
					throw new ArgumentNullException(p_strFieldName);
				}              
				             
				// Convert.ToInt32 parses strings and rounds fractional numbers to the nearest even
				// value, so 2.5 gives 2 and 3.5 gives 4; values beyond int range throw
				// OverflowException.
				return Convert.ToInt32(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static int GetIntValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName  , int p_intNullDefault )
		{
			try
			{   
				
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					return p_intNullDefault;
				} 
				return Convert.ToInt32(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]);
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		
		public static float GetFloatValue( DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName  )
		{ 
			try
			{  
				 
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					throw new ArgumentNullException(p_strFieldName);
				}              
				             
				// The value goes through double and is then narrowed to float, so digits beyond
				// float precision are lost and out-of-range magnitudes become infinity rather than
				// throwing.
				return (float)Convert.ToDouble(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static float GetFloatValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName  , float p_floatNullDefault)
		{
			try
			{  			
				 
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					return p_floatNullDefault;
				}               
				             
				return (float)Convert.ToDouble(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static long GetInt64Value( DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName    )
		{ 
			try
			{            
				 
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					throw new ArgumentNullException(p_strFieldName);
				}              
				             
				return Convert.ToInt64(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}
		/// <summary>
		/// The default is an int widened to long, so a default outside the int range cannot be
		/// given.
		/// </summary>
		public static long GetInt64Value( DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName  , int p_intNullDefault )
		{ 
			try
			{   
				 
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{ 
					return p_intNullDefault;
				} 
				 
				return Convert.ToInt64(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 		 		
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		public static decimal GetDecimalValue(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName  )
		{ 
			try
			{          
				 
					
				if (IsNull(p_tables, p_intTableCount, p_intRowCount, p_strFieldName))
				{  
					throw new ArgumentNullException(p_strFieldName);
				}          
				           
				// With no default overload, a missing or DBNull decimal always ends in an
				// exception.
				return  Convert.ToDecimal(p_tables[p_intTableCount].Rows[p_intRowCount][p_strFieldName]); 				
			}  
			catch (IndexOutOfRangeException) 
			{ 
				throw;
			}  
		}

		/// <summary>
		/// 判断字段值是否为空或不存在
		/// </summary>
		private static bool IsNull(DataTableCollection p_tables,int p_intTableCount, int p_intRowCount,string p_strFieldName)
		{  
			// Starts as true, and only the innermost branch clears it, so any failed check along
			// the way reports the field as null.
			bool bolIsNull = true;
			if(null != p_tables)
			{
				// The index must be below Count: with two tables, only 0 and 1 pass.
				if(p_tables.Count > p_intTableCount)
				{
					DataTable dt =  p_tables[p_intTableCount];
					if(null != dt)
					{
						DataRowCollection drc =   dt.Rows;
						if(null != drc)
						{
							if(drc.Count > p_intRowCount)
							{
								DataRow dr = drc[p_intRowCount];
								if(null != dr)
								{
									if(dt.Columns.Contains(p_strFieldName))
									{
										if(null != dr[p_strFieldName])
										{
											if(System.DBNull.Value != dr[p_strFieldName])
											{
												bolIsNull = false;
											}
										}
									}
								}
							}
						}
					}
				}

			}	
     
			return bolIsNull;	
		}
		

		public static string ConvertValueToString(object p_objFieldValue,string p_strNullDefault)
		{  
			// A null reference is not DBNull, so it skips this default and reaches the cast below,
			// where it comes back as null.
			if (DBNull.Value == p_objFieldValue)
			{  
				return p_strNullDefault; 
			}             

			string value;
			if (p_objFieldValue is string)
			{  
				return (string)p_objFieldValue; 
			} 
			if (p_objFieldValue is int)
			{  
				return ((int)p_objFieldValue).ToString(); 
			}               

			if (p_objFieldValue is DateTime)
			{
				DateTime dtmTemp = (DateTime)p_objFieldValue;
				// ToLocalTime leaves Local values unchanged but treats Unspecified values as UTC
				// and shifts them to local time.
				DateTime dtm = dtmTemp.ToLocalTime();
				// Builds year/month/day hour:minute:second, padding single digits, so month 3 and
				// hour 7 appear as "03" and "07"; the year is not padded.
				return dtm.Year.ToString()
					+"/"+
					(dtm.Month.ToString().Length <2
						? "0"+dtm.Month.ToString()
						: dtm.Month.ToString())
					+"/"+
					(dtm.Day.ToString().Length <2
						? "0"+dtm.Day.ToString()
						: dtm.Day.ToString())
					+" "+
					(dtm.Hour.ToString().Length <2
						? "0"+dtm.Hour.ToString()
						: dtm.Hour.ToString())
					+":"+
					(dtm.Minute.ToString().Length <2
						? "0"+dtm.Minute.ToString()
						: dtm.Minute.ToString())
					+":"+
					(dtm.Second.ToString().Length <2
						? "0"+dtm.Second.ToString()
						: dtm.Second.ToString());
			}  
			if (p_objFieldValue is decimal)
			{  
				// Decimal and double ToString use the current culture, so the decimal separator
				// may be a comma.
				return ((decimal)p_objFieldValue).ToString(); 
			}   
			if (p_objFieldValue is double)
			{  
				return ((double)p_objFieldValue).ToString(); 
			}    
			try 
			{ 
				// Only null passes this cast; other types such as long, float or bool fail it, and
				// their cast error is replaced by the general exception below.
				value = (string)p_objFieldValue; 
			}     
			catch 
			{ 
				
				throw new Exception("Invalid DataType. Valid DataType include NVARCHAR,DATETIME,FLOAT,INT"); 
			}  
			return value;
		}
	}
}
