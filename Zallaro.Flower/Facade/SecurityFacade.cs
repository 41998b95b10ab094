/*
 * Answers permission questions by combining two sources: form-kind authorization from
 * AuthorizeAppPackFacade and operation permissions from the Permission data layer. Form checks ask
 * for the Approve operation and web part checks ask for Apply, each with the caller's muid.
 */
using System;
using SydaDor.GAIA.BPM.Common.Enums;

namespace Zallaro.Flower.Facade
{
	/// <summary>
	/// SecurityFacade 的摘要说明
	/// </summary>
	public class SecurityFacade
	{

		#region 权限判断
        public bool ValidateSPRule(string spName)
        {
            // A null or empty name is rejected without creating a data-layer object.
            if (String.IsNullOrEmpty(spName))
            {
                return false;
            }
            DataAccessLayer.Engine.Permission dal = new DataAccessLayer.Engine.Permission();
            return dal.ValidateSPRule(spName);
        }

        /// <summary>
        /// 判断当前的登录用户是否具有某种表单的操作权限类型(Formkind控权)
        /// </summary>
        /// <param name="empId">员工的Id</param>
        /// <param name="formKind">表单的类型</param>
        /// <returns>判断权限的结果 true表示具有此权限,false表示没有此权限</returns>
        public bool CheckApplyFormSecurity(string empId, string formKind, string muid)
        {
            // Both checks run before the results are combined, and unlike
            // CheckApplyFormSecurityNew there is no bypass for the system employee id.
            bool hasFormkindResult = new Admin.AuthorizeAppPackFacade().CheckPermission(empId, formKind);
            bool hasFormOperateResult = new DataAccessLayer.Engine.Permission().CheckPermission(empId, formKind, PMApplyFormOperate.Approve.ToString(), muid);
            return hasFormkindResult && hasFormOperateResult;
        }
        
        public bool CheckPermission(string empId, string formKind, string muid)
        {
            // The system employee id, matched ignoring case, is granted without a database lookup.
            if (string.Equals(empId, SystemFramework.SystemConst.SYSTEM_EMP_ID, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return new DataAccessLayer.Engine.Permission().CheckPermission(empId, formKind, PMApplyFormOperate.Approve.ToString(), muid);
            }
        }

        /// <summary>
        /// 判断当前的登录用户是否具有某种表单的操作权限类型(Formkind控权)
        /// </summary>
        /// <param name="empId">员工的Id</param>
        /// <param name="formKind">表单的类型</param>
        /// <returns>状态码 0 表示有权限, -2 表示用户无权限操作表单, -3 表示无此表单类型的权限</returns>
        public int CheckApplyFormSecurityNew(string empId, string formKind, string muid)
        {
            bool hasFormkindResult = new Admin.AuthorizeAppPackFacade().CheckPermission(empId, formKind);
            // Form-kind authorization is checked first, so a user lacking both permissions gets
            // -3, not -2.
            if (hasFormkindResult == false) return -3;
            else
            {

                bool hasFormOperateResult = CheckPermission(empId, formKind, muid);
                if (hasFormOperateResult == false) return -2;
            }
            return 0;

        }

        /// <summary>
        /// 判断当前的登录用户是否具有某种WebPart操作权限类型
        /// </summary>
        /// <param name="empId">员工ID</param>
        /// <param name="webPartId">WebPartId</param>
        /// <returns>判断权限的结果 true表示具有此权限,false表示没有此权限</returns>
        public bool CheckWebPartSecurity(string empId, string webPartId, string muid)
        {
            // The web part id takes the place of the form kind, and the operation asked for is
            // Apply rather than Approve.
            return new DataAccessLayer.Engine.Permission().CheckPermission(empId, webPartId, PMApplyFormOperate.Apply.ToString(), muid);
        }
		#endregion
	}
}
