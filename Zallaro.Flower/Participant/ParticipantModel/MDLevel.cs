/*
 * Resolves approvers for the level-based mode by reading the mode's settings row through
 * GetMDLevel and asking AMGetApprover for the approvers between the configured levels. The
 * one-argument GetApprover first turns the row's SOURCE_ID into a login via MDFormPerson and wraps
 * it as a one-entry source list. It then calls the two-argument overload, which reads the settings
 * row again and queries AM once per source. Both overloads return an empty list, never null, when
 * the id is null or no settings row exists.
 */
using System;
using System.Data;
using System.Collections;
using SydaDor.GAIA.Infrastructure;
using Zallaro.Flower.ApproveModel;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式:层级审批.
	/// </summary>
	public class MDLevel : FMModel
	{
		public MDLevel(string formKind, int formNo) : base(formKind, formNo){}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="modelDefineId">模式定义Id.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string modelDefineId)
		{
			ApproverList approverList = new ApproverList();
			
			// A null id yields an empty list rather than null, so callers can iterate the result
			// without a check.
			if (modelDefineId == null)
			{
				return approverList;
			}

			DataSet levelSource = m_ParticipantModeDal.GetMDLevel(modelDefineId);

			if (levelSource != null && levelSource.Tables.Count>0 
				&& levelSource.Tables[0].Rows.Count>0)
			{
				DataTableCollection tableCollection = levelSource.Tables;
				// Only the first row of the first table is read; later rows, if any, are ignored.
				string employeeId = TableFieldsHelper.GetStringValue(tableCollection, 0, 0, FM_MDLevel.SOURCE_ID);

				// 得到审批者的源.
				IList sourceList = LevelSource(employeeId);

				int count = sourceList.Count;
				// LevelSource returns at most one login, so count is 0 or 1; with 0 the method
				// returns the empty list without calling the overload.
				if (count>0)
				{
					ApproverList listSource = new ApproverList();
					Approver sourceApprover = null;

					for (int i=0; i<count; i++)
					{
						string userCode = (string)sourceList[i];
						
						// Sequence numbers are 1-based: the first source gets 1.
						sourceApprover = new Approver(userCode, null, null, i+1);
						listSource.Add(sourceApprover);
					}

					// 通过审批者模型取得审批者.
					approverList = GetApprover(modelDefineId, listSource);
				}
			}

			return approverList;
		}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="modelDefineId">模式定义Id.</param>
		/// <param name="listSource">审批者的源List.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string modelDefineId, ApproverList listSource)
		{
			ApproverList approverList = new ApproverList();
			if (modelDefineId == null)
			{
				return approverList;
			}


			// Stays an empty string when there is no principal or no context, and is passed
			// unchanged to AMGetApprover.
			string currentCultureCode = string.Empty;
			CustomPrincipal cp = SecurityHelper.GetCurrentPrincipal();
			if (cp != null && cp.Context != null)
				currentCultureCode = cp.CultureCode;

			// 1. 得到此模式的参数
			DataSet ds = m_ParticipantModeDal.GetMDLevel(modelDefineId);

			if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <=0)
			{
				return approverList;
			}

			DataTableCollection tables = ds.Tables;
			
			try
			{
				// 这些是模式本身的属性.
				string sourceId    = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.SOURCE_ID);
				string sourceName  = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.SOURCE_NAME);
				int fromLevel  	   = TableFieldsHelper.GetIntValue(tables, 0, 0, FM_MDLevel.FROM_LEVEL);
				int toLevel        = TableFieldsHelper.GetIntValue(tables, 0, 0, FM_MDLevel.TO_LEVEL);
				string isAbsoluteFlag = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.IS_ABSOLUTE);
				// The flag is true only for "Y" in any case; empty, null or any other text gives
				// false.
				bool isAbsolute    = string.Equals(isAbsoluteFlag, "Y", StringComparison.OrdinalIgnoreCase);

				string isApplyerFlag = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.IS_APPLYER);
				bool isApplyer     = string.Equals(isApplyerFlag, "Y", StringComparison.OrdinalIgnoreCase);
								
				// Unlike the Y/N flags, these two settings are passed to AM as raw strings.
				string isUpgrade = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.IS_UPGRADE);
				string matrixType  = TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.MATRIX_MODEL_TYPE);
				int maxLevel 	   = TableFieldsHelper.GetIntValue(tables, 0, 0, FM_MDLevel.MAX_LEVEL);

				string filterType  =  TableFieldsHelper.GetStringValue(tables, 0, 0, FM_MDLevel.FILTER_TYPE);
				
				// 2. 一个个的取出listsource中的ApproverId,并且通过AMGetApprover类来从API库得到审批者.
				int sourceCount = listSource.Count;
				for (int i=0; i<sourceCount; i++)
				{
					string approverId = listSource[i].ApproverId;

					// Every source uses the same level range and options; results are appended in
					// source order.
					IList iList = AMGetApprover.GetApprover(
						approverId, m_strFormKind, fromLevel, toLevel, isAbsolute, isApplyer,
						isUpgrade, matrixType, m_intFormNo, filterType, maxLevel, currentCultureCode);

					// 当人事数据异常时，兼容之前返回 null list 的情况
					if (iList.Count == 0)
					{
						return new ApproverList();
					}

					string levelName = null;
					for (int j=0; j<iList.Count; j++)
					{
						AMApprover amApprover = (AMApprover)iList[j];
						levelName = amApprover.LevelName;
						// The AM entry is cast to AMEmployee for ID and DisplayName; entries are
						// added with AddBySerial rather than Add.
						approverList.AddBySerial(new Approver(((AMEmployee)amApprover).ID, ((AMEmployee)amApprover).DisplayName, levelName, amApprover.Sequence));
					}
				}
			}
			catch
			{
				// Rethrows unchanged, so the caller sees the original exception and stack trace.
				throw;
			}
			return approverList;
		}

		/// <summary>
		/// 得到审批者的源.
		/// </summary>
		/// <param name="sourceId">审批者的源Id.</param>
		/// <returns>得到审批者的源List.</returns>
		private IList LevelSource(string sourceId)
		{
			IList listSource = new ArrayList();
			MDFormPerson formPerson = new MDFormPerson(m_strFormKind, m_intFormNo);

			// An empty login means no person was found, and the source list stays empty.
			string login = formPerson.GetFormPerson(sourceId);
			if (login != string.Empty)
			{
				listSource.Add(login);
			}

			return listSource;
		}
	}
}
