/*
 * Declares the approval list queries and a mark update. They cover a paged, filtered list and a
 * continue list that takes most of the same filters.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Zallaro.Flower.Facade.Interface
{
    /// <summary>
    /// The public members of ApproveFacade.
    /// </summary>
    public interface IApproveFacade
    {
        /// <summary>
        /// Returns one page and sets totalCount through the out parameter. siteCode and subject
        /// default to null when omitted.
        /// </summary>
        DataSet Approve_List(string empId, int pageNo, int pageSize, out int totalCount, string applicantId, string applicantDeptId, string formKind, ICollection<int?> formNoList, DateTime? dateFrom, DateTime? dateTo, int workType, string sortField, string sortDirection, string cultureCode, string siteCode = null, string subject = null);
        DataSet GetApprove_ListOnly_ASC(string formKind, int formNo);
        DataSet GetContinueApproveList(string empId, string applicantDept, string formKind, DateTime? fromDate, DateTime? toDate, string applicantId, ICollection<int?> formNoList, int workType, string sortField, string sortDirection, string culture, string subject);
        void UpdateSelectMark(string formApproveID, int newMark);
    }
}
