/*
 * Resolves approvers for the stored-procedure mode by looking up the procedure name configured for
 * the mode and running it with the form kind and number. Every row of every returned table becomes
 * an Approver. The two-argument overload always returns an empty list.
 */
using System.Data;
using Zallaro.Flower.UtilityShell;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式：存储过程审批.
	/// </summary>
	public class MDProcedure : FMModel
	{
		public MDProcedure(string p_strFormKind, int p_intFormNo):base(p_strFormKind, p_intFormNo){}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId)
		{
			return ListApprover(p_strModelDefineId);
		}

		/// <summary>
		/// 得到审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <param name="listSource">审批者的源List.</param>
		/// <returns>得到的审批者List.</returns>
		public override ApproverList GetApprover(string p_strModelDefineId, ApproverList listSource)
		{
			return new ApproverList();
		}

		/// <summary>
		/// 通过模式定义Id, 表单种类和表单编号列出审批者.
		/// </summary>
		/// <param name="p_strModelDefineId">模式定义Id.</param>
		/// <returns>列出的审批者List.</returns>
		private ApproverList ListApprover(string p_strModelDefineId)
		{
			ApproverList approverList = new ApproverList();

			//从模式关联表中得到此模式对应的SP名字.
			string procedureName = m_ParticipantModeDal.GetMDProcedureName(p_strModelDefineId);
			// With no configured name the procedure is not called and an empty list is returned.
			if (procedureName == null || procedureName == "")
			{
				return approverList;
			}

			//执行相应的SP
			DataSet approverInfo = m_ParticipantModeDal.CallCustomerSP(procedureName, m_strFormKind, m_intFormNo);

			//得到SP执行后返回的DataSet
			DataTableCollection tables = approverInfo.Tables;
			int tableCount = tables.Count;
			// Rows from all result tables are concatenated in table order, then row order.
			// Example: tables with 2 and 3 rows yield 5 approvers.
			for (int i=0; i<tableCount; i++)
			{
				int rowCount = tables[i].Rows.Count;
				for (int j=0; j<rowCount; j++)
				{
					Approver approver = new Approver();

					approver.ApproverId    = TableFieldsHelper.GetStringValue(tables, i, j, "APPROVER_ID").ToString();
					// SEQUENCE_NO falls back to 0 and APPROVER_ROLE to an empty string, while
					// APPROVER_ID is read with no fallback.
					approver.SequenceNo    = TableFieldsHelper.GetIntValue(tables, i, j, "SEQUENCE_NO", 0);
					approver.ApproveRole   = TableFieldsHelper.GetStringValue(tables, i, j, "APPROVER_ROLE", "");

					approverList.Add(approver);
				}
			}
			return approverList;
		}
	}
}
