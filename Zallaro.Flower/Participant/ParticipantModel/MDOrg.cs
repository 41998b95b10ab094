/*
 * Resolves approvers for the organisation mode by turning each non-DBNull first-column value from
 * GetMDOrg into an Approver that carries only its id. It returns null, not an empty list, for a
 * null id, no tables or no rows. The two-argument overload ignores the source list.
 */
using System;
using System.Data;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式：组织审批.
	/// </summary>
	public class MDOrg : FMModel
	{
		public MDOrg(string p_strFormKind, int p_intFormNo) : base(p_strFormKind, p_intFormNo){}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId)
		{
			if (p_strModelDefineId == null)
			{
				return null;
			}
			ApproverList listApprover = new ApproverList();
			// template2.0 Dal负责数据取得和赋值, 返回值直接是模型数据
			DataSet ds = m_ParticipantModeDal.GetMDOrg(p_strModelDefineId);
			DataTableCollection tables = ds.Tables;
			int count = tables.Count;
			if (count == 0)
			{
				return null;
			}

			int rowsCount = tables[0].Rows.Count;
			if (rowsCount == 0)
			{
				return null;
			}

			for(int i=0; i<rowsCount; i++)
			{
				// Template 2.0改造:去掉CN的循环.
				if (tables[0].Rows[i][0] != System.DBNull.Value)                               
				{
					Approver approver = new Approver();
					approver.ApproverId = (string)tables[0].Rows[i][0];

					listApprover.Add(approver);
				}
			}
			return listApprover;
		}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <param name="listSource">审批者的源List.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
		{
			return GetApprover(p_strModelDefineId);
		}
	}
}
