/*
 * Resolves approvers for the role mode. GetApprover reads the mode's parameter rows; each row's
 * PARA_TYPE selects which of four lists it fills: form kinds, roles, main types or sub types.
 * GetFieldValue produces each list, either from the literal value or from a table column for this
 * form number. GetApproverListFromAM then calls AMGetApprover once for every combination of the
 * four lists, passing the rule MUID. Failures at each level are wrapped in ApplicationException
 * carrying the form kind and number, so one error can end up nested inside several wrappers.
 */
using System;
using System.Collections;
using System.Data;
using Zallaro.Flower.ApproveModel;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式:角色审批.
	/// </summary>
	public class MDRole : FMModel
	{
		/// <summary>
		/// Column names read from each role setting row.
		/// </summary>
		private const string PARA_VALUE = "PARA_VALUE";
		private const string PARA_SOURCE = "PARA_SOURCE";
		private const string PARA_TYPE  = "PARA_TYPE";
		private const string MUID = "MUID";
		/// <summary>
		/// A PARA_SOURCE equal to this means PARA_VALUE is itself the value, with no table lookup.
		/// </summary>
		private const string NONE_SOURCE = "NONE_SOURCE";
		private const string FORM_APPLYER = "APPLYER";
		private const string FORM_FILLER  = "FILLER";
		/// <summary>
		/// Default main and sub type, and the fallback for a null field value.
		/// </summary>
		private const string PARA_VALUE_NONE  = "NONE";
        
		/// <summary>
		/// PARA_TYPE codes that pick the target list; any other code leaves all lists unchanged.
		/// </summary>
		private const int PARA_TYPE_FORM_KIND = 0;
		private const int PARA_TYPE_ROLE_TYPE = 1;
		private const int PARA_TYPE_MAIN_TYPE = 2;
		private const int PARA_TYPE_SUB_TYPE = 3;

		public MDRole(string p_strFormKind, int p_intFormNo) : base(p_strFormKind, p_intFormNo){}
	
		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId)
		{
			ApproverList approverList = new ApproverList();
			//获得模式定义ID识别审批模式为成组角色
			if (p_strModelDefineId == null)
			{
				return approverList;
			}

			try
			{
				// 根据模式定义ID从数据库中取得Role记录
				DataSet roleSetting = m_ParticipantModeDal.GetMDRole(p_strModelDefineId);
				// Missing settings throw here, unlike a null id, which returns an empty list; the
				// catch below wraps this exception again.
				if (roleSetting == null || roleSetting.Tables.Count == 0 || roleSetting.Tables[0].Rows.Count == 0)
				{
					throw new ApplicationException(string.Format(
						"GetApprover failed because the length of parameter is 0. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
				}
				
				// 数据集decord
				DataTableCollection tables = roleSetting.Tables;
				int recordsCount = tables[0].Rows.Count;

				// record的类型，分为“formKind”（formKind的数组），“role”（role的数组），“主类型”（主类型的数组），“字类型”（字类型的数组）的数组
				ArrayList listFormKind = null;
				ArrayList listRole = null;
				ArrayList listType1 = null;
				ArrayList listType2 = null;  

				//规则编号MUID.
				string muid = TableFieldsHelper.GetStringValue(tables, 0, 0, MUID);
				
				for (int i=0; i<recordsCount; i++)
				{
					// 设置模式的内容, 对"PARA_VALUE","PARA_SOURCE"赋值
					string paraValue = TableFieldsHelper.GetStringValue(tables, 0, i, PARA_VALUE);
					string paraSource = TableFieldsHelper.GetStringValue(tables, 0, i, PARA_SOURCE);

					// 取得赋值的种类，普通数值形式表单的种类或静态的值都用0表示   
					int type = TableFieldsHelper.GetIntValue(tables, 0, i, PARA_TYPE);
					// When several rows have the same PARA_TYPE, the later row replaces the
					// earlier list instead of merging with it. Example: two role rows leave only
					// the second row's roles.
					if(type == PARA_TYPE_FORM_KIND) //{=1='FormTypeCode后两位', =2='表单特征值', =3='NONE_SOURCE'}
					{	// 表单种类, PARA_TYPE必须是0(因为表单种类存在于内存中).
						listFormKind = GetFieldValue(paraValue, paraSource);
					}
					if(type == PARA_TYPE_ROLE_TYPE)
					{	// 角色，PARA_TYPE必须不是0(因为角色不可能存在内存中)
						listRole = GetFieldValue(paraValue, paraSource);
					}
					if(type == PARA_TYPE_MAIN_TYPE) //{=1='ApplyCode(申请类别)', =2='NONE_SOURCE', =3='表单种类'}
					{	// 主类型
						listType1 = GetFieldValue(paraValue, paraSource);
					}
					if(type == PARA_TYPE_SUB_TYPE)  //{=1='SubTypeCode(子模式类别)',=2='表单特征值',=3='流程元件'}
					{	// 字类型
						listType2 = GetFieldValue(paraValue, paraSource);
					}
				}
				// Absent main and sub types default to a single "NONE" so the inner loops still
				// run once. Form kinds and roles get no default, and a missing one makes
				// GetApproverListFromAM throw.
				if (listType1 == null)
				{
					listType1 = new ArrayList();
					listType1.Add(PARA_VALUE_NONE);
				}
				if (listType2 == null)
				{
					listType2 = new ArrayList();
					listType2.Add(PARA_VALUE_NONE);
				}

				// 根据给定的表单种类/角色/主类型/子类型,通过AM模块取得Approver
				approverList = GetApproverListFromAM(listFormKind, listRole, listType1, listType2, muid);
			}
			catch (Exception ex)
			{
				// Wraps every failure, including the one thrown above; the inner exception's full
				// text is embedded in the message.
				throw new ApplicationException(string.Format(
					"Get Approver failed by {2},description is {3}. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo, p_strModelDefineId, ex));
			}
			return approverList;
		}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <param name="listSource">审批者的源List.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
		{
			// 源 标准版 V2.2（0.0.4）中这个方法无意义
			return GetApprover(p_strModelDefineId);
		}
        
		/// <summary>
		/// Role形式通过“通用参数模块“取得缓存中的审批者.
		/// </summary>
		/// <param name="p_listFormKind">表单种类的List.</param>
		/// <param name="p_listRole">角色的（成组角色"Div/DeptManager', 'Div/DeptPremanager'"）List</param>
		/// <param name="p_listType1">类型1的（主类型）List.</param>
		/// <param name="p_listType2">类型2的（子类型）List.</param>
		/// <returns>得到的审批者List.</returns>
		private ApproverList GetApproverListFromAM(ArrayList p_listFormKind, ArrayList p_listRole, ArrayList p_listType1, ArrayList p_listType2, string muid)
		{
			// Each of the four lists must be non-null and non-empty, otherwise a specific
			// ApplicationException is thrown before any AM call is made.
			ApproverList approverList = new ApproverList();
		
			// 检查
			if (p_listFormKind == null)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the FormKind is Null or ''. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listFormKind.Count == 0)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the FormKind count is 0. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listRole == null)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the Role is Null. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}            
			if (p_listRole.Count == 0)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the Role count is 0. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listType1 == null)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the MainType is Null. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listType1.Count == 0)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the MainType count is 0. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listType2 == null)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the SubType is Null. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}
			if (p_listType2.Count == 0)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed because the SubType count is 0. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
			}

			int formKindCount = p_listFormKind.Count;
			int roleCount = p_listRole.Count;
			int type1Count = p_listType1.Count;
			int type2Count = p_listType2.Count;
			
			try
			{
				// 四层循环
				for (int i=0; i<p_listFormKind.Count; i++)
				{
					string formKindTemp = (string)p_listFormKind[i];

					for (int j=0; j<roleCount; j++)
					{
						string roleName = (string)p_listRole[j];

						for (int k=0; k<type1Count; k++)
						{
							string type1 = (string)p_listType1[k];

							for (int a=0; a<type2Count; a++)
							{
								string type2 = (string)p_listType2[a];

								IList iList = AMGetApprover.GetApprover(formKindTemp, roleName, type1, type2, muid);
						
								for (int z=0; z<iList.Count; z++)
								{
									AMApprover amApprover = (AMApprover)iList[z];
									// A null entry throws, and the catch below wraps that
									// exception once more.
									if (amApprover == null)
									{	
										throw new ApplicationException(string.Format(
											"amApprover is null in the GetApproverListFromAM method. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo));
									}
									// Uses EmpName here, whereas the level mode uses DisplayName.
									approverList.Add(new Approver(((AMEmployee)amApprover).ID, ((AMEmployee)amApprover).EmpName, amApprover.LevelName, amApprover.Sequence));
								}
							}
						}
					}
				}	
			}
			catch(Exception ex)
			{
				throw new ApplicationException(string.Format(
					"GetApproverListFromAM failed,the description is {2}. FormKind: {0}, FormNo: {1}.", m_strFormKind, m_intFormNo, ex));
			}
			return approverList;
		}

		/// <summary>
		/// 通过表/列名取得Approver的值.
		/// </summary>
		/// <param name="strFieldName">列名.</param>
		/// <param name="strTableName">表名.</param>
		/// <returns></returns>
		private ArrayList GetFieldValue(string strFieldName, string strTableName)
		{
			// strFieldName receives the row's PARA_VALUE and strTableName its PARA_SOURCE.
			ArrayList retVal = new ArrayList();

			// A literal value becomes a one-element list.
			if (strTableName == NONE_SOURCE)
			{
				retVal.Add(strFieldName);
				return retVal;
			}

			try
			{
				// Otherwise the column named by strFieldName is read from the table named by
				// strTableName for the current form number.
				DataSet dsGetFieldValue = m_ParticipantModeDal.GetFieldValue(strTableName, strFieldName, m_intFormNo);

				// A null dataset or table collection yields an empty list, which later triggers
				// the count checks in GetApproverListFromAM.
				if (dsGetFieldValue == null)
				{
					return retVal;
				}

				DataTableCollection dtTableCollectionGetFieldValue = dsGetFieldValue.Tables;

				if (dtTableCollectionGetFieldValue == null)
				{
					return retVal;
				}

				// 一个审批者只能有一行数据，这个是store过程定义的
				int rowCountGetFieldValue = dtTableCollectionGetFieldValue[0].Rows.Count;

				// Zero rows is an error; otherwise each row contributes one value, and a null
				// field becomes "NONE".
				if (rowCountGetFieldValue == 0)
				{
					throw new ApplicationException(string.Format(
						"GetFieldValue failed. the error description is no the record. FormKind: {0}, FormNo: {1}, TableName: {2}, FieldName: {3}", 
						m_strFormKind, m_intFormNo, strTableName, strFieldName));
				}

				for(int i=0; i<rowCountGetFieldValue; i++)
				{
					string fieldValueTemp = TableFieldsHelper.GetStringValue(dtTableCollectionGetFieldValue, 0, i, strFieldName, PARA_VALUE_NONE);
					retVal.Add(fieldValueTemp);
				}	
			}
			catch (Exception ex)
			{
				// Rewraps with the table and field names for diagnosis.
				throw new ApplicationException(string.Format(
					"GetFieldValue failed. the error description is {4}. FormKind: {0}, FormNo: {1}, TableName: {2}, FieldName: {3}.", 
					m_strFormKind, m_intFormNo, strTableName, strFieldName, ex));
			}
			return retVal;
		}
	}
}
