/*
 * Removes duplicate approvers from a form's approval list. Deal asks the data layer for the
 * approval ids that repeat an approver inside one phase and removes them from the given list. It
 * then does the same for approvers repeated across phases. The form kind and number given to the
 * constructor select the form for both queries.
 */
using System.Collections;
using System.Data;
using Zallaro.Flower.FormEngine.DataAccess;
using Zallaro.Flower.UtilityShell;

namespace Zallaro.Flower.FormEngine
{
	/// <summary>
	/// DealWithSameApprover 的摘要说明。
	/// </summary>
	public class DealWithSameApprover
	{
		/// <summary>
		/// Both queries read these public fields, so changing them after construction changes which
		/// form Deal works on.
		/// </summary>
		public string m_strFormKind;
		public int m_intFormNo;

		private Zallaro.Flower.DataAccessLayer.Engine.FormApprove m_FormApproveDal;

		public DealWithSameApprover(string p_strFormKind , int p_intFormNo)
		{
			
			m_strFormKind = p_strFormKind;
			m_intFormNo = p_intFormNo ;
			m_FormApproveDal = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
		}


		/// <summary>
		/// 处理相同审核人的情况
		/// </summary>
		/// <param name="p_listFormApprove"></param>
		public void Deal(FormApproveList p_listFormApprove)
		{
			// A null list returns before either query runs.
			if(null == p_listFormApprove)
				return;

			// The in-phase query and its removals run before the cross-phase query.
			ChangeFormApproveSerial(GetSameAppproverInAPhase(),p_listFormApprove);
			ChangeFormApproveSerial(GetSameAppproverBetweenPhase(),p_listFormApprove);
		}
		/// <summary>
		/// 获得同一Phase中重复的审核记录
		/// </summary>
		/// <returns></returns>
		private IList GetSameAppproverInAPhase()
		{
			ArrayList returnList = new ArrayList();
			DataSet ds = m_FormApproveDal.GetSameAppproverInAPhase(m_strFormKind,m_intFormNo);
			DataTableCollection dtc = ds.Tables;
			// With no table the result is an empty list; otherwise every row of the first table
			// adds its FORM_APPROVE_ID.
			if(dtc.Count == 0)
				return returnList;
			for(int i=0;i<dtc[0].Rows.Count;++i)
			{
				string strFormApproveId = TableFieldsHelper.GetStringValue(dtc,0,i,"FORM_APPROVE_ID");
				returnList.Add(strFormApproveId);
			}

			return returnList;
		}
		/// <summary>
		/// 跨Phase重复审核同一人的情况
		/// </summary>
		/// <returns></returns>
		private IList GetSameAppproverBetweenPhase()
		{
			ArrayList returnList = new ArrayList();
			DataSet ds = m_FormApproveDal.GetSameAppproverBetweenPhase(m_strFormKind,m_intFormNo);
			DataTableCollection dtc = ds.Tables;
			if(dtc.Count == 0)
				return returnList;
			for(int i=0;i<dtc[0].Rows.Count;++i)
			{
				string strFormApproveId = TableFieldsHelper.GetStringValue(dtc,0,i,"FORM_APPROVE_ID");
				returnList.Add(strFormApproveId);
			}

			return returnList;
		}
		/// <summary>
		/// 从p_listFormApprove中删除p_arrayList所列的审核记录
		/// </summary>
		/// <param name="p_arrayList"></param>
		/// <param name="p_listFormApprove"></param>
		private void ChangeFormApproveSerial(IList p_arrayList,FormApproveList p_listFormApprove)
		{
			// Null entries are skipped, and an empty list does nothing. Each id goes to
			// DeleteFormApprove once for every time it appears.
			for(int i=0;i<p_arrayList.Count;++i)
			{
				string formApproveId  = (string)p_arrayList[i];
				if(formApproveId != null)
				{
					p_listFormApprove.DeleteFormApprove(formApproveId);
				}
			}
		}
	}
}
