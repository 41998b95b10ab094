namespace Zallaro.Flower.SystemFramework
{
    #region IsActive
    /// <summary>
    /// DB中对应active字段的实习的置
    /// </summary>
    public enum IsActive
    {
        /// <summary>
        /// 非激活
        /// </summary>
        InActive = 0, //Keep the value fro the next lines
        /// <summary>
        /// 激活
        /// </summary>
        Active
    }
    #endregion

    #region YesOrNo
    /// <summary>
    /// Y is 0 and N is 1, the reverse of a boolean mapping; stored values depend on this order.
    /// </summary>
    public enum YesOrNo
    {
        Y = 0,
        N
    }
    #endregion

    #region CompareMode
    public enum CompareMode
    {
        Equal = 0,
        NotEqual
    }
    #endregion

    #region AddedPosition
    public enum AddedPosition
    {
        Before,
        Parallel,
        After
    }
    #endregion

    #region AddedOperation
    public enum AddedOperation
    {
        Add,
        Delete,
        Submit,
        Cancel,
        Modify,
        None
    }
    #endregion

    #region AdderType
    /// <summary>
    /// 签核人类型
    /// </summary>
    public enum AdderType
    {
        /// <summary>
        /// 签核人
        /// </summary>
        Approver = 0, //Keep the value fro the next lines 
        /// <summary>
        /// 处理人
        /// </summary>
        Dealer,
        /// <summary>
        /// 申请人
        /// </summary>
        Applicant

    }
    #endregion

    #region MaxIDType
    /// <summary>
    /// FM Max ID
    /// </summary>
    public enum MaxIDType
    {
        /// <summary>
        /// Values are explicit because they are stored or compared as integers; changing them
        /// breaks existing data.
        /// </summary>
        FMHD = 0, //Keep the value fro the next lines 
        FMAP = 1,
        MAIL = 2,
        EMP = 3
    }
    #endregion

    #region RenderType
    public enum RenderType
    {
        /// <summary>
        /// Explicit integer values; keep them stable because they may be persisted.
        /// </summary>
        FixedPreview = 0, //Keep the value fro the next lines 
        FloatPreview = 1,
        FormFooter = 2
    }
    #endregion

    public enum SerialSort
    {
        /// <summary>
        /// Applies when serial codes are equal; only the numeric part is ordered.
        /// </summary>
        Descending = 0,//相同编码的，数字之间倒序
        Ascending//相同编码的，数字之间升序
    }
}
