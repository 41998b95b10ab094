/*
 * Forwards the grant-amount report read, per-employee level changes and class deletions to a
 * single GrantAmount data object.
 */
using Zallaro.Flower.DataAccessLayer.ApproveModel;
using System.Data;

namespace Zallaro.Flower.Facade
{
    public class GrantApproveFacade
    {
        private readonly GrantAmount m_GrantAmountDal = new GrantAmount();

        //获取报表数据
        public DataSet GetReportData()
        {
            return this.m_GrantAmountDal.GetAmoutApproverInfo();
        }

        /// <summary>
        /// The department defaults to null and the currency to "*", and both are forwarded
        /// unchanged to UpdateEmployeeLevel. DeleteClass below uses the same two defaults.
        /// </summary>
        public void ChangeLevel(int p_intClassID, string p_strEmpID, int p_intLevelID, string p_strDeptID = null,string p_strCurrency="*")
        {
            m_GrantAmountDal.UpdateEmployeeLevel(p_intClassID, p_strEmpID, p_intLevelID, p_strDeptID, p_strCurrency);
        }

        public void DeleteClass(int p_intClassID, string p_strEmpID, string p_strDeptID = null, string p_strCurrency = "*")
        {
            m_GrantAmountDal.DeleteClassByEmpId(p_intClassID,p_strEmpID,p_strDeptID,p_strCurrency);
        }
    }
}
