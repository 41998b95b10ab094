namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 加签类型
    /// </summary>
    public enum AddApproverType
    {
        /// <summary>
        /// 串行加审
        /// </summary>
        AddApproving,

        /// <summary>
        /// 并行审批
        /// </summary>
        parallelApproving
    }

    /// <summary>
    /// 提交表单时是否修改状态
    /// </summary>
    public enum IsChangeSerial
    {
        /// <summary>
        /// 修改表单状态
        /// </summary>
        Change,

        /// <summary>
        /// 不修改表单状态
        /// </summary>
        NotChange
    }

    /// <summary>
    /// Chooses which existing approval records survive when a form's approval is reinitialised.
    /// </summary>
    public enum InitFormApproveType
    {
        /// <summary>
        /// 表单审批记录全删
        /// </summary>
        DeleteFormApprove,

        /// <summary>
        /// 保存已审记录
        /// </summary>
        KeepFormApprove,

        /// <summary>
        /// 仅留Completed的记录
        /// </summary>
        KeepCompletedApprove
    }
}
