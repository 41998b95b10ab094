namespace Zallaro.Flower.FormEngine.CommonBase
{
    /// <summary>
    /// Codes that record how an approver was assigned.
    /// </summary>
    public class FormApproveAssignType
    {
        /// <summary>
        /// "A" and "M" here are assignment codes, not the approval types "A"/"M" checked in
        /// ChangeFormStatus.
        /// </summary>
        public FormApproveAssignType()
        { 
        }
        /// <summary>
        /// 直接分派
        /// </summary>
        public static string ASSIGN_TYPE_NORMAL = "N";
        /// <summary>
        /// 加办分派
        /// </summary>
        public static string ASSIGN_TYPE_ADDAPPROVE = "A";
        /// <summary>
        /// 转办审批
        /// </summary>
        public static string ASSIGN_TYPE_TRANSFER = "T";
        /// <summary>
        /// 退回上一环节
        /// </summary>
        public static string ASSIGN_TYPE_REJECT = "R";

        /// <summary>
        /// 修改审批结果
        /// </summary>
        public static string ASSIGN_TYPE_MODIFY = "M";
    }
}
