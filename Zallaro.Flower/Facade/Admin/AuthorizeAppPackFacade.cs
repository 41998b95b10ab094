/*
 * Decides whether an employee may use a form kind by combining form metadata with customer
 * authorization records. CheckPermission always lets the system employee id through, and lets
 * everyone through when the application is not the online version. Otherwise it looks up the form
 * through GetFormList. If that form belongs to a solution pack, it searches the authorization
 * repository for a matching EMPLOYEE/USE entry. The repositories are either built by the
 * parameterless constructor from the Batis implementations or passed in through the second
 * constructor.
 */
using Zallaro.Flower.DataRepositor.Batis.Form;
using Zallaro.Flower.DataRepositor.Form;
using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Model.Form;
using Zallaro.Flower.Model.SolutionPack;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.UtilityShell;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zallaro.Flower.Facade.Admin
{
    public class AuthorizeAppPackFacade
    {
        private ISolutionPackRepository m_solutionPackRepository;
        private ICustomerLicenseRepository m_customerLicenseRepository;
        private ICustomerAuthorizeRepository m_customerAuthorizeRepository;
        private Zallaro.Flower.DataRepositor.Form.IFormListRepository m_formListRepository;

        /// <summary>
        /// Arguments are passed in the second constructor's parameter order: license, solution
        /// pack, authorize, form list.
        /// </summary>
        public AuthorizeAppPackFacade() :
            this(FactoryHelper.Create<Zallaro.Flower.DataRepositor.Batis.SolutionPack.CustomerLicenseRepository>(), FactoryHelper.Create<Zallaro.Flower.DataRepositor.Batis.SolutionPack.SolutionPackRepository>(), FactoryHelper.Create<Zallaro.Flower.DataRepositor.Batis.SolutionPack.CustomerAuthorizeRepository>(), FactoryHelper.Create<Zallaro.Flower.DataRepositor.Batis.Form.FormListRepository>())
        {
        }

        public AuthorizeAppPackFacade(ICustomerLicenseRepository licenseRepository, ISolutionPackRepository solutionRepository, ICustomerAuthorizeRepository authorizeRepository, IFormListRepository formListRepository)
        {
            this.m_customerLicenseRepository = licenseRepository;
            this.m_solutionPackRepository = solutionRepository;
            this.m_customerAuthorizeRepository = authorizeRepository;
            this.m_formListRepository = formListRepository;
        }

        /// <summary>
        /// 获取表单数据对象
        /// </summary>
        /// <param name="formKind">表单类型代码</param>
        /// <returns>表单数据对象</returns>
        public FormListInfo GetFormList(string formKind)
        {
            // Only FormKind is set on the probe object that is handed to the repository's Select.
            FormListInfo info = new FormListInfo();
            info.FormKind = formKind;

            IList<FormListInfo> list = m_formListRepository.Select(info);
            // When several rows come back, only the first is used. An empty list yields null,
            // which CheckPermission in the online version turns into a denial.
            if (list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        /// <summary>
        /// 检查员工是否有权限
        /// </summary>
        /// <param name="empId">员工号</param>
        /// <param name="formKind">表单类型</param>
        /// <returns>true则员工有权限查看此类型表单；else false</returns>
        public bool CheckPermission(string empId, string formKind)
        {
            // The system employee id skips every other check, including the online-version check,
            // and is compared ignoring case.
            if (string.Equals(empId, SystemConst.SYSTEM_EMP_ID, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            //线上版，并且表单是需授权客户包，此时需判断员工是否在授权名单中
            if (ApplicationConfig.IsOnlineVersionType)
            {
                FormListInfo form = GetFormList(formKind);

                // A missing form, or a form with no solution pack, falls through to the denial
                // below.
                if (form != null && string.IsNullOrEmpty(form.SolutionPack) == false)
                {
                    CustomerAuthorizeInfo authorizeInfo = new CustomerAuthorizeInfo();
                    authorizeInfo.SolutionPack = form.SolutionPack;
                    authorizeInfo.Value = empId;
                    // Looks for authorization rows that grant this employee the USE operation on
                    // the form's solution pack.
                    authorizeInfo.Type = "EMPLOYEE";
                    authorizeInfo.Operate = "USE";

                    IList<CustomerAuthorizeInfo> list = m_customerAuthorizeRepository.Select(authorizeInfo);

                    // A null or empty result counts as no authorization.
                    if (list != null && list.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            // Outside the online version, every employee is allowed, whatever the form kind.
            return true;
        }
    }
}
