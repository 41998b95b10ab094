using System;
using System.Data;
using Zallaro.Flower.DataAccessLayer.Module;
using Zallaro.Flower.Facade.Interface;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Core;
using System.Collections.Generic;

namespace Zallaro.Flower.Facade
{
    /// <summary>  
    /// ApproveFacade 的摘要说明。 
    /// </summary>  
    public class ApproveFacade : IApproveFacade
    {
        /// <summary>
        /// Folder name constant kept with the facade; nothing shown here reads it.
        /// </summary>
        private const string APPROVE_LIST_FOLDER_NAME = "XML_Approve_Source";
        Approve m_ApproveDal = new Approve();  // 连接数据库

        #region Constructors
        public ApproveFacade() { }
        #endregion

        /// <summary>
        /// 取得我的待办事项表单清单
        /// </summary>
        /// <param name="ApproverID">approver emp_id</param>
        /// <param name="pageNo">当前页码</param>
        /// <param name="pageSize">page pageSize</param>
        /// <param name="totalCount">总行数</param>
        /// <param name="applicantId"></param>
        /// <param name="applicantDeptId">default is null,for more detail find</param>
        /// <param name="formKind"></param>
        /// <param name="formNoList">整型List</param>
        /// <param name="dateFrom">申请日期FROM</param>
        /// <param name="dateTo">申请日期TO</param>
        /// <param name="workType">combox list index</param>
        /// <param name="sortField"></param> 
        /// <param name="sortDirection"></param>
        /// <param name="cultureCode"></param>
        /// <param name="siteCode">这个参数用于查询“我的待办”含站点过滤（会签）</param>
        /// <param name="subject"></param>
        /// <returns></returns>
        [PerformanceLog(PerformanceLogActionType.ApproveFacadeApproveList)]
        public DataSet Approve_List(string empId, int pageNo, int pageSize, out int totalCount,
                                    string applicantId,
                                    string applicantDeptId, string formKind, ICollection<int?> formNoList, DateTime? dateFrom,
                                    DateTime? dateTo, int workType, string sortField, string sortDirection, string cultureCode, string siteCode = null, string subject = null)
        {
            // Assigned first because an out parameter must be set on every path, even if the data
            // call throws.
            totalCount = 0;
            // Passes siteCode and subject straight through; a null siteCode means no site filter
            // for countersigning.
            DataSet dataSet = m_ApproveDal.Approve_List(empId, pageNo, pageSize, out totalCount, applicantId, applicantDeptId, formKind, formNoList, dateFrom, dateTo, workType, sortField, sortDirection, cultureCode, siteCode, subject);

            return dataSet;
        }

        /// <summary>
        /// 按表单类型和表单号取得签核列表（升序）
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="formNo"></param>
        /// <returns></returns>
        public DataSet GetApprove_ListOnly_ASC(string formKind, int formNo)
        {
            // Sort direction is fixed to the literal "Ascending", so results come oldest step
            // first.
            return m_ApproveDal.QueryApproveListByFormKindFormNo(formKind, formNo, "Ascending");
        }

        /// <summary>
        /// 获取继续流签列表数据集合
        /// </summary>
        /// <param name="empId">代理人empId</param>
        /// <param name="applicantDept">申请人DeptId</param>
        /// <param name="formKind">表单类型</param>
        /// <param name="fromDate">查询开始日期</param>
        /// <param name="toDate">查询结束日期</param>
        /// <param name="applicantId">表单提交人</param>
        /// <param name="formNo">表单号</param>
        /// <param name="workType">类型下拉列表选项索引，从0开始</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="culture">语言</param>
        /// <param name="subject"></param>
        /// <returns>返回继续流签列表查询结果集合</returns>
        public DataSet GetContinueApproveList(
            string empId,
            string applicantDept,
            string formKind,
            DateTime? fromDate,
            DateTime? toDate,
            string applicantId,
            ICollection<int?> formNoList,
            int workType,
            string sortField,
            string sortDirection,
            string culture,
            string subject)
        {
            // Throwaway for the out parameter; the continue list has no paging and the count is
            // discarded.
            int totalCount = 0;
            // Page 1 with int.MaxValue as page size fetches every row in one page; siteCode is
            // null so no site filter applies.
            DataSet dataSet = Approve_List(empId, 1, int.MaxValue, out totalCount,
                applicantId, applicantDept, formKind, formNoList, fromDate, toDate, workType, sortField, sortDirection, culture, null, subject);

            return dataSet;
        }

        /// <summary>
        /// 当前员工的Approve记录的P_IS_SELECTED域置为是
        /// </summary>
        /// <param name="formApproveID"></param>
        /// <param name="newMark"></param>
        public void UpdateSelectMark(string formApproveID, int newMark)
        {
            // newMark is stored as given; no range is checked here.
            this.m_ApproveDal.UpdateSelectMark(formApproveID, newMark);
        }
    }
}
