using System;
using System.Data;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.DataAccessLayer.Module;
using SydaDor.GAIA.BPM.Core;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    ///	Zallaro.Flower.Facade.TraceFacade 流程追踪统一入口
    /// </summary>
    public class TraceFacade
    {
        /// <summary>
        /// One data-access instance per facade; all list queries share it.
        /// </summary>
        private Trace m_TraceDal = new Trace();
        public TraceFacade()
        {

        }

        /// <summary>
        /// The performance-log attribute only takes effect through an interception layer, which is
        /// likely why this method is virtual.
        /// </summary>
        [PerformanceLog(PerformanceLogActionType.GetApplyList)]
        public virtual DataSet GetApply_List_System(string empId, int pageNo, int pageSize, out int totalCount, string applicantDeptId, string applicantId,
           string formKind, int? formNo, DateTime? dateFrom, DateTime? dateTo, string isShowCurrentApprover, string sortField, string sortDirection, string formStatus,
           string cultureCode, string system, bool isWebPart, string webPartId = null, string siteCode = null, string subject = null)
        {
            // Assigned first; the data layer overwrites it with the real count.
            totalCount = 0;
            return m_TraceDal.GetApply_List(empId, pageNo, pageSize, out totalCount, applicantDeptId, applicantId,
           formKind, formNo, dateFrom, dateTo, isShowCurrentApprover, sortField, sortDirection,
           formStatus, cultureCode, system, isWebPart, webPartId, siteCode, subject);
        }

        /// <summary>
        /// Simplified form of GetApply_List_System that fixes the remaining filters at their
        /// defaults.
        /// </summary>
        public DataSet GetApply_List(string p_strEmp_ID,             //页面搜索过程中的进程创建者
            int p_intPage,             //要显示的页码
            int p_CountOfPage,         //每页显示记录数，
            out int p_intTotalCount,   //查询记录中的总共记录数(未知参数）
            string p_strApplicantDept, //进程发起人部门
            string p_strApplicant,     //进程发起人
            string p_strFormKind,      //表单类型
            int? p_strFormNo,            //表单号
            DateTime? p_strApplyDateFrom,//申请日期开始
            DateTime? p_strApplyDateTo,  //申请日期截止

            string p_isShowCurrentApprover,  //是否显示当前审核人
            string p_strSortField,     //字段排序（未知参数）
            string p_strSort,          //排序方向（未知参数）
            string p_strLanguageType)
        {
            // Zero stays as the total if the data layer never assigns it.
            p_intTotalCount = 0;
            return m_TraceDal.GetApply_List(p_strEmp_ID,				 //页面搜索过程中的进程创建者
                p_intPage,           //要显示的页码
                p_CountOfPage,       //每页显示记录数，
                out p_intTotalCount, //查询记录中的总共记录数
                p_strApplicantDept,  //进程发起人部门
                p_strApplicant,      //进程发起人
                p_strFormKind,       //表单类型
                p_strFormNo,         //表单号
                p_strApplyDateFrom,  //申请日期开始
                p_strApplyDateTo,    //申请日期截止
                p_isShowCurrentApprover,     //是否显示当前审核人
                p_strSortField,      //字段排序（
                p_strSort,           //排序方向（
                string.Empty,               //单据表单状态
                p_strLanguageType,   //当前语言
                "LOCAL",              // 系统来源，默认值：LOCAL
                false,  //是否门户ws调用
                null,  //固定的流程webpartId
                null,  //站点名称
                null
            );
        }

        /// <summary>
        /// Export variant: no paging or total count, and all filters, including form number and
        /// dates, arrive as strings for the data layer to parse.
        /// </summary>
        public DataSet GetApply_List_DownLoad(string p_strEmp_ID,             //页面搜索过程中的进程创建者
            string p_strFormKind,      //表单类型
            string p_strFormNo,            //表单号
            string p_strApplyDateFrom,//申请日期开始
            string p_strApplyDateTo,  //申请日期截止
            string p_isShowCurrentApprover,  //是否显示当前审核人
            string p_strStatus,				//单据状态
            string p_strLanguageType,   //当前语言
            string p_strSortField,     //字段排序（未知参数）
            string p_strSortOrder)  //排序方向（未知参数）
        {
            return m_TraceDal.GetApply_List_DownLoad(p_strEmp_ID,				 //页面搜索过程中的进程创建者
                p_strFormKind,       //表单类型
                p_strFormNo,         //表单号
                p_strApplyDateFrom,  //申请日期开始
                p_strApplyDateTo,    //申请日期截止
                p_isShowCurrentApprover,     //是否显示当前审核人
                p_strStatus,         //表单状态
                p_strLanguageType,   //当前语言
                p_strSortField,      //字段排序（
                p_strSortOrder);     //排序方向（
        }

        /// <summary>
        /// Same interception requirement as GetApply_List_System.
        /// </summary>
        [PerformanceLog(PerformanceLogActionType.GetApproveList)]
        public virtual DataSet GetApprove_List_System(string empId, int pageNo, int pageSize, out int totalCount, string applicantDeptId,
            string applicantId, string formKind, int? formNo, DateTime? dateFrom, DateTime? dateTo, string isShowCurrentApprover,
            string sortField, string sortDirection, string formStatus, string cultureCode, string system, bool isWebPart, string webPartId = null,
            string siteCode = null, string subject = null)
        {
            // Initialised before the out pass, as in the apply list.
            totalCount = 0;
            // The null in the third-from-last position fills a data-layer parameter this facade
            // does not expose; keep the argument order when adding parameters.
            return m_TraceDal.GetApprove_List(empId, pageNo, pageSize, out totalCount, applicantDeptId,
            applicantId, formKind, formNo, dateFrom, dateTo, isShowCurrentApprover,
            sortField, sortDirection, formStatus, cultureCode, system, isWebPart, webPartId, null, siteCode, subject);
        }

        /// <summary>
        /// Approve-list export; unlike the apply export it also filters by applicant department and
        /// applicant.
        /// </summary>
        public DataSet GetApprove_List_DownLoad(string p_strEmp_ID,             //页面搜索过程中的进程创建者
            string p_strApplicantDept, //进程发起人部门
            string p_strApplicant,     //进程发起人
            string p_strFormKind,      //表单类型
            string p_strFormNo,            //表单号
            string p_strApplyDateFrom,//申请日期开始
            string p_strApplyDateTo,  //申请日期截止
            string p_isShowCurrentApprover,  //是否显示当前审核人
            string p_strStatus,				//单据状态
            string p_strLanguageType,   //当前语言
            string p_strSortField,     //字段排序（未知参数）
            string p_strSortOrder)   //排序方向（未知参数）
        {
            return m_TraceDal.GetApprove_List_DownLoad(p_strEmp_ID,				 //页面搜索过程中的进程创建者
                p_strApplicantDept,  //进程发起人部门
                p_strApplicant,      //进程发起人
                p_strFormKind,       //表单类型
                p_strFormNo,         //表单号
                p_strApplyDateFrom,  //申请日期开始
                p_strApplyDateTo,    //申请日期截止
                p_isShowCurrentApprover,     //是否显示当前审核人
                p_strStatus,         //表单状态
                p_strLanguageType,   //当前语言
                p_strSortField,      //字段排序（
                p_strSortOrder);     //排序方向（
        }

        /// <summary>
        /// Virtual so the performance-log attribute can be applied through interception.
        /// </summary>
        [PerformanceLog(PerformanceLogActionType.GetCopyToList)]
        public virtual DataSet GetCopyTo_List(string p_strEmp_ID,             //页面搜索过程中的进程创建者
            int p_intPage,             //要显示的页码
            int p_CountOfPage,         //每页显示记录数，
            out int p_intTotalCount,   //查询记录中的总共记录数(未知参数）
            string p_strApplicantDept, //进程发起人部门
            string p_strApplicant,     //进程发起人
            string p_strFormKind,      //表单类型
            string p_strFormNo,            //表单号
            string p_strDealDateFrom,//申请日期开始
            string p_strDealDateTo,  //申请日期截止

            string p_isShowCurrentApprover,  //是否显示当前审核人
            string p_strSortField,     //字段排序（未知参数）
            string p_strSort,          //排序方向（未知参数）
            string p_strStatus,				//单据状态
            string p_strLanguageType,   //当前语言
            string subject = null)
        {
            // The data layer fills the real total through the out argument.
            p_intTotalCount = 0;
            // The deal-date parameters are handed to the parameters commented as apply dates, so
            // for copied-to forms the date range filters on the handling date.
            return m_TraceDal.GetCopyTo_List(p_strEmp_ID,				 //页面搜索过程中的进程创建者
                          p_intPage,           //要显示的页码
                          p_CountOfPage,       //每页显示记录数，
                          out p_intTotalCount, //查询记录中的总共记录数
                          p_strApplicantDept,  //进程发起人部门
                          p_strApplicant,      //进程发起人
                          p_strFormKind,       //表单类型
                          p_strFormNo,         //表单号
                          p_strDealDateFrom,  //申请日期开始
                          p_strDealDateTo,    //申请日期截止
                          p_isShowCurrentApprover,     //是否显示当前审核人

                          p_strSortField,      //字段排序（
                          p_strSort,            //排序方向
                          p_strStatus,		//单据状态
                          p_strLanguageType,   //当前语言
                          subject);
        }

        /// <summary>
        /// Copied-to export, without paging; takes the same filters as the approve-list export.
        /// </summary>
        public DataSet GetCopyTo_List_DownLoad(string p_strEmp_ID,             //页面搜索过程中的进程创建者
            string p_strApplicantDept, //进程发起人部门
            string p_strApplicant,     //进程发起人
            string p_strFormKind,      //表单类型
            string p_strFormNo,            //表单号
            string p_strApplyDateFrom,//申请日期开始
            string p_strApplyDateTo,  //申请日期截止
            string p_isShowCurrentApprover,  //是否显示当前审核人
            string p_strStatus,				//单据状态
            string p_strLanguageType,   //当前语言
            string p_strSortField,     //字段排序（未知参数）
            string p_strSortOrder)   //排序方向（未知参数）
        {
            // The argument order must match the data-layer signature exactly, since every filter
            // here is a string and a swap would still compile.
            return m_TraceDal.GetCopyTo_List_DownLoad(p_strEmp_ID,				 //页面搜索过程中的进程创建者
                p_strApplicantDept,  //进程发起人部门
                p_strApplicant,      //进程发起人
                p_strFormKind,       //表单类型
                p_strFormNo,         //表单号
                p_strApplyDateFrom,  //申请日期开始
                p_strApplyDateTo,    //申请日期截止
                p_isShowCurrentApprover,     //是否显示当前审核人
                p_strStatus,         //表单状态
                p_strLanguageType,   //当前语言
                p_strSortField,      //字段排序（
                p_strSortOrder);     //排序方向（
        }
    }
}
